/*
 * Shared console helpers for the iDRS samples. They cover setup and unload wrappers, checks that
 * selected toolkit modules are ready, exception reports on standard error, and blocking readers
 * for numbers and yes/no answers. The GetAnswerAs methods print a prompt and then delegate to one
 * of the two ReadValueFromConsole overloads. Those overloads keep reading lines until one parses
 * and falls inside the given range.
 */
using System;
using System.IO;

namespace iDRSSetupLibNet
{
    public class SampleUtils
    {
        /// <summary>
        /// Turns the boolean setup result into 0 for success and -1 for failure.
        /// </summary>
        public static int SetupIDRS()
        {
            SampleSetup sampleSetup = new SampleSetup();
            if (!sampleSetup.SetupIDRS())
                return -1;
            return 0;
        }

        public static void ShowSetupIntroMessage()
        {
            SampleSetup.ShowIntroMessage();
        }
        /// <summary>
        /// Each flag selects one module to check. Every selected module is checked, and each
        /// missing one gets its own error line rather than stopping at the first. For example, if
        /// PREPRO and IMAGE_FILE are both missing, two lines are printed and the method returns
        /// false.
        /// </summary>
        public static bool IsIDRSEnvironmentReady(bool bCheckOcr,
                                                   bool bCheckBarcode,
                                                   bool bCheckDocumentOutput,
                                                   bool bCheckPrepro,
                                                   bool bCheckImageFile)
        {
            // The result starts as true and is only ever cleared, so one failing check makes the
            // whole result false.
            bool bIS_READY = true;
            try
            {
                if (bCheckOcr)
                {
                    if (!IDRSNET.CIDRSSetup.IsModuleReady(IDRSNET.eModule.OCR))
                    {
                        Console.Error.WriteLine("ERROR - This sample requires the OCR module to work.");
                        bIS_READY = false;
                    }
                }

                if (bCheckBarcode)
                {
                    if (!IDRSNET.CIDRSSetup.IsModuleReady(IDRSNET.eModule.BARCODE))
                    {
                        Console.Error.WriteLine("ERROR - This sample requires the BARCODE module to work.");
                        bIS_READY = false;
                    }
                }

                if (bCheckDocumentOutput)
                {
                    if (!IDRSNET.CIDRSSetup.IsModuleReady(IDRSNET.eModule.DOCUMENT_OUTPUT))
                    {
                        Console.Error.WriteLine("ERROR - This sample requires the DOCUMENT_OUTPUT module to work.");
                        bIS_READY = false;
                    }
                }

                if (bCheckPrepro)
                {
                    if (!IDRSNET.CIDRSSetup.IsModuleReady(IDRSNET.eModule.PREPRO))
                    {
                        Console.Error.WriteLine("ERROR - This sample requires the PREPRO module to work.");
                        bIS_READY = false;
                    }
                }

                if (bCheckImageFile)
                {
                    if (!IDRSNET.CIDRSSetup.IsModuleReady(IDRSNET.eModule.IMAGE_FILE))
                    {
                        Console.Error.WriteLine("ERROR - This sample requires the IMAGE_FILE module to work.");
                        bIS_READY = false;
                    }
                }
            }
            catch (IDRSNET.CIDRSException e)
            {
                // If a check throws, the remaining checks are skipped, and the method returns
                // false after the exception is reported.
                bIS_READY = false;
                SampleUtils.ReportException(e);
            }
            return bIS_READY;
        }

        public static void UnloadIDRS()
        {
            IDRSNET.CIDRSSetup.Unload();
        }

        /// <summary>
        /// Always prints the source file, line and error code. Only the listed error codes add a
        /// hint line; any other code gets just the generic lines.
        /// </summary>
        public static void ReportException(IDRSNET.CIDRSException argException)
        {
            Console.Error.WriteLine("An error occured in the iDRS.");
            Console.Error.WriteLine("Source:" + argException.SrcFile);
            Console.Error.WriteLine("Line:" + argException.SrcLine.ToString());
            Console.Error.WriteLine("Code:" + argException.ErCode.ToString());

            switch (argException.ErCode)
            {
                case IDRSNET.ErrorCode.ERR_FMT_PARAMNOTSUPPORTED:
                    Console.Error.WriteLine("The set of parameters provided is not supported. Please check the parameters.");
                    break;
                case IDRSNET.ErrorCode.ERR_FS_FILE_NOT_FOUND:
                    Console.Error.WriteLine("Unable to load the specified file. Please check its path.");
                    break;
                case IDRSNET.ErrorCode.ERR_NOTREADY_IMAGE_FILE:
                    Console.Error.WriteLine("The Image File module is not ready. Image File module is necessary to load/save JPEG files");
                    break;
                case IDRSNET.ErrorCode.ERR_NO_ASIAN_MODULE_READY:
                    Console.Error.WriteLine("No Asian OCR add-on is ready.");
                    break;
                case IDRSNET.ErrorCode.ERR_NOTREADY_HEB_MOD:
                    Console.Error.WriteLine("The Hebrew OCR add-on is not ready.");
                    break;
                case IDRSNET.ErrorCode.ERR_NOTREADY_HND_MOD:
                    Console.Error.WriteLine("The Hand Write module is not ready.");
                    break;
                case IDRSNET.ErrorCode.ERR_NOTREADY_MRZ_MOD:
                    Console.Error.WriteLine("The banking fonts recognition add-on is not ready.");
                    break;
                case IDRSNET.ErrorCode.ERR_NOTREADY_ARM_MOD:
                    Console.Error.WriteLine("The Arabic OCR add-on is not ready.");
                    break;
            }
            Console.Error.WriteLine();
        }

        public static void StartConsoleMenu(string strTitle)
        {
            // The border is four characters wider than the title to match the "* " and " *"
            // framing. For example, "Demo" gives eight stars above and below "* Demo *".
            string strBorder = "".PadLeft((strTitle.Length + 4), '*');
            Console.WriteLine(strBorder);
            Console.WriteLine("* " + strTitle + " *");
            Console.WriteLine(strBorder);
        }

        /// <summary>
        /// Loops until the trimmed, lower-cased answer is exactly "y" or "n", so "Y " is accepted
        /// and "yes" is not. The end of the input counts as "n".
        /// </summary>
        public static bool GetAnswerAsBoolean(string strQuestionText)
        {
            string strAnswer = "";
            Console.WriteLine(strQuestionText + " (y/n):");
            do
            {
                strAnswer = (Console.ReadLine() ?? "n").Trim().ToLower();
            } while (!strAnswer.Equals("y") && !strAnswer.Equals("n"));

            Console.WriteLine("");
            if (strAnswer.Equals("y"))
                return true;
            return false;
        }

        public static byte GetAnswerAsByte(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            // The range 0 to 255 guarantees that the cast to byte loses nothing.
            byte ucAnswer = (byte)SampleUtils.ReadValueFromConsole(byte.MinValue, byte.MaxValue);

            Console.WriteLine();
            return ucAnswer;
        }

        public static Int32 GetAnswerAsInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            // The full Int32 range is allowed, so only text that fails to parse is asked for
            // again.
            Int32 iAnswer = SampleUtils.ReadValueFromConsole(Int32.MinValue, Int32.MaxValue);

            Console.WriteLine("");
            return iAnswer;
        }

        /// <summary>
        /// This bounded form is the one GetThreadCount in the barcode demo uses.
        /// </summary>
        public static Int32 GetAnswerAsInteger(string strQuestionText, Int32 iMinValue, Int32 iMaxValue)
        {
            Console.WriteLine(strQuestionText);
            Int32 iAnswer = SampleUtils.ReadValueFromConsole(iMinValue, iMaxValue);

            Console.WriteLine("");
            return iAnswer;
        }

        public static UInt32 GetAnswerAsUInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            // Because both bounds are UInt32, this call resolves to the unsigned
            // ReadValueFromConsole overload.
            UInt32 iAnswer = SampleUtils.ReadValueFromConsole(UInt32.MinValue, UInt32.MaxValue);

            Console.WriteLine("");
            return iAnswer;
        }

        /// <summary>
        /// Blocks until a line parses as Int32 within [iMinValue, iMaxValue], inclusive at both
        /// ends. Input that does not parse or is out of range is read again without any message;
        /// the end of the input throws an EndOfStreamException.
        /// </summary>
        public static Int32 ReadValueFromConsole(Int32 iMinValue, Int32 iMaxValue)
        {
            bool bIS_READ = false;
            // The initial -1 is never returned, since the loop only ends after a successful parse
            // within range.
            Int32 iUserValue = -1;

            while (!bIS_READ)
            {
                if (Int32.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out iUserValue))
                {
                    // With a range of 0 to 100, "150" parses but is out of range, "abc" fails to
                    // parse, and "42" is returned.
                    if ((iUserValue >= iMinValue) &&
                        (iUserValue <= iMaxValue))
                    {
                        bIS_READ = true;
                    }
                }
            }
            return iUserValue;
        }

        /// <summary>
        /// Unsigned version of the reader: negative input fails TryParse and is read again, and the
        /// end of the input throws an EndOfStreamException.
        /// </summary>
        public static UInt32 ReadValueFromConsole(UInt32 uiMinValue, UInt32 uiMaxValue)
        {
            bool bIS_READ = false;
            UInt32 uiUserValue = 0;

            while (!bIS_READ)
            {
                if (UInt32.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out uiUserValue))
                {
                    // With the full UInt32 range, "4294967295" is accepted, while "4294967296"
                    // fails the parse on overflow and is read again.
                    if ((uiUserValue >= uiMinValue) &&
                        (uiUserValue <= uiMaxValue))
                    {
                        bIS_READ = true;
                    }
                }
            }
            return uiUserValue;
        }
    }
}
