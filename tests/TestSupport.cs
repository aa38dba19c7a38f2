using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IDRSSamples.Tests
{
    /// <summary>
    /// Runs a program's code with the given console input and returns what it printed.
    /// </summary>
    static class ConsoleRun
    {
        public static string Capture(string strInput, Action actionRun)
        {
            TextReader objOldIn = Console.In;
            TextWriter objOldOut = Console.Out, objOldError = Console.Error;
            var objOutput = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(strInput));
                Console.SetOut(objOutput);
                Console.SetError(objOutput);
                actionRun();
            }
            finally
            {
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
            var objStartInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(strFolder, strProgram) + "\" " + string.Join(" ", arrArguments))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = strFolder
            };
            objStartInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process objProcess = Process.Start(objStartInfo))
            {
                var taskOutput = objProcess.StandardOutput.ReadToEndAsync();
                var taskError = objProcess.StandardError.ReadToEndAsync();
                try
                {
                    objProcess.StandardInput.Write(strInput);
                    objProcess.StandardInput.Close();
                }
                catch (IOException)
                {
                    // The program ended before reading all of its input.
                }
                Assert.True(objProcess.WaitForExit(60000), strProgram + " did not end");
                string strOutput = taskOutput.Result + taskError.Result;
                Assert.True(objProcess.ExitCode == 0, strOutput);
                return strOutput;
            }
        }

        public static object CallStatic(Type type, string strMethod, params object[] arrArguments)
        {
            try
            {
                return type.GetMethod(strMethod, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, arrArguments);
            }
            catch (TargetInvocationException ex)
            {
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
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "idrs-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; }

        public string File(string strName) => System.IO.Path.Combine(Path, strName);

        /// <summary>
        /// Draws lines of large black text on white, one line every 100 pixels, and saves it.
        /// </summary>
        public string TextImage(string strName, params string[] arrLines)
        {
            using (var objBitmap = new Bitmap(1200, 120 + 100 * arrLines.Length, PixelFormat.Format24bppRgb))
            {
                using (Graphics objGraphics = Graphics.FromImage(objBitmap))
                using (var objFont = new Font("DejaVu Sans", 40, GraphicsUnit.Pixel))
                {
                    objGraphics.Clear(Color.White);
                    for (int i = 0; i < arrLines.Length; i++)
                        objGraphics.DrawString(arrLines[i], objFont, Brushes.Black, 40, 60 + 100 * i);
                }
                objBitmap.Save(File(strName), ImageFormat.Png);
            }
            return File(strName);
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
