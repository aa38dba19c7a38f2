/*
 * Runs the HTML converter in-process. AnalyzeCommandLineArguments must accept the arguments before
 * Run is called. RunToText then turns the written page into plain text so words can be compared
 * regardless of markup. The theory checks which argument lists are accepted, with placeholders
 * replaced by real paths in a temporary folder.
 */
extern alias Html;
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using Html::CsImage2Html15;

namespace Samples.Tests
{
    /// <summary>
    /// CsImage2Html15 behind the licence check: its Application as Main runs it.
    /// </summary>
    public class Image2HtmlTests
    {
        /// <summary>
        /// The output argument must be page.html in the folder, since that is the file read back.
        /// </summary>
        private static string RunToText(TempFolder objFolder, params string[] arrArguments)
        {
            var objApplication = new Application();
            // Asserting here makes a rejected argument list fail before Run.
            Assert.True(objApplication.AnalyzeCommandLineArguments(arrArguments));
            ConsoleRun.Capture("", objApplication.Run);
            string strHtml = File.ReadAllText(objFolder.File("page.html"));
            // <br> becomes a space before tags are stripped so lines do not run together. Entities
            // are then decoded and whitespace collapsed. For example, "fox<br>jumps" ends as "fox
            // jumps".
            return Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(strHtml.Replace("<br>", " "), "<[^>]+>", "")), @"\s+", " ");
        }

        [Fact]
        public void WritesTheImageWordsAsHtmlInReadingOrder()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("page.png", "Quick brown fox", "jumps over lazy dogs");
                // Flags without values, such as -deskew and -perspective, may come before or
                // between the valued ones.
                string strText = RunToText(objFolder, "-deskew", "-input", strImage, "-perspective", "-output", objFolder.File("page.html"));
                Assert.Contains("Quick brown fox jumps over lazy dogs", strText);
            }
        }

        [Fact]
        public void ReadsGermanWithLanguageOne()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("page.png", "Größe Übung", "Straße für Bären");
                // With language 1, the umlauts and ß must come back decoded from the HTML.
                Assert.Contains("Größe Übung Straße für Bären", RunToText(objFolder, "-language", "1", "-input", strImage, "-output", objFolder.File("page.html")));
            }
        }

        [Fact]
        public void ReportsAnUnreadableImage()
        {
            using (var objFolder = new TempFolder())
            {
                // A text file under an image name, so loading fails.
                File.WriteAllText(objFolder.File("page.png"), "not an image");
                var objApplication = new Application();
                Assert.True(objApplication.AnalyzeCommandLineArguments(new[] { "-input", objFolder.File("page.png"), "-output", objFolder.File("page.html") }));
                string strOutput = ConsoleRun.Capture("", objApplication.Run);
                Assert.Contains("Unable to load the specified file. Please check its path.", strOutput);
                // No page is written when the image cannot be loaded.
                Assert.False(File.Exists(objFolder.File("page.html")));
            }
        }

        /// <summary>
        /// Rows give the expected result, then the arguments. Order and extra flags do not matter;
        /// a non-numeric language is accepted, 999 is not. A missing input file or a flag with no
        /// value after it is refused.
        /// </summary>
        [Theory]
        [InlineData(true, "-smoothing", "-output", "OUT", "-detect_orientation", "-input", "IN")]
        [InlineData(true, "-language", "x", "-input", "IN", "-output", "OUT")]
        [InlineData(false, "-language", "999", "-input", "IN", "-output", "OUT")]
        [InlineData(false, "-input", "MISSING", "-output", "OUT")]
        [InlineData(false, "-output", "OUT", "-input")]
        [InlineData(false, "-input", "IN", "-output")]
        public void AcceptsOnlyAnExistingInputAnOutputAndAKnownLanguage(bool bAccepted, params string[] arrArguments)
        {
            using (var objFolder = new TempFolder())
            {
                // An empty file is enough for acceptance, as the accepted rows show.
                File.WriteAllText(objFolder.File("in.png"), "");
                // MISSING is replaced before IN because it contains "IN". The other order would
                // turn it into a broken path.
                for (int i = 0; i < arrArguments.Length; i++)
                    arrArguments[i] = arrArguments[i].Replace("MISSING", objFolder.File("missing.png")).Replace("IN", objFolder.File("in.png")).Replace("OUT", objFolder.File("out.html"));
                Assert.Equal(bAccepted, new Application().AnalyzeCommandLineArguments(arrArguments));
            }
        }
    }
}
