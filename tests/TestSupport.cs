/*
 * Helpers shared by the test classes. ConsoleRun either swaps the process-wide console streams to
 * feed a script to code run in-process and collect its output, or starts a built program under
 * mono with redirected pipes. CallStatic reaches a static method by name whatever its access.
 * TempFolder owns a uniquely named folder under the temp path, draws text PNGs, a multi-page TIFF
 * and a barcode picture into it, and deletes it with all its contents on Dispose. Console swapping
 * affects the whole process, so the assembly attribute turns off parallel test runs to keep two
 * captures from sharing streams.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Xunit;
using ZXing;
using ZXing.Common;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Samples.Tests
{
    /// <summary>
    /// Runs a program's code with the given console input and returns what it printed.
    /// </summary>
    static class ConsoleRun
    {
        /// <summary>
        /// Standard error goes into the same buffer as standard output, so the result shows both in
        /// the order written.
        /// </summary>
        public static string Capture(string strInput, Action actionRun)
        {
            TextReader objOldIn = Console.In;
            TextWriter objOldOut = Console.Out, objOldError = Console.Error;
            var objOutput = new StringWriter();
            try
            {
                // Once the script is used up, ReadLine on this reader returns null.
                Console.SetIn(new StringReader(strInput));
                Console.SetOut(objOutput);
                Console.SetError(objOutput);
                actionRun();
            }
            finally
            {
                // The old streams come back even when actionRun throws. The exception then
                // propagates and the captured text is not returned.
                Console.SetIn(objOldIn);
                Console.SetOut(objOldOut);
                Console.SetError(objOldError);
            }
            return objOutput.ToString();
        }

        /// <summary>
        /// Starts a program of the test folder under Mono as its start command does, answers its
        /// prompts with the input and returns what it printed.
        /// </summary>
        public static string Start(string strProgram, string strInput, params string[] arrArguments)
        {
            string strFolder = Path.GetDirectoryName(typeof(ConsoleRun).Assembly.Location);
            // Only the program path is quoted, so each argument must be free of spaces to arrive
            // as one.
            var objStartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(strFolder, strProgram) + "\" " + string.Join(" ", arrArguments))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = strFolder
            };
            // Tells Mono to match paths without regard to case and to accept backslashes.
            objStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process objProcess = Process.Start(objStartInfo))
            {
                // Both pipes are read in the background before input is written, so a program
                // filling one pipe cannot block while the test waits.
                var taskOutput = objProcess.StandardOutput.ReadToEndAsync();
                var taskError = objProcess.StandardError.ReadToEndAsync();
                try
                {
                    // Writing fails with IOException if the program has already exited and closed
                    // its input.
                    objProcess.StandardInput.Write(strInput);
                    objProcess.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The program ended before reading all of its input.
                }
                // A program still running after 60 seconds fails the test.
                Assert.True(objProcess.WaitForExit(60000), strProgram + " did not end");
                string strOutput = taskOutput.Result + taskError.Result;
                // A non-zero exit fails with everything printed as the message.
                Assert.True(objProcess.ExitCode == 0, strOutput);
                return strOutput;
            }
        }

        public static object CallStatic(Type type, string strMethod, params object[] arrArguments)
        {
            try
            {
                // Both public and non-public static methods are found, by name only.
                return type.GetMethod(strMethod, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, arrArguments);
            }
            catch (TargetInvocationException ex)
            {
                // The program's own exception is rethrown instead of the reflection wrapper.
                throw ex.InnerException;
            }
        }
    }

    /// <summary>
    /// A temporary folder with test images drawn in it.
    /// </summary>
    sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // The N format gives 32 hex digits without hyphens, so each instance gets its own
            // folder.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "samples-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        /// <summary>
        /// Only builds a path inside the folder; no file is created.
        /// </summary>
        public string File(string strName) => System.IO.Path.Combine(Path, strName);

        /// <summary>
        /// Draws lines of large black text on white, one line every 100 pixels, and saves it.
        /// </summary>
        public string TextImage(string strName, params string[] arrLines)
        {
            return TextImage(strName, 100, arrLines);
        }

        /// <summary>
        /// The bitmap is 1200 wide and 120 plus one spacing per line high. For example, two lines
        /// at 100 give a height of 320, with text drawn at y 60 and 160.
        /// </summary>
        public string TextImage(string strName, int iLineSpacing, params string[] arrLines)
        {
            using (var objBitmap = new Bitmap(1200, 120 + iLineSpacing * arrLines.Length, PixelFormat.Format24bppRgb))
            {
                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                using (var objFont = new Font("DejaVu Sans", 40, GraphicsUnit.Pixel))
                {
                    objGraphics.Clear(Color.White);
                    for (int i = 0; i < arrLines.Length; i++)
                        objGraphics.DrawString(arrLines[i], objFont, Brushes.Black, 40, 60 + iLineSpacing * i);
                }
                // A file with the same name is overwritten.
                objBitmap.Save(File(strName), ImageFormat.Png);
            }
            return File(strName);
        }

        /// <summary>
        /// A multi-page TIFF, one text line a page, written as uncompressed 8-bit grey strips.
        /// </summary>
        public string TiffImage(string strName, params string[] arrPages)
        {
            // Written by hand as a little-endian TIFF in which each page's directory follows that
            // page's pixel bytes.
            using (var objWriter = new BinaryWriter(System.IO.File.Create(File(strName))))
            {
                // 0x4949 is the little-endian byte order mark, matching how BinaryWriter writes
                // numbers, and 42 is the TIFF magic number.
                objWriter.Write((ushort)0x4949);
                objWriter.Write((ushort)42);
                // Remembers where the pending offset to the next directory goes. Each page patches
                // it, and the last one stays zero to end the chain.
                long lNextOffsetAt = objWriter.BaseStream.Position;
                objWriter.Write(0u);
                foreach (string strPage in arrPages)
                {
                    // Each page is drawn to page.png in the folder and loaded back. The bitmap is
                    // disposed before the next page saves over that file.
                    using (var objPage = new Bitmap(TextImage("page.png", strPage)))
                    {
                        uint uiDataAt = (uint)objWriter.BaseStream.Position;
                        // One byte per pixel taken from the red channel, row by row without
                        // padding. For example, a one-line page of 1200 by 220 gives 264000 bytes.
                        for (int y = 0; y < objPage.Height; y++)
                            for (int x = 0; x < objPage.Width; x++)
                                objWriter.Write(objPage.GetPixel(x, y).R);
                        uint uiIfdAt = (uint)objWriter.BaseStream.Position;
                        // Seeks back to patch the previous pointer, then returns to where the
                        // directory starts.
                        objWriter.BaseStream.Position = lNextOffsetAt;
                        objWriter.Write(uiIfdAt);
                        objWriter.BaseStream.Position = uiIfdAt;
                        // Width, length, 8 bits, no compression, black is zero, strip offset, one
                        // sample, one strip, strip size.
                        uint[,] arrTags = { { 256, 4, (uint)objPage.Width }, { 257, 4, (uint)objPage.Height }, { 258, 3, 8 }, { 259, 3, 1 }, { 262, 3, 1 },
                                            { 273, 4, uiDataAt }, { 277, 3, 1 }, { 278, 4, (uint)objPage.Height }, { 279, 4, (uint)(objPage.Width * objPage.Height) } };
                        // Entry count, then twelve-byte entries with tags in ascending order as
                        // TIFF requires.
                        objWriter.Write((ushort)arrTags.GetLength(0));
                        for (int i = 0; i < arrTags.GetLength(0); i++)
                        {
                            objWriter.Write((ushort)arrTags[i, 0]);
                            objWriter.Write((ushort)arrTags[i, 1]);
                            // Each tag holds a single value.
                            objWriter.Write(1u);
                            // A SHORT value sits in the low half of the four-byte field. For
                            // example, 8 bits is written as bytes 08 00 00 00.
                            objWriter.Write(arrTags[i, 1] == 3 ? arrTags[i, 2] & 0xFFFF : arrTags[i, 2]);
                        }
                        // This page's next-directory pointer is written as zero and patched if
                        // another page follows.
                        lNextOffsetAt = objWriter.BaseStream.Position;
                        objWriter.Write(0u);
                    }
                }
            }
            return File(strName);
        }

        /// <summary>
        /// A Code 128 at the top left and a QR code at the bottom right, with the given texts.
        /// </summary>
        public string BarcodeImage(string strName, string strCode128, string strQrCode)
        {
            // A 1000 by 700 canvas. The 500 by 150 Code 128, drawn without its text line, sits at
            // 50,50, and the 250 by 250 QR code at 600,350, so they do not overlap.
            using (var objBitmap = new Bitmap(1000, 700, PixelFormat.Format24bppRgb))
            {
                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                using (Bitmap objCode128 = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Width = 500, Height = 150, Margin = 10, PureBarcode = true } }.Write(strCode128))
                using (Bitmap objQrCode = new BarcodeWriter { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = 250, Height = 250 } }.Write(strQrCode))
                {
                    objGraphics.Clear(Color.White);
                    objGraphics.DrawImage(objCode128, 50, 50);
                    objGraphics.DrawImage(objQrCode, 600, 350);
                }
                objBitmap.Save(File(strName), ImageFormat.Png);
            }
            return File(strName);
        }

        public void Dispose()
        {
            // Deletes the folder and everything written into it.
            Directory.Delete(Path, true);
        }
    }
}
