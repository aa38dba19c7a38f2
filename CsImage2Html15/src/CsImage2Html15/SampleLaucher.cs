/*
 * Program entry point that checks the arguments before touching iDRS: invalid arguments print the
 * setup introduction and usage, then exit without loading the SDK. Otherwise it sets up iDRS,
 * verifies the modules the sample needs, runs the conversion and unloads iDRS.
 */
using iDRSSetupLibNet;
using System;

namespace CsImage2Html15
{
    class SampleLaucher
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            PrintProgramInformation();

            Application application = new Application();
            if (!application.AnalyzeCommandLineArguments(args))
            {
                //start console menu
                SampleUtils.ShowSetupIntroMessage();

                // show menu (number -> action)
                application.PrintUsage();

                return;
            }

            // SetupIDRS returns -1 on failure, and the program then exits before UnloadIDRS is
            // reached.
            if (SampleUtils.SetupIDRS() != 0)
            {
                // initialization failed
                return;
            }

            // The flags request checks of the OCR, preprocessing and image file modules; the
            // barcode and document output modules are not required.
            if (SampleUtils.IsIDRSEnvironmentReady(true, false, false, true, true))
            {
                application.Run();
            }
            else
            {
                Console.WriteLine("iDRS is not correctly configured. Application will be closed.");
                Console.WriteLine("Press any key to continue...");
                Console.Read();
            }

            // Reached after a run or after the not-ready message, so iDRS is unloaded on both
            // paths once setup has succeeded.
            SampleUtils.UnloadIDRS();
        }

        static void PrintProgramInformation()
        {
            Console.WriteLine("The CsImage2Html15 program is a console application that illustrates the use of iDRS15 SDK for performing OCR recognition and image preprocessing using C#.");

            Console.WriteLine("The application shows you how to setup iDRS15 SDK environment in order to perform image preprocessing and full page OCR recognition, then retrieve the OCR results.");

            Console.WriteLine("Full source code for the program can be found in folder samples\\dotnet\\Image2Html");
            Console.WriteLine();
        }
    }
}
