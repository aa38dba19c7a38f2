/*
 * Drives OCRTuner's TunerForm directly: the tests change the form's OCRSettings lists and fields,
 * call Recognize on images that TempFolder draws, and check ResultText, the settings' Timings and
 * the output files. An entry in Languages or BarcodeTypes counts as active when it has no leading
 * '#'. Index 0 of each list holds a help line that the tests expect to be left alone. The last
 * test reaches the private language list box by reflection to check that a double-click toggles an
 * entry through the binding.
 */
extern alias Tuner;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Tuner::OCRTuner;
using IDRSNET;

namespace Samples.Tests
{
    /// <summary>
    /// OCRTuner's main window behind the licence check: its recognition step, as the Recognize
    /// button runs it once the setup has succeeded.
    /// </summary>
    public class TunerTests
    {
        /// <summary>
        /// Sets the state of every entry after the help line at index 0: each name loses its
        /// leading '#' and gets one back unless it is in arrActive. So Activate(list, "English")
        /// leaves only "English" bare, and Activate(list) with no names marks every entry inactive.
        /// </summary>
        private static void Activate(BindingList<string> lstEntries, params string[] arrActive)
        {
            for (int i = 1; i < lstEntries.Count; i++)
                lstEntries[i] = (arrActive.Contains(lstEntries[i].TrimStart('#')) ? "" : "#") + lstEntries[i].TrimStart('#');
        }

        /// <summary>
        /// Recognize runs four times on one form, and each call uses objSettings as changed since
        /// the call before, so the steps must stay in this order.
        /// </summary>
        [Fact]
        public void RecognizesWithTheSettingsAndAddsTheTimings()
        {
            using (var objFolder = new TempFolder())
            using (var frmTuner = new TunerForm())
            {
                // Settings is read once; the changes below go to this object, and the test expects
                // the form to use them on the next Recognize.
                OCRSettings objSettings = frmTuner.Settings;
                frmTuner.Recognize(objFolder.TextImage("german.png", "Größe Übung"));
                // Fresh settings have only German active, as the last test asserts, so the umlauts
                // must come back as written.
                Assert.Contains("Größe Übung", frmTuner.ResultText);
                int iTimings = objSettings.Timings.Count;
                Assert.True(iTimings >= 2);

                string strImage = objFolder.TextImage("page.png", "Quick brown fox", "Ticket 4711 paid");
                Activate(objSettings.Languages, "English");
                Activate(objSettings.BarcodeTypes);
                // The rectangle 0,0 to 140,1200 covers only the first line of the page image, so
                // the ticket line must not appear.
                objSettings.RectTop = 0;
                objSettings.RectLeft = 0;
                objSettings.RectBottom = 140;
                objSettings.RectRight = 1200;
                frmTuner.Recognize(strImage);
                Assert.Equal("Quick brown fox", frmTuner.ResultText.Trim());

                // With bottom and right back at 0, the test expects the whole page to be read
                // again, now limited to digits: only 4711 and whitespace may remain, and page.pdf,
                // named after the image, must contain it.
                objSettings.RectBottom = 0;
                objSettings.RectRight = 0;
                objSettings.LimitCharacters = "0123456789";
                objSettings.CreatePdfOutput = true;
                frmTuner.Recognize(strImage);
                Assert.Matches(@"^[0-9\s]*4711[0-9\s]*$", frmTuner.ResultText);
                Assert.Contains("4711", File.ReadAllText(objFolder.File("page.pdf")));
                // Counted from the baseline, the two runs since then must have added 2 + 3 timing
                // entries.
                Assert.Equal(iTimings + 2 + 3, objSettings.Timings.Count);

                // A timeout of 1 makes the run fail, and the form reports the error in ResultText.
                objSettings.Timeout = 1;
                frmTuner.Recognize(strImage);
                Assert.StartsWith("Recognition failed: ERR_TIMEOUT", frmTuner.ResultText);
            }
        }

        [Fact]
        public void AllListsTheBarcodesBesideTheText()
        {
            using (var objFolder = new TempFolder())
            using (var frmTuner = new TunerForm())
            {
                // Only English is set, while the barcode list keeps its default entry; each code
                // must appear as "Barcode <type>: <text>" beside the text.
                Activate(frmTuner.Settings.Languages, "English");
                frmTuner.Recognize(objFolder.BarcodeImage("codes.png", "CODE128-TEXT", "QR code payload text"));
                Assert.Contains("Barcode Code128: CODE128-TEXT", frmTuner.ResultText);
                Assert.Contains("Barcode QrCode: QR code payload text", frmTuner.ResultText);
            }
        }

        [Fact]
        public void ListRulesSkipTheHelpLineAndInactiveEntries()
        {
            var objSettings = new OCRSettings();
            Assert.Equal(new[] { Language.German }, TunerForm.GetLanguages(objSettings).ToArray());
            Assert.Equal(new[] { eBarcodeType.UNKNOWN }, TunerForm.GetBarcodeTypes(objSettings).ToArray());

            // Toggling index 0 must leave the help line unchanged, toggling index 1 turns off the
            // default UNKNOWN, and the QrCode and SwissGerman toggles turn those entries on, so
            // only they come back.
            TunerForm.ToggleEntry(objSettings.BarcodeTypes, 0);
            TunerForm.ToggleEntry(objSettings.BarcodeTypes, 1);
            TunerForm.ToggleEntry(objSettings.BarcodeTypes, objSettings.BarcodeTypes.IndexOf("#QrCode"));
            TunerForm.ToggleEntry(objSettings.Languages, 1);
            TunerForm.ToggleEntry(objSettings.Languages, objSettings.Languages.IndexOf("#SwissGerman"));
            Assert.StartsWith("# List of barcode types", objSettings.BarcodeTypes[0]);
            Assert.Equal(new[] { eBarcodeType.QrCode }, TunerForm.GetBarcodeTypes(objSettings).ToArray());
            Assert.Equal(new[] { Language.SwissGerman }, TunerForm.GetLanguages(objSettings).ToArray());

            // A double-click in the window toggles the selected entry, and its list box shows it;
            // the form's binding context, made as the window shows, fills the list boxes.
            using (var frmTuner = new TunerForm())
            {
                // m_lstLanguages is private, so it is read by reflection; the cast fails if that
                // field changes name or type.
                var lstLanguages = (ListBox)typeof(TunerForm).GetField("m_lstLanguages", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frmTuner);
                // Reading BindingContext creates the form's context, as a ContainerControl does
                // when none is set, so the bound list boxes fill without the window being shown.
                Assert.NotNull(frmTuner.BindingContext);
                lstLanguages.SelectedIndex = 1;
                // OnDoubleClick is protected on Control, so reflection raises the list box's
                // DoubleClick as a user's double-click would, with entry 1 (German) selected.
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lstLanguages, new object[] { EventArgs.Empty });
                Assert.Equal("#German", frmTuner.Settings.Languages[1]);
                // The matching list box text shows that the change reached the list box through
                // the binding, and not only the settings.
                Assert.Equal("#German", lstLanguages.GetItemText(lstLanguages.Items[1]));
            }
        }
    }
}
