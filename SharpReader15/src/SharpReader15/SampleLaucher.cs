/*
 * Prints a description, sets up the SDK, runs Application only when the module check passes, and
 * unloads the SDK afterwards.
 */
using System;

using iDRSSetupLibNet;

namespace SharpReader15
{
    class SampleLaucher
    {
        /// <summary>
        /// Runs the main thread in a single-threaded COM apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            PrintProgramInformation();

            // Setup the SDK, identify user and load what is needed for this application.
            if (SampleUtils.SetupIDRS() != 0)
            {
                // Returns without calling UnloadIDRS, since setup did not succeed.
                return;
            }

            // Requires the OCR, DOCUMENT_OUTPUT, PREPRO and IMAGE_FILE modules; barcode is not needed.
            if (SampleUtils.IsIDRSEnvironmentReady(true, false, true, true, true))
            {
                new Application().Run();
            }
            else
            {
                Console.WriteLine("The SDK is not correctly configured. Application will be closed.");
                Console.WriteLine("Press any key to continue...");
                // Waits for input so the message stays visible before the SDK is unloaded.
                Console.Read();
            }

            // Reached on both the ready and not-ready paths, after Run returns.
            SampleUtils.UnloadIDRS();
        }

        static void PrintProgramInformation()
        {
            Console.WriteLine("The SharpReader15 program is a console application that illustrates the use of the SDK for performing OCR recognition and document creation using C#.");
            Console.WriteLine("The application shows you how to setup the SDK environment in order to perform image preprocessing, OCR recognition and output document generation in several formats.");
            Console.WriteLine("Full source code for the program can be found in folder samples\\dotnet\\SharpReader.");
            Console.WriteLine();
        }
    }
}
