/*
 * Runs the barcode menu in-process with scripted console answers and checks which of two barcodes
 * each read reports. RunDemo draws one image holding a Code 128 and a QR code, puts its path
 * wherever the script says IMG, and cuts the captured output into one piece per path prompt. The
 * fact chains settings changes across six reads in one run, so each read depends on the answers
 * given before it. The theory makes one read after each row's own settings script.
 */
extern alias Barcode;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Barcode::SharpBarcode15;

namespace Samples.Tests
{
    /// <summary>
    /// SharpBarcode15's menu behind the licence check: its RunDemo as Main runs it.
    /// </summary>
    public class BarcodeTests
    {
        /// <summary>
        /// Texts encoded into the generated image; every check only looks for these strings in a
        /// read's output.
        /// </summary>
        private const string CODE128 = "CODE128-TEXT";
        private const string QRCODE = "QR code payload text";

        /// <summary>
        /// Runs the menu and returns what each processed image printed, in order.
        /// </summary>
        private static string[] RunDemo(TempFolder objFolder, string strInput)
        {
            string strImage = objFolder.BarcodeImage("codes.png", CODE128, QRCODE);
            // The trailing 7 is one more menu choice sent after the script. CallStatic reaches
            // RunDemo whether or not it is public.
            string strOutput = ConsoleRun.Capture(strInput.Replace("IMG", strImage) + "\n7\n", () => ConsoleRun.CallStatic(typeof(NetBarcode), "RunDemo"));
            // Splitting on the prompt and skipping the text before the first one leaves one
            // element per prompt, each holding what was printed up to the next prompt.
            return strOutput.Split(new[] { "Please enter the path of the image to process:" }, StringSplitOptions.None).Skip(1).ToArray();
        }

        [Fact]
        public void MenuReadsLimitsRestoresAndGoesOn()
        {
            using (var objFolder = new TempFolder())
            {
                string[] arrRuns = RunDemo(objFolder,
                    "1\nIMG\n" +
                    "2\n31\nn\n0\n0\n0\nn\n1\nIMG\n" +
                    "4\n3\n13\n0\nn\ny\nn\nn\nn\n1\nIMG\n" +
                    "4\n5\nn\ny\n128\nn\n6\n2\n1\nIMG\n" +
                    "1\n" + objFolder.File("missing.png") + "\n1\nIMG");
                // Six reads are scripted, the fifth on a path that does not exist, and each of
                // them prints the prompt.
                Assert.Equal(6, arrRuns.Length);

                // Coordinates are matched by digit range, such as 100 to 199 for X0 and 50 to 59
                // for Y0, so a box a few pixels off still passes.
                Assert.Matches(@"X0: 1\d\d\s+X1: 4\d\d\s+Y0: 5\d\s+Y1: [12]\d\d\s+Type: Code128\s+Orientation: 0 degrees\s+Confidence level = 100\s+Text solution of the barcode engine = " + CODE128, arrRuns[0]);
                // [\s\S]* crosses line breaks, which a plain dot does not do here.
                Assert.Matches(@"Type: QrCode[\s\S]*= " + QRCODE + @"[\s\S]*Total elapsed time: 0m \d+s \d+ms\s+File loading: [\s\S]*Barcode reading: ", arrRuns[0]);
                // After the second and third settings scripts, only the QR code is reported.
                Assert.DoesNotContain(CODE128, arrRuns[1]);
                Assert.Contains(QRCODE, arrRuns[1]);
                Assert.DoesNotContain(CODE128, arrRuns[2]);
                Assert.Contains(QRCODE, arrRuns[2]);
                // The fourth script brings the Code 128 back alongside the QR code.
                Assert.Contains(CODE128, arrRuns[3]);
                Assert.Contains(QRCODE, arrRuns[3]);
                Assert.Contains("File does not exists!", arrRuns[4]);
                // The read after the missing file still works, so the menu goes on after the
                // error.
                Assert.Contains(CODE128, arrRuns[5]);
            }
        }

        /// <summary>
        /// Each row is a settings script sent before a single read, followed by whether the Code
        /// 128 and the QR code should be found.
        /// </summary>
        [Theory]
        [InlineData("2\n0\ny\n50\n0\n0\ny\n", true, true)]
        [InlineData("2\n16\nn\n0\n0\n0\nn\n", true, false)]
        [InlineData("2\n17\nn\n0\n0\n0\nn\n", false, false)]
        [InlineData("2\n0\nn\n0\n145\n0\nn\n", true, false)]
        [InlineData("2\n0\nn\n0\n0\n145\nn\n", false, true)]
        [InlineData("3\n0\n15\nn\nn\nn\nn\nn\n", true, false)]
        [InlineData("2\n16\nn\n0\n0\n0\nn\n3\n13\n0\nn\nn\nn\nn\nn\n", false, false)]
        public void TypeSetHeightAndLengthLimitWhatIsFound(string strSettings, bool bCode128Found, bool bQrCodeFound)
        {
            using (var objFolder = new TempFolder())
            {
                // Single fails unless the script led to exactly one path prompt.
                string strRun = RunDemo(objFolder, strSettings + "1\nIMG").Single();
                Assert.Equal(bCode128Found, strRun.Contains(CODE128));
                Assert.Equal(bQrCodeFound, strRun.Contains(QRCODE));
            }
        }
    }
}
