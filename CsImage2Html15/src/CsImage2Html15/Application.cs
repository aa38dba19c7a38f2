/*
 * Parses command-line flags into private fields, then runs one OCR pass over a single image and
 * writes the recognized content as HTML. The constructor only fills defaults, so
 * AnalyzeCommandLineArguments must succeed before Run, which reads the paths and options it sets.
 * Run builds the recognition engine, language context and page recognizer in nested using blocks
 * and configures them. ProcessImage then loads the page, applies the optional deskew and
 * perspective steps, recognizes it, passes the page content to CHtmlOutput and prints phase
 * timings. iDRS exceptions during processing are printed, not rethrown, so Run returns normally
 * either way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IDRSNET;
using iDRSSetupLibNet;

namespace CsImage2Html15
{
    public class Application
    {
        private bool m_bDeskew;
        private bool m_bSmoothColorImage;
        private bool m_bDetectTextOrientation;
        private bool m_bPerspectiveCorrection;
        /// <summary>
        /// Recognition language; stays at the English default unless -language is followed by an
        /// integer that is one of the Language values.
        /// </summary>
        private Language m_lLanguage;
        /// <summary>
        /// Path of the image to read; AnalyzeCommandLineArguments only accepts the path of an
        /// existing file.
        /// </summary>
        private string m_strInputImage;
        private string m_strOutputFile;

        public Application()
        {
            IntitializeParameters();
        }

        public void Run()
        {
            // The nested using blocks dispose in reverse order, so the page recognizer is released
            // before the context and the engine instance it was created with.
            using (CIDRS idrs = new CIDRS())
            {
                using (COcrContext context = new COcrContext(m_lLanguage))
                {
                    using (CPageRecognition pageRecognition = new CPageRecognition(idrs))
                    {
                        pageRecognition.Context = context;

                        pageRecognition.DetectOrientation = m_bDetectTextOrientation;
                        pageRecognition.RotatePage = true;

                        // The options are read, edited and then assigned back through the property
                        // setter, so the edits are applied without relying on the returned object
                        // being shared with the recognizer.
                        CBinarizeOptions binOptions = pageRecognition.BinarizationOptions;
                        binOptions.Smoothing = m_bSmoothColorImage;
                        binOptions.KeepBinarizedImage = false;

                        pageRecognition.BinarizationOptions = binOptions;

                        ProcessImage(idrs, pageRecognition);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, which makes the launcher print usage, in these cases: -input is missing,
        /// last, or names no existing file; -output is missing or last; or -language is followed by
        /// an integer outside the Language values. Flags are matched as exact, case-sensitive
        /// tokens anywhere in the list, so "-deskew -input a.tif -output b.html" and "-input a.tif
        /// -output b.html -deskew" give the same result.
        /// </summary>
        public bool AnalyzeCommandLineArguments(string[] args)
        {
            List<string> arrCommandLineOptions = args.ToList();

            m_bDetectTextOrientation = arrCommandLineOptions.Contains("-detect_orientation");
            m_bDeskew = arrCommandLineOptions.Contains("-deskew");
            m_bSmoothColorImage = arrCommandLineOptions.Contains("-smoothing");

            m_bPerspectiveCorrection = arrCommandLineOptions.Contains("-perspective");

            if (arrCommandLineOptions.Contains("-language"))
            {
                // IndexOf finds the first occurrence, so with a repeated -language only the first
                // value counts; if -language is the last argument, the default language stays.
                int iLanguageOptionIndex = arrCommandLineOptions.IndexOf("-language");
                if (iLanguageOptionIndex + 1 < arrCommandLineOptions.Count)
                {
                    string strLanguageIdentifier = arrCommandLineOptions[iLanguageOptionIndex + 1];
                    int iLanguageIdentifier = 0;
                    // A value that does not parse as an integer, such as "-language english", is
                    // ignored and leaves the default; only an integer that is not a Language value
                    // makes parsing fail.
                    if (Int32.TryParse(strLanguageIdentifier, out iLanguageIdentifier))
                    {
                        // verify enumeration
                        bool bIsEnumerationValid = Enum.GetValues(typeof(Language)).Cast<Int32>().Contains(iLanguageIdentifier);
                        if (bIsEnumerationValid == true)
                        {
                            m_lLanguage = (Language)iLanguageIdentifier;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            // GetCommandLineOption returns null when the option is absent or last, and
            // IsNullOrEmpty covers that as well as an empty token; the existence check rejects a
            // wrong path here, before the launcher sets up iDRS.
            m_strInputImage = GetCommandLineOption("-input", arrCommandLineOptions);
            if (string.IsNullOrEmpty(m_strInputImage) || !File.Exists(m_strInputImage))
            {
                return false;
            }

            // The output path is only checked for being non-empty, since the file need not exist
            // yet; the next token is taken as is, so "-output -deskew" would use "-deskew" as the
            // file name.
            m_strOutputFile = GetCommandLineOption("-output", arrCommandLineOptions);
            if (string.IsNullOrEmpty(m_strOutputFile))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns the token right after the first occurrence of strOption, or null when the option
        /// is absent or is the final token.
        /// </summary>
        private string GetCommandLineOption(string strOption, List<string> argCommandLineOptions)
        {
            string strValue = null;
            if (argCommandLineOptions.Contains(strOption))
            {
                int iInputImageOptionIndex = argCommandLineOptions.IndexOf(strOption);
                if (iInputImageOptionIndex + 1 < argCommandLineOptions.Count)
                {
                    strValue = argCommandLineOptions[iInputImageOptionIndex + 1];
                }
            }
            return strValue;
        }


        /// <summary>
        /// Display program usage.
        /// </summary>
        public void PrintUsage()
        {
            Console.WriteLine("Usage:");
            Console.WriteLine("CsImage2html15 [options] -input image.tif -output output.html");
            Console.WriteLine("Valid options:");

            Console.WriteLine("-detect_orientation (optional)");
            Console.WriteLine("  Enables text orientation detection");

            Console.WriteLine("-deskew (optional)");
            Console.WriteLine("  Enables skew correction");

            Console.WriteLine("-smoothing (optional)");
            Console.WriteLine("  Enables image smoothing");

            Console.WriteLine("-perspective (optional)");
            Console.WriteLine("  Enables image perspective correction");

            Console.WriteLine("-language [language identifier]  (optional)");
            Console.WriteLine("  Specify the recognition language");

            Console.WriteLine("Examples:");
            Console.WriteLine("CsImage2html15 -input image.tif -output output.html");
            Console.WriteLine("CsImage2html15 -language 0 -input image.tif -output output.html");
            Console.WriteLine("CsImage2html15 -detect_orientation -deskew -language 0 -input image.tif -output output.html");
        }


        /// <summary>
        /// Called from the constructor so the fields hold defaults before parsing: orientation
        /// detection, deskew and smoothing off, English, empty paths.
        /// </summary>
        private void IntitializeParameters()
        {
            m_bDeskew = m_bDetectTextOrientation = false;
            m_bSmoothColorImage = false;
            m_lLanguage = Language.eEnglish;
            m_strInputImage = "";
            m_strOutputFile = "";
        }

        /// <summary>
        /// Every step works on one CPage that is disposed when its using block ends; the timings
        /// are printed only when no CIDRSException occurs, because the printing sits inside the
        /// try.
        /// </summary>
        private void ProcessImage(CIDRS argIdrs, CPageRecognition argPageRecognition)
        {
            CStopwatch stopwatch = new CStopwatch();
            CStopwatch stopwatchLoadFile = new CStopwatch();
            CStopwatch stopwatchReadImage = new CStopwatch();
            CStopwatch stopwatchGetOutput = new CStopwatch();
            try
            {
                using (CPage page = new CPage(argIdrs))
                {
                    stopwatch.Start(false);
                    stopwatchLoadFile.Start(false);
                    // load the image that will be analyzed
                    page.LoadSourceImage(m_strInputImage, true);
                    // Deskew works on the loaded page and runs before perspective correction and
                    // recognition, so both of those see the deskewed page.
                    if (m_bDeskew)
                    {
                        CDeskew deskew = new CDeskew(argIdrs);
                        deskew.Deskew(page); // perform deskew on source image
                    }

                    if (m_bPerspectiveCorrection)
                    {
                        using (CImageSource sourceImage = new CImageSource(argIdrs))
                        {
                            // Perspective correction is skipped when iDRS classifies the page as a
                            // screen capture; any other source type is corrected.
                            if (sourceImage.GetSourceType(page) != CImageSource.SourceType.eSourceScreenCapture)
                            {

                                using (CPerspective scan = new CPerspective(page))
                                {
                                    // The corners detected by CPerspective are passed back
                                    // unchanged, so the correction uses the automatically found
                                    // corners.
                                    PerspectiveCorners corners = scan.Corners;
                                    scan.Correct(corners);
                                }
                            }
                        }
                    }
                    // Stopped only after deskew and perspective correction, so the File loading
                    // figure includes preprocessing time, not just reading the file.
                    stopwatchLoadFile.Stop();
                    
                    stopwatchReadImage.Start(false);
                    // recognize the document pages
                    argPageRecognition.RecognizePage(page, RecognitionEngines.eRecognitionEngineAll, true);
                    stopwatchReadImage.Stop();
                    stopwatch.Stop();

                    // get output from OCR
                    stopwatch.Start(false);
                    stopwatchGetOutput.Start();
                    // The page content is read only after RecognizePage has filled it.
                    CPageContent2 pageContent = page.PageContent2;

                    // Export in HTML
                    CHtmlOutput htmlWriter = new CHtmlOutput(m_strOutputFile);
                    // The CHtmlOutput constructor has already created or overwritten the output
                    // file and written the opening tags; AddPage must come before CloseFile, which
                    // writes the closing tags and closes the file.
                    htmlWriter.AddPage(pageContent);
                    htmlWriter.CloseFile();

                    stopwatchGetOutput.Stop();
                    stopwatch.Stop();
                }

                uint uiElapsedH = 0, uiElapsedM = 0, uiElapsedS = 0, uiElapsedMs = 0;
                // The four variables are overwritten by each GetElapsedTime call, so each printed
                // line shows the figures of its own stopwatch.
                stopwatch.GetElapsedTime(ref uiElapsedH, ref uiElapsedM, ref uiElapsedS, ref uiElapsedMs);
                Console.WriteLine("Total elapsed time: " + uiElapsedM + "m " + uiElapsedS + "s " + uiElapsedMs + "ms");

                stopwatchLoadFile.GetElapsedTime(ref uiElapsedH, ref uiElapsedM, ref uiElapsedS, ref uiElapsedMs);
                Console.WriteLine("File loading: " + uiElapsedM + "m " + uiElapsedS + "s " + uiElapsedMs + "ms");

                stopwatchReadImage.GetElapsedTime(ref uiElapsedH, ref uiElapsedM, ref uiElapsedS, ref uiElapsedMs);
                Console.WriteLine("Image reading: " + uiElapsedM + "m " + uiElapsedS + "s " + uiElapsedMs + "ms");

                stopwatchGetOutput.GetElapsedTime(ref uiElapsedH, ref uiElapsedM, ref uiElapsedS, ref uiElapsedMs);
                Console.WriteLine("Generating output: " + uiElapsedM + "m " + uiElapsedS + "s " + uiElapsedMs + "ms");
            }
            catch (CIDRSException ex)
            {
                // Only CIDRSException is caught; after the report ProcessImage returns normally,
                // so the caller cannot tell that the run failed. Other exception types propagate
                // out of Run.
                SampleUtils.ReportException(ex);
            }
            finally
            {
                // The stopwatches are disposed whether or not processing threw.
                if (stopwatch != null)
                {
                    stopwatch.Dispose();
                }
                if (stopwatchLoadFile != null)
                {
                    stopwatchLoadFile.Dispose();
                }
                if (stopwatchReadImage != null)
                {
                    stopwatchReadImage.Dispose();
                }
                if (stopwatchGetOutput != null)
                {
                    stopwatchGetOutput.Dispose();
                }
            }
        }
    }
}
