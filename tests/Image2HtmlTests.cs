extern alias Html;
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using Html::CsImage2Html15;

namespace IDRSSamples.Tests
{
    public class Image2HtmlTests
    {
        private static string PlainText(string strHtml)
        {
            return WebUtility.HtmlDecode(Regex.Replace(strHtml.Replace("<br>", " "), "<[^>]+>", ""));
        }

        [Fact]
        public void WritesTheImageWordsAsHtmlInReadingOrder()
        {
            using (var objFolder = new TempFolder())
            {
                string strImage = objFolder.TextImage("page.png", "Quick brown fox", "jumps over lazy dogs");
                var objApplication = new Application();
                Assert.True(objApplication.AnalyzeCommandLineArguments(new[] { "-deskew", "-input", strImage, "-perspective", "-output", objFolder.File("page.html") }));
                ConsoleRun.Capture("", objApplication.Run);

                string strText = Regex.Replace(PlainText(File.ReadAllText(objFolder.File("page.html"))), @"\s+", " ");
                Assert.Contains("Quick brown fox jumps over lazy dogs", strText);
            }
        }
    }
}
