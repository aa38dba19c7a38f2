/*
 * Checks the licence-file generator and the setup code that reads its result. Generate writes key
 * lines to a text file and calls the generator's Main through reflection with the keys path, /res
 * as resource path and an output path. It then returns the written lines for comparison. Two tests
 * start built programs under Mono, one after copying a generated file to the settings path the
 * setup looks for, one after writing keys into the registry, and both expect the module setup to
 * be refused. The shared settings file and registry key are removed in finally blocks so no later
 * test finds them.
 */
extern alias Generator;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using Xunit;
using GeneratorProgram = Generator::idrs_generate_license_file_net.Program;

namespace Samples.Tests
{
    /// <summary>
    /// The licence-file generator and the setup flow that reads its file, the registry and the
    /// console; the licence check refuses every module.
    /// </summary>
    public class GeneratorTests
    {
        /// <summary>
        /// A work folder beside the test assembly's folder. The setup message is compared with
        /// exactly this full path.
        /// </summary>
        private static readonly string s_strSettingsFile = Path.GetFullPath(Path.Combine(
            Path.GetDirectoryName(typeof(GeneratorTests).Assembly.Location), "..", "work", "idrs_net_software_keys15.inf"));

        /// <summary>
        /// Keys go in one per line. ReadAllLines throws if the generator wrote no output file.
        /// </summary>
        private static string[] Generate(TempFolder objFolder, params string[] arrKeys)
        {
            File.WriteAllLines(objFolder.File("keys.txt"), arrKeys);
            ConsoleRun.Capture("", () => ConsoleRun.CallStatic(typeof(GeneratorProgram), "Main", new object[] { new[] { objFolder.File("keys.txt"), "/res", objFolder.File("keys.inf") } }));
            return File.ReadAllLines(objFolder.File("keys.inf"));
        }

        [Fact]
        public void TurnsFifteenKeysIntoTheSettingsFileThatSetupReadsAndIsRefused()
        {
            using (var objFolder = new TempFolder())
            {
                string[] arrLines = Generate(objFolder, "license version \"15\"", "\"barcode\" BC-KEY", "\"barcode_qrcode\" QR-KEY",
                                             "\"imagefile\" IF-KEY", "\"imagefile_jpeg2000\" J2-KEY");
                // The version number comes first. Each given key line reappears unchanged after a
                // "True" entry, and "False" entries fill the places of modules given no key.
                Assert.Equal(new[] { "15", "False", "True", "\"barcode\" BC-KEY", "False", "True", "\"barcode_qrcode\" QR-KEY", "False", "False",
                                     "False", "False", "False", "True", "\"imagefile\" IF-KEY", "False", "True", "\"imagefile_jpeg2000\" J2-KEY", "False", "False" },
                             arrLines);

                // File.Copy does not create the target folder, so it is made first.
                Directory.CreateDirectory(Path.GetDirectoryName(s_strSettingsFile));
                // Overwriting lets a file left by an earlier run not make Copy throw.
                File.Copy(objFolder.File("keys.inf"), s_strSettingsFile, true);
                try
                {
                    // Start also asserts a zero exit code, so the refused setup must still end the
                    // program normally.
                    string strOutput = ConsoleRun.Start("SharpBarcode15.exe", "y\n\n");
                    Assert.Contains("A setup file was found at " + s_strSettingsFile, strOutput);
                    Assert.Contains("Loading BARCODE module", strOutput);
                    Assert.Contains("ERROR - Setting up BARCODE module failed. Please check your software keys for the BARCODE module.", strOutput);
                    // No main menu shows the program stopped after the refused setup.
                    Assert.DoesNotContain("Main menu", strOutput);
                }
                finally
                {
                    // Removed even when an assertion fails, so other started programs do not pick
                    // up these keys.
                    File.Delete(s_strSettingsFile);
                }
            }
        }

        [Fact]
        public void TurnsElevenKeysIntoTheSettingsFileWithTheResourcePath()
        {
            using (var objFolder = new TempFolder())
            {
                // Key lines without a version line give the "11" layout.
                string[] arrLines = Generate(objFolder, "X_OCR_ASIAN2 A2", "X_OCR_ASIAN3 A3", "X_OCR key", "X_PREPRO pp", "X_MOBILE_CAPTURE mc");
                // The /res passed by Generate appears as its own line among the key entries.
                Assert.Equal(new[] { "11", "True", "X_OCR_ASIAN2 A2", "False", "False", "False", "False", "False", "False", "True", "X_OCR_ASIAN3 A3", "/res",
                                     "False", "True", "X_PREPRO pp", "False", "True", "X_MOBILE_CAPTURE mc", "False", "False", "False" },
                             arrLines);
            }
        }

        [Fact]
        public void WritesNothingForAMissingKeysFile()
        {
            using (var objFolder = new TempFolder())
            {
                // An empty resource argument and a keys file that was never written.
                ConsoleRun.Capture("", () => ConsoleRun.CallStatic(typeof(GeneratorProgram), "Main", new object[] { new[] { objFolder.File("none.txt"), "", objFolder.File("keys.inf") } }));
                // Nothing is written when the keys file is missing.
                Assert.False(File.Exists(objFolder.File("keys.inf")));
            }
        }

        [Fact]
        public void PrintsUsageForFewerThanTwoArguments()
        {
            // A single argument is fewer than the generator needs, so it prints its usage.
            string strOutput = ConsoleRun.Capture("", () => ConsoleRun.CallStatic(typeof(GeneratorProgram), "Main", new object[] { new[] { "keys.txt" } }));
            Assert.Contains("usage: idrs_generate_license_file_net", strOutput);
        }

        [Fact]
        public void ConsoleSetupRejectsAnUnknownLicenseType()
        {
            // 3 is given as the licence type answer.
            string strOutput = ConsoleRun.Start("ZonalRecognition.exe", "3\n\n");
            Assert.Contains("ERROR - Unknown license type.", strOutput);
            Assert.DoesNotContain("OCR module", strOutput);
        }

        [Fact]
        public void RegistrySetupReadsTheKeysAndIsRefused()
        {
            // The location is read from the private static field so the test writes exactly where
            // the setup reads.
            string strLocation = (string)typeof(Generator::iDRSSetupLibNet.SampleSetup).GetField("RegistryLocation", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            using (RegistryKey objKey = Registry.LocalMachine.CreateSubKey(strLocation))
            {
                objKey.SetValue("LicenseType", 4, RegistryValueKind.DWord);
                using (RegistryKey objModule = objKey.CreateSubKey("prepro"))
                {
                    // An empty value name sets the key's default value.
                    objModule.SetValue("", "PREPRO-KEY");
                    objModule.SetValue("module", 2, RegistryValueKind.DWord);
                    objModule.SetValue("extension", -1, RegistryValueKind.DWord);
                }
            }
            try
            {
                // The test assembly's own path serves as an existing -input file.
                string strOutput = ConsoleRun.Start("CsImage2Html15.exe", "y\n\n", "-input", typeof(GeneratorTests).Assembly.Location, "-output", "out.html");
                Assert.Contains("Setup information has been found in registry.", strOutput);
                Assert.Contains("ERROR - Setting up PRE-PROCESSING module failed. Please check your software keys for the PRE-PROCESSING module.", strOutput);
            }
            finally
            {
                // Removes the key together with its prepro subkey, even when an assertion failed.
                Registry.LocalMachine.DeleteSubKeyTree(strLocation);
            }
        }
    }
}
