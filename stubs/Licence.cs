// SDK stand-in: the licence part of the recognition SDK, which can't be had. The licence
// objects only hold what the samples put in them; CIDRSSetup refuses every module, so no key,
// setting or class gets past the licence check. Written from the samples' calls.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace IDRSNET
{
    /// <summary>
    /// The SDK modules. Each sample names them in its own way; names for one module share a value.
    /// </summary>
    public enum eModule
    {
        Ocr = 0, OCR = 0, eModuleOcr = 0, IDRS_MODULE_OCR = 0,
        Barcode = 1, BARCODE = 1, eModuleBarcode = 1, IDRS_MODULE_BARCODE = 1, MODULE_BARCODE = 1,
        Prepro = 2, PREPRO = 2, eModulePrepro = 2, IDRS_MODULE_PREPRO = 2, IMAGE_PROCESS = 2, MODULE_CLEARIMAGE = 2,
        DocumentOutput = 3, DOCUMENT_OUTPUT = 3, eModuleDocumentOuput = 3, IDRS_MODULE_DOC = 3, MODULE_DOCUMENT_OUTPUT = 3,
        DocumentOutputLite = 4, MODULE_DOCUMENT_OUTPUT_LITE = 4,
        ImageFile = 5, IMAGE_FILE = 5, eModuleImageFile = 5, IDRS_MODULE_IMAGE_FILE = 5, MODULE_IMAGEFILE = 5
    }

    /// <summary>
    /// Module extensions. Unknown (-1) stands for a module's base key in the registry.
    /// </summary>
    public enum Extension
    {
        Unknown = -1,
        OcrAsian = 0, EXTENSION_OCR_ASIAN = 0,
        OcrHebrew = 1, EXTENSION_OCR_HEBREW = 1,
        OcrBankingFonts = 2, EXTENSION_OCR_BANKF = 2,
        OcrHandwritten = 3, EXTENSION_OCR_ICR = 3,
        OcrArabic = 4, EXTENSION_OCR_ARABIC = 4,
        OcrAsian2 = 5, EXTENSION_OCR_ASIAN2 = 5,
        OcrAsian3 = 6, EXTENSION_OCR_ASIAN3 = 6,
        BarcodePdf417 = 7, EXTENSION_BARCODE_PDF417 = 7,
        BarcodeQRCode = 8, EXTENSION_BARCODE_QRCODE = 8,
        BarcodeEngineEvoI = 9, EXTENSION_BARCODE_EVO_I = 9,
        BarcodeDataMatrix = 10, EXTENSION_BARCODE_DATAMATRIX = 10,
        DocumentOutputIHQC = 11, EXTENSION_DOCUMENT_OUTPUT_DOCVIS_IHQC = 11,
        DocumentOutputJpeg2000 = 12, EXTENSION_DOCUMENT_OUTPUT_JPEG2000 = 12,
        DocumentOutputLiteEditableRtf = 13, EXTENSION_DOCUMENT_OUTPUT_LITE_RTF = 13,
        DocumentOutputLiteSearchablePdf = 14, EXTENSION_DOCUMENT_OUTPUT_LITE_PDF = 14,
        ImageFileJpeg = 15, EXTENSION_IMAGEFILE_JPEG = 15,
        ImageFileJpeg2000 = 16, EXTENSION_IMAGEFILE_JPEG2000 = 16,
        ImageFileJBig2 = 17, EXTENSION_IMAGEFILE_JBIG2 = 17,
        ImageFilePdf = 18, EXTENSION_IMAGEFILE_PDF = 18,
        PreproAdvanced = 19, EXTENSION_CLEARIMAGE_ADVPREPRO = 19,
        PreproMobileCapture = 20, EXTENSION_CLEARIMAGE_MOBILE_CAPTURE = 20, PREPRO_PERSPECTIVE = 20, PERSPECTIVE_CORRECTION = 20
    }

    public enum eLicenseType
    {
        CustomSoftware = 2,
        Software = 4,
        LICENSE_TYPE_IDRS11 = 11,
        LICENSE_TYPE_IDRS15 = 15
    }

    /// <summary>
    /// Error codes. The three ReportException switches give the same eight hints in the same
    /// order; the three names of one hint share a value.
    /// </summary>
    public enum ErrorCode : uint
    {
        IDRS_ERROR_AI_IMAGE_USE = 0x100, ERR_FMT_PARAMNOTSUPPORTED = 0x100, eErrorNotYetImplemented = 0x100,
        IDRS_ERROR_FILE_OPEN = 0x101, ERR_FS_FILE_NOT_FOUND = 0x101, eErrorCantLoadFile = 0x101,
        IDRS_ERROR_IMAGE_FILE_NOT_READY = 0x102, ERR_NOTREADY_IMAGE_FILE = 0x102, eErrorImageFileModuleNotReady = 0x102,
        IDRS_ERROR_ASIAN_OCR_NOT_READY = 0x103, ERR_NO_ASIAN_MODULE_READY = 0x103, eErrorAsianOCRModuleNotReady = 0x103,
        IDRS_ERROR_HEBREW_OCR_NOT_READY = 0x104, ERR_NOTREADY_HEB_MOD = 0x104, eErrorHebrewOCRModuleNotReady = 0x104,
        IDRS_ERROR_HAND_WRITE_NOT_READY = 0x105, ERR_NOTREADY_HND_MOD = 0x105, eErrorHandWriteModuleNotReady = 0x105,
        IDRS_ERROR_BANKING_NOT_READY = 0x106, ERR_NOTREADY_MRZ_MOD = 0x106, eErrorBankingFontModuleNotReady = 0x106,
        IDRS_ERROR_ARABIC_OCR_NOT_READY = 0x107, ERR_NOTREADY_ARM_MOD = 0x107, eErrorArabicOCRModuleNotReady = 0x107,
        ERR_TIMEOUT = 0x108,
        CmMoInvOcrKey = 0x200,
        CmMoInvBarcodeKey = 0x201,
        CmMoInvPreproKey = 0x202,
        CmMoInvDoKey = 0x203,
        CmMoInvImffKey = 0x204,
        RetSLPTimeFail = 0x300,
        SntlKeyNoDriver = 0x400,
        SntlKeyIncorrectCid = 0x401,
        SntlKeyTimeLimitOver = 0x402,
        SntlKeyNoMatch = 0x403,
        SntlKeyDupKey = 0x404,
        SntlKeyIncorrectSpec = 0x405,
        SntlErrUnknown = 0x406,
        SntlKeyIllegal = 0x407,
        SntlErrInit = 0x408
    }

    /// <summary>
    /// The SDK error: its code and the stand-in's source file and line that raised it.
    /// </summary>
    public class CIDRSException : Exception
    {
        public CIDRSException(ErrorCode erCode, string strMessage = null, [CallerFilePath] string strSrcFile = "", [CallerLineNumber] int iSrcLine = 0)
            : base(strMessage ?? erCode.ToString())
        {
            ErCode = erCode;
            SrcFile = System.IO.Path.GetFileName(strSrcFile);
            SrcLine = iSrcLine;
        }

        public ErrorCode ErCode { get; }
        public string SrcFile { get; }
        public int SrcLine { get; }
    }

    /// <summary>
    /// A module licence: module, licence type, key and the module's extension slots, indexed in
    /// the order of the licence-file generator's string arrays.
    /// </summary>
    public class CIDRSLicense
    {
        private static readonly Dictionary<eModule, Extension[]> s_dictExtensionSlots = new Dictionary<eModule, Extension[]>
        {
            { eModule.Ocr, new[] { Extension.OcrAsian, Extension.OcrHebrew, Extension.OcrBankingFonts, Extension.OcrHandwritten, Extension.OcrArabic, Extension.OcrAsian2, Extension.OcrAsian3 } },
            { eModule.Barcode, new[] { Extension.BarcodePdf417, Extension.BarcodeQRCode, Extension.BarcodeEngineEvoI, Extension.BarcodeDataMatrix } },
            { eModule.Prepro, new[] { Extension.PreproAdvanced, Extension.PreproMobileCapture } },
            { eModule.DocumentOutput, new[] { Extension.DocumentOutputIHQC, Extension.DocumentOutputJpeg2000 } },
            { eModule.DocumentOutputLite, new[] { Extension.DocumentOutputLiteEditableRtf, Extension.DocumentOutputLiteSearchablePdf } },
            { eModule.ImageFile, new[] { Extension.ImageFileJpeg, Extension.ImageFileJpeg2000, Extension.ImageFileJBig2, Extension.ImageFilePdf } },
        };

        private readonly Dictionary<Extension, string> m_dictEnabledExtensions = new Dictionary<Extension, string>();

        public CIDRSLicense(eModule module, eLicenseType ltLicenseType, string strSoftwareKey)
        {
            Module = module;
            LicenseType = ltLicenseType;
            SoftwareKey = strSoftwareKey;
        }

        public eModule Module { get; }
        public eLicenseType LicenseType { get; }
        public string SoftwareKey { get; set; }

        public Extension GetExtensionAt(int iIndex)
        {
            Extension[] arrSlots = s_dictExtensionSlots[Module];
            if (iIndex < 0 || iIndex >= arrSlots.Length)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED);
            return arrSlots[iIndex];
        }

        public void EnableExtension(Extension extension, string strSoftwareKey)
        {
            m_dictEnabledExtensions[extension] = strSoftwareKey;
        }

        public void DisableExtension(Extension extension)
        {
            m_dictEnabledExtensions.Remove(extension);
        }

        public bool IsExtensionEnabled(Extension extension)
        {
            return m_dictEnabledExtensions.ContainsKey(extension);
        }

        public string GetExtensionSoftwareKey(Extension extension)
        {
            string strKey;
            return m_dictEnabledExtensions.TryGetValue(extension, out strKey) ? strKey : null;
        }
    }

    /// <summary>
    /// The OCR licence also holds the path to the OCR resources.
    /// </summary>
    public class CIDRSLicenseOcr : CIDRSLicense
    {
        public CIDRSLicenseOcr(eLicenseType ltLicenseType, string strSoftwareKey)
            : this(ltLicenseType, strSoftwareKey, "")
        {
        }

        public CIDRSLicenseOcr(eLicenseType ltLicenseType, string strSoftwareKey, string strResourcePath)
            : base(eModule.Ocr, ltLicenseType, strSoftwareKey)
        {
            ResourcePath = strResourcePath;
        }

        public string ResourcePath { get; set; }
    }

    /// <summary>
    /// Licence check stand-in: every module is refused with its invalid-key code, and no module or
    /// extension is ever ready.
    /// </summary>
    public static class CIDRSSetup
    {
        private static readonly Dictionary<eModule, ErrorCode> s_dictInvalidKeyCodes = new Dictionary<eModule, ErrorCode>
        {
            { eModule.Ocr, ErrorCode.CmMoInvOcrKey },
            { eModule.Barcode, ErrorCode.CmMoInvBarcodeKey },
            { eModule.Prepro, ErrorCode.CmMoInvPreproKey },
            { eModule.DocumentOutput, ErrorCode.CmMoInvDoKey },
            { eModule.DocumentOutputLite, ErrorCode.CmMoInvDoKey },
            { eModule.ImageFile, ErrorCode.CmMoInvImffKey },
        };

        public static void SetupModule(CIDRSLicense argLicense)
        {
            throw new CIDRSException(s_dictInvalidKeyCodes[argLicense.Module], "The software key of module " + argLicense.Module + " is not valid.");
        }

        public static bool IsModuleReady(eModule module)
        {
            return false;
        }

        public static bool IsExtensionReady(eModule module, Extension extension)
        {
            return false;
        }

        public static void Unload()
        {
        }
    }
}
