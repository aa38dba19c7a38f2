/*
 * Holds the adjustable settings for an OCR run and starts the Windows Forms application.
 * OCRSettings keeps each setting in a private field with its default, and exposes it through a
 * get/set property that does no checking. Two BindingList fields hold text lines in which a
 * leading "#" marks an inactive entry. Program.Main sets up visual styles, then runs TunerForm
 * until that form closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using iDRSLib;

namespace OCRTuner
{
    /// <summary>
    /// Plain mutable container: no property checks ranges, nulls or how one setting relates to
    /// another, so any value a caller assigns is stored as given.
    /// </summary>
    class OCRSettings
    {
        /// <summary>
        /// The property for this field is named PerformLineRemove, not PerformLineRemoval, so
        /// search by the property name when tracing bindings.
        /// </summary>
        bool performLineRemoval;
        /// <summary>
        /// The four line-removal bounds and the other fields below with no initializer start at 0
        /// or false, so line removal is off by default.
        /// </summary>
        int lineRemovalHMin;
        int lineRemovalVMin;
        int lineRemovalVMax;
        int lineRemovalHMax;
        /// <summary>
        /// Fields with initializers give a new instance its defaults: contrast 20, adaptive
        /// binarization on, work depth 100, one thread, engine version 2, orientation detection,
        /// page rotation and deskew on.
        /// </summary>
        int binarizationContrast = 20;
        bool adaptiveBinarization = true;
        int binarizationSmoothingLevel;
        int binarizationBrightness;
        int binarizationThreshold;
        bool despeckle;
        int despeckleSize;
        int despeckleDilate;
        int workDepth = 100;
        int threads = 1;
        /// <summary>
        /// Default timeout value; the Timeout setter accepts any int, including zero or negative,
        /// without checking.
        /// </summary>
        int timeout = 86400000;
        bool detectOrientation = true;
        bool rotatePage = true;
        int engineVersion = 2;
        bool createPdfOutput;
        bool pdfOutputBookmarks = true;
        bool deskew = true;
        /// <summary>
        /// Starts as an empty string rather than null, but the setter can still store null.
        /// </summary>
        string limitCharacters = "";
        /// <summary>
        /// The four rectangle edges start at 0, and nothing checks that left is below right or top
        /// below bottom.
        /// </summary>
        int rectTop;
        int rectLeft;
        int rectBottom;
        int rectRight;

        /// <summary>
        /// BindingList raises ListChanged when items are added, removed or replaced, so bound list
        /// controls refresh without extra code.
        /// </summary>
        BindingList<string> barcodeTypes = new BindingList<string>();
        BindingList<string> languages = new BindingList<string>();
        /// <summary>
        /// Timings starts empty and is never filled in this class; code that uses it adds the
        /// entries.
        /// </summary>
        List<string> timings = new List<string>();

        public OCRSettings()
        {
            // The first entry is an instruction line with a "#" prefix. Only "all" is active by
            // default, and every named type starts commented out.
            barcodeTypes.Add("# List of barcode types to use, remove \"all\" and activate the types, by removing #, the less types you select, the faster the barcode recognition is");
            barcodeTypes.Add("all");
            barcodeTypes.Add("#Codebar");
            barcodeTypes.Add("#Code128");
            barcodeTypes.Add("#Code39");
            barcodeTypes.Add("#Code39Ext");
            barcodeTypes.Add("#Code39Hibc");
            barcodeTypes.Add("#Code93");
            barcodeTypes.Add("#Ean13");
            barcodeTypes.Add("#Ean8");
            barcodeTypes.Add("#I2OF5");
            barcodeTypes.Add("#Msi");
            barcodeTypes.Add("#Msiph");
            barcodeTypes.Add("#Patchcode");
            barcodeTypes.Add("#Pdf417");
            barcodeTypes.Add("#Postnet");
            barcodeTypes.Add("#Postnet32");
            barcodeTypes.Add("#Postnet52");
            barcodeTypes.Add("#Postnet62");
            barcodeTypes.Add("#QrCode");
            barcodeTypes.Add("#Ucc128");
            barcodeTypes.Add("#Upca");
            barcodeTypes.Add("#Upce");
            barcodeTypes.Add("#DataMatrix");

            // The header line is followed by one entry per language. Only German is active by
            // default; every other language has a "#" prefix.
            languages.Add("# List of supported languages. Activate each language by removing #");
            languages.Add("German");
            languages.Add("#English");
            languages.Add("#French");
            languages.Add("#Spanish");
            languages.Add("#Italian");
            languages.Add("#British");
            languages.Add("#Swedish");
            languages.Add("#Danish");
            languages.Add("#Norwegian");
            languages.Add("#Dutch");
            languages.Add("#Portuguese");
            languages.Add("#Brazilian");
            languages.Add("#Galician");
            languages.Add("#Icelandic");
            languages.Add("#Greek");
            languages.Add("#Czech");
            languages.Add("#Hungarian");
            languages.Add("#Polish");
            languages.Add("#Romanian");
            languages.Add("#Slovak");
            languages.Add("#Croatian");
            languages.Add("#Serbian");
            languages.Add("#Slovenian");
            languages.Add("#Luxemb");
            languages.Add("#Finnish");
            languages.Add("#Turkish");
            languages.Add("#Russian");
            languages.Add("#Byelorussian");
            languages.Add("#Ukrainian");
            languages.Add("#Macedonian");
            languages.Add("#Bulgarian");
            languages.Add("#Estonian");
            languages.Add("#Lithuanian");
            languages.Add("#Afrikaans");
            languages.Add("#Albanian");
            languages.Add("#Catalan");
            languages.Add("#IrishGaelic");
            languages.Add("#ScottishGaelic");
            languages.Add("#Basque");
            languages.Add("#Breton");
            languages.Add("#Corsican");
            languages.Add("#Frisian");
            languages.Add("#Nynorsk");
            languages.Add("#Indonesian");
            languages.Add("#Malay");
            languages.Add("#Swahili");
            languages.Add("#Tagalog");
            languages.Add("#Mexican");
            languages.Add("#SwissGerman");
        }

        /// <summary>
        /// Each property below reads and writes its backing field directly, with no change
        /// notification and no side effects.
        /// </summary>
        public bool PerformLineRemove
        {
            get { return performLineRemoval; }
            set { performLineRemoval = value; }
        }

        public int LineRemovalHMin
        {
            get { return lineRemovalHMin; }
            set { lineRemovalHMin = value; }
        }

        public int LineRemovalVMin
        {
            get { return lineRemovalVMin; }
            set { lineRemovalVMin = value; }
        }

        public int LineRemovalHMax
        {
            get { return lineRemovalHMax; }
            set { lineRemovalHMax = value; }
        }

        public int LineRemovalVMax
        {
            get { return lineRemovalVMax; }
            set { lineRemovalVMax = value; }
        }

        public bool AdaptiveBinarization
        {
            get { return adaptiveBinarization; }
            set { adaptiveBinarization = value; }
        }

        public int BinarizationContrast
        {
            get { return binarizationContrast; }
            set { binarizationContrast = value; }
        }

        public int BinarizationBrightness
        {
            get { return binarizationBrightness; }
            set { binarizationBrightness = value; }
        }

        public int BinarizationSmoothingLevel
        {
            get { return binarizationSmoothingLevel; }
            set { binarizationSmoothingLevel = value; }
        }

        public int BinarizationThreshold
        {
            get { return binarizationThreshold; }
            set { binarizationThreshold = value; }
        }

        public bool Despeckle
        {
            get { return despeckle; }
            set { despeckle = value; }
        }

        public int DespeckleSize
        {
            get { return despeckleSize; }
            set { despeckleSize = value; }
        }

        public int DespeckleDilate
        {
            get { return despeckleDilate; }
            set { despeckleDilate = value; }
        }

        public bool Deskew
        {
            get { return deskew; }
            set { deskew = value; }
        }

        public string LimitCharacters
        {
            get { return limitCharacters; }
            set { limitCharacters = value; }
        }

        public int RectTop
        {
            get { return rectTop; }
            set { rectTop = value; }
        }

        public int RectBottom
        {
            get { return rectBottom; }
            set { rectBottom = value; }
        }

        public int RectRight
        {
            get { return rectRight; }
            set { rectRight = value; }
        }

        public int RectLeft
        {
            get { return rectLeft; }
            set { rectLeft = value; }
        }

        /// <summary>
        /// The three collection setters replace the whole reference, so assigning a new list drops
        /// the constructor's defaults, and they also accept null.
        /// </summary>
        public List<string> Timings
        {
            get { return timings; }
            set { timings = value; }
        }

        /// <summary>
        /// Callers that hold the old BindingList keep their reference after a replacement and no
        /// longer see changes made through this property.
        /// </summary>
        public BindingList<string> BarcodeTypes
        {
            get { return barcodeTypes; }
            set { barcodeTypes = value; }
        }

        public BindingList<string> Languages
        {
            get { return languages; }
            set { languages = value; }
        }

        public int WorkDepth
        {
            get { return workDepth; }
            set { workDepth = value; }
        }

        public int Threads
        {
            get { return threads; }
            set { threads = value; }
        }

        /// <summary>
        /// Stored as a plain int with default 2; the setter does not limit which numbers are
        /// accepted.
        /// </summary>
        public int EngineVersion
        {
            get { return engineVersion; }
            set { engineVersion = value; }
        }
 
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public bool DetectOrientation
        {
            get { return detectOrientation; }
            set { detectOrientation = value; }
        }

        public bool RotatePage
        {
            get { return rotatePage; }
            set { rotatePage = value; }
        }

        /// <summary>
        /// PDF output is off by default, while PdfOutputBookmarks defaults to true, so bookmarks
        /// apply only once PDF output is switched on.
        /// </summary>
        public bool CreatePdfOutput
        {
            get { return createPdfOutput; }
            set { createPdfOutput = value; }
        }
 
        public bool PdfOutputBookmarks
        {
            get { return pdfOutputBookmarks; }
            set { pdfOutputBookmarks = value; }
        }
    }
    /// <summary>
    /// Entry point for the executable; it shares no state with OCRSettings.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded COM apartment on the UI thread for features such
        /// as the clipboard, drag and drop and common dialogs.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window is created. SetCompatibleTextRenderingDefault
            // throws InvalidOperationException if it is called after the first window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run shows TunerForm and blocks in its message loop. Main returns, and the process
            // ends, when that form closes.
            Application.Run(new TunerForm());
        }
    }
}
