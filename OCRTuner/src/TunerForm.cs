using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IDRSNET;
using iDRSSetupLibNet;

namespace OCRTuner
{
    /// <summary>
    /// Main window: edits an OCRSettings, recognizes an image with it and shows the text, the
    /// barcodes and the time of each step.
    /// </summary>
    class TunerForm : Form
    {
        OCRSettings m_objSettings = new OCRSettings();
        bool m_bIsIDRSReady;

        PropertyGrid m_objPropertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
        ListBox m_lstLanguages = new ListBox { Dock = DockStyle.Fill };
        ListBox m_lstBarcodeTypes = new ListBox { Dock = DockStyle.Fill };
        ListBox m_lstTimings = new ListBox { Dock = DockStyle.Fill };
        TextBox m_txtResult = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
        Label m_lblStatus = new Label { Dock = DockStyle.Fill, AutoSize = true };

        public TunerForm()
        {
            Text = "OCR Tuner";
            Width = 1100;
            Height = 750;

            m_objPropertyGrid.SelectedObject = m_objSettings;
            m_lstLanguages.DataSource = m_objSettings.Languages;
            m_lstBarcodeTypes.DataSource = m_objSettings.BarcodeTypes;
            m_lstTimings.DataSource = m_objSettings.Timings;
            m_lstLanguages.DoubleClick += (sender, e) => ToggleEntry(m_objSettings.Languages, m_lstLanguages.SelectedIndex);
            m_lstBarcodeTypes.DoubleClick += (sender, e) => ToggleEntry(m_objSettings.BarcodeTypes, m_lstBarcodeTypes.SelectedIndex);

            var btnRecognize = new Button { Text = "Recognize an image...", AutoSize = true };
            btnRecognize.Click += OnRecognizeClick;

            var objLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
            objLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            objLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            objLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            objLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            objLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 45));
            objLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 35));
            objLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            objLayout.Controls.Add(btnRecognize, 0, 0);
            objLayout.Controls.Add(m_lblStatus, 1, 0);
            objLayout.SetColumnSpan(m_lblStatus, 2);
            objLayout.Controls.Add(m_objPropertyGrid, 0, 1);
            objLayout.SetRowSpan(m_objPropertyGrid, 3);
            objLayout.Controls.Add(m_lstLanguages, 1, 1);
            objLayout.Controls.Add(m_lstBarcodeTypes, 2, 1);
            objLayout.Controls.Add(m_txtResult, 1, 2);
            objLayout.SetColumnSpan(m_txtResult, 2);
            objLayout.Controls.Add(m_lstTimings, 1, 3);
            objLayout.SetColumnSpan(m_lstTimings, 2);
            Controls.Add(objLayout);
        }

        /// <summary>
        /// Sets the SDK up through the setup library, answered in the terminal that started the
        /// tuner, before the window shows.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_bIsIDRSReady = SampleUtils.SetupIDRS() == 0 && SampleUtils.IsIDRSEnvironmentReady(true, true, true, true, true);
            m_lblStatus.Text = m_bIsIDRSReady ? "The SDK is ready." : "The SDK is not correctly configured: recognition is off.";
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            SampleUtils.UnloadIDRS();
            base.OnFormClosed(e);
        }

        void OnRecognizeClick(object sender, EventArgs e)
        {
            if (!m_bIsIDRSReady)
            {
                MessageBox.Show(this, "The SDK is not correctly configured: recognition is off.", Text);
                return;
            }
            using (var dlgOpen = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.tif;*.tiff;*.bmp;*.gif|All files|*.*" })
            {
                if (dlgOpen.ShowDialog(this) == DialogResult.OK)
                    Recognize(dlgOpen.FileName);
            }
        }

        /// <summary>
        /// Adds or removes the leading "#" of an entry; the help line at the top stays as it is.
        /// </summary>
        internal static void ToggleEntry(BindingList<string> lstEntries, int iIndex)
        {
            if (iIndex <= 0 || iIndex >= lstEntries.Count)
                return;
            string strEntry = lstEntries[iIndex];
            lstEntries[iIndex] = strEntry.StartsWith("#") ? strEntry.Substring(1) : "#" + strEntry;
            // A list box redraws on a reset, not when one entry is replaced.
            lstEntries.ResetBindings();
        }

        /// <summary>
        /// The active entries: those without a leading "#".
        /// </summary>
        internal static List<string> GetActiveEntries(IEnumerable<string> lstEntries)
        {
            return lstEntries.Where(s => !s.StartsWith("#")).Select(s => s.Trim()).ToList();
        }

        internal static List<Language> GetLanguages(OCRSettings argSettings)
        {
            return GetActiveEntries(argSettings.Languages).Select(s => (Language)Enum.Parse(typeof(Language), s, true)).ToList();
        }

        /// <summary>
        /// The active barcode types; "all" stands for every type.
        /// </summary>
        internal static List<eBarcodeType> GetBarcodeTypes(OCRSettings argSettings)
        {
            return GetActiveEntries(argSettings.BarcodeTypes)
                .Select(s => s.Equals("all", StringComparison.OrdinalIgnoreCase) ? eBarcodeType.UNKNOWN : (eBarcodeType)Enum.Parse(typeof(eBarcodeType), s, true))
                .ToList();
        }

        /// <summary>
        /// Recognizes the image with the settings, shows the text and barcodes, and adds the time
        /// of each step to the timings.
        /// </summary>
        internal void Recognize(string strImagePath)
        {
            var objStopwatch = Stopwatch.StartNew();
            var lstTimings = new List<string>();
            Action<string> actionStep = strStep =>
            {
                lstTimings.Add(Path.GetFileName(strImagePath) + " - " + strStep + ": " + objStopwatch.ElapsedMilliseconds + " ms");
                objStopwatch.Restart();
            };
            try
            {
                List<Language> lstLanguages = GetLanguages(m_objSettings);
                List<eBarcodeType> lstBarcodeTypes = GetBarcodeTypes(m_objSettings);
                using (CIDRS objIdrs = new CIDRS())
                using (CPage objPage = new CPage(objIdrs))
                using (CPageRecognition objPageRecognition = new CPageRecognition(objIdrs))
                using (CMultiContext objContext = new CMultiContext())
                {
                    objPage.LoadSourceImage(strImagePath, true);
                    if (m_objSettings.Deskew)
                    {
                        using (CDeskew objDeskew = new CDeskew(objIdrs))
                            objDeskew.Deskew(objPage);
                    }
                    actionStep("loading");

                    if (lstLanguages.Count > 0)
                        objContext.Add(new COcrContext(lstLanguages[0]) { LanguageSet = lstLanguages, WorkDepth = (byte)m_objSettings.WorkDepth, CharacterSet = m_objSettings.LimitCharacters }, 0);
                    if (lstBarcodeTypes.Count > 0)
                        objContext.Add(new CBarcodeContext { BarcodeSet = lstBarcodeTypes, WorkDepth = (byte)Math.Min(m_objSettings.WorkDepth, 100) }, 1);
                    objPageRecognition.Context = objContext;
                    objPageRecognition.BinarizationOptions = new CBinarizeOptions(m_objSettings.BinarizationSmoothingLevel > 0, false,
                                                                                  m_objSettings.AdaptiveBinarization, (byte)m_objSettings.BinarizationThreshold);
                    objPageRecognition.DetectOrientation = m_objSettings.DetectOrientation;
                    objPageRecognition.RotatePage = m_objSettings.RotatePage;
                    objPageRecognition.WorkerThreadCount = (uint)Math.Max(0, m_objSettings.Threads);
                    objPageRecognition.Timeout = m_objSettings.Timeout;
                    objPageRecognition.Despeckle = m_objSettings.Despeckle;
                    objPageRecognition.LineRemoval = m_objSettings.PerformLineRemove;
                    objPageRecognition.EngineVersion = m_objSettings.EngineVersion;

                    if (m_objSettings.RectTop != 0 || m_objSettings.RectLeft != 0 || m_objSettings.RectBottom != 0 || m_objSettings.RectRight != 0)
                    {
                        // The Rect values are the one zone, read by every active engine.
                        var rectZone = new CIDRSRect((uint)m_objSettings.RectTop, (uint)m_objSettings.RectLeft, (uint)m_objSettings.RectBottom, (uint)m_objSettings.RectRight);
                        var lstZones = new List<CRecognitionZone>();
                        if (lstLanguages.Count > 0)
                            lstZones.Add(new CRecognitionZone(rectZone, eZoneType.TEXT, 0));
                        if (lstBarcodeTypes.Count > 0)
                            lstZones.Add(new CRecognitionZone(rectZone, eZoneType.BARCODE, 1));
                        objPage.PageLayer = lstZones;
                        objPageRecognition.RecognizeZones(objPage, false);
                    }
                    else
                    {
                        objPageRecognition.RecognizePage(objPage, (lstLanguages.Count > 0 ? RecognitionEngines.RECOGNITION_ENGINE_OCR : 0) |
                                                                  (lstBarcodeTypes.Count > 0 ? RecognitionEngines.BARCODE : 0), true);
                    }
                    actionStep("recognition");

                    m_txtResult.Text = GetResultText(objPage);

                    if (m_objSettings.CreatePdfOutput)
                    {
                        using (CMemoryPageSet objPageSet = new CMemoryPageSet())
                        using (CDocumentOutput objDocumentOutput = new CDocumentOutput(objIdrs))
                        using (CPdfOutputParameters objPdfParameters = new CPdfOutputParameters(CPdfOutputParameters.ePdfType.PDF_IMAGE_TEXT, CPdfOutputParameters.ePdfVersion.PDF_1_7))
                        {
                            objPdfParameters.BookmarksMode = m_objSettings.PdfOutputBookmarks ? eBookmarksMode.BOOKMARKS_STRUCTURED : eBookmarksMode.BOOKMARKS_NONE;
                            objPageSet.Add(objPage);
                            objDocumentOutput.Save(Path.ChangeExtension(strImagePath, ".pdf"), objPdfParameters, objPageSet);
                        }
                        actionStep("PDF output");
                    }
                }
            }
            catch (CIDRSException ex)
            {
                m_txtResult.Text = "Recognition failed: " + ex.ErCode + " - " + ex.Message;
            }
            catch (ArgumentException ex)
            {
                m_txtResult.Text = "Unknown list entry: " + ex.Message;
            }
            m_objSettings.Timings.AddRange(lstTimings);
            // A plain List tells its list box nothing: it is bound again to show the new entries.
            m_lstTimings.DataSource = null;
            m_lstTimings.DataSource = m_objSettings.Timings;
        }

        /// <summary>
        /// The recognized lines, zone after zone, then each barcode with its type.
        /// </summary>
        static string GetResultText(CPage argPage)
        {
            var sbResult = new StringBuilder();
            using (CPageResults objPageResults = new CPageResults(argPage))
            {
                foreach (CIDRSDocZone objZone in objPageResults.GetDocPage().Zones)
                {
                    foreach (CIDRSDocLine objLine in objZone.TextZone.Lines)
                        sbResult.Append(string.Join(" ", objLine.Words.Select(w => string.Concat(w.TextElements.Select(t => t.Text))))).Append("\r\n");
                    foreach (CIDRSDocBarcodeData objBarcode in objZone.BarcodeZone.BarcodeDataVector)
                        sbResult.Append("Barcode " + objBarcode.BarcodeType + ": " + objBarcode.Text + "\r\n");
                }
            }
            return sbResult.ToString();
        }

        internal OCRSettings Settings
        {
            get { return m_objSettings; }
        }

        internal string ResultText
        {
            get { return m_txtResult.Text; }
        }
    }
}
