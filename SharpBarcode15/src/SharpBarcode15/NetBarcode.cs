/*
 * Runs a console demo that reads barcodes from image files using the iDRS toolkit. Main sets up
 * the toolkit, checks that the BARCODE, PREPRO and IMAGE_FILE modules are ready, runs the menu
 * loop, and then unloads the toolkit. RunDemo owns one engine object, one page recognition object
 * and one barcode context for the whole session. The menu choices change the context, the
 * binarization options, the perspective flag or the thread count. After any choice that changes
 * the context, the context is assigned to the page recognition object again, so the next call to
 * AnalyzeImage uses the current object. Toolkit exceptions are caught for each menu choice, so one
 * failed image or setting does not end the loop.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using IDRSNET;
using System.Diagnostics;
using iDRSSetupLibNet;

namespace SharpBarcode15
{
    /// <summary>
    /// In this sample read barcode information from an image
    /// </summary>
    public class NetBarcode
    {
        /// <summary>
        /// Main runs on a single-threaded apartment thread. If setup fails, Main returns at once,
        /// before the readiness check and before CIDRSSetup.Unload is called.
        /// </summary>
        [STAThread()]
        static void Main(string[] args)
        {
            PrintProgramInformation();
            SampleSetup sampleSetup = new SampleSetup();
            if (!sampleSetup.SetupIDRS())
                return;

            // The flags map in order to OCR, BARCODE, DOCUMENT_OUTPUT, PREPRO and IMAGE_FILE. Only
            // the BARCODE, PREPRO and IMAGE_FILE modules are required here.
            if (SampleUtils.IsIDRSEnvironmentReady(false, true, false, true, true))
                RunDemo();
            else
            {
                Console.WriteLine("iDRS is not correctly configured. Application will be closed.");
                Console.WriteLine("Press any key to continue...");
                Console.Read();
            }

            // Unload runs after the demo finishes and also after a failed readiness check.
            CIDRSSetup.Unload();
        }

        private static void PrintProgramInformation()
        {
            Console.WriteLine("The CsBarcode15 program is a console application that illustrates the use of iDRS15 SDK for performing full-page barcode recognition using C#.");
            Console.WriteLine("The application also shows you how to setup iDRS15 SDK environment in order to perform barcode recognition.");
            Console.WriteLine("Full source code for the program can be found in folder samples\\dotnet\\Barcode.");
            Console.WriteLine();
        }

        /// <summary>
        /// Run a demo to detect one or more barcode symbologies
        /// </summary>
        private static void RunDemo()
        {
            // This outer try catches toolkit errors thrown while the three long-lived objects are
            // being built. Errors raised by a single menu choice are handled by the inner catch
            // instead.
            try
            {
                CIDRS objIDRS = new CIDRS();
                CBarcodeContext objBarcodeContext = new CBarcodeContext();

                // The page recognition object is tied to objIDRS. It only sees context changes
                // when its Context property is set again, which is why every choice that changes
                // the context reassigns it.
                CPageRecognition objPageRecognition = new CPageRecognition(objIDRS);
                objPageRecognition.Context = objBarcodeContext;

                // The perspective flag starts out as whether the PREPRO perspective extension is
                // ready. Option 5 later replaces it with the user's answer, and that answer is not
                // checked against the extension again.
                bool bIsPerspectiveCorrectionReady = CIDRSSetup.IsExtensionReady(eModule.PREPRO,
                                                                                 Extension.PREPRO_PERSPECTIVE);
                // A thread count of 0 is offered by GetThreadCount as letting iDRS choose the
                // value, and it stays 0 until option 6 is used.
                uint uiThreadCount = 0;

                string strReadValue = "";
                do
                {
                    strReadValue = DisplayMenuAndReadOption();
                    try
                    {
                        // The option arrives already trimmed and lower-cased. "7" falls through to
                        // an empty case, and the loop condition then ends the session.
                        switch (strReadValue)
                        {
                            case "1":
                                AnalyzeImage(objIDRS, objPageRecognition, bIsPerspectiveCorrectionReady, uiThreadCount);
                                break;

                            case "2":
                                // The context is passed by ref because choosing all types inside
                                // SetBarcodeParameters disposes it and creates a new one. Setting
                                // Context afterwards hands the new object to the page recognition.
                                SetBarcodeParameters(ref objBarcodeContext);
                                objPageRecognition.Context = objBarcodeContext;
                                break;

                            case "3":
                                CIDRSBarcodeAdvancedParameters advancedParameters = GetBarcodeAdvancedParameters();
                                // The advanced parameters are applied with eBarcodeType.UNKNOWN as
                                // the type argument, and they overwrite what an earlier use of
                                // option 3 set.
                                objBarcodeContext.SetTypeParameters(eBarcodeType.UNKNOWN, advancedParameters);
                                objPageRecognition.Context = objBarcodeContext;
                                break;
                            case "4":
                                // The old context is disposed before it is replaced, as the "all
                                // types" choice of SetBarcodeParameters does.
                                objBarcodeContext.Dispose();
                                objBarcodeContext = new CBarcodeContext();
                                objPageRecognition.Context = objBarcodeContext;
                                break;

                            case "5":
                                // Each visit builds a new CBarcodeOptions object from the user's
                                // answers, so the earlier binarization settings are not kept.
                                objPageRecognition.BinarizationOptions = SelectBinarizeOptions();

                                Console.WriteLine("Correct perspective distortion (y/n):");
                                // The answer only takes effect for the next image, because
                                // AnalyzeImage receives the flag as an argument on each call.
                                bIsPerspectiveCorrectionReady = GetAnswerYesNoFromConsole();
                                break;

                            case "6":
                                // The new count is applied inside AnalyzeImage just before each
                                // recognition, not here.
                                uiThreadCount = GetThreadCount();
                                break;

                            case "7":
                                break;

                            default:
                                Console.WriteLine("Invalid option.");
                                break;
                        }
                    }
                    catch (CIDRSException e)
                    {
                        // After a toolkit error, the same engine, context and recognition objects
                        // are kept, and the menu is shown again once Enter is pressed.
                        DisplayException(e);
                        Console.WriteLine("Press the enter key to continue ...");
                        Console.ReadLine();
                    }
                    Console.WriteLine();
                } while (strReadValue != "7");

                // The objects are disposed in the reverse order of their creation: recognition
                // first, then context, then engine.
                objPageRecognition.Dispose();
                objBarcodeContext.Dispose();
                objIDRS.Dispose();
            }
            catch (CIDRSException e)
            {
                DisplayException(e);
                Console.WriteLine("Press any key to continue ...");
                Console.Read();
            }
        }

        /// <summary>
        /// Unlike SampleUtils.GetAnswerAsBoolean, this does not trim, so "y " is rejected and asked
        /// again. The end of the input counts as "n".
        /// </summary>
        private static bool GetAnswerYesNoFromConsole()
        {
            string strAnswer = "";
            do
            {
                // Lower-casing means "Y" and "N" are accepted as well.
                strAnswer = (Console.ReadLine() ?? "n").ToLower();
            } while (!strAnswer.Equals("y") && !strAnswer.Equals("n"));

            Console.WriteLine("");
            if (strAnswer.Equals("y"))
                return true;
            return false;
        }

        /// <summary>
        /// Prints one block for each barcode data entry in each barcode zone of the page's results.
        /// Zones of any other type are skipped.
        /// </summary>
        private static void ShowBarcodeInfo(CPage argPage)
        {
            // The using block disposes the CPageResults once printing is done. The page itself
            // stays owned by the caller.
            using (CPageResults objPageResults = new CPageResults(argPage))
            {
                CIDRSDocPage objDocPage = objPageResults.GetDocPage();
                foreach (CIDRSDocZone objCurrentZone in objDocPage.Zones)
                {
                    if (objCurrentZone.ZoneType == eZoneType.BARCODE)
                    {
                        foreach (CIDRSDocBarcodeData objBarcodeData in objCurrentZone.BarcodeZone.BarcodeDataVector)
                        {
                            // The rectangle belongs to the zone, so when a zone holds several data
                            // entries, each one is printed with the same coordinates.
                            CIDRSRect objRectangle = objCurrentZone.Coordinates;
                            Console.WriteLine("Barcode: ");
                            Console.WriteLine("  X0: " + objRectangle.Left.ToString());
                            Console.WriteLine("  X1: " + objRectangle.Right.ToString());
                            Console.WriteLine("  Y0: " + objRectangle.Top.ToString());
                            Console.WriteLine("  Y1: " + objRectangle.Bottom.ToString());
                            Console.WriteLine("  Type: " + objBarcodeData.BarcodeType);
                            Console.WriteLine("  Orientation: " + objBarcodeData.Orientation + " degrees");
                            Console.WriteLine("  Confidence level = " + objBarcodeData.Confidence);
                            Console.WriteLine("  Text solution of the barcode engine = " + objBarcodeData.Text);
                            Console.WriteLine("");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prints three timings, each as minutes, seconds and milliseconds.
        /// </summary>
        private static void ShowProcessDuration(CStopwatch argStopWatchTotal, CStopwatch argStopWatchLoad, CStopwatch argStopWatchAnalysis)
        {
            uint uiHours = 0;
            uint uiMin = 0;
            uint uiSec = 0;
            uint uiMSec = 0;

            // The same four variables are filled by each GetElapsedTime call through ref, and they
            // are printed before the next call overwrites them.
            argStopWatchTotal.GetElapsedTime(ref uiHours, ref uiMin, ref uiSec, ref uiMSec);
            Console.WriteLine("Total elapsed time: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMSec.ToString() + "ms");

            argStopWatchLoad.GetElapsedTime(ref uiHours, ref uiMin, ref uiSec, ref uiMSec);
            Console.WriteLine("File loading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMSec.ToString() + "ms");

            argStopWatchAnalysis.GetElapsedTime(ref uiHours, ref uiMin, ref uiSec, ref uiMSec);
            Console.WriteLine("Barcode reading: " + uiMin.ToString() + "m " + uiSec.ToString() + "s " + uiMSec.ToString() + "ms");
        }

        private static string DisplayMenuAndReadOption()
        {
            Console.WriteLine("Main menu");
            Console.WriteLine("(1) Process an image.");
            Console.WriteLine("(2) Change barcode parameters.");
            Console.WriteLine("(3) Change advanced barcode parameters.");
            Console.WriteLine("(4) Restore barcode parameters to their default values.");
            Console.WriteLine("(5) Change binarization parameters.");
            Console.WriteLine("(6) Change the worker thread count.");
            Console.WriteLine("(7) Exit.");
            // Trimming and lower-casing let an input such as " 3 " match case "3" in RunDemo.
            return Console.ReadLine().ToLower().Trim();
        }

        /// <summary>
        /// Uses three stopwatches. The load timer covers loading plus the optional perspective
        /// correction, the barcode timer covers recognition, and the total timer spans both, so
        /// total is roughly load plus barcode reading.
        /// </summary>
        private static void AnalyzeImage(CIDRS argIdrs, CPageRecognition argPageRecognition, bool bPerspectiveCorrection, uint uiThreadCount)
        {
            CStopwatch swTotal = new CStopwatch();
            CStopwatch swLoad = new CStopwatch();
            CStopwatch swBarcode = new CStopwatch();

            try
            {
                Console.WriteLine("Please enter the path of the image to process:");
                String imagepath = Console.ReadLine();
                // A missing path returns before any page is created. The finally block still
                // disposes the three stopwatches.
                if (!File.Exists(imagepath))
                {
                    Console.WriteLine("File does not exists!");
                    Console.WriteLine("");
                    return;
                }

                // Perform barcode recognition on an image
                using (CPage objPage = new CPage(argIdrs)) 
                {
                    // The total and load timers start together, so the time spent loading counts
                    // toward both.
                    swTotal.Start();
                    swLoad.Start();
                    objPage.LoadSourceImage(imagepath, true);

                    // The flag comes from RunDemo. It is either the extension-ready result or the
                    // user's later answer to option 5.
                    if (bPerspectiveCorrection)
                    {
                        using (CImageSource objImageSource = new CImageSource(argIdrs))
                        {
                            // Only a source that the toolkit classifies as a camera image goes
                            // through CPerspective; flat scans are left as they are.
                            if (objImageSource.GetSourceType(objPage) == CImageSource.SourceType.CAMERA)
                            {
                                using (CPerspective objImagePerspective = new CPerspective(objPage))
                                {
                                    // The corners read from the Corners property are passed back
                                    // unchanged to Correct.
                                    PerspectiveCorners objCorners = objImagePerspective.Corners;
                                    objImagePerspective.Correct(objCorners);
                                }
                            }
                        }
                    }
                    // Stopping the load timer here puts any perspective correction inside the load
                    // timing.
                    swLoad.Stop();

                    swBarcode.Start();
                    // The thread count is set on each call, so a change made through option 6
                    // applies from the next image on.
                    argPageRecognition.WorkerThreadCount = uiThreadCount;
                    // Only the BARCODE recognition engine is requested.
                    argPageRecognition.RecognizePage(objPage, RecognitionEngines.BARCODE, false);
                    swBarcode.Stop();
                    // Both timers stop before any printing, so the time spent writing results is
                    // not included in the timings.
                    swTotal.Stop();

                    // Access barcode result list
                    ShowBarcodeInfo(objPage);
                    ShowProcessDuration(swTotal, swLoad, swBarcode);
                }
            }
            catch (CIDRSException e)
            {
                // A toolkit error here is reported and absorbed, so RunDemo's catch never sees it
                // and the menu continues without the "press enter" pause.
                DisplayException(e);
            }
            finally
            {
                // This block runs on every path, including the early return for a missing file and
                // the error path.
                swTotal.Dispose();
                swLoad.Dispose();
                swBarcode.Dispose();
            }
        }

        /// <summary>
        /// Writes to standard output and gives no code-specific hint, unlike
        /// SampleUtils.ReportException, which writes to standard error.
        /// </summary>
        private static void DisplayException(CIDRSException argIDRSException)
        {
            Console.WriteLine("An error occurred during processing.");
            Console.WriteLine("Source:" + argIDRSException.SrcFile);
            Console.WriteLine("Line:" + argIDRSException.SrcLine.ToString());
            Console.WriteLine("Code:" + argIDRSException.ErCode.ToString());
        }

        private static void SetBarcodeParameters(ref CBarcodeContext objBarcodeContext)
        {
            eBarcodeType eBarcodeTypeChosen;
            // A specific type limits BarcodeSet to that single type. Choosing all types instead
            // replaces the context with a fresh one, so earlier settings on the old object,
            // including advanced parameters from option 3, are dropped with it.
            if (SelectBarcodeType(out eBarcodeTypeChosen))
                objBarcodeContext.BarcodeSet = new List<eBarcodeType> { eBarcodeTypeChosen };
            else
            {
                objBarcodeContext.Dispose();
                objBarcodeContext = new CBarcodeContext();
            }
            // The remaining settings are applied to whichever context is current after the branch
            // above.
            objBarcodeContext.GlobalProcessing = SelectGlobalProcessing();
            objBarcodeContext.WorkDepth = SelectWorkDepth();

            Console.WriteLine("Minimum barcode height (in pixels), 0 for automatic:");
            // Each height accepts any value from 0 up to Int32.MaxValue.
            int iMinBarcodeHeight = SampleUtils.ReadValueFromConsole(0, Int32.MaxValue);

            Console.WriteLine("Maximum barcode height (in pixels), 0 for automatic:");
            int iMaxBarcodeHeight = SampleUtils.ReadValueFromConsole(0, Int32.MaxValue);

            objBarcodeContext.SetBarcodeSize(iMinBarcodeHeight, iMaxBarcodeHeight);
            objBarcodeContext.DetectSlantedBarcodes = SelectSlantedProcessing();
        }

        /// <summary>
        /// Builds a new advanced-parameters object on each call, filled from the user's answers.
        /// </summary>
        private static CIDRSBarcodeAdvancedParameters GetBarcodeAdvancedParameters()
        {
            CIDRSBarcodeAdvancedParameters objBarcodeAdvancedParameters = new CIDRSBarcodeAdvancedParameters();
            Console.WriteLine("Expected barcode minimum length (number of symbols), 0 for automatic:");
            objBarcodeAdvancedParameters.MinLength = SampleUtils.ReadValueFromConsole(0, Int32.MaxValue);

            Console.WriteLine("Expected barcode maximum length (number of symbols), 0 for automatic:");
            objBarcodeAdvancedParameters.MaxLength = SampleUtils.ReadValueFromConsole(0, Int32.MaxValue);

            Console.WriteLine("Allow partial barcode detection (y/n):");
            objBarcodeAdvancedParameters.DetectPartialBarcodes = GetAnswerYesNoFromConsole();

            // Directions start at NONE and are combined with OR. For example, answering y, n, y, n
            // gives LEFT_TO_RIGHT | TOP_TO_BOTTOM.
            objBarcodeAdvancedParameters.DetectionDirections = eBarcodeDirection.NONE;
            Console.WriteLine("Detect left to right barcodes (y/n):");
            if (GetAnswerYesNoFromConsole())
                objBarcodeAdvancedParameters.DetectionDirections |= eBarcodeDirection.LEFT_TO_RIGHT;

            Console.WriteLine("Detect right to left barcodes (y/n):");
            if (GetAnswerYesNoFromConsole())
                objBarcodeAdvancedParameters.DetectionDirections |= eBarcodeDirection.RIGHT_TO_LEFT;

            Console.WriteLine("Detect top to bottom barcodes (y/n):");
            if (GetAnswerYesNoFromConsole())
                objBarcodeAdvancedParameters.DetectionDirections |= eBarcodeDirection.TOP_TO_BOTTOM;

            Console.WriteLine("Detect bottom to top barcodes (y/n):");
            if (GetAnswerYesNoFromConsole())
                objBarcodeAdvancedParameters.DetectionDirections |= eBarcodeDirection.BOTTOM_TO_TOP;

            // if none selected, set to any direction
            if (objBarcodeAdvancedParameters.DetectionDirections == eBarcodeDirection.NONE)
                objBarcodeAdvancedParameters.DetectionDirections = eBarcodeDirection.LEFT_TO_RIGHT | eBarcodeDirection.RIGHT_TO_LEFT | eBarcodeDirection.TOP_TO_BOTTOM | eBarcodeDirection.BOTTOM_TO_TOP;

            // The returned object is handed to SetTypeParameters by RunDemo.
            return objBarcodeAdvancedParameters;
        }

        /// <summary>
        /// The third constructor argument follows the fixed-threshold answer: false together with
        /// the user's threshold, or true together with 0. The second argument is false in both
        /// cases.
        /// </summary>
        private static CBinarizeOptions SelectBinarizeOptions()
        {
            CBinarizeOptions objBinarizeOptions = null;
            Console.WriteLine("Smooth color image (y/n):");
            bool bIsSmoothEnabled = GetAnswerYesNoFromConsole();

            Console.WriteLine("Use a fixed threshold (y/n):");
            if (GetAnswerYesNoFromConsole())
            {
                Console.WriteLine("Enter a threshold (0-255):");
                // The range 0 to 255 guarantees that the cast to byte below loses nothing.
                int iThreshold = SampleUtils.ReadValueFromConsole(byte.MinValue, byte.MaxValue);
                objBinarizeOptions = new CBinarizeOptions(bIsSmoothEnabled, false, false, (byte)iThreshold);
            }
            else
            {
                objBinarizeOptions = new CBinarizeOptions(bIsSmoothEnabled, false, true, 0);
            }
            return objBinarizeOptions;
        }

        /// <summary>
        /// Any integer that is a defined eBarcodeType value is accepted, whether or not it appears
        /// in the printed list. Input that does not parse, or that is not a defined value, shows
        /// the list again.
        /// </summary>
        private static bool SelectBarcodeType(out eBarcodeType eBarcodeTypeSelected)
        {
            // This default is only returned if the loop exits, which requires a valid choice
            // first.
            eBarcodeTypeSelected = eBarcodeType.UNKNOWN;

            bool bTypeRead = false;
            while (!bTypeRead)
            {
                Console.WriteLine("(0) All barcode types that are allowed by the license.");
                Console.WriteLine("(1) EAN13, EAN encoding 13 digits.");
                Console.WriteLine("(2) EAN8, EAN encoding 8 digits. ");
                Console.WriteLine("(5) MSI Plessey.");
                Console.WriteLine("(6) MSI Pharma.");
                Console.WriteLine("(7) UPC-A.");
                Console.WriteLine("(8) UPC-E.");
                Console.WriteLine("(9) Codabar.");
                Console.WriteLine("(10) Interleaved 2 of 5.");
                Console.WriteLine("(12) Code 39.");
                Console.WriteLine("(13) Code 39 extended.");
                Console.WriteLine("(14) Code 39 HIBC.");
                Console.WriteLine("(15) Code 93.");
                Console.WriteLine("(16) Code 128.");
                Console.WriteLine("(17) PDF 417.");
                Console.WriteLine("(18) Postnet.");
                Console.WriteLine("(19) Postnet 32.");
                Console.WriteLine("(20) Postnet 52.");
                Console.WriteLine("(21) Postnet 62.");
                Console.WriteLine("(22) Patchcode.");
                Console.WriteLine("(23) UCC_128.");
                Console.WriteLine("(31) QR code.");
                Console.WriteLine("(32) DataMatrix.");
                string strBarcodeTypeConsoleRead = Console.ReadLine();
                Console.WriteLine();

                int iBarcodeTypeSelected = -1;

                // TryParse rejects non-numeric text, and the enum check rejects numbers that are
                // not values of eBarcodeType.
                if (Int32.TryParse(strBarcodeTypeConsoleRead, out iBarcodeTypeSelected) &&
                    Enum.GetValues(typeof(eBarcodeType)).Cast<int>().Contains(iBarcodeTypeSelected))
                {
                    eBarcodeTypeSelected = (eBarcodeType)iBarcodeTypeSelected;
                    bTypeRead = true;
                }
            }
            // Returns false when the choice equals eBarcodeType.UNKNOWN, which
            // SetBarcodeParameters treats as the all-types option.
            return (eBarcodeTypeSelected != eBarcodeType.UNKNOWN);
        }

        private static bool SelectGlobalProcessing()
        {
            Console.WriteLine("The global processing flag must be:");
            Console.WriteLine("- enabled for flatbed scanners,");
            Console.WriteLine("- disabled for pen scanners (such as the IRISPen).");
            Console.WriteLine("Global processing (y/n):");
            return GetAnswerYesNoFromConsole();
        }

        private static byte SelectWorkDepth()
        {
            Console.WriteLine("The work depth depends on the document quality:");
            Console.WriteLine("- 0 means faster processing of well-printed (and scanned) barcodes,");
            Console.WriteLine("- 100 means slower processing of low-quality barcodes.");
            Console.WriteLine("Work depth (0-100):");
            // The range 0 to 100 keeps the cast to byte lossless.
            return (byte)SampleUtils.ReadValueFromConsole(0, 100);
        }

        private static bool SelectSlantedProcessing()
        {
            Console.WriteLine("Warning: slanted barcode detection increases the process time.");
            Console.WriteLine("Detect slanted barcodes (y/n):");
            return GetAnswerYesNoFromConsole();
        }

        private static UInt32 GetThreadCount()
        {
            // The core count is only displayed to the user and does not limit the answer.
            int iProcessorCount = Environment.ProcessorCount;

            Console.WriteLine();
            Console.WriteLine("iDRS SDK can perform barcode recognition using several threads at the same time.");
            Console.WriteLine("Please note that setting the thread count to a value larger than the number of available CPU cores can degrade the overall performance.");
            Console.WriteLine();

            Console.WriteLine("Your current computer has {0} available cores", iProcessorCount);
            Console.WriteLine("Available options:");
            Console.WriteLine("0 - allow iDRS to chose the optimal value for processor usage");
            Console.WriteLine("1 - single thread");
            Console.WriteLine("2 to {0} (or more) threads", iProcessorCount);

            // Accepts 0 to Int16.MaxValue, that is 32767. Because the value is never negative, the
            // cast to UInt32 keeps it unchanged.
            int iThreadCount = SampleUtils.GetAnswerAsInteger("Please enter the desired number of threads", 0, Int16.MaxValue);

            return (UInt32)iThreadCount;
        }
    }
}
