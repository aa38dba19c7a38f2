/*
 * Runs ZonalRecognition's console menu end to end through ConsoleRun.Capture: each test feeds one
 * newline-separated script of menu choices and values, then searches the printed text. The tests
 * define zones and contexts through the menu and recognise an image that ZoneImage or TempFolder
 * draws into a temporary folder. They then check the numbered UTF-16 file written for each zone,
 * the zone and context listings, or a drawing of the zones. Listings are searched from their last
 * occurrence, so only the state after the whole script counts.
 */
extern alias Zonal;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Xunit;
using ZXing;
using ZXing.Common;
using Zonal::ZonalRecognition;

namespace Samples.Tests
{
    /// <summary>
    /// ZonalRecognition's menu behind the licence check: CZonalRecognitionApplication.Run as
    /// Main runs it.
    /// </summary>
    public class ZonalTests
    {
        /// <summary>
        /// After its leading menu choices, each zone script gives the type, top, left, bottom,
        /// right and context identifier, in the order the zone listings print them; 1 is TEXT, 3 is
        /// BARCODE, and identifier 2 is the preset Code128 context. The rectangles fit ZoneImage:
        /// 40–120 holds the line drawn at y 60, 150–230 the line at y 160, and 280–450 the barcode
        /// drawn from y 310 to 430.
        /// </summary>
        private const string TEXT_ZONE = "2\n1\n1\n40\n20\n120\n800\n0\n5\n";
        private const string HANDWRITTEN_ZONE = "2\n1\n2\n150\n20\n230\n800\n1\n5\n";
        private const string BARCODE_ZONE = "2\n1\n3\n280\n20\n450\n700\n2\n5\n";

        /// <summary>
        /// Appends a final 9, which every test relies on to leave the menu, and returns the
        /// captured console text.
        /// </summary>
        private static string Run(string strInput)
        {
            return ConsoleRun.Capture(strInput + "\n9\n", new CZonalRecognitionApplication().Run);
        }

        /// <summary>
        /// Two lines of text and a Code 128 below them, on a colour image.
        /// </summary>
        private static string ZoneImage(TempFolder objFolder)
        {
            // The 24-bit RGB canvas is 1000 by 500. The yellow patch at 900,450 lies right of x
            // 800 and below y 450, outside every zone the tests define.
            using (var objBitmap = new Bitmap(1000, 500, PixelFormat.Format24bppRgb))
            {
                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                using (var objFont = new Font("DejaVu Sans", 40, GraphicsUnit.Pixel))
                using (Bitmap objCode128 = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Width = 500, Height = 120, Margin = 10, PureBarcode = true } }.Write("ZONE-128"))
                {
                    objGraphics.Clear(Color.White);
                    objGraphics.DrawString("First line words", objFont, Brushes.Black, 40, 60);
                    objGraphics.DrawString("Second line text", objFont, Brushes.Black, 40, 160);
                    objGraphics.DrawImage(objCode128, 40, 310);
                    objGraphics.FillRectangle(Brushes.Yellow, 900, 450, 50, 30);
                }
                objBitmap.Save(objFolder.File("zones.png"), ImageFormat.Png);
            }
            return objFolder.File("zones.png");
        }

        private static string ZoneText(TempFolder objFolder, string strFile)
        {
            // Each zone file must start with the UTF-16 little-endian mark FF FE, and the rest is
            // decoded as UTF-16 LE; a file under two bytes fails at the index rather than at the
            // assert.
            byte[] arrBytes = File.ReadAllBytes(objFolder.File(strFile));
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { arrBytes[0], arrBytes[1] });
            return Encoding.Unicode.GetString(arrBytes, 2, arrBytes.Length - 2);
        }

        [Fact]
        public void RecognizesEachZoneIntoItsNumberedFile()
        {
            using (var objFolder = new TempFolder())
            {
                // After the three zones, choice 1 recognises the image into the folder: each
                // zone's text goes to the file named by its number, the handwritten zone still
                // yields its printed line, and no fourth file may appear.
                string strOutput = Run(TEXT_ZONE + HANDWRITTEN_ZONE + BARCODE_ZONE + "1\n" + ZoneImage(objFolder) + "\n" + objFolder.Path);
                Assert.Equal("First line words\n", ZoneText(objFolder, "1.txt"));
                Assert.Equal("Second line text\n", ZoneText(objFolder, "2.txt"));
                Assert.Equal("ZONE-128\n", ZoneText(objFolder, "3.txt"));
                Assert.False(File.Exists(objFolder.File("4.txt")));
                Assert.Contains("Image reading: ", strOutput);
            }
        }

        [Fact]
        public void WithoutZonesTheWholePortraitPageIsOneTextZone()
        {
            using (var objFolder = new TempFolder())
            {
                // With no zones defined, the test expects the whole page to be read as one text
                // zone, so both lines land in 1.txt in order.
                string strImage = objFolder.TextImage("portrait.png", 1300, "Top words", "Bottom words");
                Run("1\n" + strImage + "\n" + objFolder.Path + "\n7");
                Assert.Equal("Top words\nBottom words\n", ZoneText(objFolder, "1.txt"));
            }
        }

        [Fact]
        public void AZoneReadsWithTheContextOfItsTypeUnderItsStyle()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = ZoneImage(objFolder);
                // A barcode zone paired with identifier 0, the identifier the text zone uses, is
                // refused with the engine's message and writes no file.
                string strOutput = Run("2\n1\n3\n280\n20\n450\n700\n0\n5\n1\n" + strImage + "\n" + objFolder.Path);
                Assert.Contains("The set of parameters provided is not supported.", strOutput);
                Assert.False(File.Exists(objFolder.File("1.txt")));

                // Choice 6 first adds a barcode context with identifier 7, listed fourth after the
                // three preset ones; the same zone with identifier 7 then reads the Code128.
                strOutput = Run("6\n1\n3\n16\n50\n7\n4\n8\n2\n1\n3\n280\n20\n450\n700\n7\n5\n1\n" + strImage + "\n" + objFolder.Path);
                Assert.Contains("4) Context type : BARCODE, Barcode type : Code128, CONTEXT IDENTIFIER : 7", strOutput);
                Assert.Equal("ZONE-128\n", ZoneText(objFolder, "1.txt"));
            }
        }

        [Fact]
        public void ZonesAreUpdatedAndDeletedAndSurviveARestore()
        {
            // Adds two zones, changes zone 1 to the barcode rectangle with identifier 2 and
            // deletes zone 2; the final listings, printed after the restore step, must still show
            // those changes and the preset barcode context.
            string strOutput = Run(TEXT_ZONE + HANDWRITTEN_ZONE + "2\n2\n1\n3\n280\n20\n450\n700\n2\n3\n2\n5\n5\n7\n2\n5\n8");
            string strZones = strOutput.Substring(strOutput.LastIndexOf("The zones defined by you"));
            Assert.Contains("1) ZoneType: BARCODE, Top: 280, Left: 20, Bottom: 450, Right: 700, CONTEXT IDENTIFIER: 2", strZones);
            Assert.DoesNotContain("2) ZoneType", strZones);
            Assert.Contains("3) Context type : BARCODE", strOutput.Substring(strOutput.LastIndexOf("The contexts defined by you")));
        }

        [Fact]
        public void ReturnAndUnknownNumbersChangeNoZoneOrContext()
        {
            // Answers both the zone and the context menus with empty lines, out-of-range numbers
            // and a non-number; the final listings must match the starting state, and the bad zone
            // number must be reported.
            string strOutput = Run(TEXT_ZONE + "2\n1\n4\n2\n1\n4\n2\n\n2\n0\n3\nx\n3\n9\n5\n6\n2\n\n2\n16\n50\n4\n7\n8");
            string strZones = strOutput.Substring(strOutput.LastIndexOf("The zones defined by you"));
            Assert.Contains("1) ZoneType: TEXT, Top: 40, Left: 20, Bottom: 120, Right: 800, CONTEXT IDENTIFIER: 0", strZones);
            Assert.DoesNotContain("2) ZoneType", strZones);
            Assert.Contains("Invalid zone number.", strOutput);
            Assert.Contains("3) Context type : BARCODE, Barcode type : Code128, CONTEXT IDENTIFIER : 2", strOutput.Substring(strOutput.LastIndexOf("The contexts defined by you")));
        }

        [Fact]
        public void DrawsTheZonesInTheirColours()
        {
            using (var objFolder = new TempFolder())
            {
                // Choice 4 draws the zones onto the image and saves the result to drawn.png.
                Run(TEXT_ZONE + HANDWRITTEN_ZONE + BARCODE_ZONE + "4\n" + ZoneImage(objFolder) + "\n" + objFolder.File("drawn.png"));
                using (var objDrawn = new Bitmap(objFolder.File("drawn.png")))
                {
                    // Each probe sits on one zone edge, in red, green and blue: y 40 is the text
                    // zone's top, x 20 the handwritten zone's left at y 190, and x 700 the barcode
                    // zone's right at y 300. The point at y 41, just inside and above the text
                    // drawn at 60, must stay white.
                    Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), objDrawn.GetPixel(400, 40).ToArgb());
                    Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), objDrawn.GetPixel(20, 190).ToArgb());
                    Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), objDrawn.GetPixel(700, 300).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), objDrawn.GetPixel(400, 41).ToArgb());
                }
            }
        }
    }
}
