using System;

using iDRSSetupLibNet;

namespace ZonalRecognition
{
    class SampleLaucher
    {
         /// <summary>
         /// Marks the console thread as single-threaded apartment for any COM components the SDK
         /// may use.
         /// </summary>
         [STAThread]
        static void Main(string[] args)
        {        
            // Printed before setup so the description appears even when setup fails.
            PrintProgramInformation();
           
            // Setup iDRS, identify user and load what is needed for this application. 
            if (SampleUtils.SetupIDRS() != 0)
            {
                // Returns without UnloadIDRS because setup did not succeed.
                return;
            }

            // Make sure our SDK is correctly configured. The flags request OCR, PREPRO and
            // IMAGE_FILE and skip BARCODE and DOCUMENT_OUTPUT, even though a barcode context is
            // created later.
            if (SampleUtils.IsIDRSEnvironmentReady(true, false,false,true, true))
            {
                // Launch the application.
                CZonalRecognitionApplication objZonalRecognitionApplication = new CZonalRecognitionApplication();
                objZonalRecognitionApplication.Run();
            }
            else
            {
                Console.WriteLine("iDRS is not correctly configured. Application will be closed.");
                Console.WriteLine("Press any key to continue...");
                // Waits for a keypress so the message stays visible before the console closes.
                Console.Read();
            }

            // Unload iDRS.
            SampleUtils.UnloadIDRS();
        }

        static void PrintProgramInformation()
        {
            Console.WriteLine();
            Console.WriteLine("The CppZonalRecognition15 program is a console application that illustrates the use of iDRS15 SDK for performing zone recognition and generating output in unicode text files."); //$NON-NLS-1$
            Console.WriteLine();
            Console.WriteLine("The application shows you how to "); //$NON-NLS-1$
            Console.WriteLine();
            Console.WriteLine("- setup iDRS15 SDK environment in order to perform zonal recognition,"); //$NON-NLS-1$
            Console.WriteLine("- Add, update and delete multiple contexts,"); //$NON-NLS-1$
            Console.WriteLine("- Add, update and delete zones, and associate the zones with context,"); //$NON-NLS-1$
            Console.WriteLine("- do zone recognition for different zone types - Text, Handwritten and Barcode,"); //$NON-NLS-1$
            Console.WriteLine("- output recognition results in Unicode text files."); //$NON-NLS-1$
            Console.WriteLine();
            Console.WriteLine("By default, if no zones are defined, a single text zone covering the whole page will be used for recognition"); //$NON-NLS-1$
            Console.WriteLine("Full source code for the program can be found in folder samples\\dotnet\\ZonalRecognition."); //$NON-NLS-1$
            Console.WriteLine();
        }
    }
}
