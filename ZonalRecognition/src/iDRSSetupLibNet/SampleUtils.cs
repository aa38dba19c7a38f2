using System;
using System.IO;
using IDRSNET;

namespace iDRSSetupLibNet
{
    /// <summary>
    /// This class handle most common task that should be found in all .Net samples, such as security setup, unit loading, error handling and console helpers.
    /// </summary>
    public class SampleUtils
    {
        /// <summary>
        /// Setup iDRS SDK.
        /// </summary>
        public static int SetupIDRS()
        {
            // SampleSetup is not shown here; only its boolean result is used, mapped to 0 on
            // success and -1 on failure so the caller can test against zero.
            SampleSetup objIdrsSetup = new SampleSetup();

            if (objIdrsSetup.SetupIDRS())
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Display the setup introduction message.
        /// </summary>
        public static void ShowSetupIntroMessage()
        {
            SampleSetup.ShowIntroMessage();
        }

        /// <summary>
        /// Make sure that the SDK is correctly configured. Return <code>true</code> if the iDRS is configured for the specified use.
        /// </summary>
        public static bool IsIDRSEnvironmentReady(bool bCheckOcr, bool bCheckBarcode, bool bCheckDocumentOutput, bool bCheckPrepro, bool bCheckImageFile)
        {
            // Every requested module is checked even after one fails, so all missing modules are
            // reported in one run rather than only the first.
            bool bReturnValue = true;

            try
            {
                // Each check runs only when its flag is set, so modules the caller does not need
                // never cause a false result.
                if (bCheckOcr && !CIDRSSetup.IsModuleReady(eModule.IDRS_MODULE_OCR))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the OCR module to work.");
                    bReturnValue = false;
                }

                if (bCheckBarcode && !CIDRSSetup.IsModuleReady(eModule.IDRS_MODULE_BARCODE))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the BARCODE module to work.");
                    bReturnValue = false;
                }

                if (bCheckDocumentOutput && !CIDRSSetup.IsModuleReady(eModule.IDRS_MODULE_DOC))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the DOCUMENT_OUTPUT module to work.");
                    bReturnValue = false;
                }

                if (bCheckPrepro && !CIDRSSetup.IsModuleReady(eModule.IDRS_MODULE_PREPRO))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the PREPRO module to work.");
                    bReturnValue = false;
                }

                if (bCheckImageFile && !CIDRSSetup.IsModuleReady(eModule.IDRS_MODULE_IMAGE_FILE))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the IMAGE_FILE module to work.");
                    bReturnValue = false;
                }
            }
            catch (CIDRSException ex)
            {
                // An SDK exception during any check counts as "not ready", and the remaining
                // checks are skipped.
                bReturnValue = false;
                ReportException(ex);
            }

            return bReturnValue;
        }

        /// <summary>
        /// End the use of iDRS.
        /// </summary>
        public static void UnloadIDRS()
        {
            // Must be the last SDK call; Main calls it on both the ready and not-ready paths.
            CIDRSSetup.Unload();
        }

        /// <summary>
        /// Return a message related to an iDRS exception on the console error output.
        /// </summary>
        public static void ReportException(CIDRSException argException)
        {
            Console.Error.WriteLine("An error occured in the iDRS.");
            Console.Error.WriteLine("Source:" + argException.SrcFile);
            Console.Error.WriteLine("Line:" + argException.SrcLine);
            Console.Error.WriteLine("Code:" + argException.ErCode);

            // Only the listed codes get an extra hint; any other code prints just the source, line
            // and code above.
            switch (argException.ErCode)
            {
                case ErrorCode.IDRS_ERROR_AI_IMAGE_USE:
                    Console.Error.WriteLine("The set of parameters provided is not supported. Please check the parameters.");
                    break;
                case ErrorCode.IDRS_ERROR_FILE_OPEN:
                    Console.Error.WriteLine("Unable to load the specified file. Please check its path.");
                    break;
                case ErrorCode.IDRS_ERROR_IMAGE_FILE_NOT_READY:
                    Console.Error.WriteLine("The Image File module is not ready. Image File module is necessary to load/save JPEG files");
                    break;
                case ErrorCode.IDRS_ERROR_ASIAN_OCR_NOT_READY:
                    Console.Error.WriteLine("No Asian OCR add-on is ready.");
                    break;
                case ErrorCode.IDRS_ERROR_HEBREW_OCR_NOT_READY:
                    Console.Error.WriteLine("The Hebrew OCR add-on is not ready.");
                    break;
                case ErrorCode.IDRS_ERROR_HAND_WRITE_NOT_READY:
                    Console.Error.WriteLine("The Hand Write module is not ready.");
                    break;
                case ErrorCode.IDRS_ERROR_BANKING_NOT_READY:
                    Console.Error.WriteLine("The banking fonts recognition add-on is not ready.");
                    break;
                case ErrorCode.IDRS_ERROR_ARABIC_OCR_NOT_READY:
                    Console.Error.WriteLine("The Arabic OCR add-on is not ready.");
                    break;
                default:
                    // Nothing.
                    break;
            }

            // The blank line separates consecutive error reports on the error stream.
            Console.Error.WriteLine();
        }

        /// <summary>
        /// Display a banner.
        /// </summary>
        public static void StartConsoleMenu(string strTitle)
        {
            // The border is the title length plus 4 to cover the "* " and " *" framing; a
            // 9-character title gives a 13-star line.
            String strLine = "".PadLeft(strTitle.Length + 4, '*');
            Console.WriteLine(strLine);
            Console.WriteLine("* " + strTitle + " *");
            Console.WriteLine(strLine);
        }

        /// <summary>
        /// Ask a yes/no question and return the answer.
        /// </summary>
        public static bool GetAnswerAsBoolean(string strQuestionText)
        {
            string strAnswer = "";

            Console.WriteLine(strQuestionText + " (y/n):");

            do
            {
                // Console.ReadLine returns null at end of input, which counts as "n" and ends the
                // loop.
                strAnswer = (Console.ReadLine() ?? "n").Trim().ToLower();
            } while (!strAnswer.Equals("y") && !strAnswer.Equals("n"));

            Console.WriteLine("");

            if (strAnswer.Equals("y"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Ask a question that requires a byte answer (0-255).
        /// </summary>
        public static byte GetAnswerAsByte(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);

            // The cast cannot truncate because the read value is limited to 0-255.
            byte bValueRead = (byte)ReadValueFromConsole(byte.MinValue, byte.MaxValue);

            Console.WriteLine();

            return bValueRead;
        }

        /// <summary>
        /// Ask a question that requires an int answer.
        /// In order to conform to CLS Compliance, overload with an unsigned int exists (UInt32 is not CLS Compliant)
        /// Think before using this method : in order to be usable from any .NET language, you MUST use its unsigned version (GetAnswerAsUInteger)
        /// </summary>
        public static int GetAnswerAsInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);

            // With the full Int32 range, any parsable integer is accepted, negatives included.
            int iValueRead = ReadValueFromConsole(Int32.MinValue, Int32.MaxValue);

            Console.WriteLine("");

            return iValueRead;
        }

        /// <summary>
        /// Ask a question that requires an int answer, and accepts values between a maximum and minumum value. 
        /// In order to conform to CLS Compliance, overload with unsigned parameters exists (UInt32 is not CLS Compliant)
        /// Think before using this method : in order to be usable from any .NET language, you MUST use its unsigned version (GetAnswerAsUInteger)
        /// </summary>
        public static int GetAnswerAsInteger(string strQuestionText, int iMinValue, int iMaxValue)
        {
            Console.WriteLine(strQuestionText);

            int iValueRead = ReadValueFromConsole(iMinValue, iMaxValue);

            Console.WriteLine("");

            return iValueRead;
        }

        /// <summary>
        /// Ask a question that requires an unsigned int answer.
        /// </summary>
        public static UInt32 GetAnswerAsUInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);

            // The UInt32 bounds select the unsigned overload and accept any parsable non-negative
            // value.
            UInt32 uiValueRead = ReadValueFromConsole(UInt32.MinValue, UInt32.MaxValue);

            Console.WriteLine("");

            return uiValueRead;
        }

        /// <summary>
        /// Read an int value from the console, and make sure it is in a specified range.
        /// If not, keep the user prompted
        /// </summary>
        public static int ReadValueFromConsole(int iMinValue, int iMaxValue)
        {
            bool bConversionSuccess = false;
            int iValue = -1;

            // Loops with no new prompt until a line parses and falls within the inclusive bounds;
            // if the minimum exceeds the maximum it never returns. The end of input throws.
            while (!bConversionSuccess)
            {
                // A failed parse sets iValue to 0, but the range test is guarded by the parse
                // result, so that 0 is never returned by mistake.
                bool bParseSucceeded = Int32.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out iValue);

                // Both bounds are inclusive.
                if (bParseSucceeded && iMinValue <= iValue && iValue <= iMaxValue)
                {
                    bConversionSuccess = true;
                }
            }

            return iValue;
        }

        /// <summary>
        /// Read an unsigned int value from the console, and make sure it is in a specified range.
        /// If not, keep the user prompted
        /// </summary>
        public static uint ReadValueFromConsole(uint uiMinValue, uint uiMaxValue)
        {
            bool bConversionSuccess = false;
            uint uiValue = 0;

            while (!bConversionSuccess)
            {
                // Negative input fails UInt32.TryParse and is asked for again, not wrapped. The end
                // of input throws.
                bool bParseSucceeded = UInt32.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out uiValue);                

                if (bParseSucceeded && uiMinValue <= uiValue && uiValue <= uiMaxValue)
                {
                    bConversionSuccess = true;
                }
            }

            return uiValue;
        }

    

    }
}
