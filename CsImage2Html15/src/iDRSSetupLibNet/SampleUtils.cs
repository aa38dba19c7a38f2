using IDRSNET;
using System;
using System.IO;

namespace iDRSSetupLibNet
{
    /// <summary>
    /// Static helpers shared by the samples for iDRS setup, module checks, error reporting and
    /// console input.
    /// </summary>
    public class SampleUtils
    {
        /// <summary>
        /// Returns 0 on success and -1 when setup fails, so callers compare against 0 rather than
        /// testing a bool.
        /// </summary>
        public static int SetupIDRS()
        {
            SampleSetup iDRSSetup = new SampleSetup();

            if (iDRSSetup.SetupIDRS() == false)
            {
                return -1;
            }

            return 0;
        }

        public static void ShowSetupIntroMessage()
        {
            SampleSetup.ShowIntroMessage();
        }

        /// <summary>
        /// Each flag selects one module to check. Every requested module is checked and reported,
        /// not just the first missing one, so the user sees all problems at once. Returns false if
        /// any requested module is not ready or if a check throws.
        /// </summary>
        public static bool IsIDRSEnvironmentReady(bool bCheckOcr, bool bCheckBarcode, bool bCheckDocumentOutput, bool bCheckPrepro, bool bCheckImageFile)
        {
            bool bIsiDRSSetupOk = true;
            // These checks only make sense after SetupIDRS has succeeded, which is why Main calls
            // them in that order.
            try
            {
                // iDRS suppose to have been set up before the creation of the following objects
                if (bCheckOcr && !CIDRSSetup.IsModuleReady(eModule.eModuleOcr))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the OCR module to work.");
                    bIsiDRSSetupOk = false;
                }
                if (bCheckBarcode && !CIDRSSetup.IsModuleReady(eModule.eModuleBarcode))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the BARCODE module to work.");
                    bIsiDRSSetupOk = false;
                }
                if (bCheckDocumentOutput && !CIDRSSetup.IsModuleReady(eModule.eModuleDocumentOuput))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the DOCUMENT_OUTPUT module to work.");
                    bIsiDRSSetupOk = false;
                }
                if (bCheckPrepro && !CIDRSSetup.IsModuleReady(eModule.eModulePrepro))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the PREPRO module to work.");
                    bIsiDRSSetupOk = false;
                }
                if (bCheckImageFile && !CIDRSSetup.IsModuleReady(eModule.eModuleImageFile))
                {
                    Console.Error.WriteLine("ERROR - This sample requires the IMAGE_FILE module to work.");
                    bIsiDRSSetupOk = false;
                }
            }
            catch (CIDRSException ex)
            {
                bIsiDRSSetupOk = false;
                ReportException(ex);
            }
            return bIsiDRSSetupOk;
        }

        /// <summary>
        /// Called by Main once processing is done; it must come after every iDRS object has been
        /// disposed.
        /// </summary>
        public static void UnloadIDRS()
        {
            CIDRSSetup.Unload();
        }

        /// <summary>
        /// Writes the source file, line and code of the error to stderr. Only the listed codes get
        /// an extra hint; any other code prints just the raw details.
        /// </summary>
        public static void ReportException(CIDRSException argException)
        {
            Console.Error.WriteLine("An error occured in the iDRS.");
            Console.Error.WriteLine("Source:" + argException.SrcFile);
            Console.Error.WriteLine("Line:" + argException.SrcLine);
            Console.Error.WriteLine("Code:" + argException.ErCode);


            switch (argException.ErCode)
            {
                case ErrorCode.eErrorNotYetImplemented:
                    Console.Error.WriteLine("The set of parameters provided is not supported. Please check the parameters.");
                    break;

                case ErrorCode.eErrorCantLoadFile:
                    Console.Error.WriteLine("Unable to load the specified file. Please check its path.");
                    break;

                case ErrorCode.eErrorImageFileModuleNotReady:
                    Console.Error.WriteLine("The Image File module is not ready. Image File module is necessary to load/save JPEG files");
                    break;

                case ErrorCode.eErrorAsianOCRModuleNotReady:
                    Console.Error.WriteLine("No Asian OCR add-on is ready.");
                    break;

                case ErrorCode.eErrorHebrewOCRModuleNotReady:
                    Console.Error.WriteLine("The Hebrew OCR add-on is not ready.");
                    break;

                case ErrorCode.eErrorHandWriteModuleNotReady:
                    Console.Error.WriteLine("The Hand Write module is not ready.");
                    break;

                case ErrorCode.eErrorBankingFontModuleNotReady:
                    Console.Error.WriteLine("The banking fonts recognition add-on is not ready.");
                    break;

                case ErrorCode.eErrorArabicOCRModuleNotReady:
                    Console.Error.WriteLine("The Arabic OCR add-on is not ready.");
                    break;
            }

            Console.Error.WriteLine();
        }

        /// <summary>
        /// Start console application with formatted title.
        /// </summary>
        /// <param name="strTitle"></param>
        public static void StartConsoleMenu(string strTitle)
        {
            // The border is the title length plus 4, to cover the "* " and " *" around it. For
            // example, a 5-character title gives a row of 9 asterisks.
            string strHeader = "".PadLeft(strTitle.Length + 4, '*');
            Console.WriteLine(strHeader);
            Console.WriteLine("* " + strTitle + " *");
            Console.WriteLine(strHeader);
        }

        /// <summary>
        /// Get user confirmation with yes or not question. "y" to accept, "n" to refuse.
        /// </summary>
        /// <param name="strQuestionText">question text</param>
        /// <returns>true if yes is selected</returns>
        public static bool GetAnswerAsBoolean(string strQuestionText)
        {
            string answer = "";
            Console.WriteLine(strQuestionText + " (y/n):");

            // Keeps reading until the answer is exactly y or n after trimming and lowercasing.
            // Any other input is ignored without reprinting the prompt.
            while ((!answer.Equals("y")) && (!answer.Equals("n")))
            {
                // Console.ReadLine returns null at end of input, which counts as "n".
                answer = (Console.ReadLine() ?? "n").Trim().ToLower();
            }

            Console.WriteLine("");

            if (answer.Equals("y"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Read input from stdin to get a byte
        /// </summary>
        /// <param name="strQuestionText">Input prompmt</param>
        /// <returns>the byte from stdin converted to a char</returns>
        public static byte GetAnswerAsByte(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            // The range 0 to 255 guarantees that the cast to byte cannot wrap.
            byte value = (byte)ReadValueFromConsole(byte.MinValue, byte.MaxValue);
            Console.WriteLine();
            return value;
        }

        /// <summary>
        /// Read input from stdin to get an int
        /// </summary>
        /// <param name="strQuestionText">Input prompmt</param>
        /// <returns>the byte from stdin converted to an int</returns>
        public static int GetAnswerAsInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            int value = ReadValueFromConsole(int.MinValue, int.MaxValue);
            Console.WriteLine("");
            return value;
        }


        /// <summary>
        /// Read input from stdin to get an int
        /// </summary>
        /// <param name="strQuestionText">Input prompmt</param>
        /// <param name="iMinValue">min accepted value</param>
        /// <param name="iMaxValue">max accepted value</param>
        /// <returns>the byte from stdin converted to an int</returns>
        public static int GetAnswerAsInteger(string strQuestionText, int iMinValue, int iMaxValue)
        {
            Console.WriteLine(strQuestionText);
            int value = ReadValueFromConsole(iMinValue, iMaxValue);
            Console.WriteLine("");
            return value;
        }

        /// <summary>
        /// Read input from stdin to get a unsigned int
        /// </summary>
        /// <param name="strQuestionText">Input prompmt</param>
        /// <returns>the byte from stdin converted to an int</returns>
        public static uint GetAnswerAsUInteger(string strQuestionText)
        {
            Console.WriteLine(strQuestionText);
            uint value = ReadValueFromConsole(uint.MinValue, uint.MaxValue);
            Console.WriteLine("");
            return value;
        }


        /// <summary>
        /// Read input from stdin to get an integral type in the specified range
        /// </summary>
        /// <param name="iMinValue">Minimal accepted value</param>
        /// <param name="iMaxValue">Maximal accepted value</param>
        public static int ReadValueFromConsole(int iMinValue, int iMaxValue)
        {
            // Blocks until a line parses as an int within [iMinValue, iMaxValue], inclusive at
            // both ends. Rejected lines produce no message; the end of input throws.
            bool validValue = false;
            int value = -1;

            while (validValue == false)
            {
                if (int.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out value) && // Check if input value is an integer
                    iMinValue <= value && value <= iMaxValue) // Check if integer is in range [iMinValue;iMaxValue]
                {
                    validValue = true;
                }
            }

            return value;
        }


        /// <summary>
        /// Read input from stdin to get an unsigned integral type in the specified range
        /// </summary>
        /// <param name="uiMinValue">Minimal accepted value</param>
        /// <param name="uiMaxValue">Maximal accepted value</param>
        public static uint ReadValueFromConsole(uint uiMinValue, uint uiMaxValue)
        {
            // Uses the unsigned overload so that values above int.MaxValue can be accepted. A
            // negative entry fails to parse and is read again; the end of input throws.
            bool validValue = false;
            uint value = 0;

            while (validValue == false)
            {
                if (uint.TryParse(Console.ReadLine() ?? throw new EndOfStreamException(), out value) && // Check if input value is an integer
                    uiMinValue <= value && value <= uiMaxValue) // Check if integer is in range [iMinValue;iMaxValue]
                {
                    validValue = true;
                }
            }

            return value;
        }
    }

}
