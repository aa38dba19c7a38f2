using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using IDRSNET;
using iDRSSetupLibNet;

namespace ZonalRecognition
{
    /// <summary>
    /// A class implementing a sample application handling zonal recognition.
    /// </summary>
    public class CZonalRecognitionApplication
    {        
        #region Members

        /// <summary>
        /// Menu codes are compared as strings against trimmed input, so only an exact "1".."9"
        /// matches.
        /// </summary>
        const String MENU_RECOGNITION = "1";
        const String MENU_ZONAL_PARAMETERS = "2";
        const String MENU_PREPROCESSING_PARAMETERS = "3";
        const String MENU_DISPLAY_ZONES = "4";
        const String MENU_RESTORE_PARAMETERS = "5";
        const String MENU_EDIT_CONTEXTS = "6";
        const String MENU_PRINT_ZONES = "7";
        const String MENU_PRINT_CONTEXTS = "8";
        const String MENU_EXIT = "9";

        Language m_evLanguage;
        CMultiContext m_objMultiContext;

        Boolean m_bDeskew;
        Boolean m_bUseFixedThreshold;
        Boolean m_bSmoothColorImage;
        Boolean m_bPerspectiveCorrection;
        /// <summary>
        /// Used only when m_bUseFixedThreshold is true; otherwise the binarization is told to pick
        /// the threshold itself.
        /// </summary>
        byte m_bThreshold;
        Boolean m_bDetectTextOrientation;

        #endregion Members

        public CZonalRecognitionApplication()
        {
        }

        #region Methods
        /// <summary>
        /// Launch the talking menu of the application.
        /// </summary>        
        public void Run()
        {
            // This outer catch covers SDK failures during setup; errors inside the menu loop are
            // caught per choice so the loop continues.
            try
            {
                // Initialize members.
                InitializeParameters();

                using (CIDRS objIDRS = new CIDRS())
                {        
                    // Create the page recognition object.
                    using (CPageRecognition objPageRecognition = new CPageRecognition(objIDRS))
                    {
                        // Prepare a multicontext object to handle zonal recognition.
                        m_objMultiContext = new CMultiContext();

                        // Create & add recognition contexts to the multicontext object. 

                        // - Create an OCR context declaring the language to use, the layout type and zone types
                        // to use for the contexts. The language is set to English by default, the layout to 
                        // eZoneType.IDRS_ZONE_TEXT  and the type to eZoneType.TEXT. 
                        // For a normal text (multi-line text, no images).                
                        using (COcrContext objOcrContext = new COcrContext(m_evLanguage))
                        {
                            // Add the OCR context with an id of 0.        
                            m_objMultiContext.Add(objOcrContext, 0);
                        }

                        // Create a second OCR context.
                        using (COcrContext objOcrContext2 = new COcrContext(m_evLanguage, eTextType.TEXT_TYPE_HANDWRITTEN))
                        {
                            // The context ids 0, 1 and 2 are the values the zone and context
                            // helpers refer to.
                            m_objMultiContext.Add(objOcrContext2, 1);
                        }

                        // Create a barcode context.      
                        using (CBarcodeContext objBarcodeContext = new CBarcodeContext())
                        {
                            // Add the barcode context with an id of 2.        
                            m_objMultiContext.Add(objBarcodeContext, 2);
                        }
                       
                        // Set the multicontext as our page recognition context.
                        objPageRecognition.Context = m_objMultiContext;
                        
                        // Set the binarization options.
                        using (CBinarizeOptions objBinarizeOptions = new CBinarizeOptions(m_bSmoothColorImage, false, !m_bUseFixedThreshold, m_bThreshold))
                        {
                            // BinarizationOptions is assigned before the options object is
                            // disposed; the same pattern recurs in the preprocessing and restore
                            // paths.
                            objPageRecognition.BinarizationOptions = objBinarizeOptions;
                        }
                        // Mirrors m_bDetectTextOrientation, which InitializeParameters sets to
                        // false.
                        objPageRecognition.DetectOrientation = m_bDetectTextOrientation;                                          
                
                        // Read page setting in order to manage the page layer.           
                        IList<CRecognitionZone> rlstRecognitionZones = new CPage(objIDRS).PageLayer;

                        // Start console menu.
                        String strUserChoice = "";

                        // The zone list is shared by reference with the zone editor, recognition
                        // and drawing, so edits persist across menu choices.
                        do
                        {
                            // Display menu, read choice.
                            strUserChoice = DisplayMenuAndReadOption();
                            
                            try
                            {    
                                switch (strUserChoice)
                                {
                                    case MENU_RECOGNITION:
                                        try
                                        {                                            
                                            Console.WriteLine("Please enter the path to the image to process:");
                                            String strFilePath = Console.ReadLine().Trim();
                                            Console.WriteLine("Please enter the path to the output folder:");
                                            String strTextOutputFilePath = Console.ReadLine().Trim();                                                                                
                                            
                                            // The zone list is passed by ref because recognition
                                            // may add a temporary full-page zone and clear it
                                            // afterwards.
                                            RecognizeZones(objIDRS, ref rlstRecognitionZones,
                                                           objPageRecognition, strFilePath, strTextOutputFilePath);
                                        }
                                        catch (CIDRSException ex)
                                        {
                                            SampleUtils.ReportException(ex);
                                        }
                                        break;

                                    case MENU_ZONAL_PARAMETERS:
                                        // Only the zones are passed by ref; the multicontext stays
                                        // in the field that the page recognition object already
                                        // holds.
                                        CsZonesConfigHelper.ChangeZones(m_objMultiContext, ref  rlstRecognitionZones);
                                        break;

                                    case MENU_PREPROCESSING_PARAMETERS:
                                        GetPreprocessingParameters();
                                        // Binarization is rebuilt from the new fields; deskew and
                                        // perspective flags take effect at the next recognition.
                                        using (CBinarizeOptions objBinarizeOptions = new CBinarizeOptions(m_bSmoothColorImage, false, !m_bUseFixedThreshold, m_bThreshold))
                                        {                                    
                                            objPageRecognition.DetectOrientation = m_bDetectTextOrientation;

                                            // Rotate page.
                                            objPageRecognition.RotatePage = true;

                                            // Images can be considered noisy or gray depending of what iDRS is used for.
                                            objPageRecognition.BinarizationOptions = objBinarizeOptions;
                                        }
                                        break;

                                    case MENU_DISPLAY_ZONES:
                                        try
                                        {    
                                            Console.WriteLine("Please enter the path to the image to process:");
                                            String strFilePath = Console.ReadLine().Trim();                                            
                                            Console.WriteLine("Please enter the path to the output image (will be saved as PNG):");
                                            String strOutputFilePath = Console.ReadLine().Trim();

                                            SaveZonesCopy(strFilePath, ref rlstRecognitionZones,
                                                strOutputFilePath);
                                        }
                                        catch (CIDRSException ex1)
                                        {
                                            SampleUtils.ReportException(ex1);
                                        }
                                        break;

                                    case MENU_RESTORE_PARAMETERS:      
                                        RestoreParameters(objPageRecognition);
                                        break;

                                    case MENU_EDIT_CONTEXTS:
                                        try
                                        {
                                            // The helper takes the field by ref and may replace
                                            // the multicontext; objPageRecognition.Context is not
                                            // reassigned here.
                                            CsContextsConfigHelper.ChangeContexts(ref m_objMultiContext);
                                        }
                                        catch (CIDRSException ex2)
                                        {
                                            SampleUtils.ReportException(ex2);
                                        }
                                        break;

                                    case MENU_PRINT_ZONES:
                                        CsZonesConfigHelper.PrintZones(rlstRecognitionZones);
                                        break;

                                    case MENU_PRINT_CONTEXTS:
                                        CsContextsConfigHelper.PrintContexts(m_objMultiContext, true, true, true);
                                        break;
                                }
                            }
                            catch (CIDRSException ex)
                            {
                                SampleUtils.ReportException(ex);                            
                            }                            
                        } while (strUserChoice != MENU_EXIT);
                    } 
                }               
            }
            catch (CIDRSException ex)
            {
                SampleUtils.ReportException(ex);
            }            
        }
        
        /// <summary>
        /// Display a menu and get user choice.
        /// </summary>
        string DisplayMenuAndReadOption()
        {
            // Display our menu.
            SampleUtils.StartConsoleMenu("Main menu");
            Console.WriteLine("(" + MENU_RECOGNITION + ") Perform zonal recognition.");
            Console.WriteLine("(" + MENU_ZONAL_PARAMETERS + ") Add/Update/Delete zones.");
            Console.WriteLine("(" + MENU_PREPROCESSING_PARAMETERS + ") Change image pre-processing parameters.");
            Console.WriteLine("(" + MENU_DISPLAY_ZONES + ") Represent the zones graphically.");
            Console.WriteLine("(" + MENU_RESTORE_PARAMETERS + ") Restore default parameters.");
            Console.WriteLine("(" + MENU_EDIT_CONTEXTS + ") Add/Update/Delete(all) Contexts.");
            Console.WriteLine("(" + MENU_PRINT_ZONES + ") Print Zones.");
            Console.WriteLine("(" + MENU_PRINT_CONTEXTS + ") Print Contexts.");
            Console.WriteLine("(" + MENU_EXIT + ") Exit.");
            
            // Read & format input.
            return Console.ReadLine().ToLower().Trim();
        }

        /// <summary>
        /// Asks the user to choose a barcode type.
        /// </summary>
        /// <param name="revBarcodeTypeSelected">The chosen barcode type</param>
        /// <returns>A boolean that indicates if a specific barcode type was chosen</returns>
        public static Boolean SelectBarcodeType(out eBarcodeType revBarcodeTypeSelected)
        {
            // Starts at "all allowed" so the method reports false unless a specific type is
            // picked.
            revBarcodeTypeSelected = eBarcodeType.BARCODE_TYPE_ALL_ALLOWED;
            Boolean bSelected = false;
            while (!bSelected)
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
                Console.WriteLine("(24) UPCE extended.");

                Console.WriteLine("(31) QR code.");
                Console.WriteLine("(32) DataMatrix.");

                // Get user input.
                String strUserValue = Console.ReadLine();
                Console.WriteLine();

                int iValueRead = -1;

                // Any value defined in eBarcodeType is accepted, including ones not listed in the
                // menu above.
                if (Int32.TryParse(strUserValue, out iValueRead) &&
                    Enum.GetValues(typeof(eBarcodeType)).Cast<int>().Contains(iValueRead))
                {
                    revBarcodeTypeSelected = (eBarcodeType)iValueRead;
                    bSelected = true;
                }
            }

            // Returns true only when a specific type is chosen; the out value is always set.
            return revBarcodeTypeSelected != eBarcodeType.BARCODE_TYPE_ALL_ALLOWED;
        }

        /// <summary>
        /// Loads and save a .png file to represent iDRS zones graphically.
        /// </summary>
        void SaveZonesCopy(String strFilePath, ref IList<CRecognitionZone> rlstRecognitionZones, String strOutputFilePath)
        {            
            // Load image. The SDK instance, the image and its copy are released when the drawing is
            // saved or fails.
            using (CIDRS objIDRS = new CIDRS())
            using (CImage objImage = new CImage(objIDRS))
            {
                // The image is loaded without deskew or rotation, so rectangles are drawn in the same
                // frame the zones were defined in.
                objImage.Load(strFilePath);

                // Copy image.
                using (CImage objImageCopy = (CImage)objImage.Clone())
                {
                    CImagePixels objPixels = objImageCopy.ImagePixels;
            
                    // Iterate over zones.
                    foreach (CRecognitionZone objRecoZone in rlstRecognitionZones)
                    {
                        byte bRed = 0;
                        byte bGreen = 0;
                        byte bBlue = 0;

                        // On non-colour images all three components stay 0, so every zone is drawn black.
                        if (objImageCopy.ColorMode == ColorMode.COLOR_MODE_COLOR)
                        {
                            // Text zones are red, handwritten zones green and barcode zones blue;
                            // other zone types fall through with black even on colour images.
                            if (objRecoZone.ZoneType == eZoneType.TEXT) 
                                bRed = 0xFF;


                            else if (objRecoZone.ZoneType == eZoneType.TEXT_FAINT)
                                bGreen = 0xFF;

                            else if (objRecoZone.ZoneType == eZoneType.BARCODE)
                                bBlue = 0xFF;
                        }
                        CIDRSColor objColor = new CIDRSColor(bRed, bGreen, bBlue);
                        DrawRectangle(objRecoZone.RecognitionZone.BoundingRect, ref objPixels, objColor);
                    }

                    // PNG is always written, whatever extension the output path has.
                    objImageCopy.Save(strOutputFilePath, FileFormat.IDRS_PNG, new CImageOptionsPng(CImageOptionsPng.PngMode.IDRS_PNG_AUTO));
                }
            }
        }

        /// <summary>
        /// Draw a rectangle on the image.
        /// </summary>
        void DrawRectangle(CIDRSRect argRect, ref CImagePixels argImagePixels, CIDRSColor argColor)
        {
            // Top and bottom edges span Left up to and including Right, so both right-hand corners
            // are drawn.
            for (UInt32 i = (UInt32)argRect.Left; i <= argRect.Right; ++i)
            {
                argImagePixels.SetPixelColor(i, (UInt32)argRect.Top, argColor);
                argImagePixels.SetPixelColor(i, (UInt32)argRect.Bottom, argColor);
            }

            // Left and right edges span Top up to but excluding Bottom, whose row the first loop
            // draws.
            for (UInt32 i = (UInt32)argRect.Top; i < argRect.Bottom; ++i)
            {
                argImagePixels.SetPixelColor((UInt32)argRect.Left, i, argColor);
                argImagePixels.SetPixelColor((UInt32)argRect.Right, i, argColor);
            }
        }   

        /// <summary>
        /// Initialize members.
        /// </summary>
        void InitializeParameters()
        {
            // These defaults are also what the restore menu applies, since RestoreParameters calls
            // this method.
            m_bDeskew = true;
            m_bPerspectiveCorrection = false;
            m_bUseFixedThreshold = false;
            m_bSmoothColorImage = true;
            m_bThreshold = 0;
            m_bDetectTextOrientation = false;
            m_evLanguage = Language.LANGUAGE_ENGLISH;
            // The multicontext is built once in Run and kept here, so that the zone and context
            // menus still have it after RestoreParameters.
        }

        /// <summary>
        /// Recognize the zones of the user image and print the results.
        /// </summary>
        CPage RecognizePageZones(CIDRS argIdrs, CPageRecognition argPageRecognition, String strFilePath, ref IList<CRecognitionZone> rlstRecognitionZones, 
                                 CStopwatch argStopwatchTotal, CStopwatch argStopwatchLoad, CStopwatch argStopwatchRead)
        { 
            // The image and page share the caller's SDK instance, so they must not outlive it.
            CImage objImage = new CImage(argIdrs);
            CPage objPage = new CPage(argIdrs);                       

            // Start timing total zonal recognition.
            argStopwatchTotal.Start(false);
            
            // Start timing file loading (part of zonal recognition).
            argStopwatchLoad.Start(false);

            objImage.Load(strFilePath);
            // The source image is set before deskew and perspective correction, which work on the
            // page.
            objPage.SetSourceImage(objImage, true);

            // If the preprocessing has been selected, we deskew, rotate and save zones after deskew & rotation.
            // WARNING : it is important to do preprocessing and get the zones position before adding the context 
            // to the page recognition context. Indeed, the specified zones are in the real image frame, while the
            // image is modified during preprocessing operations (rotation for example), hence the shift of the zones.
            // An alternative is to make sure the result of the pre-processing (centered image) is saved on disk 
            // before getting the context zones (not covered here).

            // Deskew of the page.
            if (m_bDeskew)
            {
                using (CDeskew objDeskew = new CDeskew(argIdrs))
                {
                    objDeskew.Deskew(objPage);
                }
            }

            if (m_bPerspectiveCorrection)
            {        
                using (CImageSource objImageSource = new CImageSource(argIdrs))                    
                {
                    // Perspective correction runs only for sources whose type is not an image
                    // file.
                    if (objImageSource.GetSourceType(strFilePath) != CImageSource.SourceType.IDRS_SOURCE_TYPE_IMAGE_FILE)                                                
                    {                           
                        using (CPerspective objPerspective = new CPerspective(objPage))
                        {
                            // Use get_PerspectiveCorners(NULL);to correct the perspective automatically or enter your own real world corners.
                            PerspectiveCorners objRealWorldCorners2D = objPerspective.Corners;

                            // The corners parameter can be null to correct the perspective automatically.
                            objPerspective.Correct(objRealWorldCorners2D);      
                        }
                    }
                }
            }            

            // End of loading.
            argStopwatchLoad.Stop();

            // Handle the case where no zones have been added by the user, we create a zone to cover the whole page. 
            bool bDefaultZoneUsed = false; 
            {
                // The default zone takes the unrotated file dimensions, so on a deskewed or
                // rotated page it may not match the page exactly.
                if (rlstRecognitionZones.Count == 0)
                {
                    bDefaultZoneUsed = true;
                    CIDRSRect rectFileDimensions = new CIDRSRect();
                    GetDimensionsOfFile(strFilePath, ref rectFileDimensions);                    
                    // This zone is added to the caller's list and is removed again in the finally
                    // block.
                    rlstRecognitionZones.Add(new CRecognitionZone(rectFileDimensions, eZoneType.TEXT));
                }
            }

            try
            {
                // Set the zones to use - PageLayer property is a combination of the page layer and the recognition zones.
                // The layer is set to the page for recognition by default (it is automatically recognized in the CPage constructor).
                objPage.PageLayer = rlstRecognitionZones;
            
                // Start timing reading of the page (part of zonal recognition).
                argStopwatchRead.Start(false);
                // Timing stops only on success; if recognition throws, the read and total
                // stopwatches stay running.
                argPageRecognition.RecognizeZones(objPage, false);

            }
            catch (CIDRSException ex)
            {
                // Rethrowing with "throw ex" resets the exception's stack trace.
                throw ex;   // rethrow exception - we just needed to ensure that the default zone is deleted. 
            }
            finally
            {                     
                // If we have created a default recognition zone, we reset the the page layer to an empty combination 
                // of zones and layout.    
                if (bDefaultZoneUsed)
                {
                    // Clears the whole list, which holds only the default zone since it was empty
                    // before.
                    rlstRecognitionZones.Clear();
                }
            }

            // End timing reading.
            argStopwatchRead.Stop();

            // End timing zonal recognition.
            argStopwatchTotal.Stop();

            return objPage;
        }

        /// <summary>
        /// Get the dimension of the un-rotated source image
        /// </summary>
        void GetDimensionsOfFile(String argFilePath, ref CIDRSRect argRectFileDimensions)
        {
            // A separate SDK instance is created just to read the file's properties and is
            // disposed at once.
            using (CIDRS objIDRS = new CIDRS())
            {
                CImage objImage = new CImage(objIDRS);
                objImage.Load(argFilePath);

                UInt32 uiHeight, uiWidth, uiResolution;
                ColorMode enColorMode;
                objImage.GetProperties(out uiHeight, out uiWidth, out enColorMode, out uiResolution);

                // The constructor takes top, left, bottom, right, so for a 2480x3508 image the
                // rectangle covers 0..2480 by 0..3508.
                CIDRSRect rectFileDimensions = new CIDRSRect(0, 0, uiHeight, uiWidth); 
                // Copies into the caller's rectangle object, since the local is released with this
                // scope.
                argRectFileDimensions.op_Assign(rectFileDimensions);
            }
        }      

        /// <summary>
        /// Launch and print zones. 
        /// </summary>
        void RecognizeZones(CIDRS argIdrs, ref IList<CRecognitionZone> rlstRecognitionZones,
                                        CPageRecognition argPageRecognition, String strFilePath, String strOutputFolder)
        {
            // Initialize measurement variables.
            CStopwatch objStopwatchTotal = new CStopwatch();
            CStopwatch objStopwatchLoad  = new CStopwatch();
            CStopwatch objStopwatchRead  = new CStopwatch();
            CStopwatch objStopwatchFormat = new CStopwatch();

            try
            {
                CPage objPage;

                // Perform recognition and retrieve recognition results.
                using (objPage = RecognizePageZones(argIdrs, argPageRecognition, strFilePath, ref rlstRecognitionZones, objStopwatchTotal, objStopwatchLoad, objStopwatchRead))
                {
                    // Starts timing to measure formatting time.
                    objStopwatchTotal.Start(false);
                    objStopwatchFormat.Start();

                    SaveZonalOcr(objPage, strOutputFolder);

                    // End timing.
                    objStopwatchFormat.Stop();
                    objStopwatchTotal.Stop();
                }                

                // Print measured time.
                UInt32 uiHour, uiMin, uiSec, uiMSec;
                {
                    uiHour = 0;
                    uiMin = 0;
                    uiSec = 0;
                    uiMSec = 0;                    
                    // Hours are read but not printed, so runs over an hour show only the minutes
                    // part.
                    objStopwatchTotal.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMSec);
                    Console.WriteLine("Total elapsed time: " + uiMin + "m " + uiSec + "s " + uiMSec + "ms");

                    objStopwatchLoad.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMSec);
                    Console.WriteLine("File loading: " + uiMin + "m " + uiSec + "s " + uiMSec + "ms");

                    objStopwatchRead.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMSec);
                    Console.WriteLine("Image reading: " + uiMin + "m " + uiSec + "s " + uiMSec + "ms");

                    objStopwatchFormat.GetElapsedTime(ref uiHour, ref uiMin, ref uiSec, ref uiMSec);
                    Console.WriteLine("Formatting: " + uiMin + "m " + uiSec + "s " + uiMSec + "ms");
                }
            }
            catch (CIDRSException ex)
            {                
                SampleUtils.ReportException(ex);                
            }    
            finally
            {
                objStopwatchTotal.Dispose();
                objStopwatchLoad.Dispose();
                objStopwatchRead.Dispose();
                objStopwatchFormat.Dispose();
            }
        }

        /// <summary>
        /// Return user-selected preprocessing parameters.
        /// </summary>
        void GetPreprocessingParameters()
        {
            // Start console menu.
            SampleUtils.StartConsoleMenu("Preprocessing parameters");
            
            // Deskew?.
            m_bDeskew = SampleUtils.GetAnswerAsBoolean("Deskew?");

            // Detect text orientation?
            m_bDetectTextOrientation = SampleUtils.GetAnswerAsBoolean("Detect text orientation?");

            // Smooth color image?
            m_bSmoothColorImage = SampleUtils.GetAnswerAsBoolean("Smooth color image?");              

            // Use a fixed threshold value?
            m_bUseFixedThreshold = SampleUtils.GetAnswerAsBoolean("Use a fixed threshold?");        
            // When no fixed threshold is chosen, the previous m_bThreshold value is kept but
            // ignored.
            if (m_bUseFixedThreshold)
            {
                // What is the threshold value?
                m_bThreshold = SampleUtils.GetAnswerAsByte("Which threshold do you want to use? (0-255):");
            }

            // Correct perspective distortion?
            m_bPerspectiveCorrection = SampleUtils.GetAnswerAsBoolean("Correct perspective distortion?");
        }

        /// <summary>
        /// Return user-selected recognition parameters.
        /// </summary>
        public static void GetRecognitionParameters(ref Language revLanguage, ref byte rbWorkDepth)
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
            Console.WriteLine("The iDRS is able to recognize up to " + Enum.GetValues(typeof(Language)).Length + " languages. " +
                "See our documentation for other language identifiers.");

            // Language.
            revLanguage = (Language)SampleUtils.GetAnswerAsInteger("In which language do you want the OCR to be processed?");
            
            // Work depth.
            Console.WriteLine("The work depth depends on the document quality:");
            Console.WriteLine("- 0 means faster processing of well-printed (and scanned) documents");
            Console.WriteLine("- 255 means slower processing of low-quality documents");
            rbWorkDepth = SampleUtils.GetAnswerAsByte("Which work depth do you want to use? (0-255):");
        }

        /// <summary>
        /// Restore iDRS parameters to iDRS default ones.
        /// </summary>
        void RestoreParameters(CPageRecognition argPageRecognition)
        {
            // Initialize members.
            InitializeParameters();

            // Restore binarization options to default ones.
            using (CBinarizeOptions objBinarizeOptions = new CBinarizeOptions(m_bSmoothColorImage, false, !m_bUseFixedThreshold, m_bThreshold))
            {
                argPageRecognition.BinarizationOptions = objBinarizeOptions;
            }

            // Doesn't detect orientation.
            m_bDetectTextOrientation = false;
            // RotatePage set just below stays true after a restore, like after the preprocessing
            // menu.
            argPageRecognition.DetectOrientation = m_bDetectTextOrientation;

            // Rotate page.
            argPageRecognition.RotatePage = true;
        }  

        /// <summary>
        /// Print result of recognition.
        /// </summary>
        public void SaveZonalOcr(CPage argPage, string strOutputFolder)
        {
            // Zones come back in document order; file i+1 holds zone i, so the first zone goes to
            // "1.txt".
            CIDRSDocPage objDocPage = new CPageResults(argPage).GetDocPage();

            // Write zone by zone as Unicode text files in the specified output folder.
            for (uint i = 0; i < objDocPage.ZoneCount; i++)
            {                
                // Existing files with the same numbered names in the output folder are
                // overwritten.
                CZoneWriter objZoneWriter = new CZoneWriter(System.IO.Path.Combine(strOutputFolder, (i + 1) + ".txt"), objDocPage.Zones[(int)i]);
                objZoneWriter.WriteZone();
            }
        }      
        #endregion Methods
    }       
}
