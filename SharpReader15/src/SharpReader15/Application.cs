/*
 * Runs an interactive console loop that collects OCR settings and turns image files into one
 * output document. Run owns the CIDRS engine and a CPageRecognition object and pushes
 * binarization, orientation and language settings onto them. It keeps the chosen output parameters
 * in a local that option 1 hands to a document builder. User choices live in private fields:
 * ReadPage reads the deskew and perspective fields for every page, and the IHQC builders copy the
 * binarization fields when an output format is chosen. Pages are recognized one at a time and kept
 * either in memory or as temporary XML and PNG files, then saved together through CDocumentOutput.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IDRSNET;
using System.Linq;
using iDRSSetupLibNet;

namespace SharpReader15
{
    /// <summary>
    /// Holds the current settings as instance fields, so every menu action and every document build
    /// within one Run see the same values; changes persist until option 6 resets them or Run
    /// returns.
    /// </summary>
    public class Application
    {
        //change default parameters if needed
        bool m_bDeskew;
        /// <summary>
        /// When true, GetPreprocessingParameters asks for m_bThreshold, and both the binarization
        /// options and the IHQC settings get automatic adjustment turned off, because they receive
        /// the negation of this flag.
        /// </summary>
        bool m_bUseFixedThreshold;
        /// <summary>
        /// Passed as the first CBinarizeOptions argument and copied into IHQC smoothing;
        /// InitializeParameters sets it to true.
        /// </summary>
        bool m_bSmoothColorImage;
        /// <summary>
        /// Read per page in ReadPage, like the deskew flag above it, so a change through option 2
        /// affects the next pages loaded without touching CPageRecognition. Its starting value is
        /// whether the perspective correction extension of the image processing module reports
        /// itself ready.
        /// </summary>
        bool m_bPerspectiveCorrection;
        /// <summary>
        /// Binarization threshold held as a byte, so 0 to 255. InitializeParameters sets it to 0,
        /// and it is asked for only when a fixed threshold is chosen; otherwise the last value
        /// entered stays in the field.
        /// </summary>
        byte m_bThreshold;
        /// <summary>
        /// Selects the page store for option 1: 0 keeps recognized pages in a CMemoryPageSet, 1
        /// writes them to temporary files through a CPersistentPageSet. ChangeMemoryModel stores
        /// only these two values.
        /// </summary>
        uint m_uiMemoryModel;
        /// <summary>
        /// Copied into CDocumentOutput.WorkerThreadCount before each save; 0 is presented to the
        /// user as letting the engine pick the count.
        /// </summary>
        uint m_uiThreadCount;
        /// <summary>
        /// Mirrored onto CPageRecognition.DetectOrientation each time it changes, since the
        /// recognizer does not read this field itself.
        /// </summary>
        bool m_bDetectTextOrientation;
        /// <summary>
        /// Language used to build each COcrContext; English after InitializeParameters, replaced by
        /// the number read in option 3.
        /// </summary>
        Language m_lLanguage;

        /// <summary>
        /// Leaves every field at its type default; Run calls InitializeParameters before any field
        /// is used, so a settings method called without Run would see false and zero values.
        /// </summary>
        public Application()
        {

        }

        /// <summary>
        /// Sample entry point. 
        /// </summary>
        public void Run()
        {

            // Everything from engine creation to exit sits in this try; the stacked using blocks
            // dispose the recognizer before the engine when the loop ends or an exception leaves
            // it.
            try
            {
                // Must run before the engine objects are configured, since the context language,
                // binarization options and orientation flag below are all built from these fields.
                InitializeParameters();

                //init a CIDRS object
                using (CIDRS Idrs = new CIDRS())
                using (CPageRecognition PageRecognition = new CPageRecognition(Idrs))
                {
                    // Owned by Run for the whole session: option 4 disposes and replaces it, and
                    // option 1 passes it to a builder, which hands it to Save without disposing
                    // it.
                    CDocumentOutputParameters DocumentOutputParameters;

                    String strChoice = "";

                    // Recreate recognition objects with updated language and binarization param
                    using (COcrContext Context = new COcrContext(m_lLanguage))
                    PageRecognition.Context = Context;

                    // Built from the smoothing flag, a constant false, the negated fixed-threshold
                    // flag and the threshold; with the starting values that is true, false, true
                    // and 0. The using statement disposes this local object right after the
                    // assignment.
                    using (CBinarizeOptions BinarizationOptions = new CBinarizeOptions(m_bSmoothColorImage, false,
                                                                                          !m_bUseFixedThreshold, m_bThreshold))
                    PageRecognition.BinarizationOptions = BinarizationOptions;

                    // Only orientation detection is set here; RotatePage is first set by option 2
                    // or option 6.
                    PageRecognition.DetectOrientation = m_bDetectTextOrientation;
                    // we set the default of the DocumentOutputParameters as PDF - can be changed by the user later with the option # 4
                    DocumentOutputParameters = new CPdfOutputParameters(CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT, CPdfOutputParameters.ePdfVersion.PDF_1_4);
                    // Loops until the trimmed, lower-cased answer is exactly 7; every other
                    // unlisted answer falls to the default case and the menu is shown again.
                    do
                    {
                        // We activate the menu selection
                        strChoice = DisplayMenuAndReadOption();
                        // Each menu action runs in its own try, so a CIDRSException from one
                        // action is reported and the loop continues with the same engine,
                        // recognizer and settings.
                        try
                        {  // Call the right function approriate to the choice
                            // Answers are compared as strings, so inputs such as 01 or 1.0 do not
                            // match case 1 and simply redisplay the menu.
                            switch (strChoice)
                            {
                                case "1":    // Create Document (Memory)
                                    // After an unlisted format or encoding in option 4 there are no
                                    // parameters to save with, so a format is asked for first.
                                    if (DocumentOutputParameters == null)
                                    {
                                        Console.Error.WriteLine("No formatting parameters: please choose a listed format with option 4.");
                                        break;
                                    }
                                    // Both builders take the same engine, recognizer and output
                                    // parameters and differ only in where recognized pages are
                                    // kept between recognition and Save.
                                    switch (m_uiMemoryModel)
                                    {
                                        case 0:
                                            CreateDocumentMemory(Idrs, PageRecognition, DocumentOutputParameters);
                                            break;
                                        case 1:
                                            CreateDocumentTemporaryFiles(Idrs, PageRecognition, DocumentOutputParameters);
                                            break;
                                        default:
                                            // This is a plain Exception, not a CIDRSException, so
                                            // neither handler in Run catches it and it leaves Run.
                                            throw new Exception("Invalid memory model");
                                    }
                                    break;
                                case "2":    // Change pre processing parameters
                                    // The answers update the fields first; deskew and perspective
                                    // need no further step because ReadPage reads them per page,
                                    // while binarization and orientation are pushed onto the
                                    // recognizer below.
                                    GetPreprocessingParameters();
                                    using (CBinarizeOptions BinarizationOptions = new CBinarizeOptions(m_bSmoothColorImage, false,
                                                                                                          !m_bUseFixedThreshold, m_bThreshold))
                                    {
                                        PageRecognition.DetectOrientation = m_bDetectTextOrientation;
                                        // Option 2 also turns page rotation on; the initial setup
                                        // in Run leaves RotatePage at whatever CPageRecognition
                                        // starts with.
                                        PageRecognition.RotatePage = true;
                                        PageRecognition.BinarizationOptions = BinarizationOptions;
                                    }
                                    break;
                                case "3":    // Change recognition parameters
                                    // Initialized because it is passed by ref;
                                    // GetRecognitionParameters assigns the entered value
                                    // unconditionally, so 100 never reaches the context.
                                    byte byteWorkDepth = 100;
                                    GetRecognitionParameters(ref m_lLanguage, ref byteWorkDepth);
                                    // Recreate recognition context with updated language
                                    using (COcrContext Context = new COcrContext(m_lLanguage))
                                    {
                                        // The work depth is set on the new context before it is
                                        // handed to the recognizer; RestoreParameters builds a
                                        // context without setting it.
                                        Context.WorkDepth = byteWorkDepth;
                                        PageRecognition.Context = Context;
                                    }
                                    break;
                                case "4":    // Change export parameters
                                    // The previous parameters are disposed before being replaced,
                                    // so each format choice owns exactly one parameter object.
                                    // GetFormattingParameters returns null for an unlisted format,
                                    // and also for an unsupported text encoding. In that case
                                    // DocumentOutputParameters holds null until option 4 is chosen
                                    // again, and option 1 creates no document.
                                    if (DocumentOutputParameters != null)
                                        DocumentOutputParameters.Dispose();

                                    // The IHQC settings inside the new parameters copy the
                                    // binarization fields at this moment, so a later change
                                    // through option 2 does not reach them until a format is
                                    // chosen again.
                                    DocumentOutputParameters = GetFormattingParameters();
                                    break;
                                case "5":    // Change memory model and threading
                                    // Only changes fields read when the next document is built;
                                    // nothing on the recognizer changes.
                                    GetMemoryAndThreadOptions();
                                    break;
                                case "6":    // Restore Parameters 
                                    // Resets the fields and the recognizer settings but leaves
                                    // DocumentOutputParameters, a local of Run, as it is.
                                    RestoreParameters(PageRecognition);
                                    break;

                                // Unlisted answers, including 7 itself, do nothing here; 7 then
                                // ends the do-while.
                                default:
                                    break;
                            }
                        }
                        catch (CIDRSException e)
                        {   // Report error if existed
                            SampleUtils.ReportException(e);
                        }
                    }
                    while (strChoice != "7");
                }
            }
            catch (CIDRSException e)
            {   // Report error if existed
                // A CIDRSException raised outside a menu action, such as while creating the engine
                // or setting the initial options, is reported here and Run returns.
                SampleUtils.ReportException(e);
            }
        }

        /// <summary>
        /// Displays the sample menu.
        /// </summary>
        /// <returns></returns>
        private String DisplayMenuAndReadOption()
        {
            // Prints the options and returns the next console line trimmed and lower-cased; Run
            // matches it against the strings 1 to 7.
            SampleUtils.StartConsoleMenu("Main menu");

            // We display the menu on the console screen
            Console.WriteLine("(1) Create a document (Process images).");
            Console.WriteLine("(2) Change image pre-processing parameters.");
            Console.WriteLine("(3) Change recognition parameters.");
            Console.WriteLine("(4) Change formatting parameters.");
            Console.WriteLine("(5) Change memory model & multithreading.");
            Console.WriteLine("(6) Restore image pre-processing and recognition parameters to their default values.");
            Console.WriteLine("(7) Exit.");
            // Prompt the information we need to know: the selection of the menu
            return Console.ReadLine().ToLower().Trim();

        }

        /// <summary>
        /// Sets every settings field to its starting value; called at the start of Run and again by
        /// RestoreParameters.
        /// </summary>
        private void InitializeParameters()
        {
            // we set the binarization parameters as default automatic with smoothing on and deskew on
            m_bDeskew = true;
            m_uiMemoryModel = 0;
            m_uiThreadCount = 0;
            // Queried each time this method runs, so option 6 sets correction back to the
            // extension's readiness even if the user turned it off through option 2.
            m_bPerspectiveCorrection = CIDRSSetup.IsExtensionReady(eModule.IMAGE_PROCESS, Extension.PERSPECTIVE_CORRECTION);
            m_bUseFixedThreshold = false;
            m_bSmoothColorImage = true;
            // Also the threshold that IHQC parameters receive while no fixed threshold has been
            // entered.
            m_bThreshold = 0;
            m_bDetectTextOrientation = false;

            // we set the recognition parameters with english by default
            m_lLanguage = Language.LAN_ENGLISH;
        }

        /// <summary>
        /// Reads and initializes single page without performing OCR on it
        /// </summary>
        /// <param name="argIdrs">CIDRS instance</param>
        /// <param name="argPageRecognition">CPageRecognition instance</param>
        /// <param name="argStopwatchTotal">A stopwatch to measure total time past</param>
        /// <param name="argStopwatchLoad">A stopwatch for loading operation</param>
        /// <param name="argStopwatchRead">A stopwatch for imread operation</param>
        /// <param name="strFilePath">File path</param>
        /// <param name="uiPageIndex">Page index</param>
        /// <returns></returns>
        private CPage ReadPage(CIDRS argIdrs, CPageRecognition argPageRecognition, CStopwatch argStopwatchTotal,
            CStopwatch argStopwatchLoad, CStopwatch argStopwatchRead, String strFilePath, uint uiPageIndex)
        {
            // Created before the try so the catch below can dispose it; on success the caller
            // receives the page and wraps it in a using.
            CPage Page = new CPage(argIdrs);

            try
            {
                // Started before loading and stopped after recognition, so the share each page
                // adds covers loading, clean-up and recognition together.
                argStopwatchTotal.Start(false);

                // Load the source image indecated by its path
                argStopwatchLoad.Start(false);
                // uiPageIndex selects the page within a multi-page source; callers pass 0 up to
                // one less than the count from CImage.GetPageCount.
                Page.LoadSourceImage(strFilePath, true, uiPageIndex);

                // Deskew runs before perspective correction, so correction works on the
                // straightened image; both steps are timed by the load stopwatch.
                if (m_bDeskew)
                {
                    using (CDeskew Deskew = new CDeskew(argIdrs))
                    {
                        // Apply the deskew operation to correct orientation anomalies
                        Deskew.Deskew(Page);
                    }
                }

                // Apply the perspective correction feature in case of pictures of paper under a certain angle
                //(not applicable if source is raw PDF document)
                if (m_bPerspectiveCorrection)
                {
                    using (CImageSource imageSource = new CImageSource(argIdrs))
                    {
                        // A temporary CImageSource is used only to ask the source type of the
                        // path; raw PDF sources skip perspective correction.
                        if (imageSource.GetSourceType(strFilePath) != CImageSource.SourceType.SOURCE_TYPE_RAW_PDF)
                        {
                            using (CPerspective Perspective = new CPerspective(Page))
                            {
                                // The corners reported for the page are passed straight back to
                                // Correct with no adjustment.
                                PerspectiveCorners Corners = Perspective.Corners;

                                Perspective.Correct(Corners);
                            }
                        }
                    }

                }
                // Stopping here keeps the load figure limited to loading, deskew and perspective
                // work, separate from recognition.
                argStopwatchLoad.Stop();

                // The read stopwatch brackets only RecognizePage, which uses whatever context,
                // binarization and orientation settings are on the recognizer at this moment.
                argStopwatchRead.Start(false);
                // Process page recognition
                argPageRecognition.RecognizePage(Page, RecognitionEngines.RECOGNITION_ENGINE_OCR, true);
                argStopwatchRead.Stop();

                argStopwatchTotal.Stop();

                // Disposing the recognized page is the caller's job from here on.
                return Page;
            }
            catch
            {
                // A page that fails to load or to be recognized is released here, since the
                // caller gets no page to dispose.
                Page.Dispose();
                // Rethrows the same exception, so the caller's own handlers and finally blocks
                // still run.
                throw;
            }
        }

        /// <summary>
        /// Reads file(s) and exports result to a document using CMemoryPageSet
        /// </summary>
        /// <param name="argIdrs">CIDRS instance</param>
        /// <param name="argPageRecognition">CPageRecognition instance</param>
        /// <param name="argDocumentOutputParameters">A CDocumentOutputParameters instance</param>
        private void CreateDocumentMemory(CIDRS argIdrs, CPageRecognition argPageRecognition, CDocumentOutputParameters argDocumentOutputParameters)
        {
            // This method creates four stopwatches: formatting, the overall total (which also
            // accumulates the per-page time), image loading with clean-up, and recognition only.
            CStopwatch FormattingStopwatch = new CStopwatch();
            CStopwatch TotalStopwatch = new CStopwatch();
            CStopwatch LoadStopwatch = new CStopwatch();
            CStopwatch ReadStopwatch = new CStopwatch();

            // Created outside the try so finally can dispose it; the pages of every file entered
            // go into this one set in the order entered, and the whole set is saved as one
            // document.
            CMemoryPageSet MemoryPageSet = new CMemoryPageSet();
            try
            {
                String strFilePath = String.Empty;
                // Runs at least once, then repeats while the user asks to append more files; each
                // pass adds all pages of one file.
                do
                {
                    // Enter the image path one by one
                    Console.WriteLine("Please enter the path to the image to process");
                    // The path is only trimmed before use; an error from GetPageCount or ReadPage
                    // leaves this method through finally and discards the pages gathered so far.
                    strFilePath = Console.ReadLine().Trim();
                    // Get the pages number
                    uint uiPageCount = CImage.GetPageCount(argIdrs, strFilePath);

                    // A page count of 0 skips the loop and prints nothing, so that file adds no
                    // pages.
                    for (uint i = 0; i < uiPageCount; i++)
                    {

                        // Read pages one by one and put it in list
                        using (CPage Page = ReadPage(argIdrs, argPageRecognition, TotalStopwatch, LoadStopwatch, ReadStopwatch, strFilePath, i))
                        {
                            // The using disposes the local page right after Add returns, so each
                            // page object lives for only one loop pass.
                            MemoryPageSet.Add(Page);
                        }

                        // A dot is written for each page after the first; a 3-page file prints two
                        // dots followed by the count line on the same line.
                        if (i > 0)
                        {
                            Console.Write(".");
                        }

                    }
                    // Single-page files print no count line.
                    if (uiPageCount > 1)
                    {
                        Console.WriteLine(uiPageCount + " pages loaded.");
                    }
                } while (SampleUtils.GetAnswerAsBoolean("Do you wish to append new pages to the current document?"));
                // The output path is read once for the whole set and, like the input paths, is
                // only trimmed.
                Console.WriteLine("Please enter the path to the output file: ");
                String strFilePathOut = Console.ReadLine().Trim();

                Console.WriteLine();
                // Start exporting
                TotalStopwatch.Start(false);

                // FormattingStopwatch covers only the Save call. TotalStopwatch already holds all
                // per-page time and keeps running through the save.
                FormattingStopwatch.Start();

                // Append all read pages then export the result together        
                using (CDocumentOutput Document = new CDocumentOutput(argIdrs))
                {
                    // Set on each new CDocumentOutput before Save, so the thread count chosen
                    // through option 5 applies to the next build.
                    Document.WorkerThreadCount = m_uiThreadCount;
                    // Export result
                    Document.Save(strFilePathOut, argDocumentOutputParameters, MemoryPageSet);
                }

                FormattingStopwatch.Stop();
                TotalStopwatch.Stop();

                // The same four variables serve all four stopwatches; each GetElapsedTime call
                // overwrites them by ref just before the matching line is printed, and only
                // minutes, seconds and milliseconds are written out.
                uint uiHour, uiMin, uiSec, uiMs;
                // Calculating time parameters
                uiHour = uiMin = uiSec = uiMs = 0;
                TotalStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                // Number formatting
                Console.WriteLine("Total elapsed time: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                LoadStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("File loading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                ReadStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("Image reading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                FormattingStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("Formatting: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");
            }
            catch (CIDRSException e)
            {
                // A CIDRSException leaves this method after finally has disposed the page set and
                // stopwatches, and Run's loop handler then reports it.
                throw e;
            }
            finally
            {
                // Runs on success and on error, so the page set and all four stopwatches are
                // released whether or not Save was reached.
                MemoryPageSet.Dispose();
                FormattingStopwatch.Dispose();
                TotalStopwatch.Dispose();
                LoadStopwatch.Dispose();
                ReadStopwatch.Dispose();
            }
        }

        /// <summary>
        /// Performs document creation using temporary files storing the recognized data,
        /// one of the possible page storage sets provided with the SDK.
        /// </summary>
        /// <param name="argIdrs">CIDRS instance</param>
        /// <param name="argPageRecognition">CPageRecognition instance</param>
        /// <param name="argDocumentOutputParameters">A CDocumentOutputParameters instance</param>
        private void CreateDocumentTemporaryFiles(CIDRS argIdrs, CPageRecognition argPageRecognition, CDocumentOutputParameters argDocumentOutputParameters)
        {
            // The same four timers as the in-memory builder: formatting, total, loading with
            // clean-up, and recognition.
            CStopwatch FormattingStopwatch = new CStopwatch();
            CStopwatch TotalStopwatch = new CStopwatch();
            CStopwatch LoadStopwatch = new CStopwatch();
            CStopwatch ReadStopwatch = new CStopwatch();

            // Create a CPersistentPageSet that will store the path to XMLs and the background images
            CPersistentPageSet PageSetTemp = new CPersistentPageSet();
            // The try covers reading, exporting and saving so that the finally below can remove
            // every temporary file recorded in PageSetTemp.
            try
            {
                String strFilePath = String.Empty;
                do
                {
                    // add the file(s) to process 
                    Console.WriteLine("Please enter the path to the image to process:");
                    // Path handling matches the memory builder: trimmed only, and any error leaves
                    // through finally.
                    strFilePath = Console.ReadLine().Trim();
                    // Get the pages number
                    uint uiPageCount = CImage.GetPageCount(argIdrs, strFilePath);

                    // Read all pages ofthe processed document
                    for (uint i = 0; i < uiPageCount; i++)
                    {
                        // Each page is exported to disk and then disposed, so only the two file
                        // paths per page stay in PageSetTemp between recognition and Save.
                        using (CPage Page = ReadPage(argIdrs, argPageRecognition, TotalStopwatch,
                           LoadStopwatch, ReadStopwatch, strFilePath, i))
                        {
                            // Create temporary XML page file           
                            string RecognitionOutputPath = Path.GetTempFileName();
                            // Create temporary background image in PNG format 
                            var ImageOutputPath = Path.GetTempFileName();
                            // Path.GetTempFileName creates an empty file with a unique name, so
                            // both files already exist here; the catch removes them if the export
                            // or the image save fails.
                            try
                            {
                                using (CExport Export = new CExport(ExportType.EXPORT_2_XML_FILE))
                                {

                                    // Export page into the XML temp file 
                                    Export.Export(Page, RecognitionOutputPath);

                                }

                                // The page's source image is written as 24-bit PNG into the second
                                // temporary file, whose path is stored next to the XML path below.
                                Page.SaveSourceImage(ImageOutputPath, FileFormat.FILE_FORMAT_PNG,
                                  new CImageOptionsPng(CImageOptionsPng.PngMode.PNG_MODE_24));
                            }
                            catch
                            {
                                // The clean-up in finally walks only the page set, so files that
                                // never reached it are deleted here.
                                File.Delete(RecognitionOutputPath);
                                File.Delete(ImageOutputPath);
                                // Rethrows after removing the two files, so the error still passes
                                // through finally and reaches the caller.
                                throw;
                            }

                            // Append the image and recognition results storage paths to the PersistentPageSet
                            PageSetTemp.Add(RecognitionOutputPath, ImageOutputPath);
                        }

                        // Progress output matches the memory builder: one dot for each page after
                        // the first, then a count line for multi-page files.
                        if (i > 0)
                        {
                            Console.Write(".");
                        }

                    }
                    if (uiPageCount > 1)
                    {
                        Console.WriteLine(uiPageCount + " pages loaded.");
                    }
                }
                while (SampleUtils.GetAnswerAsBoolean("Do you wish to append new pages to the current document?"));

                Console.WriteLine("Please enter the path to the output file:");
                String strFilePathOut = Console.ReadLine().Trim();

                // Create new document file
                Console.WriteLine();

                // TotalStopwatch resumes for the merge, adding save time to the per-page time
                // gathered in ReadPage.
                TotalStopwatch.Start(false);

                FormattingStopwatch.Start();
                // Merge temporary files and create output document

                using (CDocumentOutput Document = new CDocumentOutput(argIdrs))
                {
                    // The worker thread count from option 5 applies to this save.
                    Document.WorkerThreadCount = m_uiThreadCount;
                    // Save the result
                    Document.Save(strFilePathOut, argDocumentOutputParameters, PageSetTemp);
                }

                // Stopped in reverse order of starting, so the formatting interval lies inside the
                // last total interval.
                FormattingStopwatch.Stop();
                TotalStopwatch.Stop();

                uint uiHour, uiMin, uiSec, uiMs;
                // The four time variables are reused across stopwatches exactly as in the memory
                // builder.
                uiHour = uiMin = uiSec = uiMs = 0;
                TotalStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("Total elapsed time: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                LoadStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("File loading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                ReadStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("Image reading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

                FormattingStopwatch.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMs);
                Console.WriteLine("Formatting: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMs.ToString() + "ms");

            }
            catch (CIDRSException e)
            {
                // As in the memory builder, a CIDRSException passes on to Run's loop handler, but
                // only after finally has deleted the temporary files.
                throw e;
            }
            finally
            {
                // We remove the temporary files because we don't need it anymore
                for (uint i = 0; i < PageSetTemp.GetPageCount(); i++)
                {
                    string background = String.Empty;
                    string recognition = String.Empty;

                    // Get returns the paths in the order they were given to Add, recognition first
                    // and background second.
                    PageSetTemp.Get(i, ref recognition, ref background);

                    // Deletion happens only here, after the using around Save has ended, because
                    // Save builds the document from these files. File.Delete does not throw when a
                    // file is already gone.
                    File.Delete(background);
                    File.Delete(recognition);
                }

                // The set is disposed only after its paths have been read back for deletion.
                PageSetTemp.Dispose();
                FormattingStopwatch.Dispose();
                TotalStopwatch.Dispose();
                LoadStopwatch.Dispose();
                ReadStopwatch.Dispose();

            }

        }

        /// <summary>
        /// Updates the preprocessing fields from yes/no answers; Run then applies binarization and
        /// orientation to the recognizer, while deskew and perspective take effect in ReadPage.
        /// </summary>
        private void GetPreprocessingParameters()
        {
            SampleUtils.StartConsoleMenu("Preprocessing parameters");

            // We prompt the user if he wants to activate or deactivate serveral preprocessing parameters.

            // Deskew
            m_bDeskew = SampleUtils.GetAnswerAsBoolean("Deskew?");

            // Detect text orientation
            m_bDetectTextOrientation = SampleUtils.GetAnswerAsBoolean("Detect text orientation?");

            // Smooth color image
            m_bSmoothColorImage = SampleUtils.GetAnswerAsBoolean("Smooth color image?");
            // Fixed threshold
            m_bUseFixedThreshold = SampleUtils.GetAnswerAsBoolean("Use a fixed threshold?");
            // With automatic adjustment chosen, no threshold is asked and the previous value stays
            // in m_bThreshold.
            if (m_bUseFixedThreshold)
            {
                m_bThreshold = SampleUtils.GetAnswerAsByte("Which threshold do you want to use? (0-255):");
            }

            // Perspective auto correction
            m_bPerspectiveCorrection = SampleUtils.GetAnswerAsBoolean("Correct perspective distortion?");
        }

        /// <summary>
        /// Fills both ref arguments from console answers: the language as a number cast to
        /// Language, and the work depth as a byte.
        /// </summary>
        private void GetRecognitionParameters(ref Language lLanguage, ref byte bWorkDepth)
        {
            SampleUtils.StartConsoleMenu("Recognition parameters");

            Console.WriteLine("Recognition language:");
            Console.WriteLine("(0) English.");
            Console.WriteLine("(1) German.");
            Console.WriteLine("(2) French.");
            Console.WriteLine("(3) Spanish.");
            Console.WriteLine("(4) Italian.");
            Console.WriteLine("(5) British English.");
            Console.WriteLine("(6) Swedish.");
            Console.WriteLine("(7) Danish.");
            Console.WriteLine("(8) Norwegian.");
            Console.WriteLine("(9) Dutch.");
            Console.WriteLine("(10) Portuguese.");
            Console.WriteLine("(11) Brazilian.");
            Console.WriteLine("(12) Galician.");
            Console.WriteLine("(13) Icelandic.");
            Console.WriteLine("(14) Greek.");
            Console.WriteLine("(47) Japanese - Requires Asian OCR add-on.");
            Console.WriteLine("(48) Korean - Requires Asian OCR add-on.");
            Console.WriteLine("(49) Simplified chinese - Requires Asian OCR add-on.");
            Console.WriteLine("(50) Traditional chinese - Requires Asian OCR add-on.");
            Console.WriteLine("(105) Hebrew - Requires Hebrew OCR add-on.");
            Console.WriteLine("(126) Arabic - Requires Arabic OCR add-on.");
            Console.WriteLine("(127) Farsi - Requires Arabic OCR add-on.");
            Console.WriteLine("(137) Vietnamese.");
            Console.WriteLine("(138) Thai.");
            // The count printed is the number of values defined in the Language enum, read at run
            // time.
            Console.WriteLine("The iDRS is able to recognize up to " + Enum.GetValues(typeof(Language)).Length + " languages. See our documentation for other language identifiers.");

            // The entered integer is cast straight to Language, so the listed numbers act as the
            // enum's underlying values rather than positions in the list; 47 selects the member
            // whose value is 47, not the 16th entry printed.
            lLanguage = (Language)SampleUtils.GetAnswerAsInteger("In which language do you want the OCR to be processed?");

            Console.WriteLine("The work depth depends on the document quality:");
            Console.WriteLine("- 0 means faster processing of well-printed (and scanned) documents");
            Console.WriteLine("- 255 means slower processing of low-quality documents");
            // A byte from 0 to 255, applied as WorkDepth on the new context Run builds right after
            // this returns.
            bWorkDepth = SampleUtils.GetAnswerAsByte("Which work depth do you want to use? (0-255):");
        }

        /// <summary>
        /// Asks for a format and delegates to the matching builder; each builder prompts for its
        /// own options and returns a new parameter object, which Run then owns.
        /// </summary>
        private CDocumentOutputParameters GetFormattingParameters()
        {
            CDocumentOutputParameters pDocumentOutputParameters = null;
            SampleUtils.StartConsoleMenu("Formatting parameters");

            Console.WriteLine("(0) DOCX.");
            Console.WriteLine("(1) CSV.");
            Console.WriteLine("(2) Text.");
            Console.WriteLine("(3) ExcelML.");
            Console.WriteLine("(4) HTML.");
            Console.WriteLine("(5) OpenDocument Text.");
            Console.WriteLine("(6) RTF.");
            Console.WriteLine("(7) WordML.");
            Console.WriteLine("(8) PDF.");
            Console.WriteLine("(9) XPS.");
            Console.WriteLine("(10) XLSX.");
            Console.WriteLine("(11) ePUB.");
            Console.WriteLine("(12) PPTX.");

            // The answer selects a case directly by number, from 0 for DOCX up to 12 for PPTX.
            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which format do you want to use?");

            switch (iUserChoice)
            {
                case 0: // DOCX
                    pDocumentOutputParameters = GetDocxParameters();
                    break;

                case 1: // CSV
                    pDocumentOutputParameters = GetCsvParameters();
                    break;

                case 2: // Text
                    pDocumentOutputParameters = GetTextParameters();
                    break;

                case 3: // ExcelML
                    pDocumentOutputParameters = GetExcelMLParameters();
                    break;

                case 4: // HTML
                    pDocumentOutputParameters = GetHtmlParameters();
                    break;

                case 5: // OpenDocument Text
                    pDocumentOutputParameters = GetOpenDocumentTextParameters();
                    break;

                case 6: // RTF
                    pDocumentOutputParameters = GetRtfParameters();
                    break;

                case 7: // WordML
                    pDocumentOutputParameters = GetWordMLParameters();
                    break;

                case 8: // PDF
                    pDocumentOutputParameters = GetPdfParameters();
                    break;

                case 9: // XPS
                    pDocumentOutputParameters = GetXpsParameters();
                    break;

                case 10: // XLSX
                    pDocumentOutputParameters = GetXLSXParameters();
                    break;

                case 11: // ePUB
                    pDocumentOutputParameters = GetEpubParameters();
                    break;

                case 12: // PPTX
                    pDocumentOutputParameters = GetPptxParameters();
                    break;

                // Returns the null assigned at the start, with no message printed, unlike
                // GetTextParameters which reports an unsupported choice.
                default:
                    break;
            }

            return pDocumentOutputParameters;
        }

        /// <summary>
        /// CSV asks no questions; the parameters keep their constructor defaults.
        /// </summary>
        private CCsvOutputParameters GetCsvParameters()
        {
            return new CCsvOutputParameters();
        }

        /// <summary>
        /// Returns null without further questions when the encoding answer is not 1, 2 or 3.
        /// </summary>
        private CTextOutputParameters GetTextParameters()
        {
            CTextOutputParameters pTextOutputParameters = null;
            Console.WriteLine("Text format:");
            Console.WriteLine("(1) Ansi.");
            Console.WriteLine("(2) UTF-8.");
            Console.WriteLine("(3) UTF-16.");

            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which text format do you want to use?");

            switch (iUserChoice)
            {
                case 1:
                    pTextOutputParameters = new CTextOutputParameters(eTextFormat.TEXT_FORMAT_ANSI);
                    break;
                case 2:
                    pTextOutputParameters = new CTextOutputParameters(eTextFormat.TEXT_FORMAT_UTF8);
                    break;
                case 3:
                    pTextOutputParameters = new CTextOutputParameters(eTextFormat.TEXT_FORMAT_UTF16);
                    break;
                // Reported on standard error and returned as null before the merge question, since
                // no object exists to set it on.
                default:
                    Console.Error.WriteLine("Unsupported choice.");
                    return pTextOutputParameters;
            }

            // Asked only after a valid encoding has created the object.
            pTextOutputParameters.MergeLinesIntoParagraphs = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");

            return pTextOutputParameters;
        }

        /// <summary>
        /// ePUB is built with its constructor defaults and no questions.
        /// </summary>
        private CEpubOutputParameters GetEpubParameters()
        {
            return new CEpubOutputParameters();
        }

        /// <summary>
        /// Builds PPTX parameters from three answers: layout, JPEG quality and image resolution.
        /// </summary>
        private CPptxOutputParameters GetPptxParameters()
        {
            CPptxOutputParameters pptxOutputParameters = new CPptxOutputParameters();

            Console.WriteLine("Presentation layout:");
            Console.WriteLine("(1) - Standard 4:3 layout");
            Console.WriteLine("(2) - Widescreen 16:9 layout");
            Console.WriteLine("(3) - Fit content layout");
            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which presentation layout do you want to use?");
            // Starts at the standard layout so an invalid answer still yields a value; the switch
            // replaces it only for answers 1 to 3.
            ePresentationLayout selectedPresentationLayout = ePresentationLayout.PRESENTATION_LAYOUT_STANDARD;

            switch (iUserChoice)
            {
                case 1:
                    selectedPresentationLayout = ePresentationLayout.PRESENTATION_LAYOUT_STANDARD;
                    break;
                case 2:
                    selectedPresentationLayout = ePresentationLayout.PRESENTATION_LAYOUT_WIDESCREEN;
                    break;
                case 3:
                    selectedPresentationLayout = ePresentationLayout.PRESENTATION_LAYOUT_FIT_PAGE_CONTENT;
                    break;
                // Invalid answers keep the standard layout and print a notice, and the remaining
                // questions still follow.
                default:
                    Console.WriteLine("Invalid option selected! Using default value - Standard 4:3 layout\n");
                    break;
            }

            pptxOutputParameters.PresentationLayout = selectedPresentationLayout;

            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            // A byte answer, 0 for strongest compression up to 255 for best quality, as the
            // printed guidance states.
            pptxOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pptxOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pptxOutputParameters;
        }

        /// <summary>
        /// Only the body-text and formatting layouts are offered for ExcelML, so GetLayoutType
        /// shows two entries and accepts 1 or 2.
        /// </summary>
        private CExcelMLOutputParameters GetExcelMLParameters()
        {
            CExcelMLOutputParameters pExcelMLOutputParameters = new CExcelMLOutputParameters(
                                                                    GetLayoutType(new List<eLayoutType>
                        {eLayoutType.CREATE_BODY_TEXT, 
                         eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING}));
            // The merge, color and table questions are asked for either layout.
            pExcelMLOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            pExcelMLOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                          {eRetainColorMode.NO_RETAIN,
                                                                              eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                              eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                          });
            pExcelMLOutputParameters.IgnoreAllTextOutsideTables = SampleUtils.GetAnswerAsBoolean("Ignore all text outside the tables?");
            pExcelMLOutputParameters.ConvertFiguresIntoNumbers = SampleUtils.GetAnswerAsBoolean("Convert figures into numbers?");
            pExcelMLOutputParameters.CreateOneWorksheetPerTable = SampleUtils.GetAnswerAsBoolean("Create one worksheet per table?");

            return pExcelMLOutputParameters;
        }

        /// <summary>
        /// XLSX puts the recreate-source layout first, so answer 1 here means recreate source while
        /// answer 1 in the ExcelML menu means body text.
        /// </summary>
        private CXlsxOutputParameters GetXLSXParameters()
        {
            List<eLayoutType> availLayouts = new List<eLayoutType>();
            availLayouts.Add(eLayoutType.RECREATE_SOURCE_DOCUMENT);
            availLayouts.Add(eLayoutType.CREATE_BODY_TEXT);
            availLayouts.Add(eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING);

            eLayoutType enLayoutType = GetLayoutType(availLayouts);

            CXlsxOutputParameters pXlsxOutputParameters = new CXlsxOutputParameters(enLayoutType);

            pXlsxOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            pXlsxOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                           {
                                                                               eRetainColorMode.NO_RETAIN,
                                                                               eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                               eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                           });

            pXlsxOutputParameters.IgnoreAllTextOutsideTables = SampleUtils.GetAnswerAsBoolean("Ignore all text outside the tables?");
            pXlsxOutputParameters.ConvertFiguresIntoNumbers = SampleUtils.GetAnswerAsBoolean("Convert figures into numbers?");

            // The layout splits the remaining questions: body text or formatting asks about one
            // worksheet per table, while recreate source asks about graphics instead.
            if (enLayoutType != eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                pXlsxOutputParameters.CreateOneWorksheetPerTable = SampleUtils.GetAnswerAsBoolean("Create one worksheet per table?");
            }
            else
            {
                bool includeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pXlsxOutputParameters.IncludeGraphics = includeGraphics;

                // The quality factor is asked only when graphics are included; otherwise it keeps
                // the constructor's value.
                if (includeGraphics)
                {
                    Console.WriteLine("Image quality factor:");
                    Console.WriteLine("- 255 guarantees the highest image quality.");
                    Console.WriteLine("- 0 guarantees the best compression.");
                    pXlsxOutputParameters.QualityFactor = SampleUtils.GetAnswerAsByte("Which image quality factor do you want to use? (0-255):");
                }
            }

            return pXlsxOutputParameters;
        }

        /// <summary>
        /// HTML offers body text, formatting and recreate source in that order, so answers 1 to 3
        /// map to them in that order.
        /// </summary>
        private CHtmlOutputParameters GetHtmlParameters()
        {
            eLayoutType enLayoutType =
                GetLayoutType(new List<eLayoutType>
                         {eLayoutType.CREATE_BODY_TEXT,
                          eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING,
                          eLayoutType.RECREATE_SOURCE_DOCUMENT});


            CHtmlOutputParameters pHtmlOutputParameters = new CHtmlOutputParameters(enLayoutType);

            bool bImageAsPageBackground = false;
            // The background question exists only for recreate source; for the other layouts
            // bImageAsPageBackground stays false.
            if (enLayoutType == eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                bImageAsPageBackground = SampleUtils.GetAnswerAsBoolean("Add image as page background?");
                pHtmlOutputParameters.AddImageAsPageBackground = bImageAsPageBackground;
            }
            pHtmlOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            // Graphics and color are skipped for body text and for a recreated page with an image
            // background; formatting asks them, and recreate source asks them only when the
            // background answer was no.
            if (!bImageAsPageBackground && enLayoutType != eLayoutType.CREATE_BODY_TEXT)
            {
                pHtmlOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pHtmlOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                              });
            }
            // The embedding, JPEG and resolution questions are asked for every HTML layout.
            pHtmlOutputParameters.EmbedImageIntoHtml = SampleUtils.GetAnswerAsBoolean("Embed images into html?");
            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pHtmlOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pHtmlOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pHtmlOutputParameters;
        }

        /// <summary>
        /// Same layout list and background question as HTML, with a column-mode question added.
        /// </summary>
        private COpenDocumentTextOutputParameters GetOpenDocumentTextParameters()
        {
            eLayoutType enLayoutType =
                GetLayoutType(new List<eLayoutType>
                         {eLayoutType.CREATE_BODY_TEXT,
                         eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING,
                         eLayoutType.RECREATE_SOURCE_DOCUMENT});


            COpenDocumentTextOutputParameters pOdtOutputParameters = new COpenDocumentTextOutputParameters(enLayoutType);
            bool bImageAsPageBackground = false;
            if (enLayoutType == eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                bImageAsPageBackground = SampleUtils.GetAnswerAsBoolean("Add image as page background?");
                pOdtOutputParameters.AddImageAsPageBackground = bImageAsPageBackground;

                // Here the column mode is asked only when the image background is chosen; DOCX
                // asks it in the opposite case.
                if (bImageAsPageBackground)
                {
                    pOdtOutputParameters.ColumnMode = GetColumnMode(
                                              new List<eColumnMode>
                                                 {eColumnMode.IGNORE_COLUMNS, 
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES,
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK});
                }

            }
            pOdtOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            // Same rule as HTML: graphics and color only when the layout is not body text and no
            // image background is used.
            if (!bImageAsPageBackground && enLayoutType != eLayoutType.CREATE_BODY_TEXT)
            {
                pOdtOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pOdtOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                              });
            }
            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pOdtOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pOdtOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pOdtOutputParameters;
        }

        /// <summary>
        /// RTF asks the same questions in the same order as the OpenDocument builder.
        /// </summary>
        private CRtfOutputParameters GetRtfParameters()
        {
            eLayoutType enLayoutType =
                GetLayoutType(new List<eLayoutType>
                         {eLayoutType.CREATE_BODY_TEXT,
                         eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING,
                         eLayoutType.RECREATE_SOURCE_DOCUMENT});

            CRtfOutputParameters pRtfOutputParameters = new CRtfOutputParameters(enLayoutType);
            bool bImageAsPageBackground = false;
            if (enLayoutType == eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                bImageAsPageBackground = SampleUtils.GetAnswerAsBoolean("Add image as page background?");
                pRtfOutputParameters.AddImageAsPageBackground = bImageAsPageBackground;

                // As for OpenDocument, columns are asked only with an image background.
                if (bImageAsPageBackground)
                {
                    pRtfOutputParameters.ColumnMode = GetColumnMode(
                                              new List<eColumnMode>
                                                 {eColumnMode.IGNORE_COLUMNS, 
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES,
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK});
                }

            }
            pRtfOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            if (!bImageAsPageBackground && enLayoutType != eLayoutType.CREATE_BODY_TEXT)
            {
                pRtfOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pRtfOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                              });
            }
            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pRtfOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pRtfOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pRtfOutputParameters;
        }

        /// <summary>
        /// WordML has no background question, so its graphics and color questions depend on the
        /// layout alone.
        /// </summary>
        private CWordMLOutputParameters GetWordMLParameters()
        {
            eLayoutType enLayoutType =
                GetLayoutType(new List<eLayoutType>
                         {eLayoutType.CREATE_BODY_TEXT,
                          eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING,
                          eLayoutType.RECREATE_SOURCE_DOCUMENT});

            var pWordMlOutputParameters = new CWordMLOutputParameters(enLayoutType);

            // Column mode is asked whenever the recreate-source layout is chosen.
            if (enLayoutType == eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                pWordMlOutputParameters.ColumnMode = GetColumnMode(
                                          new List<eColumnMode>
                                                 {eColumnMode.IGNORE_COLUMNS, 
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES,
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK});
            }

            pWordMlOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            // Graphics and color are asked for the formatting and recreate-source layouts and
            // skipped for body text.
            if (enLayoutType != eLayoutType.CREATE_BODY_TEXT)
            {
                pWordMlOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pWordMlOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                                 {
                                                                                     eRetainColorMode.NO_RETAIN,
                                                                                     eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                                     eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                                 });
            }
            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pWordMlOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pWordMlOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pWordMlOutputParameters;
        }

        /// <summary>
        /// Builds PDF parameters in a fixed order: version, type, font embedding, bookmarks,
        /// encryption, then graphics and color for text-only PDFs, and finally either IHQC or
        /// resolution and compression. Version and type come first because later questions depend
        /// on them.
        /// </summary>
        private CPdfOutputParameters GetPdfParameters()
        {
            Dictionary<int, CPdfOutputParameters.ePdfVersion> PdfVersionDict =
                new Dictionary<int, CPdfOutputParameters.ePdfVersion>
                    {
                        {1, CPdfOutputParameters.ePdfVersion.PDF_1_4},
                        {2, CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_b},
                        {3, CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_a},
                        {4, CPdfOutputParameters.ePdfVersion.PDF_1_5},
                        {5, CPdfOutputParameters.ePdfVersion.PDF_1_6},
                        {6, CPdfOutputParameters.ePdfVersion.PDF_1_7},
                        {7, CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2b},
                        {8, CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2a},
                        {9, CPdfOutputParameters.ePdfVersion.PDF_1_7_3},
                        {10, CPdfOutputParameters.ePdfVersion.PDF_1_7_5},
                        {11, CPdfOutputParameters.ePdfVersion.PDF_1_7_8}
                    };
            Dictionary<int, CPdfOutputParameters.ePdfType> PdfTypeDict =
                new Dictionary<int, CPdfOutputParameters.ePdfType>();

            PdfTypeDict.Add(1, CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT);
            PdfTypeDict.Add(2, CPdfOutputParameters.ePdfType.PDF_TEXT);
            PdfTypeDict.Add(3, CPdfOutputParameters.ePdfType.PDF_TEXT_IMAGE);
            PdfTypeDict.Add(4, CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT_IHQC);

            // Fallbacks for answers outside the menus: version 1.7 and the image-text type.
            CPdfOutputParameters.ePdfVersion selectedPdfVersion = CPdfOutputParameters.ePdfVersion.PDF_1_7;
            CPdfOutputParameters.ePdfType selectedPdfType = CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT;

            Console.WriteLine("PDF versions:");
            Console.WriteLine("(1) PDF 1.4.");
            Console.WriteLine("(2) PDF 1.4 PDF/A-b.");
            Console.WriteLine("(3) PDF 1.4 PDF/A-a.");
            Console.WriteLine("(4) PDF 1.5.");
            Console.WriteLine("(5) PDF 1.6.");
            Console.WriteLine("(6) PDF 1.7.");
            Console.WriteLine("(7) PDF 1.7/A-2b.");
            Console.WriteLine("(8) PDF 1.7/A-2a.");
            Console.WriteLine("(9) PDF 1.7.3.");
            Console.WriteLine("(10) PDF 1.7.5.");
            Console.WriteLine("(11) PDF 1.7.8.");

            int iPdfVersionChoice = SampleUtils.GetAnswerAsInteger("Which PDF version do you want to use?");

            // The dictionary keys match the printed numbers; 7 gives PDF_1_7_PDFA_2b, while 0 or
            // 12 keep the PDF 1.7 fallback.
            if (PdfVersionDict.ContainsKey(iPdfVersionChoice))
            {
                selectedPdfVersion = PdfVersionDict[iPdfVersionChoice];
            }

            Console.WriteLine();
            Console.WriteLine("PDF type:");
            Console.WriteLine("(1) PDF Image-Text.");
            Console.WriteLine("(2) PDF Text.");
            Console.WriteLine("(3) PDF Text-Image.");
            Console.WriteLine("(4) PDF Image-Text IHQC.");

            int iPdfTypeChoice = SampleUtils.GetAnswerAsInteger("Which PDF type do you want to use?");

            // Unlisted answers choose image-text, the same as answer 1.
            switch (iPdfTypeChoice)
            {
                case 1:
                    selectedPdfType = CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT;
                    break;
                case 2:
                    selectedPdfType = CPdfOutputParameters.ePdfType.PDF_TEXT;
                    break;
                case 3:
                    selectedPdfType = CPdfOutputParameters.ePdfType.PDF_TEXT_IMAGE;
                    break;
                case 4:
                    selectedPdfType = CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT_IHQC;
                    break;
                default:
                    selectedPdfType = CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT;
                    break;
            }

            Console.WriteLine();
            bool bEmbedFonts;
            // For PDF_TEXT and PDF_TEXT_IMAGE, the four PDF/A versions force font embedding
            // without a question; every other combination asks. PDF_TEXT with version answer 8
            // embeds silently, PDF_TEXT with answer 6 asks.
            if (selectedPdfType == CPdfOutputParameters.ePdfType.PDF_TEXT ||
                selectedPdfType == CPdfOutputParameters.ePdfType.PDF_TEXT_IMAGE)
            {
                if (selectedPdfVersion == CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_b ||
                    selectedPdfVersion == CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_a ||
                    selectedPdfVersion == CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2a ||
                    selectedPdfVersion == CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2b)
                {
                    bEmbedFonts = true;
                }
                else
                {
                    bEmbedFonts = SampleUtils.GetAnswerAsBoolean("Embed fonts?");
                }
            }
            else
            {
                bEmbedFonts = SampleUtils.GetAnswerAsBoolean("Embed fonts?");
            }


            // Created only once version and type are final, since both go to the constructor;
            // GetIhqcParameters and GetImageCompressionParameters read PdfVersion back from this
            // object.
            CPdfOutputParameters pPdfOutputParameters = new CPdfOutputParameters(selectedPdfType, selectedPdfVersion);


            // A yes gives structured bookmarks; a no sets none explicitly.
            if (SampleUtils.GetAnswerAsBoolean("Create bookmarks"))
            {
                pPdfOutputParameters.BookmarksMode = eBookmarksMode.BOOKMARKS_STRUCTURED;
            }
            else
            {
                pPdfOutputParameters.BookmarksMode = eBookmarksMode.BOOKMARKS_NONE;
            }

            // The font answer gathered earlier is applied here, now that the object exists.
            pPdfOutputParameters.EmbedFonts = bEmbedFonts;

            // Encryption cannot be set on PDF/A documents
            if (selectedPdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_b &&
                selectedPdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_a &&
                selectedPdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2a &&
                selectedPdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_7_PDFA_2b)
            {
                GetEncryptionParameters(pPdfOutputParameters);
            }

            // Only PDF_TEXT asks for graphics and color, and its color list leaves out the
            // background option, so that menu shows two entries.
            if (selectedPdfType == CPdfOutputParameters.ePdfType.PDF_TEXT)
            {
                pPdfOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pPdfOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                              });
            }


            // IHQC gets its own compression settings; every other type asks for an output
            // resolution and JPEG or JPEG 2000 compression instead.
            if (selectedPdfType == CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT_IHQC)
            {

                GetIhqcParameters(pPdfOutputParameters);
            }
            else
            {
                // Retain the resolution of the document - will be the same as the original
                pPdfOutputParameters.OutputImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");
                // The compression quality factor and/or degradation factor in JPEG or JPEG 2000. (Becareful to choose a good value otherwise, the image could be destructed)
                GetImageCompressionParameters(pPdfOutputParameters);
            }

            return pPdfOutputParameters;
        }

        /// <summary>
        /// Follows the PDF builder without version, font or encryption questions; the XPS type
        /// alone drives the later branches.
        /// </summary>
        private CXpsOutputParameters GetXpsParameters()
        {
            Console.WriteLine("XPS type:");
            Console.WriteLine("(1) XPS Image-Text.");
            Console.WriteLine("(2) XPS Text.");
            Console.WriteLine("(3) XPS Text-Image.");
            Console.WriteLine("(4) XPS Image-Text IHQC.");

            int iChoice = SampleUtils.GetAnswerAsInteger("Which XPS type do you want to use?");
            CXpsOutputParameters.eXpsType selectedXpsType;

            // Unlisted answers fall back to image-text.
            switch (iChoice)
            {
                case 1:
                    selectedXpsType = CXpsOutputParameters.eXpsType.XPS_IMAGE_TEXT;
                    break;
                case 2:
                    selectedXpsType = CXpsOutputParameters.eXpsType.XPS_TEXT;
                    break;
                case 3:
                    selectedXpsType = CXpsOutputParameters.eXpsType.XPS_TEXT_IMAGE;
                    break;
                case 4:
                    selectedXpsType = CXpsOutputParameters.eXpsType.XPS_IMAGE_TEXT_IHQC;
                    break;
                default:
                    selectedXpsType = CXpsOutputParameters.eXpsType.XPS_IMAGE_TEXT;
                    break;
            }

            Console.WriteLine();

            CXpsOutputParameters pXpsOutputParameters = new CXpsOutputParameters(selectedXpsType);

            if (SampleUtils.GetAnswerAsBoolean("Create bookmarks"))
            {
                pXpsOutputParameters.BookmarksMode = eBookmarksMode.BOOKMARKS_STRUCTURED;
            }
            else
            {
                pXpsOutputParameters.BookmarksMode = eBookmarksMode.BOOKMARKS_NONE;
            }

            // As for PDF, only the text type asks for graphics and offers a two-entry color list.
            if (selectedXpsType == CXpsOutputParameters.eXpsType.XPS_TEXT)
            {
                pXpsOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pXpsOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                              });
            }


            // The XPS overloads of the IHQC and compression helpers are chosen at compile time
            // from the parameter type.
            if (selectedXpsType == CXpsOutputParameters.eXpsType.XPS_IMAGE_TEXT_IHQC)
            {

                GetIhqcParameters(pXpsOutputParameters);
            }
            else
            {
                // Retain the resolution of the document - will be the same as the original
                pXpsOutputParameters.OutputImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");
                // The compression quality factor and/or degradation factor in JPEG or JPEG 2000. (Becareful to choose a good value otherwise, the image could be destructed)
                GetImageCompressionParameters(pXpsOutputParameters);
            }

            return pXpsOutputParameters;

        }

        /// <summary>
        /// DOCX uses the same three-layout list as HTML and OpenDocument.
        /// </summary>
        private CDocxOutputParameters GetDocxParameters()
        {
            eLayoutType enLayoutType =
                GetLayoutType(new List<eLayoutType>
                         {eLayoutType.CREATE_BODY_TEXT,
                         eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING,
                         eLayoutType.RECREATE_SOURCE_DOCUMENT});

            CDocxOutputParameters pDocxOutputParameters = new CDocxOutputParameters(enLayoutType);
            bool bImageAsPageBackground = false;
            if (enLayoutType == eLayoutType.RECREATE_SOURCE_DOCUMENT)
            {
                bImageAsPageBackground = SampleUtils.GetAnswerAsBoolean("Add image as page background?");
                pDocxOutputParameters.AddImageAsPageBackground = bImageAsPageBackground;

                // Column mode is asked for recreate source only without an image background, the
                // reverse of the OpenDocument and RTF builders.
                if (!bImageAsPageBackground)
                {
                    pDocxOutputParameters.ColumnMode = GetColumnMode(
                                              new List<eColumnMode>
                                                 {eColumnMode.IGNORE_COLUMNS, 
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES,
                                                  eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK});
                }

            }
            pDocxOutputParameters.MergeLinesIntoParagraph = SampleUtils.GetAnswerAsBoolean("Merge lines into paragraphs?");
            // Graphics and color follow the HTML rule: skipped for body text or when the image
            // background is used.
            if (!bImageAsPageBackground && enLayoutType != eLayoutType.CREATE_BODY_TEXT)
            {
                pDocxOutputParameters.IncludeGraphics = SampleUtils.GetAnswerAsBoolean("Include graphics?");
                pDocxOutputParameters.RetainColorMode = GetRetainColorMode(new List<eRetainColorMode>
                                                                              {
                                                                                  eRetainColorMode.NO_RETAIN,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT,
                                                                                  eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND
                                                                              });
            }
            Console.WriteLine("JPEG Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pDocxOutputParameters.JpegQualityFactor = SampleUtils.GetAnswerAsByte("Which JPEG quality factor do you want to use? (0-255):");

            pDocxOutputParameters.ImageResolution = SampleUtils.GetAnswerAsUInteger("Output image resolution (dpi, enter 0 to keep the original):");

            return pDocxOutputParameters;
        }

        /// <summary>
        /// Builds a CEncryptionParameters object and attaches it to the PDF parameters;
        /// GetPdfParameters calls it only for versions outside PDF/A.
        /// </summary>
        private void GetEncryptionParameters(CPdfOutputParameters argPdfOutputParameters)
        {
            Console.WriteLine("Encryption level:");
            Console.WriteLine("(1) None.");
            Console.WriteLine("(2) Default.");
            Console.WriteLine("(4) RC4_128.");
            Console.WriteLine("(5) AES_128.");

            int iChoice = SampleUtils.GetAnswerAsInteger("Which encryption level do you want to use?");
            CEncryptionParameters.eEncryptionLevel selectedEncryptionLevel;

            // The menu lists 1, 2, 4 and 5; any other answer, 3 included, selects no encryption.
            switch (iChoice)
            {
                case 5:
                    selectedEncryptionLevel = CEncryptionParameters.eEncryptionLevel.ENCRYPTION_LEVEL_AES_128;
                    break;
                case 4:
                    selectedEncryptionLevel = CEncryptionParameters.eEncryptionLevel.ENCRYPTION_LEVEL_RC4_128;
                    break;
                case 2:
                    selectedEncryptionLevel = CEncryptionParameters.eEncryptionLevel.ENCRYPTION_LEVEL_DEFAULT;
                    break;
                case 1:
                default:
                    selectedEncryptionLevel = CEncryptionParameters.eEncryptionLevel.ENCRYPTION_LEVEL_NONE;
                    break;
            }

            Console.WriteLine();
            // The object is created and attached even for level none, with no passwords or
            // restrictions set on it.
            CEncryptionParameters pEncryptionParameters = new CEncryptionParameters(selectedEncryptionLevel);

            // Passwords and permissions are gathered only when an encryption level other than none
            // was chosen.
            if (selectedEncryptionLevel != CEncryptionParameters.eEncryptionLevel.ENCRYPTION_LEVEL_NONE)
            {
                CEncryptionParameters.eChangesAllowed selectedChangesAllowed;
                CEncryptionParameters.ePrintingAllowed selectedPrintingAllowed;
                bool bEnableCopying;
                bool bEnableTextAccess;
                String strPasswords = "";
                // We prompt for password
                Console.WriteLine("Document open password:");
                // The open password is taken as typed, without trimming, so leading or trailing
                // spaces become part of it.
                strPasswords = Console.ReadLine();

                pEncryptionParameters.DocumentOpenPassword = strPasswords;

                Console.WriteLine();
                Console.WriteLine("Change permissions password:");
                strPasswords = Console.ReadLine();

                Console.WriteLine();

                // An empty permissions password skips the permission questions and uses the most
                // open choices this menu offers: high-resolution printing, any changes except
                // extracting pages, copying and text access.
                if (strPasswords == string.Empty)
                {
                    selectedPrintingAllowed = CEncryptionParameters.ePrintingAllowed.PRINTING_ALLOWED_HIGH_RESOLUTION;
                    selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_ANY_EXCEPT_EXTRACTING_PAGES;
                    bEnableCopying = bEnableTextAccess = true;
                }
                else
                {
                    Console.WriteLine("Printing allowed:");
                    Console.WriteLine("(1) None.");
                    Console.WriteLine("(2) Low resolution (150 dpi).");
                    Console.WriteLine("(3) High resolution.");

                    int iPrintingChoice = SampleUtils.GetAnswerAsInteger("Which printing permissions do you want to use?");

                    // Unlisted printing answers fall to high resolution, the same as 3.
                    switch (iPrintingChoice)
                    {
                        case 1:
                            selectedPrintingAllowed = CEncryptionParameters.ePrintingAllowed.PRINTING_ALLOWED_NONE;
                            break;
                        case 2:
                            selectedPrintingAllowed = CEncryptionParameters.ePrintingAllowed.PRINTING_ALLOWED_LOW_RESOLUTION;
                            break;
                        case 3:
                        default:
                            selectedPrintingAllowed = CEncryptionParameters.ePrintingAllowed.PRINTING_ALLOWED_HIGH_RESOLUTION;
                            break;
                    }
                    Console.WriteLine();
                    Console.WriteLine("Changes allowed:");
                    Console.WriteLine("(1) None.");
                    Console.WriteLine("(2) Inserting, deleting and rotating pages.");
                    Console.WriteLine("(3) Filling in form fields and signing existing signature fields.");
                    Console.WriteLine("(4) Commenting, filling in form fields and signing existing signature fields.");
                    Console.WriteLine("(5) Any except extracting pages.");

                    int iChangesChoice = SampleUtils.GetAnswerAsInteger("Which writings permissions do you want to use?");

                    // Unlisted change answers fall to any changes except extracting pages, the
                    // same as 5.
                    switch (iChangesChoice)
                    {
                        case 1:
                            selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_NONE;
                            break;
                        case 2:
                            selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_INSERTING_DELETING_ROTATING;
                            break;
                        case 3:
                            selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_FILLING_FORM_DATA_AND_SIGNING;
                            break;
                        case 4:
                            selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_COMMENT_FORM_FIELD_FILLING_SIGNING;
                            break;
                        case 5:
                        default:
                            selectedChangesAllowed = CEncryptionParameters.eChangesAllowed.CHANGES_ALLOWED_ANY_EXCEPT_EXTRACTING_PAGES;
                            break;
                    }


                    Console.WriteLine();

                    bEnableCopying = SampleUtils.GetAnswerAsBoolean("Enable copying of text, images and other content?");

                    // Copying implies text access: the short-circuit skips the screen-reader
                    // question when copying is enabled and asks it only when copying is off.
                    bEnableTextAccess = bEnableCopying ||
                        SampleUtils.GetAnswerAsBoolean("Enable text access for screen reader devices (used e.g. by visually impaired poeple)?");

                }
                // Restrictions are set in both branches with the permissions password as typed,
                // which may be empty.
                pEncryptionParameters.SetRestrictions(strPasswords, selectedPrintingAllowed, selectedChangesAllowed,
                                                                                   bEnableCopying, bEnableTextAccess);
            }

            // Replaces the encryption setting on the PDF parameters with this object.
            argPdfOutputParameters.SetEncryptionParameters(pEncryptionParameters);
        }

        /// <summary>
        /// Builds PDF IHQC settings from the compression and quality answers plus the current
        /// binarization fields, then assigns them to the PDF parameters.
        /// </summary>
        private void GetIhqcParameters(CPdfOutputParameters argPdfOutputParameters)
        {
            CPdfIhqcParameters pIhqcParameters = new CPdfIhqcParameters();

            // Level 0 is the starting value and is kept without a question for the two PDF/A 1.4
            // versions.
            CIhqcParameters.eCompressionLevel selectedCompressionLevel = CIhqcParameters.eCompressionLevel.COMPRESSION_LEVEL_0;
            if (argPdfOutputParameters.PdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_b &&
                argPdfOutputParameters.PdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_a)
            {
                Console.WriteLine("iHQC compression level:");
                Console.WriteLine("(1) Level III (Acrobat 6.0 and higher)");
                Console.WriteLine("(2) Level I (Acrobat 5.0 and higher)");

                // Only answer 1 changes the level, to LEVEL_3; 2 or any other number keeps
                // LEVEL_0.
                if (SampleUtils.GetAnswerAsInteger("Which compression level do you want to use?") == 1)
                {
                    selectedCompressionLevel = CIhqcParameters.eCompressionLevel.COMPRESSION_LEVEL_3;
                }

                Console.WriteLine();
            }

            Console.WriteLine("iHQC quality factor:");
            Console.WriteLine("(1) Minimum size.");
            Console.WriteLine("(2) Very small size.");
            Console.WriteLine("(3) Small size.");
            Console.WriteLine("(4) Favor size over quality.");
            Console.WriteLine("(5) Medium.");
            Console.WriteLine("(6) Favor quality over size.");
            Console.WriteLine("(7) High quality.");
            Console.WriteLine("(8) Very high quality.");
            Console.WriteLine("(9) Maximum quality.");

            int iChoice = SampleUtils.GetAnswerAsInteger("Which quality factor do you want to use?");
            CIhqcParameters.eQualityFactor selectedIhqcQualityFactor;

            // Answers 1 to 9 map to the matching quality factor; 5 and every unlisted answer both
            // land in the default case and select factor 5.
            switch (iChoice)
            {
                case 1:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_1;
                    break;
                case 2:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_2;
                    break;
                case 3:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_3;
                    break;
                case 4:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_4;
                    break;
                case 6:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_6;
                    break;
                case 7:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_7;
                    break;
                case 8:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_8;
                    break;
                case 9:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_9;
                    break;
                default:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_5;
                    break;
            }

            Console.WriteLine();

            // This method sets only level 0 or level 3, so the foreground question is asked
            // exactly when level 3 was not chosen.
            if (selectedCompressionLevel == CIhqcParameters.eCompressionLevel.COMPRESSION_LEVEL_0 ||
               selectedCompressionLevel == CIhqcParameters.eCompressionLevel.COMPRESSION_LEVEL_2)
            {
                Console.WriteLine("High Resolution Foreground");
                Console.WriteLine("This parameter enables a specific mode for working around a bug existing in the native readers of some platforms that does not read properly PDF (Mainly the native reader on MAC OS X and IOS).");
                Console.WriteLine("Most of the PDF readers, including Adobe Reader are able to read properly PDF-iHQC on any platform.");
                Console.WriteLine("");
                pIhqcParameters.HighResolutionForeground = SampleUtils.GetAnswerAsBoolean("Enable?");
            }

            pIhqcParameters.CompressionLevel = selectedCompressionLevel;
            pIhqcParameters.QualityFactor = selectedIhqcQualityFactor;
            // The binarization fields are copied as they stand now; after choosing a fixed
            // threshold of 128 in option 2, AutoAdjust is false and Threshold is 128.
            pIhqcParameters.Smoothing = m_bSmoothColorImage;
            pIhqcParameters.AutoAdjust = !m_bUseFixedThreshold;
            pIhqcParameters.Threshold = m_bThreshold;

            argPdfOutputParameters.IhqcParameters = pIhqcParameters;
        }

        /// <summary>
        /// XPS variant: asks only for the quality factor, fixes the compression level at 0 and has
        /// no foreground question.
        /// </summary>
        private void GetIhqcParameters(CXpsOutputParameters argXpsOutputParameters)
        {
            CIhqcParameters pIhqcParameters = new CIhqcParameters();

            Console.WriteLine("iHQC quality factor:");
            Console.WriteLine("(1) Minimum size.");
            Console.WriteLine("(2) Very small size.");
            Console.WriteLine("(3) Small size.");
            Console.WriteLine("(4) Favor size over quality.");
            Console.WriteLine("(5) Medium.");
            Console.WriteLine("(6) Favor quality over size.");
            Console.WriteLine("(7) High quality.");
            Console.WriteLine("(8) Very high quality.");
            Console.WriteLine("(9) Maximum quality.");

            int iChoice = SampleUtils.GetAnswerAsInteger("Which quality factor do you want to use?");
            CIhqcParameters.eQualityFactor selectedIhqcQualityFactor;

            switch (iChoice)
            {
                case 1:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_1;
                    break;
                case 2:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_2;
                    break;
                case 3:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_3;
                    break;
                case 4:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_4;
                    break;
                case 6:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_6;
                    break;
                case 7:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_7;
                    break;
                case 8:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_8;
                    break;
                case 9:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_9;
                    break;
                default:
                    selectedIhqcQualityFactor = CIhqcParameters.eQualityFactor.QUALITY_FACTOR_5;
                    break;
            }

            Console.WriteLine();

            // The binarization fields are copied at build time, as in the PDF variant.
            pIhqcParameters.CompressionLevel = CIhqcParameters.eCompressionLevel.COMPRESSION_LEVEL_0;
            pIhqcParameters.QualityFactor = selectedIhqcQualityFactor;
            pIhqcParameters.Smoothing = m_bSmoothColorImage;
            pIhqcParameters.AutoAdjust = !m_bUseFixedThreshold;
            pIhqcParameters.Threshold = m_bThreshold;

            argXpsOutputParameters.IhqcParameters = pIhqcParameters;
        }

        /// <summary>
        /// Collects JPEG or JPEG 2000 settings for non-IHQC PDFs; it reads PdfVersion from the
        /// parameters, which the constructor in GetPdfParameters has already set.
        /// </summary>
        private void GetImageCompressionParameters(CPdfOutputParameters argPdfOutputParameters)
        {
            CPdfImageCompressionParameters pImageCompressionParameters = new CPdfImageCompressionParameters();
            bool bUseJpeg2000 = false;
            // JPEG 2000 is offered only outside the PDF 1.4 family; for 1.4, 1.4 PDF/A-b and 1.4
            // PDF/A-a it stays off without a question.
            if (argPdfOutputParameters.PdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4 &&
                argPdfOutputParameters.PdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_b &&
                argPdfOutputParameters.PdfVersion != CPdfOutputParameters.ePdfVersion.PDF_1_4_PDFA_a)
            {
                bUseJpeg2000 = SampleUtils.GetAnswerAsBoolean("Use JPEG 2000 ?");
            }

            pImageCompressionParameters.UseJpeg2000 = bUseJpeg2000;

            Console.WriteLine();

            if (bUseJpeg2000)
            {
                Console.WriteLine("JPEG 2000 Compression Mode:");
                Console.WriteLine("(1) Use quality factor.");
                Console.WriteLine("(2) Use target file size.");
                Console.WriteLine("(3) Use compression ratio.");

                int iChoice = SampleUtils.GetAnswerAsInteger("Which compression mode do you want to use?");

                // Modes 2 and 3 take an unsigned target size or ratio; 1 and every other answer
                // fall to the quality-factor branch.
                switch (iChoice)
                {
                    case 2:
                        pImageCompressionParameters.SetJpeg2000CompressionParameters(CPdfImageCompressionParameters.eJpeg2000CompressionMode.USING_TARGET_FILESIZE,
                            SampleUtils.GetAnswerAsUInteger("JPEG 2000 Target file size:"));
                        break;

                    case 3:
                        pImageCompressionParameters.SetJpeg2000CompressionParameters(CPdfImageCompressionParameters.eJpeg2000CompressionMode.USING_COMPRESSION_RATIO,
                            SampleUtils.GetAnswerAsUInteger("Compression ratio:"));
                        break;

                    default:

                        // The compression quality factor and/or degradation factor in JPEG or JPEG 2000. (Becareful to choose a good value otherwise, the image could be destructed)
                        Console.WriteLine("Image Compression Quality factor:");
                        Console.WriteLine("- 255 guarantees the highest image quality.");
                        Console.WriteLine("- 0 guarantees the best compression.");
                        pImageCompressionParameters.QualityFactor = SampleUtils.GetAnswerAsByte("Which quality factor do you want to use? (0-255):");
                        break;
                }
            }
            else
            {
                // The compression quality factor and/or degradation factor in JPEG or JPEG 2000. (Becareful to choose a good value otherwise, the image could be destructed)
                Console.WriteLine("Image Compression Quality factor:");
                Console.WriteLine("- 255 guarantees the highest image quality.");
                Console.WriteLine("- 0 guarantees the best compression.");
                pImageCompressionParameters.QualityFactor = SampleUtils.GetAnswerAsByte("Which quality factor do you want to use? (0-255):");
            }

            // Attached to the PDF parameters only after all answers are in.
            argPdfOutputParameters.SetImageCompressionParameters(pImageCompressionParameters);
        }

        /// <summary>
        /// XPS offers only a plain quality factor, with no JPEG 2000 choice.
        /// </summary>
        private void GetImageCompressionParameters(CXpsOutputParameters argXpsOutputParameters)
        {
            CXpsImageCompressionParameters pImageCompressionParameters = new CXpsImageCompressionParameters();

            // The compression quality factor and/or degradation factor in JPEG or JPEG 2000. (Becareful to choose a good value otherwise, the image could be destructed)
            Console.WriteLine("Image Compression Quality factor:");
            Console.WriteLine("- 255 guarantees the highest image quality.");
            Console.WriteLine("- 0 guarantees the best compression.");
            pImageCompressionParameters.QualityFactor = SampleUtils.GetAnswerAsByte("Which quality factor do you want to use? (0-255):");
            argXpsOutputParameters.SetImageCompressionParameters(pImageCompressionParameters);
        }

        /// <summary>
        /// Shows only the color modes in the given list, numbered from 1 in list order, and returns
        /// the one picked; the dictionary supplies just the labels, so every listed mode needs an
        /// entry there or the indexer throws KeyNotFoundException.
        /// </summary>
        private eRetainColorMode GetRetainColorMode(List<eRetainColorMode> listAvailableColorModes)
        {
            Dictionary<eRetainColorMode, String> dictUiRetainColorMode = new Dictionary<eRetainColorMode, string>
                {
                    {eRetainColorMode.NO_RETAIN, "Retain no color."},
                    {eRetainColorMode.RETAIN_COLOR_OF_TEXT, "Retain color of text."},
                    {eRetainColorMode.RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND, "Retain color of text and color of background."}
                };

            Console.WriteLine("Mode for retaining colors:");

            int iKey = 1;
            foreach (eRetainColorMode enRetainColorMode in listAvailableColorModes)
            {
                Console.WriteLine(String.Format("({0}) {1}", iKey, dictUiRetainColorMode[enRetainColorMode]));
                iKey++;
            }

            // The range passed is 1 to the list length, and the answer becomes a list index by
            // subtracting 1; with the two-mode PDF list, answer 2 returns RETAIN_COLOR_OF_TEXT.
            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which mode do you want to use?",
                                                                  1, listAvailableColorModes.Count);

            Console.WriteLine();


            return listAvailableColorModes[iUserChoice - 1];
        }

        /// <summary>
        /// Uses the same numbering as GetRetainColorMode: the caller's list order decides which
        /// number means which layout.
        /// </summary>
        private eLayoutType GetLayoutType(List<eLayoutType> listAvailableLayoutTypes)
        {
            Dictionary<eLayoutType, String> dictUiLayoutType = new Dictionary<eLayoutType, string>
                {
                    {eLayoutType.CREATE_BODY_TEXT, "Create body text."},
                    {eLayoutType.RETAIN_WORD_AND_PARAGRAPH_FORMATTING, "Retain word and paragraph formatting."},
                    {eLayoutType.RECREATE_SOURCE_DOCUMENT, "Recreate source document."}
                };

            int iKey = 1;
            Console.WriteLine("Layout:");
            foreach (eLayoutType enLayoutType in listAvailableLayoutTypes)
            {
                Console.WriteLine(String.Format("({0}) {1}", iKey, dictUiLayoutType[enLayoutType]));
                iKey++;
            }

            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which layout do you want to use?",
                                                               1, listAvailableLayoutTypes.Count);

            Console.WriteLine();


            // For the XLSX list, answer 1 returns RECREATE_SOURCE_DOCUMENT; for the HTML list it
            // returns CREATE_BODY_TEXT.
            return listAvailableLayoutTypes[iUserChoice - 1];
        }

        /// <summary>
        /// Same numbering for column modes; every caller passes the three modes in the same order.
        /// </summary>
        private eColumnMode GetColumnMode(List<eColumnMode> listAvailableColumnModes)
        {
            Dictionary<eColumnMode, String> dictUiColumnMode = new Dictionary<eColumnMode, string>
                {
                    {eColumnMode.IGNORE_COLUMNS, "Ignore columns."},
                    {eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES, "Use columns instead of frames."},
                    {eColumnMode.USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK, "Use columns instead of frames and insert column breaks."}
                };

            int iKey = 1;
            Console.WriteLine("Mode for the columns:");
            foreach (eColumnMode enColumnMode in listAvailableColumnModes)
            {
                Console.WriteLine(String.Format("({0}) {1}", iKey, dictUiColumnMode[enColumnMode]));
                iKey++;
            }

            int iUserChoice = SampleUtils.GetAnswerAsInteger("Which mode do you want to use?",
                                                               1, listAvailableColumnModes.Count);

            Console.WriteLine();


            return listAvailableColumnModes[iUserChoice - 1];
        }

        /// <summary>
        /// Resets the settings fields and rebuilds the recognizer's context and binarization
        /// options from them; the chosen output format is left alone.
        /// </summary>
        private void RestoreParameters(CPageRecognition argPageRecognition)
        {
            // InitializeParameters resets every settings field, including the memory model and
            // thread count, which therefore return to 0 as well.
            InitializeParameters();

            // Create new recognition context with its default language (English)
            using (COcrContext Context = new COcrContext(m_lLanguage))
            argPageRecognition.Context = Context;

            // Create new binarization options with the default values
            using (CBinarizeOptions BinarizationOptions = new CBinarizeOptions(m_bSmoothColorImage, false,
                                                                                  !m_bUseFixedThreshold, m_bThreshold))
            argPageRecognition.BinarizationOptions = BinarizationOptions;

            // Restore detect orientation to its deafult value
            m_bDetectTextOrientation = false;
            // Orientation detection and RotatePage end in the same state option 2 leaves when
            // orientation detection is answered no.
            argPageRecognition.DetectOrientation = m_bDetectTextOrientation;

            // Set the default rotate page to true
            argPageRecognition.RotatePage = true;
        }

        /// <summary>
        /// Repeats the submenu until option 3 is chosen, so several changes can be made in one
        /// visit.
        /// </summary>
        private void GetMemoryAndThreadOptions()
        {
            while (true)
            {
                Console.WriteLine();
                Console.WriteLine("(1) Change memory usage model");
                Console.WriteLine("(2) Change threading behavior");
                Console.WriteLine("(3) Return to main menu");

                // Answer 3 returns straight to the main menu.
                int iMenuOption = SampleUtils.GetAnswerAsInteger("Please select an option", 1, 3);
                Console.WriteLine();

                switch (iMenuOption)
                {
                    case 1:
                        ChangeMemoryModel();
                        break;
                    case 2:
                        ChangeThreadUsage();
                        break;
                    case 3:
                        return;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Explains the two page stores and records the choice in m_uiMemoryModel.
        /// </summary>
        private void ChangeMemoryModel()
        {
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("iDRS SDK allows the integrators to define page sets containing the recognized data that will be used during document creation.");
            Console.WriteLine("By default iDRS SDK is shipped with 2 classes that expose different behavior in terms of memory usage.");
            Console.WriteLine("  CMemoryPageSet (1) - stores all recognized pages in memory. Has a speed advantage at the cost of memory consumption.");
            Console.WriteLine("  CPersistentPageSet (2) - stores all recognized pages in temporary files. Has the advantage of being capable of creating large documents with low memory footprint, at the cost of speed.");
            Console.WriteLine();

            Console.WriteLine("(1) High memory usage");
            Console.WriteLine("(2) Temporary file usage");
            Console.WriteLine("(3) Return to previous menu");

            Console.WriteLine();

            int iMenuOption = SampleUtils.GetAnswerAsInteger("Please select an option", 1, 3);
            if (iMenuOption == 1 || iMenuOption == 2)
            {
                // Menu numbers are shifted down by one: 1 becomes 0 for memory, 2 becomes 1 for
                // temporary files; 3 leaves the current model unchanged.
                m_uiMemoryModel = (uint)(iMenuOption - 1);
            }
            Console.WriteLine();
        }

        /// <summary>
        /// Reads a thread count and stores it for the next document build.
        /// </summary>
        private void ChangeThreadUsage()
        {
            int iProcessorCount = Environment.ProcessorCount;

            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("iDRS SDK allows the integrators to specify the number of threads to use when creating output documents.");
            Console.WriteLine("Please note that setting the thread count to a larger value than the available CPU cores can degrade the overall performance.");
            Console.WriteLine();

            Console.WriteLine("Your current computer has {0} available cores", iProcessorCount);
            Console.WriteLine("Available options:");
            Console.WriteLine("0 - allow iDRS to chose the optimal value for processor usage");
            Console.WriteLine("1 - single thread");
            Console.WriteLine("2 to {0} (or more) threads", iProcessorCount);

            // The range passed is 0 to the processor count and the result is cast to uint; on an
            // 8-core machine that allows 0 to 8.
            m_uiThreadCount = (uint)SampleUtils.GetAnswerAsInteger("Please enter the desired number of threads", 0, iProcessorCount);
        }
    }
}
