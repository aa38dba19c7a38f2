// SDK stand-in: page sets, the recognition export and document output, for the recognition SDK
// that can't be had. The export writes the stand-in's own recognition XML (iDRSLib.PageData).
// Document output is a plain stand-in renderer: every format is written as the pages'
// recognized text, page after page; only the text format's encoding (ANSI, UTF-8, UTF-16) and
// its merging of lines into paragraphs change what is written. The other parameters are kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using iDRSLib;

namespace IDRSNET
{
    /// <summary>
    /// A set of recognized pages that document output writes.
    /// </summary>
    public abstract class CPageSet : IDisposable
    {
        internal abstract IEnumerable<PageData> Pages { get; }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Keeps each added page's recognition in memory, so the page may be disposed after Add.
    /// </summary>
    public class CMemoryPageSet : CPageSet
    {
        private readonly List<PageData> m_lstPages = new List<PageData>();

        public void Add(CPage argPage)
        {
            m_lstPages.Add(argPage.CheckRecognized());
        }

        internal override IEnumerable<PageData> Pages => m_lstPages;
    }

    /// <summary>
    /// Keeps pairs of paths: a page's recognition XML and its background image.
    /// </summary>
    public class CPersistentPageSet : CPageSet
    {
        private readonly List<KeyValuePair<string, string>> m_lstPages = new List<KeyValuePair<string, string>>();

        public void Add(string strRecognitionPath, string strBackgroundPath)
        {
            m_lstPages.Add(new KeyValuePair<string, string>(strRecognitionPath, strBackgroundPath));
        }

        public uint GetPageCount()
        {
            return (uint)m_lstPages.Count;
        }

        public void Get(uint uiIndex, ref string strRecognitionPath, ref string strBackgroundPath)
        {
            strRecognitionPath = m_lstPages[(int)uiIndex].Key;
            strBackgroundPath = m_lstPages[(int)uiIndex].Value;
        }

        internal override IEnumerable<PageData> Pages => m_lstPages.Select(p => PageData.Load(p.Key));
    }

    public enum ExportType { EXPORT_2_XML_FILE }

    public class CExport : IDisposable
    {
        public CExport(ExportType exportType)
        {
        }

        public void Export(CPage argPage, string strFilePath)
        {
            argPage.CheckRecognized().Save(strFilePath);
        }

        public void Dispose()
        {
        }
    }

    public class CDocumentOutput : IDisposable
    {
        public CDocumentOutput(CIDRS argIdrs)
        {
        }

        public uint WorkerThreadCount { get; set; }

        public void Save(string strFilePath, CDocumentOutputParameters argParameters, CPageSet argPageSet)
        {
            if (argParameters == null)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "No document output parameters.");
            var objText = new StringBuilder();
            foreach (PageData objPage in argPageSet.Pages)
            {
                foreach (ZoneData objZone in objPage.Zones)
                {
                    foreach (ParagraphData objParagraph in objZone.Paragraphs)
                    {
                        IEnumerable<string> lstLines = objParagraph.Lines.Select(l => string.Join(" ", l.Words.Select(w => w.Text)));
                        objText.Append(argParameters.MergeLines ? string.Join(" ", lstLines) + "\n" : string.Concat(lstLines.Select(l => l + "\n")));
                    }
                    foreach (BarcodeData objBarcode in objZone.Barcodes)
                        objText.Append(objBarcode.Text + "\n");
                }
                objText.Append("\n");
            }
            try
            {
                File.WriteAllText(strFilePath, objText.ToString(), argParameters.TextEncoding);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                throw new CIDRSException(ErrorCode.ERR_FS_FILE_NOT_FOUND, "Can't write " + strFilePath + ": " + ex.Message);
            }
        }

        public void Dispose()
        {
        }
    }

    public enum eTextFormat { TEXT_FORMAT_ANSI, TEXT_FORMAT_UTF8, TEXT_FORMAT_UTF16 }
    public enum eLayoutType { CREATE_BODY_TEXT, RETAIN_WORD_AND_PARAGRAPH_FORMATTING, RECREATE_SOURCE_DOCUMENT }
    public enum eRetainColorMode { NO_RETAIN, RETAIN_COLOR_OF_TEXT, RETAIN_COLOR_OF_TEXT_AND_COLOR_OF_BACKGROUND }
    public enum eColumnMode { IGNORE_COLUMNS, USE_COLUMNS_INSTEAD_OF_FRAMES, USE_COLUMNS_INSTEAD_OF_FRAMES_AND_INSERT_COLUMN_BREAK }
    public enum eBookmarksMode { BOOKMARKS_NONE, BOOKMARKS_STRUCTURED }
    public enum ePresentationLayout { PRESENTATION_LAYOUT_STANDARD, PRESENTATION_LAYOUT_WIDESCREEN, PRESENTATION_LAYOUT_FIT_PAGE_CONTENT }

    public abstract class CDocumentOutputParameters : IDisposable
    {
        /// <summary>
        /// How the stand-in renderer writes the text: UTF-8 lines unless the format says otherwise.
        /// </summary>
        internal virtual Encoding TextEncoding => new UTF8Encoding(false);
        internal virtual bool MergeLines => false;

        public void Dispose()
        {
        }
    }

    public class CTextOutputParameters : CDocumentOutputParameters
    {
        public CTextOutputParameters(eTextFormat textFormat)
        {
            TextFormat = textFormat;
        }

        public eTextFormat TextFormat { get; }
        public bool MergeLinesIntoParagraphs { get; set; }

        internal override bool MergeLines => MergeLinesIntoParagraphs;

        internal override Encoding TextEncoding
        {
            get
            {
                switch (TextFormat)
                {
                    case eTextFormat.TEXT_FORMAT_ANSI:
                        return Encoding.GetEncoding(1252);
                    case eTextFormat.TEXT_FORMAT_UTF16:
                        return Encoding.Unicode;
                    default:
                        return new UTF8Encoding(true);
                }
            }
        }
    }

    public class CCsvOutputParameters : CDocumentOutputParameters
    {
    }

    public class CEpubOutputParameters : CDocumentOutputParameters
    {
    }

    public class CPptxOutputParameters : CDocumentOutputParameters
    {
        public ePresentationLayout PresentationLayout { get; set; }
        public byte JpegQualityFactor { get; set; }
        public uint ImageResolution { get; set; }
    }

    /// <summary>
    /// What the layout-based formats share.
    /// </summary>
    public abstract class CLayoutOutputParameters : CDocumentOutputParameters
    {
        protected CLayoutOutputParameters(eLayoutType layoutType)
        {
            LayoutType = layoutType;
        }

        public eLayoutType LayoutType { get; }
        public bool MergeLinesIntoParagraph { get; set; }
        public eRetainColorMode RetainColorMode { get; set; }
        public bool IncludeGraphics { get; set; }
        public bool AddImageAsPageBackground { get; set; }
        public eColumnMode ColumnMode { get; set; }
        public byte JpegQualityFactor { get; set; }
        public uint ImageResolution { get; set; }
    }

    public class CDocxOutputParameters : CLayoutOutputParameters
    {
        public CDocxOutputParameters(eLayoutType layoutType) : base(layoutType) { }
    }

    public class CHtmlOutputParameters : CLayoutOutputParameters
    {
        public CHtmlOutputParameters(eLayoutType layoutType) : base(layoutType) { }
        public bool EmbedImageIntoHtml { get; set; }
    }

    public class COpenDocumentTextOutputParameters : CLayoutOutputParameters
    {
        public COpenDocumentTextOutputParameters(eLayoutType layoutType) : base(layoutType) { }
    }

    public class CRtfOutputParameters : CLayoutOutputParameters
    {
        public CRtfOutputParameters(eLayoutType layoutType) : base(layoutType) { }
    }

    public class CWordMLOutputParameters : CLayoutOutputParameters
    {
        public CWordMLOutputParameters(eLayoutType layoutType) : base(layoutType) { }
    }

    public class CExcelMLOutputParameters : CLayoutOutputParameters
    {
        public CExcelMLOutputParameters(eLayoutType layoutType) : base(layoutType) { }
        public bool IgnoreAllTextOutsideTables { get; set; }
        public bool ConvertFiguresIntoNumbers { get; set; }
        public bool CreateOneWorksheetPerTable { get; set; }
    }

    public class CXlsxOutputParameters : CExcelMLOutputParameters
    {
        public CXlsxOutputParameters(eLayoutType layoutType) : base(layoutType) { }
        public byte QualityFactor { get; set; }
    }

    public class CIhqcParameters
    {
        public enum eCompressionLevel { COMPRESSION_LEVEL_0, COMPRESSION_LEVEL_2, COMPRESSION_LEVEL_3 }
        public enum eQualityFactor { QUALITY_FACTOR_1 = 1, QUALITY_FACTOR_2, QUALITY_FACTOR_3, QUALITY_FACTOR_4, QUALITY_FACTOR_5, QUALITY_FACTOR_6, QUALITY_FACTOR_7, QUALITY_FACTOR_8, QUALITY_FACTOR_9 }

        public eCompressionLevel CompressionLevel { get; set; }
        public eQualityFactor QualityFactor { get; set; } = eQualityFactor.QUALITY_FACTOR_5;
        public bool Smoothing { get; set; }
        public bool AutoAdjust { get; set; }
        public byte Threshold { get; set; }
        public bool HighResolutionForeground { get; set; }
    }

    public class CPdfIhqcParameters : CIhqcParameters
    {
    }

    public class CImageCompressionParameters
    {
        public byte QualityFactor { get; set; }
    }

    public class CPdfImageCompressionParameters : CImageCompressionParameters
    {
        public enum eJpeg2000CompressionMode { USING_QUALITY_FACTOR, USING_TARGET_FILESIZE, USING_COMPRESSION_RATIO }

        public bool UseJpeg2000 { get; set; }
        public eJpeg2000CompressionMode Jpeg2000CompressionMode { get; private set; }
        public uint Jpeg2000CompressionValue { get; private set; }

        public void SetJpeg2000CompressionParameters(eJpeg2000CompressionMode mode, uint uiValue)
        {
            Jpeg2000CompressionMode = mode;
            Jpeg2000CompressionValue = uiValue;
        }
    }

    public class CXpsImageCompressionParameters : CImageCompressionParameters
    {
    }

    public class CEncryptionParameters
    {
        public enum eEncryptionLevel { ENCRYPTION_LEVEL_NONE = 1, ENCRYPTION_LEVEL_DEFAULT = 2, ENCRYPTION_LEVEL_RC4_128 = 4, ENCRYPTION_LEVEL_AES_128 = 5 }
        public enum ePrintingAllowed { PRINTING_ALLOWED_NONE, PRINTING_ALLOWED_LOW_RESOLUTION, PRINTING_ALLOWED_HIGH_RESOLUTION }
        public enum eChangesAllowed
        {
            CHANGES_ALLOWED_NONE, CHANGES_ALLOWED_INSERTING_DELETING_ROTATING, CHANGES_ALLOWED_FILLING_FORM_DATA_AND_SIGNING,
            CHANGES_ALLOWED_COMMENT_FORM_FIELD_FILLING_SIGNING, CHANGES_ALLOWED_ANY_EXCEPT_EXTRACTING_PAGES
        }

        public CEncryptionParameters(eEncryptionLevel level)
        {
            EncryptionLevel = level;
        }

        public eEncryptionLevel EncryptionLevel { get; }
        public string DocumentOpenPassword { get; set; }
        public string PermissionsPassword { get; private set; }
        public ePrintingAllowed PrintingAllowed { get; private set; }
        public eChangesAllowed ChangesAllowed { get; private set; }
        public bool EnableCopying { get; private set; }
        public bool EnableTextAccess { get; private set; }

        public void SetRestrictions(string strPermissionsPassword, ePrintingAllowed printingAllowed, eChangesAllowed changesAllowed, bool bEnableCopying, bool bEnableTextAccess)
        {
            PermissionsPassword = strPermissionsPassword;
            PrintingAllowed = printingAllowed;
            ChangesAllowed = changesAllowed;
            EnableCopying = bEnableCopying;
            EnableTextAccess = bEnableTextAccess;
        }
    }

    /// <summary>
    /// What PDF and XPS output share.
    /// </summary>
    public abstract class CFixedLayoutOutputParameters : CDocumentOutputParameters
    {
        public eBookmarksMode BookmarksMode { get; set; } = eBookmarksMode.BOOKMARKS_STRUCTURED;
        public bool IncludeGraphics { get; set; }
        public eRetainColorMode RetainColorMode { get; set; }
        public uint OutputImageResolution { get; set; }
        public CIhqcParameters IhqcParameters { get; set; }
        public CImageCompressionParameters ImageCompressionParameters { get; private set; }

        public void SetImageCompressionParameters(CImageCompressionParameters argParameters)
        {
            ImageCompressionParameters = argParameters;
        }
    }

    public class CPdfOutputParameters : CFixedLayoutOutputParameters
    {
        public enum ePdfType { PDF_IMAGE_TEXT, PDF_TEXT, PDF_TEXT_IMAGE, PDF_IMAGE_TEXT_IHQC }
        public enum ePdfVersion { PDF_1_4, PDF_1_4_PDFA_b, PDF_1_4_PDFA_a, PDF_1_5, PDF_1_6, PDF_1_7, PDF_1_7_PDFA_2b, PDF_1_7_PDFA_2a, PDF_1_7_3, PDF_1_7_5, PDF_1_7_8 }

        public CPdfOutputParameters(ePdfType pdfType, ePdfVersion pdfVersion)
        {
            PdfType = pdfType;
            PdfVersion = pdfVersion;
        }

        public ePdfType PdfType { get; }
        public ePdfVersion PdfVersion { get; }
        public bool EmbedFonts { get; set; }
        public CEncryptionParameters EncryptionParameters { get; private set; }

        public void SetEncryptionParameters(CEncryptionParameters argParameters)
        {
            EncryptionParameters = argParameters;
        }
    }

    public class CXpsOutputParameters : CFixedLayoutOutputParameters
    {
        public enum eXpsType { XPS_IMAGE_TEXT, XPS_TEXT, XPS_TEXT_IMAGE, XPS_IMAGE_TEXT_IHQC }

        public CXpsOutputParameters(eXpsType xpsType)
        {
            XpsType = xpsType;
        }

        public eXpsType XpsType { get; }
    }
}
