/*
 * Converts a text file of iDRS license keys into the line-based settings file that the C# samples
 * read. Load reads every line into a list and checks for a quoted version 15 line to choose
 * between iDRS 15 and iDRS 11 naming. Then, for each module, it searches the lines for the
 * module's name; a hit sets that module's load flag, builds its license object and enables each
 * extension whose name is also found. Save writes the license type and, for each module in a fixed
 * order, its flag, key and extension states. Load has to run first, because Save only writes what
 * Load stored in the fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using IDRSNET;

namespace idrs_generate_license_file_net
{
    /// <summary>
    /// Class used to read license keys from a file and save them in the format
    /// used by C# sample applications to obtain license information.
    /// </summary>
    class SampleSetupInfo
    {

        public SampleSetupInfo()
        {
            // Every module starts as not loaded and the type as iDRS 11, so calling Save without a
            // Load writes the type number followed by six False lines.
            m_bLoadOcr = m_bLoadBarcode = m_bLoadPrepro = m_bLoadDocumentOutput = m_bLoadDocumentOutputLite = m_bLoadImageFile = false;
            m_ltLicenseType = eLicenseType.LICENSE_TYPE_IDRS11;
        }

        #region Private functions

        /// <summary>
        /// Returns the first line, in file order, that contains strKeyPart anywhere as a
        /// case-sensitive substring. A shorter part therefore also matches any longer line that
        /// contains it. On no match the out value is null and the result is false.
        /// </summary>
        private bool FindKey(List<string> xKeys, string strKeyPart, out string strOutKey) {
            strOutKey = null;
            foreach (string str in xKeys) {
                if (str.Contains(strKeyPart)) {
                    strOutKey = str;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Enables one extension only when a matching line exists, and passes that whole line as
        /// the extension key. The return value lets a caller fall back to another extension, as the
        /// OCR Asian case does.
        /// </summary>
        private bool FillExtensionInformation(List<string> xKeys, string strKeyPart, CIDRSLicense argLicense, Extension eExtension)
        {
            string strKey = null;
            bool bSuccess = false;
            if (FindKey(xKeys, strKeyPart, out strKey))
            {
                argLicense.EnableExtension(eExtension, strKey);
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Function used to detect the license type from keys
        /// </summary>
        private eLicenseType GetLicenseType(List<string> xKeys)
        {
            // iDRS 11 licensing is the default
            eLicenseType eLicType = eLicenseType.LICENSE_TYPE_IDRS11;
            // The search text includes the double quotes, so only a line holding version followed
            // by a quoted 15 selects iDRS 15. Any other file, including an empty one, stays iDRS
            // 11.
            string strKey = null;
            // Find if system runs with an iDRS 15 license. These files contain a certain version string
            if (FindKey(xKeys, "version \"15\"", out strKey))
            {
                eLicType = eLicenseType.LICENSE_TYPE_IDRS15;
            }
            return eLicType;

        }

        /// <summary>
        /// Function used to pre-fill license information in all cases as an auto detection for installed module is needed. 
        /// Only after obtaining the keys from file, this information will be stored in the file, so there is no way to leave out some features
        /// </summary>
        private void FillBarcodeLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions)
        {
            // The assignment inside the condition records whether the module key was found, so
            // Save later knows whether to write this module. On a miss the license field is not
            // reassigned.
            string strKey = null;
            // try to obtain the key for the module
            if (m_bLoadBarcode = FindKey(xKeys, strModule, out strKey))
            {
                // license has been found, try to detect more enhanced features
                m_objLicenseBarcode = new CIDRSLicense(eModule.MODULE_BARCODE, ltLicenseType, strKey);
                this.FillExtensionInformation(xKeys, xstrExtensions[0], this.m_objLicenseBarcode, Extension.EXTENSION_BARCODE_PDF417);
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicenseBarcode, Extension.EXTENSION_BARCODE_QRCODE);
                this.FillExtensionInformation(xKeys, xstrExtensions[2], m_objLicenseBarcode, Extension.EXTENSION_BARCODE_EVO_I);
                this.FillExtensionInformation(xKeys, xstrExtensions[3], m_objLicenseBarcode, Extension.EXTENSION_BARCODE_DATAMATRIX);
            }
        }

        // For OCR, prefill all possible values for module, then check those from file

        private void FillOcrLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions, string strResourcesPath)
        {
            string strKey = null;
            // As with the other modules, the flag is overwritten on every Load, so a reload with a
            // file lacking OCR keys turns OCR off for Save.
            if (m_bLoadOcr = FindKey(xKeys, strModule, out strKey))
            {
                // module activated
                m_objLicenseOcr = new CIDRSLicenseOcr(ltLicenseType, strKey, strResourcesPath);
                // The newer Asian extension is tried first. The older one is looked up only when
                // no key for the newer one exists, so at most one of the two is enabled.
                if (!this.FillExtensionInformation(xKeys, xstrExtensions[6], m_objLicenseOcr, Extension.EXTENSION_OCR_ASIAN3))  // new extension
                {
                    this.FillExtensionInformation(xKeys, xstrExtensions[5], m_objLicenseOcr, Extension.EXTENSION_OCR_ASIAN2);  // old extension, for backwards compatibility
                }
                // Indices 1 to 4 map to the Hebrew, banking fonts, handwriting (ICR) and Arabic
                // entries of the OCR arrays in Load.
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicenseOcr, Extension.EXTENSION_OCR_HEBREW);
                this.FillExtensionInformation(xKeys, xstrExtensions[2], m_objLicenseOcr, Extension.EXTENSION_OCR_BANKF);
                this.FillExtensionInformation(xKeys, xstrExtensions[3], m_objLicenseOcr, Extension.EXTENSION_OCR_ICR);
                this.FillExtensionInformation(xKeys, xstrExtensions[4], m_objLicenseOcr, Extension.EXTENSION_OCR_ARABIC);
            }
        }

        private void FillDocumentOutputLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions)
        {
            string strKey = null;
            // The document output license gets at most two extensions, taken from array indices 0
            // and 1.
            if (m_bLoadDocumentOutput = FindKey(xKeys, strModule, out strKey))
            {
                m_objLicenseDocumentOutput = new CIDRSLicense(eModule.MODULE_DOCUMENT_OUTPUT, ltLicenseType, strKey);
                this.FillExtensionInformation(xKeys, xstrExtensions[0], m_objLicenseDocumentOutput, Extension.EXTENSION_DOCUMENT_OUTPUT_DOCVIS_IHQC);
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicenseDocumentOutput, Extension.EXTENSION_DOCUMENT_OUTPUT_JPEG2000);
            }
        }

        private void FillDocumentOutputLiteLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions)
        {
            string strKey = null;
            // The lite module follows the same pattern, with the editable RTF and searchable PDF
            // names at indices 0 and 1.
            if (m_bLoadDocumentOutputLite = FindKey(xKeys, strModule, out strKey))
            {
                m_objLicenseDocumentOutputLite = new CIDRSLicense(eModule.MODULE_DOCUMENT_OUTPUT_LITE, ltLicenseType, strKey);
                this.FillExtensionInformation(xKeys, xstrExtensions[0], m_objLicenseDocumentOutputLite, Extension.EXTENSION_DOCUMENT_OUTPUT_LITE_RTF);
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicenseDocumentOutputLite, Extension.EXTENSION_DOCUMENT_OUTPUT_LITE_PDF);
            }
        }

        private void FillImageFileLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions)
        {
            string strKey = null;
            // Image file extensions are read from array indices 1 to 3, which hold the JPEG 2000,
            // JBIG2 and PDF names.
            if (m_bLoadImageFile = FindKey(xKeys, strModule, out strKey))
            {
                m_objLicenseImageFile = new CIDRSLicense(eModule.MODULE_IMAGEFILE, ltLicenseType, strKey);
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicenseImageFile, Extension.EXTENSION_IMAGEFILE_JPEG2000);
                this.FillExtensionInformation(xKeys, xstrExtensions[2], m_objLicenseImageFile, Extension.EXTENSION_IMAGEFILE_JBIG2);
                this.FillExtensionInformation(xKeys, xstrExtensions[3], m_objLicenseImageFile, Extension.EXTENSION_IMAGEFILE_PDF);
            }
        }

        private void FillPreproLicenseInformation(eLicenseType ltLicenseType, List<string> xKeys, CIDRSLicense argLicense, string strModule, string[] xstrExtensions)
        {
            string strKey = null;
            // The preprocessing keys are stored under the ClearImage module, with advanced
            // preprocessing at index 0 and mobile capture at index 1.
            if (m_bLoadPrepro = FindKey(xKeys, strModule, out strKey))
            {
                m_objLicensePrepro = new CIDRSLicense(eModule.MODULE_CLEARIMAGE, ltLicenseType, strKey);
                this.FillExtensionInformation(xKeys, xstrExtensions[0], m_objLicensePrepro, Extension.EXTENSION_CLEARIMAGE_ADVPREPRO);
                this.FillExtensionInformation(xKeys, xstrExtensions[1], m_objLicensePrepro, Extension.EXTENSION_CLEARIMAGE_MOBILE_CAPTURE);
            }
        }

        #endregion


        #region Public functions
        /// <summary>
        /// Function used to read license information file into members
        /// </summary>
        /// <param name="strFile">file path as string</param>
        /// <param name="strResourcePath">OCR Resource path - must be provided as it is not part of the license keys file</param>
        /// <returns>bool indicating success or fail</returns>
        public bool Load(string strFile, string strResourcePath)
        {
            // Returns false only when the file does not exist. A file with no matching keys still
            // returns true, and every module flag is then false.
            List<string> xKeys = new List<string>();

            if (!File.Exists(strFile))
                return false;

            // All lines are read first because each module lookup and each extension lookup scans
            // the whole list again from the start.
            using(StreamReader sr = new StreamReader(strFile))
            {
                string strLine = null;
                while ((strLine = sr.ReadLine()) != null)
                    xKeys.Add(strLine);
            }

            // Find License Type and call proper parsing function
            m_ltLicenseType = GetLicenseType(xKeys);
            if (m_ltLicenseType == eLicenseType.LICENSE_TYPE_IDRS11)
            {
                // first fill instances with all possible values
                string[] xstrBarcodeExtensions = { "PDF417", "QRCODE", "EVO_I", "DATAMATRIX" };
                // Element order matters because each Fill method reads fixed indices from these
                // arrays. For example, the OCR method uses index 6 for the Asian 3 name and index
                // 5 for Asian 2.
                string[] xstrOcrExtensions = { "OCR_ASIAN", "OCR_HEBREW", "OCR_BANKF", "OCR_ICR", "OCR_ARABIC", "OCR_ASIAN2", "OCR_ASIAN3" };
                string[] xstrDocumentOutputExtensions = { "DOCUMENT_OUTPUT_IHQC", "DOCUMENT_OUTPUT_JPEG2000" };
                string[] xstrDocumentOutputLiteExtensions = { "DOCUMENT_OUTPUT_LITE_EDITABLE_RTF", "DOCUMENT_OUTPUT_LITE_SEARCHABLE_PDF" };
                string[] xstrImageFileExtensions = { "IMAGE_FILE_JPEG", "IMAGE_FILE_JPEG2000", "IMAGE_FILE_JBIG2", "IMAGE_FILE_PDF" };
                string[] xstrPreproExtensions = { "ADVPREPRO", "MOBILE_CAPTURE" };

                // In iDRS 11 files a module key is recognised by an underscore-prefixed upper-case
                // name appearing anywhere in the line. The first line containing it is taken.
                FillBarcodeLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicenseBarcode, "_BCODE", xstrBarcodeExtensions);
                FillOcrLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicenseOcr, "_OCR", xstrOcrExtensions, strResourcePath);
                FillDocumentOutputLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicenseDocumentOutput, "_DOCUMENT_OUTPUT", xstrDocumentOutputExtensions);
                FillDocumentOutputLiteLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicenseDocumentOutputLite, "_DOCUMENT_OUTPUT_LITE", xstrDocumentOutputLiteExtensions);
                FillImageFileLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicenseImageFile, "_IMAGE_FILE", xstrImageFileExtensions);
                FillPreproLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS11, xKeys, m_objLicensePrepro, "_PREPRO", xstrPreproExtensions);
            }
            else
            {
                // first fill instances with all possible values
                string[] xstrBarcodeExtensions = { "barcode_pdf417", "barcode_qrcode", "barcode_evo_I", "barcode_datamatrix" };
                string[] xstrOcrExtensions = { "ocr_asian", "ocr_hebrew", "ocr_banking_fonts", "ocr_handwritten", "ocr_arabic", "ocr_asian2", "ocr_asian3" };
                string[] xstrDocumentOutputExtensions = { "document_output_ihqc", "document_output_jpeg2000" };
                string[] xstrDocumentOutputLiteExtensions = { "doc_out_lite_edit_rtf", "doc_out_lite_search_pdf" };
                // The JPEG entry keeps its quotes so it cannot match a line that names
                // imagefile_jpeg2000.
                string[] xstrImageFileExtensions = { "\"imagefile_jpeg\"", "imagefile_jpeg2000", "imagefile_jbig2", "imagefile_pdf" };
                string[] xstrPreproExtensions = { "prepro_advanced", "mobile_capture" };

                // Module names are wrapped in double quotes. Because of this, the quoted barcode
                // name does not match a line whose quoted name is barcode_pdf417, where an
                // underscore follows the word instead of a quote.
                FillBarcodeLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicenseBarcode, "\"barcode\"", xstrBarcodeExtensions);
                FillOcrLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicenseOcr, "\"ocr\"", xstrOcrExtensions, strResourcePath);
                FillDocumentOutputLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicenseDocumentOutput, "\"document_output\"", xstrDocumentOutputExtensions);
                FillDocumentOutputLiteLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicenseDocumentOutputLite, "\"document_output_lite\"", xstrDocumentOutputLiteExtensions);
                FillImageFileLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicenseImageFile, "\"imagefile\"", xstrImageFileExtensions);
                FillPreproLicenseInformation(eLicenseType.LICENSE_TYPE_IDRS15, xKeys, m_objLicensePrepro, "\"prepro\"", xstrPreproExtensions);
            }
                        
            return true;
        }

        /// <summary>
        /// Function used to write configuration to the disk
        /// </summary>
        public void Save(string strFilePath)
        {
            // The layout is positional. The license type comes first as an integer. Then, for each
            // module in the order OCR, barcode, prepro, document output, document output lite and
            // image file, there is a True/False line; when it is True, the module key and its
            // extension lines follow. A reader must consume lines in exactly this order. Only
            // CIDRSException is caught here, so errors raised by the writer itself reach the
            // caller.
            try
            {
                // Passing false for append overwrites any existing file at this path instead of
                // adding to it.
                using (StreamWriter argStreamWriter = new StreamWriter(strFilePath, false, System.Text.Encoding.UTF8))
                {
                    // write licensing type
                    argStreamWriter.WriteLine((int)this.m_ltLicenseType);

                    // Write all the software keys and information
                    // start with OCR
                    argStreamWriter.WriteLine(m_bLoadOcr);
                    // OCR is the only module with an extra trailing line: its resource path,
                    // written after its extension lines.
                    if (m_bLoadOcr)
                    {
                        // Save license key
                        argStreamWriter.WriteLine(m_objLicenseOcr.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicenseOcr, iOcrExtensionCount, argStreamWriter);
                        // lastly write resource path
                        argStreamWriter.WriteLine(m_objLicenseOcr.ResourcePath);
                    }

                    argStreamWriter.WriteLine(m_bLoadBarcode);
                    // The key is read from the license object only when the flag is true, which
                    // Load sets together with creating that object.
                    if (m_bLoadBarcode)
                    {
                        // save license key
                        argStreamWriter.WriteLine(m_objLicenseBarcode.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicenseBarcode, iBarcodeExtensionCount, argStreamWriter);
                    }

                    // Prepro
                    argStreamWriter.WriteLine(m_bLoadPrepro);
                    // The prepro block follows barcode. Moving any block changes every later line
                    // position in the file.
                    if (m_bLoadPrepro)
                    {
                        // save license key
                        argStreamWriter.WriteLine(m_objLicensePrepro.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicensePrepro, iPreproExtensionCount, argStreamWriter);
                    }

                    // Document Output
                    argStreamWriter.WriteLine(m_bLoadDocumentOutput);
                    if (m_bLoadDocumentOutput)
                    {
                        // save license key
                        argStreamWriter.WriteLine(m_objLicenseDocumentOutput.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicenseDocumentOutput, iDocumentOutputExtensionCount, argStreamWriter);
                    }

                    argStreamWriter.WriteLine(m_bLoadDocumentOutputLite);
                    // Document output lite is written after the full document output block,
                    // including that block's extension lines.
                    if (m_bLoadDocumentOutputLite)
                    {
                        // save license key
                        argStreamWriter.WriteLine(m_objLicenseDocumentOutputLite.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicenseDocumentOutputLite, iDocumentOutputLiteExtensionCount, argStreamWriter);
                    }

                    argStreamWriter.WriteLine(m_bLoadImageFile);
                    // The image file block is last, so the file ends with its flag line, or with
                    // its extension lines when the flag is true.
                    if (m_bLoadImageFile)
                    {
                        // save license key
                        argStreamWriter.WriteLine(m_objLicenseImageFile.SoftwareKey);
                        // save all extensions
                        SaveExtensions(m_objLicenseImageFile, iImageFileExtensionCount, argStreamWriter);
                    }
                }
            }
            catch (CIDRSException)
            {
                Console.WriteLine("unable to save iDRS settings on disk");
            }
        }



        /// <summary>
        /// Save all extensions in the specified stream writer
        /// </summary>
        private void SaveExtensions(CIDRSLicense argLicense, int iExtensionCount, StreamWriter argStreamWriter)
        {
            // Walks extension slots 0 to iExtensionCount minus 1 of the license object, so the
            // count has to match how many extensions that license exposes. Each slot takes one
            // False line, or a True line followed by its key. For example, four barcode slots with
            // one enabled produce five lines.
            for (int iIndex = 0; iIndex < iExtensionCount; iIndex++)
            {
                Extension eExtension = argLicense.GetExtensionAt(iIndex);
                if (argLicense.IsExtensionEnabled(eExtension))
                {
                    // write on two lines, if enabled and the associated key
                    argStreamWriter.WriteLine(true);
                    // The key written here is the full line that FillExtensionInformation found in
                    // the source file.
                    argStreamWriter.WriteLine(argLicense.GetExtensionSoftwareKey(eExtension));
                }
                else
                {
                    argStreamWriter.WriteLine(false);
                }
            }
        }

        #endregion


        #region Private data members
        /// <summary>
        /// Set by Load from GetLicenseType and written first by Save as its integer value.
        /// </summary>
        private eLicenseType m_ltLicenseType;

        // OCR module
        private bool m_bLoadOcr;
        /// <summary>
        /// Assigned only when an OCR key was found. Save reads SoftwareKey and ResourcePath from it
        /// only while m_bLoadOcr is true.
        /// </summary>
        private CIDRSLicenseOcr m_objLicenseOcr;
        // Barcode module
        private bool m_bLoadBarcode;
        /// <summary>
        /// Like the other license fields, this one keeps its previous object when a later Load
        /// finds no key, but the matching flag is then false.
        /// </summary>
        private CIDRSLicense m_objLicenseBarcode;
        // Prepro module
        private bool m_bLoadPrepro;
        private CIDRSLicense m_objLicensePrepro;
        // Document Output module
        private bool m_bLoadDocumentOutput;
        private CIDRSLicense m_objLicenseDocumentOutput;
        // Document Output Lite module
        private bool m_bLoadDocumentOutputLite;
        private CIDRSLicense m_objLicenseDocumentOutputLite;
        // ImageFile module
        private bool m_bLoadImageFile;
        private CIDRSLicense m_objLicenseImageFile;

        /// <summary>
        /// These counts set how many extension slots SaveExtensions writes for each module. Each
        /// one equals the length of the matching name array in Load: 2, 4, 7, 2, 2 and 4.
        /// </summary>
        private const int iPreproExtensionCount = 2;
        private const int iBarcodeExtensionCount = 4;
        private const int iOcrExtensionCount = 7;
        private const int iDocumentOutputExtensionCount = 2;
        private const int iDocumentOutputLiteExtensionCount = 2;
        private const int iImageFileExtensionCount = 4;

        #endregion
    }
}
