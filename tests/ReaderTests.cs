/*
 * Drives the reader menu in-process with scripted console answers and checks the documents it
 * writes. Run feeds the script plus one more menu choice and returns everything printed. Words
 * flattens a written file's whitespace for comparison. The tests cover appending a second image to
 * one document, multi-page TIFF loading with and without the temporary-file choice, text encodings
 * after choosing German, the restore choice, PDF and DOCX parameters, and a format choice that is
 * not listed.
 */
extern alias Reader;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using Reader::SharpReader15;

namespace Samples.Tests
{
    /// <summary>
    /// SharpReader15's menu behind the licence check: its Application.Run as Main runs it.
    /// </summary>
    public class ReaderTests
    {
        private static string Run(string strInput)
        {
            // 7 is sent as one more menu choice after the script.
            return ConsoleRun.Capture(strInput + "\n7\n", new Application().Run);
        }

        private static string Words(string strFile)
        {
            // Any run of whitespace, line breaks included, becomes one space, so layout
            // differences do not matter.
            return Regex.Replace(File.ReadAllText(strFile), @"\s+", " ").Trim();
        }

        [Fact]
        public void CreatesOneDocumentFromTwoAppendedImages()
        {
            using (var objFolder = new TempFolder())
            {
                string strFirst = objFolder.TextImage("first.png", "Quick brown fox");
                string strSecond = objFolder.TextImage("second.png", "jumps over lazy dogs");
                // Option 1, the first image, y to add another, the second image, n to stop, then
                // the output path.
                string strOutput = Run("1\n" + strFirst + "\ny\n" + strSecond + "\nn\n" + objFolder.File("out.pdf"));
                Assert.Contains("Quick brown fox jumps over lazy dogs", Words(objFolder.File("out.pdf")));
                // Three timing lines are expected after the total time.
                Assert.Matches(@"Total elapsed time: 0m \d+s \d+ms\s+File loading: .*\s+Image reading: .*\s+Formatting: ", strOutput);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CountsTheTiffPagesInMemoryOrThroughTemporaryFiles(bool bTemporaryFiles)
        {
            using (var objFolder = new TempFolder())
            {
                string strTiff = objFolder.TiffImage("three.tif", "First page alpha", "Second page beta", "Third page gamma");
                // Files already in the temp folder are noted so only files left by this run are
                // checked afterwards.
                string[] arrTempFiles = Directory.GetFiles(Path.GetTempPath());
                // The 5, 1, 2, 3 prefix is sent only in the temporary-file case.
                string strOutput = Run((bTemporaryFiles ? "5\n1\n2\n3\n" : "") + "1\n" + strTiff + "\nn\n" + objFolder.File("out.pdf"));
                Assert.Contains("..3 pages loaded.", strOutput);
                Assert.Contains("First page alpha Second page beta Third page gamma", Words(objFolder.File("out.pdf")));
                // Neither way of loading may leave new files in the temp folder.
                Assert.Empty(Directory.GetFiles(Path.GetTempPath()).Except(arrTempFiles));
            }
        }

        /// <summary>
        /// Rows give the text choices, the exact expected text and the code page to decode it with:
        /// 1252 has no byte order mark, while 65001 (UTF-8) and 1200 (UTF-16 little-endian) start
        /// with one.
        /// </summary>
        [Theory]
        [InlineData("1\nn", "Größe Übung\nStraße für Bären\n", 1252)]
        [InlineData("2\nn", "\uFEFFGröße Übung\nStraße für Bären\n", 65001)]
        [InlineData("3\ny", "\uFEFFGröße Übung Straße für Bären\n", 1200)]
        public void WritesTextInTheChosenEncodingAfterGermanIsChosen(string strTextChoices, string strExpected, int iCodePage)
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("german.png", 50, "Größe Übung", "Straße für Bären");
                Run("3\n1\n100\n4\n2\n" + strTextChoices + "\n1\n" + strImage + "\nn\n" + objFolder.File("out.txt"));
                Assert.Equal(strExpected + "\n", Encoding.GetEncoding(iCodePage).GetString(File.ReadAllBytes(objFolder.File("out.txt"))));
            }
        }

        [Fact]
        public void RestoreBringsEnglishBack()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("german.png", "Größe Übung");
                // German is chosen, then restored with 6, before the read.
                Run("3\n1\n100\n6\n1\n" + strImage + "\nn\n" + objFolder.File("out.pdf"));
                // With English back, Größe is not read as written.
                Assert.DoesNotContain("Größe", Words(objFolder.File("out.pdf")));
            }
        }

        [Fact]
        public void PdfAndDocxParametersWriteTheirDocuments()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("page.png", "Quick brown fox");
                // Two parameter scripts through option 4, each followed by its own read, one for a
                // PDF and one for a DOCX.
                Run("4\n8\n6\n2\ny\ny\n5\nopen\nchange\n3\n5\ny\ny\n1\n0\nn\n128\n1\n" + strImage + "\nn\n" + objFolder.File("out.pdf") +
                    "\n4\n0\n3\nn\n2\nn\ny\n2\n128\n0\n1\n" + strImage + "\nn\n" + objFolder.File("out.docx"));
                // Equality requires the file's words to be exactly the text and nothing else.
                Assert.Equal("Quick brown fox", Words(objFolder.File("out.pdf")));
                Assert.Equal("Quick brown fox", Words(objFolder.File("out.docx")));
            }
        }

        [Fact]
        public void AnUnlistedFormatIsReportedAndTheMenuGoesOn()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("page.png", "Quick brown fox");
                // 13 is not a listed format. The read after it gives none.txt as its output path,
                // then format 2 is chosen and the image read again.
                string strOutput = Run("4\n13\n1\n" + strImage + "\nn\n" + objFolder.File("none.txt") + "\n4\n2\n2\nn\n1\n" + strImage + "\nn\n" + objFolder.File("out.txt"));
                Assert.Contains("No formatting parameters: please choose a listed format with option 4.", strOutput);
                Assert.DoesNotContain("The set of parameters provided is not supported.", strOutput);
                // The unlisted format writes no file.
                Assert.False(File.Exists(objFolder.File("none.txt")));
                Assert.Equal("Quick brown fox", Words(objFolder.File("out.txt")));
            }
        }
    }
}
