/*
 * Configures the SDK's licensed modules from one of three sources and then loads them. The sources
 * are registry subkeys under the local machine hive, a line-based settings file in a work folder,
 * or interactive console prompts. SetupIDRS drives the flow: whichever read path runs fills the
 * same license fields, one per module, and SetupModules hands the license objects it checks to
 * CIDRSSetup.SetupModule. A null field means the module is not licensed, and later steps test for
 * null before using it. Settings typed at the console can be written back by SaveSetupInfo in the
 * exact line order ReadSetupInfoFromFile consumes, so those two methods must change together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using IDRSNET;
using Microsoft.Win32;
using System.Linq;

namespace iDRSSetupLibNet
{
    /// <summary>
    /// Holds the license objects for one setup run. Create an instance, call SetupIDRS and use its
    /// boolean result. The fields are filled only by private methods reached from that call.
    /// </summary>
    public class SampleSetup
    {
        /// <summary>
        /// Pairs a name with a module and an extension. In listExpectedKeys the name is a registry
        /// subkey name. In ReadSetupInfoFromRegistry the same type carries a software key in Name
        /// instead. Extension.Unknown marks the entry for the base module rather than one of its
        /// extensions.
        /// </summary>
        private class RegistryNameToLicense
        {
            public string Name { get; set; }

            public IDRSNET.eModule Module { get; set; }

            public IDRSNET.Extension Extension { get; set; }
        }

        #region Attributes

        /// <summary>
        /// Subkey of HKEY_LOCAL_MACHINE read by AreSoftwareKeysInRegistry and
        /// ReadSetupInfoFromRegistry; each child subkey under it describes one module or extension
        /// license.
        /// </summary>
        private const string RegistryLocation = @"SOFTWARE\BRAROZO\iDRS15";
        /// <summary>
        /// Name of the value under RegistryLocation whose integer is cast straight to eLicenseType
        /// by ReadSetupInfoFromRegistry.
        /// </summary>
        private const string RegistryLicenseType = "LicenseType";
        /// <summary>
        /// Relative to the folder of the executing assembly, not the current directory; SetupIDRS
        /// combines it with that folder and normalizes the result.
        /// </summary>
        private const string FileLocation = @"..\work\idrs_net_software_keys15.inf";
        /// <summary>
        /// Number of extension slots walked by index with GetExtensionAt for each module. The
        /// console prompts, the file reader and SaveExtensions all loop over these same counts, so
        /// changing one changes the saved file layout and breaks files written before.
        /// </summary>
        private const int iPreproExtensionCount = 2;
        private const int iBarcodeExtensionCount = 4;
        /// <summary>
        /// OCR has the most slots, so its file block can hold up to seven flag lines, each
        /// optionally followed by a key.
        /// </summary>
        private const int iOcrExtensionCount = 7;
        private const int iDocumentOutputExtensionCount = 2;
        private const int iDocumentOutputLiteExtensionCount = 2;
        private const int iImageFileExtensionCount = 4;

        /// <summary>
        /// Null until a source supplies an OCR key. Besides its extensions, the OCR license carries
        /// the resource path, which is saved after the extension slots.
        /// </summary>
        private IDRSNET.CIDRSLicenseOcr m_objLicenseOcr;
        /// <summary>
        /// Like the OCR field, each of these stays null when its module is not licensed;
        /// SetupModules and SaveSetupInfo skip null fields.
        /// </summary>
        private IDRSNET.CIDRSLicense	m_objLicenseBarcode;
        private IDRSNET.CIDRSLicense	m_objLicensePrepro;
        private IDRSNET.CIDRSLicense	m_objLicenseDocumentOutput;
        private IDRSNET.CIDRSLicense    m_objLicenseDocumentOutputLite;
        private IDRSNET.CIDRSLicense	m_objLicenseImageFile;
        /// <summary>
        /// Passed to every license constructor in a run, so each read path sets it before creating
        /// any license.
        /// </summary>
        private IDRSNET.eLicenseType    m_ltLicenseType;

        /// <summary>
        /// Registry subkey names whose presence makes AreSoftwareKeysInRegistry report true; one
        /// match among these 24 entries is enough. ReadSetupInfoFromRegistry does not filter by
        /// this list and reads every subkey.
        /// </summary>
        private readonly List<RegistryNameToLicense> listExpectedKeys = new List<RegistryNameToLicense>{
            new RegistryNameToLicense { Name="barcode", Module=eModule.Barcode, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="barcode_pdf417", Module=eModule.Barcode, Extension=Extension.BarcodePdf417 },
            new RegistryNameToLicense { Name="barcode_qrcode", Module=eModule.Barcode, Extension=Extension.BarcodeQRCode },
            new RegistryNameToLicense { Name="document_output_lite", Module=eModule.DocumentOutputLite, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="document_output_lite_editable_rtf", Module=eModule.DocumentOutputLite, Extension=Extension.DocumentOutputLiteEditableRtf },
            new RegistryNameToLicense { Name="document_output_lite_searchable_pdf", Module=eModule.DocumentOutputLite, Extension=Extension.DocumentOutputLiteSearchablePdf },
            new RegistryNameToLicense { Name="document_output", Module=eModule.DocumentOutput, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="document_output_ihqc", Module=eModule.DocumentOutput, Extension=Extension.DocumentOutputIHQC },
            new RegistryNameToLicense { Name="document_output_jpeg2000", Module=eModule.DocumentOutput, Extension=Extension.DocumentOutputJpeg2000 },
            new RegistryNameToLicense { Name="ocr", Module=eModule.Ocr, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="ocr_arabic", Module=eModule.Ocr, Extension=Extension.OcrArabic },
            new RegistryNameToLicense { Name="ocr_asian", Module=eModule.Ocr, Extension=Extension.OcrAsian },
            new RegistryNameToLicense { Name="ocr_asian2", Module=eModule.Ocr, Extension=Extension.OcrAsian2 },
            new RegistryNameToLicense { Name="ocr_asian3", Module=eModule.Ocr, Extension=Extension.OcrAsian3 },
            new RegistryNameToLicense { Name="ocr_banking_fonts", Module=eModule.Ocr, Extension=Extension.OcrBankingFonts },
            new RegistryNameToLicense { Name="ocr_hebrew", Module=eModule.Ocr, Extension=Extension.OcrHebrew },
            new RegistryNameToLicense { Name="ocr_icr", Module=eModule.Ocr, Extension=Extension.OcrHandwritten },
            new RegistryNameToLicense { Name="imagefile", Module=eModule.ImageFile, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="imagefile_jpeg2000", Module=eModule.ImageFile, Extension=Extension.ImageFileJpeg2000 },
            new RegistryNameToLicense { Name="imagefile_jbig2", Module=eModule.ImageFile, Extension=Extension.ImageFileJBig2 },
            new RegistryNameToLicense { Name="imagefile_pdf", Module=eModule.ImageFile, Extension=Extension.ImageFilePdf },
            new RegistryNameToLicense { Name="prepro", Module=eModule.Prepro, Extension=Extension.Unknown },
            new RegistryNameToLicense { Name="prepro_advanced", Module=eModule.Prepro, Extension=Extension.PreproAdvanced },
            new RegistryNameToLicense { Name="prepro_mobile_capture", Module=eModule.Prepro, Extension=Extension.PreproMobileCapture },
        };
        #endregion

        #region Main Methods

        /// <summary>
        /// Constructor. It initializes the attributes.
        /// </summary>
        public SampleSetup()
        {
            // Null fields mark unlicensed modules; the license type keeps its default until a read
            // path sets it.
            m_objLicenseOcr = null;
            m_objLicenseBarcode = null;
            m_objLicensePrepro = null;
            m_objLicenseDocumentOutput = null;
            m_objLicenseDocumentOutputLite = null;
            m_objLicenseImageFile = null;
        }

        /// <summary>
        /// Ask the user for information to setup the iDRS SDK.
        /// </summary>
        public bool SetupIDRS()
        {
            // True once settings are loaded from either the registry or the file. It then blocks
            // the later sources, the console prompts and the offer to save.
            bool bSetupInfoFromFile = false;
            // Determine config file name
            string fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), FileLocation);

            // GetFullPath folds the '..' in FileLocation. For an assembly in R\bin, the result is
            // R\work\idrs_net_software_keys15.inf. That full path is shown in the prompts and used
            // for saving.
            fileName = Path.GetFullPath(fileName);

            // Welcome message
            ShowIntroMessage();

            // The registry is tried first. Answering n there falls through to the file check and,
            // failing that, to the console.
            if (AreSoftwareKeysInRegistry()) {
                Console.WriteLine("Setup information has been found in registry.");
                Console.WriteLine("Do you want to setup iDRS with the information contained in the registry? (y/n)");
                if (GetAnswerFromConsole()) {
                    bSetupInfoFromFile = true;
                    ReadSetupInfoFromRegistry();
                } else {
                    bSetupInfoFromFile = false;
                }
            }

            // Reached when the registry had no matching keys or the user declined them; the file
            // is offered only if it exists.
            if (!bSetupInfoFromFile && File.Exists(fileName)) {
                Console.WriteLine("A setup file was found at " + fileName + ".");
                Console.WriteLine("Do you want to setup iDRS with the information contained in this file (y/n)?");
                if(GetAnswerFromConsole())
                {
                    bSetupInfoFromFile = true;
                    ReadSetupInfoFromFile(fileName);
                }
            }

            if (!bSetupInfoFromFile) {
                // The prompts below read through Console.In, so replacing it makes every later
                // ReadLine go through this reader over the raw input stream with a 1024-byte
                // buffer.
                StreamReader standardInput = new StreamReader(Console.OpenStandardInput(1024));
                Console.SetIn(standardInput);

                ShowSetupMessage(fileName);
                // Stops before loading any module when the console step reports failure.
                if (!GetSetupInfoFromConsole())
                    return false;
            }

            // Runs whatever the source was; on failure it has already printed the reason and
            // called CIDRSSetup.Unload.
            if (!SetupModules())
                return false;

            // Only settings typed at the console are offered for saving, and only after
            // SetupModules succeeded with them, so the save offer never follows a failed load.
            if (!bSetupInfoFromFile) {
                Console.WriteLine("iDRS setup was sucessful.");
                Console.WriteLine("Do you want to save your settings on disk (y/n)?");
                if (GetAnswerFromConsole())
                    SaveSetupInfo(fileName);
            }

            return true;
        }

        /// <summary>
        /// Welcome
        /// </summary>
        public static void ShowIntroMessage()
        {
            // Prints text only and touches no instance state, which is why it can be static.
            Console.WriteLine();
            Console.WriteLine("Setup iDRS15 SDK environment\n");
            Console.WriteLine("The CSampleSetup class is an example how to setup the iDRS15 SDK.");
            Console.WriteLine("The full source code is available in the SampleSetup.cs file located in folder  samples\\dotnet\\Common.");
            Console.WriteLine();
        }
        #endregion

        #region Private Methods 

        /// <summary>
        /// Display message to explain user about next steps
        /// </summary>
        /// <param name="strConfigFile">Configuratino file name</param>
        private void ShowSetupMessage(string strConfigFile)
        {
            // Text-only step shown before the console prompts; strConfigFile is the full path
            // SetupIDRS will save to if the user agrees at the end.
            Console.WriteLine("iDRS is composed of many different modules, modular to your project requirements.");
            Console.WriteLine("During this step of the sample application, you will be asked all the information needed to setup the iDRS:");
            Console.WriteLine("- your license type");
            Console.WriteLine("- the modules and the extensions you want to load");
            Console.WriteLine("- the corresponding software keys");
            Console.WriteLine();
            Console.WriteLine("At the end of the application, if SetupIDRS succeeds, the application will propose you to save the settings to the " + strConfigFile + " file.");
            Console.WriteLine("So the next time you run a sample you won't have to re-enter these information.");
            Console.WriteLine();
        }

        /// <summary>
        /// Read the iDRS setup file
        /// </summary>
        /// <param name="strConfigFile">Setup file name</param>
        private void ReadSetupInfoFromFile(string strConfigFile)
        {
            // Reads strictly line by line in the order SaveSetupInfo writes. First comes the
            // license type as an integer. Then, for OCR, barcode, prepro, document output,
            // document output lite and image file in turn, comes a True/False presence line. A
            // present module adds its key and one flag line per extension slot, and each True flag
            // is followed by that extension's key. The OCR block ends with its resource path.
            // There are no markers, so one missing or extra line shifts every later read.
            string strSoftwareKey = "";
            using (StreamReader hConfigFile = new StreamReader(strConfigFile))
            {
                // Convert.ToInt32 on a null line, as from an empty file, gives 0, and the integer
                // is cast to eLicenseType without a range check.
                m_ltLicenseType = (eLicenseType)Convert.ToInt32(hConfigFile.ReadLine());

                // Ocr module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // Convert.ToBoolean accepts, case-insensitively, the True/False text that
                    // StreamWriter writes for a bool, and it returns false for the null ReadLine
                    // gives at end of file. A file that ends early therefore leaves the remaining
                    // modules null instead of throwing.
                    m_objLicenseOcr = new CIDRSLicenseOcr(m_ltLicenseType, Convert.ToString(hConfigFile.ReadLine()));
                    // Slot i here must mean the same extension as slot i when the file was saved.
                    // Only the flag and key are stored, and GetExtensionAt(i) recovers which
                    // extension they belong to.
                    for (int i = 0; i < iOcrExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicenseOcr.GetExtensionAt(i);
                            // A key line exists only after a True flag; a False flag is followed
                            // directly by the next slot's flag.
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicenseOcr.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                    // Read after all seven OCR slots, mirroring SaveSetupInfo, which writes the
                    // path after SaveExtensions.
                    m_objLicenseOcr.ResourcePath = Convert.ToString(hConfigFile.ReadLine());
                }

                // Barcode module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // Same block shape as OCR without the resource path: the module key, then four
                    // flag slots.
                    m_objLicenseBarcode = new CIDRSLicense(eModule.Barcode, m_ltLicenseType, Convert.ToString(hConfigFile.ReadLine()));
                    for (int i = 0; i < iBarcodeExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicenseBarcode.GetExtensionAt(i);
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicenseBarcode.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                }

                // Prepro module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // Prepro block: the module key, then two flag slots.
                    m_objLicensePrepro = new CIDRSLicense(eModule.Prepro, m_ltLicenseType, hConfigFile.ReadLine());
                    for (int i = 0; i < iPreproExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicensePrepro.GetExtensionAt(i);
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicensePrepro.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                }

                // Document Output module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // Document output block: the module key, then two flag slots.
                    m_objLicenseDocumentOutput = new CIDRSLicense(eModule.DocumentOutput, m_ltLicenseType, Convert.ToString(hConfigFile.ReadLine()));
                    for (int i = 0; i < iDocumentOutputExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicenseDocumentOutput.GetExtensionAt(i);
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicenseDocumentOutput.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                }

                // Document Output Lite module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // The console prompts never create this license, so a file saved after console
                    // setup has a single False line at this position.
                    m_objLicenseDocumentOutputLite = new CIDRSLicense(eModule.DocumentOutputLite, m_ltLicenseType, Convert.ToString(hConfigFile.ReadLine()));
                    for (int i = 0; i < iDocumentOutputLiteExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicenseDocumentOutputLite.GetExtensionAt(i);
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicenseDocumentOutputLite.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                }

                // Image File module
                if (Convert.ToBoolean(hConfigFile.ReadLine()))
                {
                    // Last block in the file: the module key, then four flag slots. Nothing after
                    // it is read.
                    m_objLicenseImageFile = new CIDRSLicense(eModule.ImageFile, m_ltLicenseType, Convert.ToString(hConfigFile.ReadLine()));
                    for (int i = 0; i < iImageFileExtensionCount; i++)
                    {
                        if (Convert.ToBoolean(hConfigFile.ReadLine()))
                        {
                            Extension extension = m_objLicenseImageFile.GetExtensionAt(i);
                            strSoftwareKey = (Convert.ToString(hConfigFile.ReadLine()));
                            m_objLicenseImageFile.EnableExtension(extension, strSoftwareKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read the iDRS setup from the command line console
        /// </summary>
        private bool GetSetupInfoFromConsole()
        {
            // Prompts module by module in a fixed order: license type, OCR, barcode, prepro,
            // document output, image file. Each license is created only when the user answers y,
            // and its extensions are then filled slot by slot. Returns true when all prompts
            // complete. Returns false for an unknown license type, or for a CIDRSException from
            // the SDK calls, after which the SDK is unloaded. Other exceptions, such as
            // FormatException from a non-numeric license type, are not caught here and propagate
            // out of SetupIDRS.
            string strExtensionName = "";
            string strResourcesPath = "";
            string strLicense = "";
            try
            {
                Console.WriteLine("License type selection");
                Console.WriteLine("2 - eLicenseType.CustomSoftware - Custom software");
                Console.WriteLine("4 - eLicenseType.Software - Software key protection");
                Console.WriteLine("Please enter your iDRS license type:");

                // Example: typing ' 4 ' trims to 4 and casts to eLicenseType.Software. Any integer
                // casts, so validation is left to the switch below.
                m_ltLicenseType = (eLicenseType)Convert.ToInt32(Console.ReadLine().Trim());                
                Console.WriteLine("");

                // Only the two software license types pass. Anything else prints an error, waits
                // for a key and returns false before any license is made.
                switch (m_ltLicenseType)
                {
                    case eLicenseType.Software:
                    case eLicenseType.CustomSoftware:
                        {
                            Console.WriteLine("Setup process will ask you for your software keys.");
                            Console.WriteLine("");
                            break;
                        }
                    default:
                        {
                            Console.WriteLine("\tERROR - Unknown license type.");
                            Console.WriteLine("Press any key to continue ...");
                            Console.Read();
                            return false;
                        }
                }

                Console.WriteLine("OCR module");
                Console.WriteLine("The ocr module is the ocr/icr engine.");
                Console.WriteLine("Do you have a license for the OCR module module (y/n)?");
                // Answering n leaves m_objLicenseOcr null. That excludes OCR from SetupModules and
                // writes a False presence line if the settings are saved.
                if (GetAnswerFromConsole())
                {
                    Console.WriteLine("Getting information for the OCR module module.");

                    // Both accepted license types ask for a key; there are no other cases because
                    // the earlier switch already rejected other types.
                    switch (m_ltLicenseType)
                    {
                        case eLicenseType.Software:
                        case eLicenseType.CustomSoftware:
                            {
                                Console.WriteLine("Please enter OCR module software key:");
                                strLicense = Convert.ToString(Console.ReadLine());
                                Console.WriteLine("");
                                break;
                            }
                    }

                    // We have the OCR module key ==> create the license
                    m_objLicenseOcr = new CIDRSLicenseOcr(m_ltLicenseType, strLicense);

                    // Each of the seven slots is handled separately. A slot whose extension has no
                    // case below is disabled and skipped with continue, so no prompt appears for
                    // it.
                    for (int iExt = 0; iExt < iOcrExtensionCount; iExt++)
                    {
                        Extension extensionToEnable = m_objLicenseOcr.GetExtensionAt(iExt);

                        // A case only prints a description and sets strExtensionName. The shared
                        // prompt after the switch does the asking, and the name is always
                        // reassigned before it is used.
                        switch (extensionToEnable)
                        {
                            case Extension.OcrHebrew:
                                {
                                    Console.WriteLine("OcrHebrew extends the OCR languages with the Hebrew language.");
                                    strExtensionName = "OcrHebrew";
                                    break;
                                }
                            case Extension.OcrBankingFonts:
                                {
                                    Console.WriteLine("OcrBankingFonts allows to recognize the following banking fonts:");
                                    Console.WriteLine("- OCR-A");
                                    Console.WriteLine("- OCR-B");
                                    Console.WriteLine("- E13B");
                                    Console.WriteLine("- CMC-7");
                                    strExtensionName = "OcrBankingFonts";
                                    break;
                                }
                            case Extension.OcrHandwritten:
                                {
                                    Console.WriteLine("OcrHandwritten is the standard hand write extension.");
                                    Console.WriteLine("The BRAROZO Intelligent Character Recognition (ICR) engine allows you to recognize all handwritten characters based on the Latin");
                                    Console.WriteLine(" alphabet.");
                                    strExtensionName = "OcrHandwritten";
                                    break;
                                }
                            case Extension.OcrArabic:
                                {
                                    Console.WriteLine("OcrArabic extends the OCR languages with the Arabic and Farsi languages.");
                                    strExtensionName = "OcrArabic";
                                    break;
                                }
                            // The registry path resolves the same pair by keeping Asian3 and
                            // disabling Asian2.
                            case Extension.OcrAsian2:
                                {
                                    Console.WriteLine("OcrAsian2 extends the OCR languages with for 4 additional languages:");
                                    Console.WriteLine("- Traditional Chinese");
                                    Console.WriteLine("- Simplified Chinese");
                                    Console.WriteLine("- Japanese");
                                    Console.WriteLine("- Korean");
                                    Console.WriteLine("Please note that Asian2 and Asian3 extensions cannot be enabled at the same time");
                                    strExtensionName = "OcrAsian2";
                                    break;
                                }
                            case Extension.OcrAsian3:
                                {
                                    Console.WriteLine("OcrAsian3 represents a combination of BRAROZO Asian engine (Asian2) with a 3rd party OCR Engine,");
                                    Console.WriteLine("which allows to improve speed performance without compromising accuracy.");
                                    Console.WriteLine("");
                                    Console.WriteLine("Please note that Asian2 and Asian3 extensions cannot be enabled at the same time");
                                    strExtensionName = "OcrAsian3";
                                    break;
                                }
                            default:
                                {
                                    m_objLicenseOcr.DisableExtension(extensionToEnable);
                                    Console.WriteLine("");
                                    continue;
                                }
                        }

                        // Shared prompt for the extension chosen by the switch. The key line is
                        // used as read, without the Trim applied to the license type and resource
                        // path.
                        Console.WriteLine("Do you have a license for the " + strExtensionName + " extension (y/n)?");
                        // n leaves the extension as the license object created it; only y supplies
                        // a key through EnableExtension.
                        if (GetAnswerFromConsole())
                        {
                            Console.WriteLine("Please enter " + strExtensionName + " software key:");
                            strLicense = Console.ReadLine();
                            m_objLicenseOcr.EnableExtension(extensionToEnable, strLicense);
                            Console.WriteLine("");
                        }

                        Console.WriteLine("");
                    }

                    // Ask the user about the ocr resources path
                    strResourcesPath = "";
                    // The loop exits only on the marker value c. That value is set automatically
                    // when eng.ilex is found, or typed by the user to accept a path without it.
                    // Any other reply asks for the path again.
                    while (strResourcesPath != "c")
                    {
                        Console.WriteLine("Please enter the path to the OCR resource directory (the directory containing the .ilex files)");
                        Console.WriteLine("(Just enter '#' for C:\\Program Files\\BRAROZO SA\\iDRS\\resources)");
                        strResourcesPath = Console.ReadLine().Trim();
                        Console.WriteLine("");

                        // '#' selects the built-in default directory. Any other text, including an
                        // empty line, is stored as the path exactly as typed.
                        if (strResourcesPath == "#")
                            m_objLicenseOcr.ResourcePath = @"C:\Program Files\BRAROZO SA\iDRS\resources";
                        else
                            m_objLicenseOcr.ResourcePath = strResourcesPath;

                        // Verify that the English lexicon file really exists
                        strResourcesPath = Path.Combine(m_objLicenseOcr.ResourcePath, "eng.ilex");
                        // Only the English lexicon is checked, as a sign that the directory is
                        // right. Example: entering D:\res looks for D:\res\eng.ilex. If it is
                        // missing, replying r asks again, while c keeps D:\res.
                        if (!File.Exists(strResourcesPath))
                        {
                            Console.WriteLine("\tWARNING - The english lexicon file " + strResourcesPath + " does not exist.");
                            Console.WriteLine("Maybe you made a mistake when typing the path to the OCR resource directory.");
                            Console.WriteLine("Double check the path to the OCR resource directory.");
                            Console.WriteLine("Do you want to continue anyway or do you want to re-enter the path to the OCR resource directory (c/r)?");
                            // The reply reuses strResourcesPath, so typing c ends the loop with
                            // the unverified path already stored in ResourcePath.
                            strResourcesPath = Console.ReadLine().Trim().ToLower();
                            Console.WriteLine("");
                        }
                        else
                        {
                            strResourcesPath = "c";
                        }
                    }
                }

                Console.WriteLine("BARCODE module");
                Console.WriteLine("The barcode module is the barcode recognition engine.");
                Console.WriteLine("The barcode module will identify barcodes located anywhere on the page.");
                Console.WriteLine("The barcodes can be used as separators and their content can be used for renaming files for example.");
                Console.WriteLine("Do you have a license for the BARCODE module (y/n)?");
                // Follows the OCR pattern without a resource path: the module key, then four
                // extension slots.
                if (GetAnswerFromConsole())
                {
                    Console.WriteLine("Getting information for the BARCODE module.");

                    switch (m_ltLicenseType)
                    {
                        case eLicenseType.Software:
                        case eLicenseType.CustomSoftware:
                            {
                                Console.WriteLine("Please enter your software key:");
                                strLicense = Convert.ToString(Console.ReadLine());
                                Console.WriteLine("");
                                break;
                            }
                    }

                    // We have the BARCODE module key ==> create the license
                    m_objLicenseBarcode = new CIDRSLicense(eModule.Barcode, m_ltLicenseType, strLicense);

                    // Four named cases cover barcode extensions. A slot returning any other
                    // extension falls to default, is disabled and is skipped.
                    for (int iExt = 0; iExt < iBarcodeExtensionCount; iExt++)
                    {
                        Extension extensionToEnable = m_objLicenseBarcode.GetExtensionAt(iExt);

                        switch (extensionToEnable)
                        {
                            case Extension.BarcodePdf417:
                                {
                                    Console.WriteLine("The BarcodePdf417 extension offers the recognition of the PDF 417 barcodes.");
                                    strExtensionName = "BarcodePdf417";
                                    break;
                                }
                            case Extension.BarcodeQRCode:
                                {
                                    Console.WriteLine("The BarcodeQRCode extension offers the recognition of the QR barcodes.");
                                    strExtensionName = "BarcodeQRCode";
                                    break;
                                }
                            case Extension.BarcodeEngineEvoI:
                                {
                                    Console.WriteLine("The BarcodeEngineEvoI extension allows to use an additional barcode engine, for better performances.");
                                    strExtensionName = "BarcodeEngineEvoI";
                                    break;
                                }
                            case Extension.BarcodeDataMatrix:
                                {
                                    Console.WriteLine("The BarcodeDataMatrix extension offers the recognition of the DataMatrix barcodes.");
                                    strExtensionName = "BarcodeDataMatrix";
                                    break;
                                }
                            default:
                                {
                                    m_objLicenseBarcode.DisableExtension(extensionToEnable);
                                    Console.WriteLine("");
                                    continue;
                                }
                        }

                        Console.WriteLine("Do you have a license for the " + strExtensionName + " extension (y/n)?");
                        if (GetAnswerFromConsole())
                        {
                            Console.WriteLine("Please enter " + strExtensionName + " software key:");
                            strLicense = Convert.ToString(Console.ReadLine());
                            m_objLicenseBarcode.EnableExtension(extensionToEnable, strLicense);
                            Console.WriteLine("");
                        }

                        Console.WriteLine("");
                    }
                }

                Console.WriteLine("PRE-PROCESSING module");
                Console.WriteLine("Before doing the OCR, the images may need to be optimized for the OCR process. This is done by different pre-processing functions.");
                Console.WriteLine("The pre-processing module allows you to clean-up the images for optimized OCR such as deskew, despeckle, binarize, etc.");
                Console.WriteLine("Do you have a license for the PRE-PROCESSING module (y/n)?");
                // Prepro pattern: the module key and two extension slots.
                if (GetAnswerFromConsole())
                {
                    Console.WriteLine("Getting information for the PRE-PROCESSING module.");

                    switch (m_ltLicenseType)
                    {
                        case eLicenseType.Software:
                        case eLicenseType.CustomSoftware:
                            {
                                Console.WriteLine("Please enter PRE-PROCESSING module software key:");
                                strLicense = Convert.ToString(Console.ReadLine());
                                Console.WriteLine("");
                                break;
                            }
                    }

                    // We have the PREPRO module key ==> create the license
                    m_objLicensePrepro = new CIDRSLicense(eModule.Prepro, m_ltLicenseType, strLicense);

                    for (int iExt = 0; iExt < iPreproExtensionCount; iExt++)
                    {
                        Extension extensionToEnable = m_objLicensePrepro.GetExtensionAt(iExt);

                        switch (extensionToEnable)
                        {
                            case Extension.PreproAdvanced:
                                {
                                    Console.WriteLine("PreproAdvanced is the advanced pre-processing extension.");
                                    Console.WriteLine("This extension allows to do black border removal, line removal, advanced despeckle, color conversion, etc.");
                                    strExtensionName = "PreproAdvanced";
                                    break;
                                }
                            case Extension.PreproMobileCapture:
                                {
                                    Console.WriteLine("PreproMobileCapture extension offers perspective image correction for pictures taken with camera.");
                                    strExtensionName = "PreproMobileCapture";
                                    break;
                                }
                            default:
                                {
                                    m_objLicensePrepro.DisableExtension((Extension)iExt);
                                    Console.WriteLine("");
                                    continue;
                                }
                        }

                        Console.WriteLine("Do you have a license for the " + strExtensionName + " extension (y/n)?");
                        if (GetAnswerFromConsole())
                        {
                            Console.WriteLine("Please enter " + strExtensionName + " software key:");
                            strLicense = Convert.ToString(Console.ReadLine());
                            m_objLicensePrepro.EnableExtension(extensionToEnable, strLicense);
                            Console.WriteLine("");
                        }

                        Console.WriteLine("");
                    }
                }

                Console.WriteLine("DOCUMENT_OUTPUT module");
                Console.WriteLine("Document output module is the formatting module.");
                Console.WriteLine("Once the recognition of the document has been done, you might still need to generate an output file.");
                Console.WriteLine("This is done by the document output module.");
                Console.WriteLine("Do you have a license for the DOCUMENT_OUTPUT module (y/n)?");
                // Document output pattern: the module key and two extension slots.
                if (GetAnswerFromConsole())
                {
                    Console.WriteLine("Getting information for the DOCUMENT_OUTPUT module.");

                    switch (m_ltLicenseType)
                    {
                        case eLicenseType.Software:
                        case eLicenseType.CustomSoftware:
                            {
                                Console.WriteLine("Please enter DOCUMENT_OUTPUT module software key:");
                                strLicense = Convert.ToString(Console.ReadLine());
                                Console.WriteLine("");
                                break;
                            }
                    }

                    // We have the DOCUMENT_OUTPUT module key ==> create the license
                    m_objLicenseDocumentOutput = new CIDRSLicense(eModule.DocumentOutput, m_ltLicenseType, strLicense);

                    for (int iExt = 0; iExt < iDocumentOutputExtensionCount; iExt++)
                    {
                        Extension extensionToEnable = m_objLicenseDocumentOutput.GetExtensionAt(iExt);

                        switch(extensionToEnable)
                        {
                            case Extension.DocumentOutputIHQC:
                            {
                                Console.WriteLine("DocumentOutputIHQC is the intelligent High Qulaity compression extension.");
                                strExtensionName = "DocumentOutputIHQC";
                                break;
                            }
                            case Extension.DocumentOutputJpeg2000:
                            {
                                Console.WriteLine("DocumentOutputJpeg2000 enables JPEG2000 compression for DocumentOutput module.");
                                strExtensionName = "DocumentOutputJpeg2000";
                                break;
                            }
                            default:
                            {
                                m_objLicenseDocumentOutput.DisableExtension(extensionToEnable);
                                Console.WriteLine("");
                                continue;
                            }
                        }

                        Console.WriteLine("Do you have a license for the " + strExtensionName + " extension (y/n)?");
                        if (GetAnswerFromConsole())
                        {
                            Console.WriteLine("Please enter " + strExtensionName + " software key:");
                            strLicense = Convert.ToString(Console.ReadLine());
                            m_objLicenseDocumentOutput.EnableExtension(extensionToEnable, strLicense);
                            Console.WriteLine("");
                        }

                        Console.WriteLine("");
                    }
                }

                Console.WriteLine("IMAGE_FILE module");
                Console.WriteLine("This module allows you to open the most known input formats including TIFF G4 and BMP.");
                Console.WriteLine("Do you have a license for the IMAGE_FILE module (y/n)?");
                // Image file pattern: the module key and four extension slots.
                if (GetAnswerFromConsole())
                {
                    Console.WriteLine("Getting information for the IMAGE_FILE module.");

                    switch (m_ltLicenseType)
                    {
                        case eLicenseType.Software:
                        case eLicenseType.CustomSoftware:
                            {
                                Console.WriteLine("Please enter IMAGE_FILE software key:");
                                strLicense = Convert.ToString(Console.ReadLine());
                                Console.WriteLine("");
                                break;
                            }
                    }

                    // We have the IMAGE_FILE module key ==> create the license
                    m_objLicenseImageFile = new CIDRSLicense(eModule.ImageFile, m_ltLicenseType, strLicense);

                    for (int iExt = 0; iExt < iImageFileExtensionCount; iExt++)
                    {
                        Extension extensionToEnable = m_objLicenseImageFile.GetExtensionAt(iExt);

                        switch (extensionToEnable)
                        {
                            case Extension.ImageFileJpeg2000:
                                {
                                    Console.WriteLine("ImageFileJpeg2000 is the JPEG2000 compression support extension.");
                                    strExtensionName = "ImageFileJpeg2000";
                                    break;
                                }
                            case Extension.ImageFileJBig2:
                                {
                                    Console.WriteLine("ImageFileJBig2 is the JBIG2 compression support extension.");
                                    strExtensionName = "ImageFileJBig2";
                                    break;
                                }
                            case Extension.ImageFilePdf:
                                {
                                    Console.WriteLine("ImageFilePdf enables pdf as input.");
                                    strExtensionName = "ImageFilePdf";
                                    break;
                                }
                            default:
                                {
                                    m_objLicenseImageFile.DisableExtension(extensionToEnable);
                                    Console.WriteLine("");
                                    continue;
                                }
                        }

                        Console.WriteLine("Do you have a license for the " + strExtensionName + " extension (y/n)?");
                        if (GetAnswerFromConsole())
                        {
                            Console.WriteLine("Please enter " + strExtensionName + " software key:");
                            strLicense = Convert.ToString(Console.ReadLine());
                            m_objLicenseImageFile.EnableExtension(extensionToEnable, strLicense);
                            Console.WriteLine("");
                        }

                        Console.WriteLine("");
                    }
                }
                
                // Reached only when every prompt completed; modules answered n stay null.
                return true;
            }
            catch (CIDRSException e)
            {
                // Only CIDRSException is caught, as thrown by license construction or
                // EnableExtension. The error code is printed through the enum's own formatting.
                Console.WriteLine("An error occured during iDRS setup.");
                Console.WriteLine("Source:" + e.SrcFile);
                Console.WriteLine("Line:" + e.SrcLine);
                Console.WriteLine("Code:" + e.ErCode);

                string szErrorMessage = "ERROR - Reading setup information from console failed.";

                // An expired temporary license is checked first. Any of the five invalid module
                // key codes gets the same general key hint, because this path does not track which
                // module was being entered.
                if (e.ErCode == ErrorCode.RetSLPTimeFail)
                    szErrorMessage += " Temporary license expired.";
                else if (e.ErCode == ErrorCode.CmMoInvOcrKey || e.ErCode == ErrorCode.CmMoInvBarcodeKey || e.ErCode == ErrorCode.CmMoInvPreproKey || e.ErCode == ErrorCode.CmMoInvDoKey || e.ErCode == ErrorCode.CmMoInvImffKey)
                    szErrorMessage += " Please check your software keys.";
                else
                    szErrorMessage += " Please check your settings and your license type.";

                Console.WriteLine(szErrorMessage);
                Console.WriteLine("Press any key to continue ...");
                Console.Read();

                // Unloads the SDK before returning false, as SetupModules does on its own errors.
                CIDRSSetup.Unload();

                return false;
            }
        }
        /// <summary>
        /// Setup the iDRS based on the known iDRS setup information 
        /// </summary>
        private bool SetupModules()
        {
            // Loads the license objects in a fixed order (OCR, barcode, prepro, document output,
            // image file) and skips null ones. strModuleName is set before each SetupModule call
            // so the catch block can name the module whose load threw. The first failure stops the
            // remaining loads, unloads the SDK and returns false.
            string strModuleName = "";
            try
            {
                if (m_objLicenseOcr != null)
                {
                    strModuleName = "OCR module";
                    Console.WriteLine("Loading " + strModuleName);
                    CIDRSSetup.SetupModule(m_objLicenseOcr);
                }

                if (m_objLicenseBarcode != null)
                {
                    strModuleName = "BARCODE module";
                    Console.WriteLine("Loading " + strModuleName);
                    CIDRSSetup.SetupModule(m_objLicenseBarcode);
                }

                if (m_objLicensePrepro != null)
                {
                    strModuleName = "PRE-PROCESSING module";
                    Console.WriteLine("Loading " + strModuleName);
                    CIDRSSetup.SetupModule(m_objLicensePrepro);
                }

                if (m_objLicenseDocumentOutput != null)
                {
                    strModuleName = "DOCUMENT_OUTPUT module";
                    Console.WriteLine("Loading " + strModuleName);
                    CIDRSSetup.SetupModule(m_objLicenseDocumentOutput);
                }

                if (m_objLicenseImageFile != null)
                {
                    strModuleName = "IMAGE_FILE module";
                    Console.WriteLine("Loading " + strModuleName);
                    CIDRSSetup.SetupModule(m_objLicenseImageFile);
                }
                return true;
            }
            catch (CIDRSException e)
            {
                Console.WriteLine("An error occured during iDRS setup.");
                Console.WriteLine("Source: " + e.SrcFile);
                Console.WriteLine("Line: " + e.SrcLine);
                // Printed as the unsigned numeric value of the code, unlike the console path,
                // which prints the enum directly.
                Console.WriteLine("Code: " + ((uint)(e.ErCode)));

                string szErrorMessage = "ERROR - Setting up " + strModuleName + " failed.";

                // Codes are compared one at a time and the first match decides the hint. The order
                // is: expired temporary license, an invalid key for a specific module, then
                // license-server and license-code errors. Any other code gets the general settings
                // hint.
                if (e.ErCode == ErrorCode.RetSLPTimeFail)
                    szErrorMessage += " Temporary license expired.";
                else if (e.ErCode == ErrorCode.CmMoInvOcrKey)
                    szErrorMessage += " Please check your software keys for the OCR module.";
                else if (e.ErCode == ErrorCode.CmMoInvBarcodeKey)
                    szErrorMessage += " Please check your software keys for the BARCODE module.";
                else if (e.ErCode == ErrorCode.CmMoInvPreproKey)
                    szErrorMessage += " Please check your software keys for the PRE-PROCESSING module.";
                else if (e.ErCode == ErrorCode.CmMoInvDoKey)
                    szErrorMessage += " Please check your software keys for the DOCUMENT_OUTPUT module.";
                else if (e.ErCode == ErrorCode.CmMoInvImffKey)
                    szErrorMessage += " Please check your software keys for the IMAGE_FILE module.";
				else if (e.ErCode == ErrorCode.SntlKeyNoDriver)
                    szErrorMessage += "\nPossible reason: The Sentinel License Server is not running.";
                else if (e.ErCode == ErrorCode.SntlKeyIncorrectCid)
                    szErrorMessage += "\nPossible reason: The specified license is not valid on this machine, due to computer id mismatch.";
                else if (e.ErCode == ErrorCode.SntlKeyTimeLimitOver)
                    szErrorMessage += "\nPossible reason: The duration of the specified trial license is exhausted.";
                else if (e.ErCode == ErrorCode.SntlKeyNoMatch)
                    szErrorMessage += "\nPossible reason: The given license code is invalid.";
                else if (e.ErCode == ErrorCode.SntlKeyDupKey)
                    szErrorMessage += "\nPossible reason: The given license code is already added to the specified license server.";
                else if (e.ErCode == ErrorCode.SntlKeyIncorrectSpec)
                    szErrorMessage += "\nPossible reason: The specified computer id is invalid.";
                else if (e.ErCode == ErrorCode.SntlErrUnknown)
                    szErrorMessage += "\nPossible reason: An unknown idrs sentinel error occured.";
                else if (e.ErCode == ErrorCode.SntlKeyIllegal)
                    szErrorMessage += "\nPossible reason: The license is not correct.";
                else if (e.ErCode == ErrorCode.SntlErrInit)
                    szErrorMessage += "\nPossible reason: The Sentinel library could not be loaded.";
                else
                    szErrorMessage += " Please check your settings and your license type.";

                Console.WriteLine(szErrorMessage);
                Console.WriteLine("Press any key to continue ...");
                Console.Read();

                CIDRSSetup.Unload();

                return false;
            }
        }

        /// <summary>
        /// Save the Setup information to the held path and filename
        /// </summary>
        /// <param name="strConfigFile">Path and filename to save iDRS setup</param>
        private void SaveSetupInfo(string strConfigFile)
        {
            // Overwrites the file in UTF-8, writing exactly the layout ReadSetupInfoFromFile
            // expects: the license type integer, then for each module a True/False line and, when
            // present, its key and extension slots. Any exception is swallowed after a warning and
            // a key press, so SetupIDRS still returns true.
            try
            {
                using (StreamWriter hConfigFile = new StreamWriter(strConfigFile, false, Encoding.UTF8))
                {
                    // Written as the integer value so the reader's Convert.ToInt32 can cast it
                    // back.
                    hConfigFile.WriteLine(((int)(m_ltLicenseType)));

                    // Ocr module
                    hConfigFile.WriteLine(m_objLicenseOcr != null);
                    // WriteLine(bool) writes True or False, which Convert.ToBoolean reads back on
                    // load.
                    if (m_objLicenseOcr != null)
                    {
                        hConfigFile.WriteLine(m_objLicenseOcr.SoftwareKey);
                        SaveExtensions(m_objLicenseOcr, iOcrExtensionCount, hConfigFile);
                        // The path comes after the OCR extension slots, matching the read order.
                        hConfigFile.WriteLine(m_objLicenseOcr.ResourcePath);
                    }

                    // Barcode module
                    hConfigFile.WriteLine(m_objLicenseBarcode != null);
                    if (m_objLicenseBarcode != null)
                    {
                        hConfigFile.WriteLine((m_objLicenseBarcode.SoftwareKey));
                        SaveExtensions(m_objLicenseBarcode, iBarcodeExtensionCount, hConfigFile);
                    }

                    // Prepro module
                    hConfigFile.WriteLine(m_objLicensePrepro != null);
                    if (m_objLicensePrepro != null)
                    {
                        hConfigFile.WriteLine((m_objLicensePrepro.SoftwareKey));
                        SaveExtensions(m_objLicensePrepro, iPreproExtensionCount, hConfigFile);
                    }

                    // Document Output module
                    hConfigFile.WriteLine(m_objLicenseDocumentOutput != null);
                    if (m_objLicenseDocumentOutput != null)
                    {
                        hConfigFile.WriteLine((m_objLicenseDocumentOutput.SoftwareKey));
                        SaveExtensions(m_objLicenseDocumentOutput, iDocumentOutputExtensionCount, hConfigFile);
                    }

                    // Document Output Lite module
                    hConfigFile.WriteLine(m_objLicenseDocumentOutputLite != null);
                    // This block is always present in the layout, as a single False line when the
                    // license is null.
                    if (m_objLicenseDocumentOutputLite != null)
                    {
                        hConfigFile.WriteLine((m_objLicenseDocumentOutputLite.SoftwareKey));
                        SaveExtensions(m_objLicenseDocumentOutputLite, iDocumentOutputLiteExtensionCount, hConfigFile);
                    }

                    // Image File module
                    hConfigFile.WriteLine(m_objLicenseImageFile != null);
                    if (m_objLicenseImageFile != null)
                    {
                        hConfigFile.WriteLine((m_objLicenseImageFile.SoftwareKey));
                        SaveExtensions(m_objLicenseImageFile, iImageFileExtensionCount, hConfigFile);
                    }
                }
            }
            catch
            {
                Console.WriteLine("WARNING: unable to save iDRS settings on disk.");
                Console.WriteLine("Press any key to continue ...");
                Console.Read();
            }
        }

        /// <summary>
        /// Utility method to save the chosen extensions in the file
        /// </summary>
        private void SaveExtensions(CIDRSLicense argLicense, int iExtensionCount, StreamWriter argStreamWriter)
        {
            // Writes one line per slot for slots 0 to iExtensionCount-1: True plus the extension
            // key when enabled, otherwise a lone False. Example: four barcode slots with only slot
            // 1 enabled give False, True, key, False, False, five lines in total. Indexes are not
            // stored, so the reader depends on GetExtensionAt returning the same order.
            for (int iExt = 0; iExt < iExtensionCount; iExt++)
            {
                Extension extension = argLicense.GetExtensionAt(iExt);

                if (argLicense.IsExtensionEnabled(extension))
                {
                    argStreamWriter.WriteLine(true);
                    argStreamWriter.WriteLine((argLicense.GetExtensionSoftwareKey(extension)));
                }
                else
                    argStreamWriter.WriteLine(false);
            }
        }

        /// <summary>
        /// Utility method to get an answer to yes or no question
        /// </summary>
        private bool GetAnswerFromConsole()
        {
            // Blocks until the user enters y or n in either case; any other line is ignored
            // without a message and read again. Example: 'Yes' is rejected, while 'Y' lowers to y
            // and returns true.
            string strResponse;
            do
            {
                strResponse = Console.ReadLine().ToLower();
            }
            while (!strResponse.Equals("y") && !strResponse.Equals("n"));
            Console.WriteLine("");
            if (strResponse.Equals("y"))
                return true;
            return false;
        }

        /// <summary>
        /// Check whether software keys are stored in the registry
        /// </summary>
        private bool AreSoftwareKeysInRegistry()
        {
            // Opens the subkey read-only under HKEY_LOCAL_MACHINE; a missing key gives null and
            // the method returns false. Otherwise it returns true as soon as any direct subkey
            // name equals an entry in listExpectedKeys. The comparison is case-sensitive, and
            // values inside those subkeys are not checked.
            using (var hRegistryKey = Registry.LocalMachine.OpenSubKey(RegistryLocation))
            {
                if (hRegistryKey != null)
                {
                    try
                    {
                        string[] registryKeys = hRegistryKey.GetSubKeyNames();
                        foreach (var strKeyName in listExpectedKeys.Select(x=>x.Name))
                        {
                            if ((registryKeys.Any(x => x == strKeyName)))
                                return true;
                        }
                    }
                    finally { hRegistryKey.Close(); }
                }
            }
            return false;
        }

        /// <summary>
        /// Create License Object based on a registry key
        /// </summary>
        /// <param name="module">Module of the license</param>
        /// <param name="strLicense">Software Key</param>
        /// <param name="ltLicenseType">License type of the license object</param>
        /// <param name="strResourcesPath">Physical path to ocr resource files</param>
        private void CreateLicense(eModule module, string strLicense, eLicenseType ltLicenseType, string strResourcesPath)
        {
            // Builds the license for one module from a registry entry; OCR is the only module
            // whose constructor also takes the resource path. A module value without a case is
            // ignored. Calling this twice for the same module replaces the earlier object,
            // together with any extensions enabled on it.
            switch (module)
            {
                case eModule.Barcode:
                    m_objLicenseBarcode = new CIDRSLicense(eModule.Barcode, ltLicenseType, strLicense);
                    break;
                case eModule.DocumentOutput:
                    m_objLicenseDocumentOutput = new CIDRSLicense(eModule.DocumentOutput, ltLicenseType, strLicense);
                    break;
                case eModule.DocumentOutputLite:
                    m_objLicenseDocumentOutputLite = new CIDRSLicense(eModule.DocumentOutputLite, ltLicenseType, strLicense);
                    break;
                case eModule.ImageFile:
                    m_objLicenseImageFile = new CIDRSLicense(eModule.ImageFile, ltLicenseType, strLicense);
                    break;
                case eModule.Ocr:
                    m_objLicenseOcr = new CIDRSLicenseOcr(ltLicenseType, strLicense, strResourcesPath);
                    break;
                case eModule.Prepro:
                    m_objLicensePrepro = new CIDRSLicense(eModule.Prepro, ltLicenseType, strLicense);
                    break;
            }
        }

        /// <summary>
        /// Enable an Extension
        /// </summary>
        /// <param name="module">the module to work with</param>
        /// <param name="extension">the extension to enable</param>
        /// <param name="strLicense">extension license</param>
        private void EnableExtension(eModule module, Extension extension, string strLicense)
        {
            // Routes an extension key to the license field for its module. If that license is
            // still null, or the module has no case, the key is silently dropped. That is why
            // ReadSetupInfoFromRegistry creates a module's license before enabling its extensions.
            CIDRSLicense license = null;

            switch (module)
            {
                case eModule.Barcode:
                    license = m_objLicenseBarcode;
                    break;
                case eModule.DocumentOutput:
                    license = m_objLicenseDocumentOutput;
                    break;
                case eModule.DocumentOutputLite:
                    license = m_objLicenseDocumentOutputLite;
                    break;
                case eModule.ImageFile:
                    license = m_objLicenseImageFile;
                    break;
                case eModule.Ocr:
                    license = m_objLicenseOcr;
                    break;
                case eModule.Prepro:
                    license = m_objLicensePrepro;
                    break;
            }

            if (license != null)
                license.EnableExtension(extension, strLicense);
        }

        /// <summary>
        /// Builds licenses from every subkey under RegistryLocation, not just names in
        /// listExpectedKeys. Each subkey supplies its default value as the key, plus integer module
        /// and extension values, with extension -1 marking the base module. Each base module entry
        /// is applied first and followed by every extension entry of the same module. Extension
        /// entries with no base entry for their module are never applied.
        /// </summary>
        private void ReadSetupInfoFromRegistry()
        {
            using (RegistryKey hRegistryKey = Registry.LocalMachine.OpenSubKey(RegistryLocation))
            {
                // Unlike AreSoftwareKeysInRegistry, a missing key is an error here; SetupIDRS
                // calls this only after that check found matching subkeys.
                if (hRegistryKey == null) throw new Exception($"Could not find {RegistryLocation} registry key");
                try
                {
                    string[] registryKeys = hRegistryKey.GetSubKeyNames();
                    // ResourcesPath is optional: the cast gives null when the value is absent, and
                    // only the OCR license uses it.
                    string ResourcesPath = (string)hRegistryKey.GetValue("ResourcesPath");

                    // LicenseType must be present as an integer. A missing value makes the
                    // unboxing cast throw, and the exception leaves the method after the finally
                    // block.
                    eLicenseType idrsLicenseType = (eLicenseType)hRegistryKey.GetValue(RegistryLicenseType);
                    List<RegistryNameToLicense> licenses = new List<RegistryNameToLicense>();

                    foreach (string strKeyName in registryKeys)
                    {
                        using (RegistryKey registryKey = hRegistryKey.OpenSubKey(strKeyName))
                        {
                            // Subkeys that cannot be opened are skipped.
                            if (registryKey != null)
                            {
                                // The empty name reads the subkey's default value, used as the
                                // software key, so Name in this list holds a key rather than a
                                // subkey name.
                                string license = (string)registryKey.GetValue("");
                                eModule module = ReadModule(registryKey);
                                Extension extension = ReadExtension(registryKey);
                                var license_settings = new RegistryNameToLicense { Name = license, Module = module, Extension = extension };
                                licenses.Add(license_settings);
                            }
                        }
                    }
                    // Entries with Extension.Unknown carry the module keys. Example: entries with
                    // module/extension values Ocr/-1, Ocr/OcrArabic and Barcode/BarcodeQRCode
                    // create the OCR license and enable Arabic on it. The QR code key is never
                    // used because there is no barcode base entry.
                    var allKeys = licenses.Where(x => x.Extension == Extension.Unknown).ToList();
                    foreach (var moduleLicense in allKeys)
                    {
                        CreateLicense(moduleLicense.Module, moduleLicense.Name, idrsLicenseType, ResourcesPath);

                        // The filter matches on module, so each extension attaches to the license
                        // just created for that module. ToList finishes the query before
                        // EnableExtension runs.
                        foreach (var extensionLicense in licenses.Where(x => x.Module == moduleLicense.Module && x.Extension != Extension.Unknown).ToList())
                            EnableExtension(extensionLicense.Module, extensionLicense.Extension, extensionLicense.Name);
                    }
                    // Resolves conflicting Asian OCR extensions after all keys are applied: Asian3
                    // wins over Asian2 and Asian, and Asian2 wins over Asian. Example: Asian and
                    // Asian2 both enabled leaves only Asian2.
                    if (m_objLicenseOcr != null)
                    {
                        if (m_objLicenseOcr.IsExtensionEnabled(Extension.OcrAsian3))
                        {
                            m_objLicenseOcr.DisableExtension(Extension.OcrAsian2);
                            m_objLicenseOcr.DisableExtension(Extension.OcrAsian);
                        }
                        else if (m_objLicenseOcr.IsExtensionEnabled(Extension.OcrAsian2))
                        {
                            m_objLicenseOcr.DisableExtension(Extension.OcrAsian);
                        }
                    }
                }
                finally { hRegistryKey.Close(); }
            }
        }

        /// <summary>
        /// Reads the integer module value and casts it without a range check; a missing value makes
        /// the unboxing throw.
        /// </summary>
        private eModule ReadModule(RegistryKey hRegistryKey)
        {
            return (eModule)(int)hRegistryKey.GetValue("module");
        }

        /// <summary>
        /// Maps -1 to Extension.Unknown, the marker for a base module entry; any other integer is
        /// cast directly. A missing value throws in the same way as ReadModule.
        /// </summary>
        private Extension ReadExtension(RegistryKey hRegistryKey)
        {
            var extension = Extension.Unknown;
            int ext = (int)hRegistryKey.GetValue("extension");
            if (ext != -1)
                extension = (Extension)ext;
            return extension;
        }
        #endregion


    }
}
