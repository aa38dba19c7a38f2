// SDK stand-in: recognition contexts, zones and page recognition, for the recognition SDK that
// can't be had. OCR goes to tesseract with the context's languages, barcodes to ZXing.Net with
// the context's types (see iDRSLib). Work depth, global processing, slanted detection, the
// advanced partial/direction parameters, orientation detection, page rotation, smoothing,
// keeping the binarized image, despeckle, line removal and the engine version are plain
// stand-in parameters: they are kept, and no step of the engine uses them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using iDRSLib;

namespace IDRSNET
{
    /// <summary>
    /// Recognition languages; the numbers are those of the samples' language menus.
    /// </summary>
    public enum Language
    {
        English = 0, eEnglish = 0, LAN_ENGLISH = 0, LANGUAGE_ENGLISH = 0, eL_DEFAULT = 0,
        German = 1, French = 2, Spanish = 3, Italian = 4, British = 5, Swedish = 6, Danish = 7, Norwegian = 8,
        Dutch = 9, Portuguese = 10, Brazilian = 11, Galician = 12, Icelandic = 13, Greek = 14,
        Czech = 15, Hungarian = 16, Polish = 17, Romanian = 18, Slovak = 19, Croatian = 20, Serbian = 21,
        Slovenian = 22, Luxemb = 23, Finnish = 24, Turkish = 25, Russian = 26, Byelorussian = 27, Ukrainian = 28,
        Macedonian = 29, Bulgarian = 30, Estonian = 31, Lithuanian = 32, Afrikaans = 33, Albanian = 34, Catalan = 35,
        IrishGaelic = 36, ScottishGaelic = 37, Basque = 38, Breton = 39, Corsican = 40, Frisian = 41, Nynorsk = 42,
        Indonesian = 43, Malay = 44, Swahili = 45, Tagalog = 46,
        Japanese = 47, Korean = 48, SimplifiedChinese = 49, TraditionalChinese = 50,
        Mexican = 51, SwissGerman = 52,
        Hebrew = 105, Arabic = 126, Farsi = 127, Vietnamese = 137, Thai = 138
    }

    /// <summary>
    /// Barcode types; the numbers are those of the samples' barcode menus. UNKNOWN means every
    /// type, eBT_NOTHING an empty type set.
    /// </summary>
    public enum eBarcodeType
    {
        eBT_NOTHING = -1,
        UNKNOWN = 0, BARCODE_TYPE_ALL_ALLOWED = 0,
        Ean13 = 1, Ean8 = 2, Msi = 5, Msiph = 6, Upca = 7, Upce = 8, Codebar = 9, I2OF5 = 10,
        Code39 = 12, Code39Ext = 13, Code39Hibc = 14, Code93 = 15, Code128 = 16, Pdf417 = 17,
        Postnet = 18, Postnet32 = 19, Postnet52 = 20, Postnet62 = 21, Patchcode = 22, Ucc128 = 23, UpceExt = 24,
        QrCode = 31, DataMatrix = 32
    }

    [Flags]
    public enum eBarcodeDirection { NONE = 0, LEFT_TO_RIGHT = 1, RIGHT_TO_LEFT = 2, TOP_TO_BOTTOM = 4, BOTTOM_TO_TOP = 8 }

    public enum eTextType { eTT_PRINTED = 0, eTT_COMBINED = 1, TEXT_TYPE_HANDWRITTEN = 1 }

    public enum eTextSpacing { eTS_DEFAULT }

    /// <summary>
    /// Zone types: text, handwritten (faint) text, barcode, and tables, which the stand-in's
    /// layout analysis never finds.
    /// </summary>
    public enum eZoneType
    {
        TEXT = 0, eZoneTypeText = 0, eZT_TEXT = 0,
        TEXT_FAINT = 1, eZT_HHW = 1,
        BARCODE = 2, eZT_BARCODE = 2,
        eZoneTypeTable = 3
    }

    [Flags]
    public enum RecognitionEngines
    {
        RECOGNITION_ENGINE_OCR = 1,
        BARCODE = 2,
        eRecognitionEngineAll = 3
    }

    public abstract class CBaseContext : IDisposable
    {
        public enum eContextType { ECT_OCR, ECT_BARCODE, ECT_MULTI }

        public abstract eContextType ContextType { get; }

        public byte WorkDepth { get; set; } = 100;

        public void Dispose()
        {
        }
    }

    public class COcrContext : CBaseContext
    {
        private static readonly Dictionary<Language, string> s_dictTesseractCodes = new Dictionary<Language, string>
        {
            { Language.English, "eng" }, { Language.German, "deu" }, { Language.French, "fra" }, { Language.Spanish, "spa" },
            { Language.Italian, "ita" }, { Language.British, "eng" }, { Language.Swedish, "swe" }, { Language.Danish, "dan" },
            { Language.Norwegian, "nor" }, { Language.Dutch, "nld" }, { Language.Portuguese, "por" }, { Language.Brazilian, "por" },
            { Language.Galician, "glg" }, { Language.Icelandic, "isl" }, { Language.Greek, "ell" }, { Language.Czech, "ces" },
            { Language.Hungarian, "hun" }, { Language.Polish, "pol" }, { Language.Romanian, "ron" }, { Language.Slovak, "slk" },
            { Language.Croatian, "hrv" }, { Language.Serbian, "srp" }, { Language.Slovenian, "slv" }, { Language.Luxemb, "ltz" },
            { Language.Finnish, "fin" }, { Language.Turkish, "tur" }, { Language.Russian, "rus" }, { Language.Byelorussian, "bel" },
            { Language.Ukrainian, "ukr" }, { Language.Macedonian, "mkd" }, { Language.Bulgarian, "bul" }, { Language.Estonian, "est" },
            { Language.Lithuanian, "lit" }, { Language.Afrikaans, "afr" }, { Language.Albanian, "sqi" }, { Language.Catalan, "cat" },
            { Language.IrishGaelic, "gle" }, { Language.ScottishGaelic, "gla" }, { Language.Basque, "eus" }, { Language.Breton, "bre" },
            { Language.Corsican, "cos" }, { Language.Frisian, "fry" }, { Language.Nynorsk, "nor" }, { Language.Indonesian, "ind" },
            { Language.Malay, "msa" }, { Language.Swahili, "swa" }, { Language.Tagalog, "tgl" }, { Language.Japanese, "jpn" },
            { Language.Korean, "kor" }, { Language.SimplifiedChinese, "chi_sim" }, { Language.TraditionalChinese, "chi_tra" },
            { Language.Mexican, "spa" }, { Language.SwissGerman, "deu" }, { Language.Hebrew, "heb" }, { Language.Arabic, "ara" },
            { Language.Farsi, "fas" }, { Language.Vietnamese, "vie" }, { Language.Thai, "tha" },
        };

        private eTextType m_enTextType;

        public COcrContext(Language language) : this(language, eTextType.eTT_PRINTED)
        {
        }

        public COcrContext(Language language, eTextType enTextType)
        {
            LanguageSet = new List<Language> { language };
            m_enTextType = enTextType;
        }

        public override eContextType ContextType => eContextType.ECT_OCR;

        public IList<Language> LanguageSet { get; set; }

        /// <summary>
        /// The only characters the OCR may return; empty for any.
        /// </summary>
        public string CharacterSet { get; set; } = "";

        public void GetTextProperties(ref eTextType enTextType, ref eTextSpacing enSpacing, ref int iRecognitionHint)
        {
            enTextType = m_enTextType;
            enSpacing = eTextSpacing.eTS_DEFAULT;
        }

        /// <summary>
        /// The tesseract codes of the language set; a language without one is not supported.
        /// </summary>
        internal IEnumerable<string> GetTesseractCodes()
        {
            foreach (Language language in LanguageSet)
            {
                string strCode;
                if (!s_dictTesseractCodes.TryGetValue(language, out strCode))
                    throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "Language " + (int)language + " is not supported.");
                yield return strCode;
            }
        }
    }

    public class CIDRSBarcodeAdvancedParameters
    {
        public int MinLength { get; set; }
        public int MaxLength { get; set; }
        public bool DetectPartialBarcodes { get; set; }
        public eBarcodeDirection DetectionDirections { get; set; } = eBarcodeDirection.LEFT_TO_RIGHT | eBarcodeDirection.RIGHT_TO_LEFT | eBarcodeDirection.TOP_TO_BOTTOM | eBarcodeDirection.BOTTOM_TO_TOP;
    }

    public class CBarcodeContext : CBaseContext
    {
        private readonly Dictionary<eBarcodeType, CIDRSBarcodeAdvancedParameters> m_dictTypeParameters = new Dictionary<eBarcodeType, CIDRSBarcodeAdvancedParameters>();

        public CBarcodeContext()
        {
        }

        public CBarcodeContext(eBarcodeType enBarcodeType)
        {
            SetBarcodeType(enBarcodeType);
        }

        public override eContextType ContextType => eContextType.ECT_BARCODE;

        /// <summary>
        /// The types to look for; empty, or UNKNOWN, for every type.
        /// </summary>
        public IList<eBarcodeType> BarcodeSet { get; set; } = new List<eBarcodeType>();

        public bool GlobalProcessing { get; set; } = true;

        public bool DetectSlantedBarcodes { get; set; }

        internal int MinBarcodeHeight { get; private set; }

        internal int MaxBarcodeHeight { get; private set; }

        public void SetBarcodeType(eBarcodeType enBarcodeType)
        {
            BarcodeSet = new List<eBarcodeType> { enBarcodeType };
        }

        /// <summary>
        /// Height limits in pixels; 0 for none.
        /// </summary>
        public void SetBarcodeSize(int iMinHeight, int iMaxHeight)
        {
            MinBarcodeHeight = iMinHeight;
            MaxBarcodeHeight = iMaxHeight;
        }

        /// <summary>
        /// Advanced parameters for one type; those of UNKNOWN apply to every type without its own.
        /// </summary>
        public void SetTypeParameters(eBarcodeType enBarcodeType, CIDRSBarcodeAdvancedParameters argParameters)
        {
            m_dictTypeParameters[enBarcodeType] = argParameters;
        }

        internal CIDRSBarcodeAdvancedParameters GetTypeParameters(eBarcodeType enBarcodeType)
        {
            CIDRSBarcodeAdvancedParameters objParameters;
            if (m_dictTypeParameters.TryGetValue(enBarcodeType, out objParameters) || m_dictTypeParameters.TryGetValue(eBarcodeType.UNKNOWN, out objParameters))
                return objParameters;
            return null;
        }

        internal List<ZoneData> Read(Bitmap objImage, Point ptOffset)
        {
            return BarcodeScanner.Read(objImage, BarcodeSet, ptOffset, MinBarcodeHeight, MaxBarcodeHeight, GetTypeParameters);
        }
    }

    /// <summary>
    /// Several contexts, each under a style id that zones refer to.
    /// </summary>
    public class CMultiContext : CBaseContext
    {
        private readonly List<KeyValuePair<int, CBaseContext>> m_lstContexts = new List<KeyValuePair<int, CBaseContext>>();

        public override eContextType ContextType => eContextType.ECT_MULTI;

        public int Count => m_lstContexts.Count;

        public void Add(CBaseContext argContext, int iStyleId)
        {
            m_lstContexts.Add(new KeyValuePair<int, CBaseContext>(iStyleId, argContext));
        }

        public void Get(int iIndex, ref CBaseContext argContext, ref int iStyleId)
        {
            if (iIndex < 0 || iIndex >= m_lstContexts.Count)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "No context at index " + iIndex + ".");
            argContext = m_lstContexts[iIndex].Value;
            iStyleId = m_lstContexts[iIndex].Key;
        }

        /// <summary>
        /// The first context added under the style id, or null.
        /// </summary>
        public void GetByStyleId(int iStyleId, ref CBaseContext argContext)
        {
            argContext = m_lstContexts.Where(kv => kv.Key == iStyleId).Select(kv => kv.Value).FirstOrDefault();
        }

        public void Clear()
        {
            m_lstContexts.Clear();
        }

        internal IEnumerable<CBaseContext> Contexts => m_lstContexts.Select(kv => kv.Value);
    }

    /// <summary>
    /// Binarization applied to the image the OCR reads: automatic (Otsu) or a fixed threshold.
    /// </summary>
    public class CBinarizeOptions : IDisposable
    {
        public CBinarizeOptions() : this(false, false, true, 0)
        {
        }

        public CBinarizeOptions(bool bSmoothing, bool bKeepBinarizedImage, bool bAutomaticThreshold, byte bThreshold)
        {
            Smoothing = bSmoothing;
            KeepBinarizedImage = bKeepBinarizedImage;
            AutomaticThreshold = bAutomaticThreshold;
            Threshold = bThreshold;
        }

        public bool Smoothing { get; set; }
        public bool KeepBinarizedImage { get; set; }
        public bool AutomaticThreshold { get; set; }
        public byte Threshold { get; set; }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A recognition zone of the page layer: its area, its type and the style id of its context.
    /// </summary>
    public class CRecognitionZone
    {
        public CRecognitionZone(CIDRSRect argRect, eZoneType enZoneType) : this(argRect, enZoneType, 0)
        {
        }

        public CRecognitionZone(CIDRSRect argRect, eZoneType enZoneType, uint uiZoneStyle)
        {
            RecognitionZone = new CPolygon(argRect);
            ZoneType = enZoneType;
            ZoneStyle = uiZoneStyle;
        }

        public CPolygon RecognitionZone { get; set; }
        public eZoneType ZoneType { get; set; }
        public uint ZoneStyle { get; set; }
    }

    /// <summary>
    /// A zone's outline; the stand-in recognizes its bounding rectangle.
    /// </summary>
    public class CPolygon
    {
        public CPolygon(CIDRSRect argRect)
        {
            BoundingRect = new CIDRSRect();
            BoundingRect.op_Assign(argRect);
        }

        public CIDRSRect BoundingRect { get; }
    }

    public class CPageRecognition : IDisposable
    {
        public CPageRecognition(CIDRS argIdrs)
        {
        }

        public CBaseContext Context { get; set; }
        public bool DetectOrientation { get; set; }
        public bool RotatePage { get; set; } = true;
        public CBinarizeOptions BinarizationOptions { get; set; } = new CBinarizeOptions();
        public uint WorkerThreadCount { get; set; }

        /// <summary>
        /// Longest time one recognition may take, in milliseconds; 0 for no limit.
        /// </summary>
        public int Timeout { get; set; }

        public bool Despeckle { get; set; }
        public bool LineRemoval { get; set; }
        public int EngineVersion { get; set; }

        private IEnumerable<CBaseContext> AllContexts
        {
            get
            {
                var objMulti = Context as CMultiContext;
                return objMulti != null ? objMulti.Contexts : (Context != null ? new[] { Context } : new CBaseContext[0]);
            }
        }

        private Bitmap OcrImage(Bitmap objImage)
        {
            return Binarizer.Binarize(objImage, BinarizationOptions.AutomaticThreshold, BinarizationOptions.Threshold);
        }

        private List<ZoneData> ReadText(COcrContext objContext, Bitmap objImage, bool bSingleBlock, Point ptOffset)
        {
            using (Bitmap objBinarized = OcrImage(objImage))
                return TesseractOcr.Recognize(objBinarized, objContext.GetTesseractCodes(), bSingleBlock, ptOffset, objContext.CharacterSet, Timeout, WorkerThreadCount);
        }

        /// <summary>
        /// Recognizes the whole page with the engines asked for: text blocks through the OCR
        /// context, barcodes through the barcode context.
        /// </summary>
        public void RecognizePage(CPage argPage, RecognitionEngines engines, bool bUseLayout)
        {
            Bitmap objImage = argPage.CheckSourceImage().Bitmap;
            COcrContext objOcrContext = (engines & RecognitionEngines.RECOGNITION_ENGINE_OCR) != 0 ? AllContexts.OfType<COcrContext>().FirstOrDefault() : null;
            CBarcodeContext objBarcodeContext = (engines & RecognitionEngines.BARCODE) != 0 ? AllContexts.OfType<CBarcodeContext>().FirstOrDefault() : null;
            if (objOcrContext == null && objBarcodeContext == null)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "No context for the recognition engines " + engines + ".");

            var objResults = new PageData { Width = objImage.Width, Height = objImage.Height };
            if (objOcrContext != null)
                objResults.Zones.AddRange(ReadText(objOcrContext, objImage, false, Point.Empty));
            if (objBarcodeContext != null)
                objResults.Zones.AddRange(objBarcodeContext.Read(objImage, Point.Empty));
            argPage.Results = objResults;
        }

        /// <summary>
        /// Recognizes each zone of the page layer on its part of the image, with the context
        /// whose style id is the zone's: one result zone per recognition zone, in order.
        /// </summary>
        public void RecognizeZones(CPage argPage, bool bUseLayout)
        {
            Bitmap objImage = argPage.CheckSourceImage().Bitmap;
            var objResults = new PageData { Width = objImage.Width, Height = objImage.Height };
            foreach (CRecognitionZone objZone in argPage.PageLayer)
            {
                CBaseContext objContext = GetZoneContext(objZone);
                Rectangle rectZone = objZone.RecognitionZone.BoundingRect.ToRectangle();
                var objResult = new ZoneData { Left = rectZone.Left, Top = rectZone.Top, Right = rectZone.Right, Bottom = rectZone.Bottom };
                const int iMargin = 10;
                using (Bitmap objCrop = ImageIO.Crop(objImage, rectZone, iMargin))
                {
                    var ptOffset = new Point(Math.Max(0, rectZone.Left) - iMargin, Math.Max(0, rectZone.Top) - iMargin);
                    if (objZone.ZoneType == eZoneType.BARCODE)
                    {
                        objResult.Kind = ZoneKind.Barcode;
                        objResult.Barcodes.AddRange(((CBarcodeContext)objContext).Read(objCrop, ptOffset).SelectMany(z => z.Barcodes));
                    }
                    else
                    {
                        objResult.Kind = objZone.ZoneType == eZoneType.TEXT_FAINT ? ZoneKind.Handwritten : ZoneKind.Text;
                        objResult.Paragraphs.AddRange(ReadText((COcrContext)objContext, objCrop, true, ptOffset).SelectMany(z => z.Paragraphs));
                    }
                }
                objResults.Zones.Add(objResult);
            }
            argPage.Results = objResults;
        }

        /// <summary>
        /// The zone's context: the one under its style id in a multi-context, else the single
        /// context; it must fit the zone type (OCR for text, barcode for barcodes).
        /// </summary>
        internal CBaseContext GetZoneContext(CRecognitionZone argZone)
        {
            CBaseContext objContext = null;
            var objMulti = Context as CMultiContext;
            if (objMulti != null)
                objMulti.GetByStyleId((int)argZone.ZoneStyle, ref objContext);
            else
                objContext = Context;

            bool bFits = argZone.ZoneType == eZoneType.BARCODE ? objContext is CBarcodeContext
                       : (argZone.ZoneType == eZoneType.TEXT || argZone.ZoneType == eZoneType.TEXT_FAINT) && objContext is COcrContext;
            if (!bFits)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "No " + argZone.ZoneType + " context with the identifier " + argZone.ZoneStyle + ".");
            return objContext;
        }

        public void Dispose()
        {
        }
    }
}
