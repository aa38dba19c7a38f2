/*
 * Runs a console menu for building the set of recognition contexts held in a CMultiContext, where
 * each context is stored with an integer style id that the prompts call the CONTEXT IDENTIFIER.
 * ChangeContexts loops: it prints the current contexts, then calls AddContext, UpdateContext or
 * DeleteAllContexts, and each of these works on the caller's CMultiContext. AddContext asks for
 * the context kind, its settings and its work depth, and asks last for the identifier the context
 * is stored under. UpdateContext finds a context by that identifier and rewrites its settings. The
 * zone helper also calls PrintContexts to list only the contexts that fit a zone type.
 */
using System;
using System.Collections.Generic;
using IDRSNET;

namespace ZonalRecognition
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own, so each call works on the
    /// CMultiContext it is given.
    /// </summary>
    class CsContextsConfigHelper
    {
        /// <summary>
        /// Repeats until "4" is chosen. Every context is reprinted before the menu on each pass, so
        /// the result of an add, update or delete shows on the next pass. Input matching none of
        /// 1-4 falls through the switch and the menu is shown again, unless the input was "5",
        /// which ends the loop.
        /// </summary>
        public static void ChangeContexts(ref CMultiContext objMultiContext)
        {
            String sUserChoice;           
            do
            {
                PrintContexts(objMultiContext, true, true, true);
                iDRSSetupLibNet.SampleUtils.StartConsoleMenu("Add/Update/Delete Contexts");
                Console.WriteLine("(1) Add new context.");
                Console.WriteLine("(2) Update existing context.");
                Console.WriteLine("(3) Delete all contexts.");
                Console.WriteLine("(4) Return to previous menu.");
                // Lower-casing and trimming means an input of " 3 " is taken as "3".
                sUserChoice = Console.ReadLine().ToLower().Trim();
                switch (sUserChoice)
                {
                    case "1":
                        AddContext(ref objMultiContext);
                        break;
                    case "2":
                        { 
                            Console.WriteLine("\nPlease enter the \"CONTEXT IDENTIFIER\" for the context you want to update: ");
                            // Empty or non-numeric input is read again, as for a new context's
                            // identifier.
                            uint uiContextIdentifier = iDRSSetupLibNet.SampleUtils.ReadValueFromConsole(UInt32.MinValue, UInt32.MaxValue);
                            // An identifier that names no context is reported by UpdateContext,
                            // and then the menu is shown again.
                            UpdateContext(ref objMultiContext, uiContextIdentifier);
                        }
                        break;
                    case "3":
                        // Zones store context identifiers of their own, and those are not cleared
                        // here, so afterwards they name no context.
                        DeleteAllContexts(ref objMultiContext);
                        break;
                    case "4":
                        return;
                }
            }
            while (sUserChoice != "5");
        }
        

        /// <summary>
        /// Lists contexts in their CMultiContext order, filtered by the three flags. The number
        /// printed before each entry is its position plus one, not a count of printed lines, so a
        /// filtered list can skip numbers. Example: with a printed OCR context (id 7) at position 0
        /// and a barcode context (id 9) at position 1, the call (true, false, false) prints only
        /// "1) ... CONTEXT IDENTIFIER : 7", and the call (false, true, false) prints only "2) ...
        /// 9".
        /// </summary>
        public static void PrintContexts(CMultiContext objMultiContext, 
            bool bDisplayOcrContext, bool bDisplayBarcodeContext, bool bDisplayIcrContext)
        { 
            Console.WriteLine("The contexts defined by you : ");
            // With no contexts, this message is the only output, whatever the flags are.
            if (objMultiContext.Count == 0)
            {
                Console.WriteLine("NO CONTEXTS DEFINED\n");
                return;
            }

            for (uint uiIndex = 0; uiIndex < objMultiContext.Count; uiIndex++)
            {
                CBaseContext objBaseContext = null;
                int nStyleId = 0;
                // Get fills in both the context and the style id it was added under. The starting
                // values are only what is passed in by ref.
                objMultiContext.Get((int)uiIndex, ref objBaseContext, ref nStyleId);

                // An OCR context enters this branch if either the printed or the handwritten flag
                // is set, and the text type read below decides which of the two it counts as.
                // Context types other than OCR and barcode match neither branch and are skipped.
                if (objBaseContext.ContextType == CBaseContext.eContextType.ECT_OCR && 
                    (bDisplayOcrContext==true || bDisplayIcrContext==true))
                {
                    COcrContext objOcrContext = (COcrContext)objBaseContext;
                    eTextType revTextType = eTextType.eTT_PRINTED;
                    eTextSpacing revSpacing = eTextSpacing.eTS_DEFAULT;
                    int recognitionHint = 1;
                    objOcrContext.GetTextProperties(ref revTextType, ref revSpacing, ref recognitionHint);

                    Language evLanguage = objOcrContext.LanguageSet[0]; // 0 index is for primary language
                    // Printed text is listed under the OCR flag and combined text under the ICR
                    // flag. An OCR context of any other text type is not printed at all.
                    if (revTextType == eTextType.eTT_COMBINED && bDisplayIcrContext==true)
                    {
                        Console.WriteLine((uiIndex+1) + ") Context type : OCR TEXT HAND, Language : " + evLanguage + ", CONTEXT IDENTIFIER : " + nStyleId);
                    }
                    else if(revTextType == eTextType.eTT_PRINTED && bDisplayOcrContext==true )
                    {
                        Console.WriteLine((uiIndex+1) + ") Context type : OCR TEXT, Language : " + evLanguage + ", CONTEXT IDENTIFIER : " + nStyleId);
                    }
                }
                else if (objBaseContext.ContextType == CBaseContext.eContextType.ECT_BARCODE && bDisplayBarcodeContext == true)
                {
                    CBarcodeContext objBarcodeContext = (CBarcodeContext)objBaseContext;
                    eBarcodeType revBarcodeType;
                    // Only the first barcode type is shown. An empty set is shown as eBT_NOTHING
                    // instead of being indexed.
                    if (objBarcodeContext.BarcodeSet.Count > 0)
                    {
                        revBarcodeType = objBarcodeContext.BarcodeSet[0];
                    }
                    else
                    {
                        revBarcodeType = eBarcodeType.eBT_NOTHING;
                    }
                    Console.WriteLine((uiIndex + 1) + ") Context type : BARCODE" + ", Barcode type : " + revBarcodeType + ", CONTEXT IDENTIFIER : " + nStyleId);
                }
            }
        }


        /// <summary>
        /// Looks the context up by its style id and then, depending on its type, asks again for its
        /// settings, which are written onto the context object that GetByStyleId returns. The
        /// context's kind and identifier are not changed. A context of a type other than OCR or
        /// barcode is found but left as it was.
        /// </summary>
        public static void UpdateContext(ref CMultiContext objMultiContext, uint uiContextIdentifier)
        { 
            CBaseContext objContext = null;
            objMultiContext.GetByStyleId((int)uiContextIdentifier, ref objContext);
            if (objContext == null)
            {
                Console.WriteLine("No context object available with style id " + uiContextIdentifier);
                return;
            }

            if (objContext.ContextType == CBaseContext.eContextType.ECT_OCR)
            {
                // Language selection
                Language revLanguage = Language.eL_DEFAULT;
                byte ucDepth = 100;
                CZonalRecognitionApplication.GetRecognitionParameters(ref revLanguage, ref ucDepth);
                // The language set is replaced by a one-item list, so any further languages the
                // context had are dropped. The text type is not touched, so a handwritten context
                // stays handwritten.
                IList<Language> lstLang = new List<Language>();
                lstLang.Add(revLanguage);
                COcrContext objOcrContextToUpdate = (COcrContext)objContext;
                objOcrContextToUpdate.LanguageSet = lstLang;
                objOcrContextToUpdate.WorkDepth = ucDepth;
                
            }
            else if (objContext.ContextType == CBaseContext.eContextType.ECT_BARCODE)
            {
                eBarcodeType revBarcodeType;
                // This 100 is always replaced by the work depth read from the console below.
                byte ucDepth = 100;
                // The bool result is not checked here. Whatever SelectBarcodeType leaves in
                // revBarcodeType is applied below.
                CZonalRecognitionApplication.SelectBarcodeType(out revBarcodeType);

                // Updating barcode options
                // Specify and update workdepth
                Console.WriteLine("The work depth depends on the document quality:");
                Console.WriteLine("- 0 means faster processing of well-printed (and scanned) documents");
                Console.WriteLine("- 100 means slower processing of low-quality documents");
                ucDepth = iDRSSetupLibNet.SampleUtils.GetAnswerAsByte("Which work depth do you want to use? (0-100):");

                // Set objects
                CBarcodeContext objBarcodeContextToUpdate = 
                    (CBarcodeContext)objContext;
                objBarcodeContextToUpdate.WorkDepth = ucDepth;
                objBarcodeContextToUpdate.SetBarcodeType(revBarcodeType);

                
            }
            
        }


        /// <summary>
        /// Removes every context at once; this menu offers no way to delete a single context.
        /// </summary>
        public static void DeleteAllContexts(ref CMultiContext objMultiContext)
        {
            objMultiContext.Clear();
        }


        /// <summary>
        /// Builds one new context from the menu choice and adds it under an identifier that is read
        /// last, after the settings. Choice "4" or any unknown input reaches the default case and
        /// returns before anything is asked or added. Work depth starts at 0 and is then set by
        /// GetRecognitionParameters for the OCR choices, or read from the console for barcodes.
        /// </summary>
        public static void AddContext(ref CMultiContext objMultiContext)
        {
            // Display the contexts already defined
            string sChoice = GetContextChoice(objMultiContext);
            
            CBaseContext objContext = null;
            byte ucDepth = 0;
    
            switch (sChoice)
            {
                case "1":
                    // Language selection
                    Language revLanguage = Language.eL_DEFAULT;
                    CZonalRecognitionApplication.GetRecognitionParameters(ref revLanguage, ref ucDepth);
                    objContext = new COcrContext(revLanguage);
                    break;
                case "2":
                    // Language selection
                    Language revLanguage_Hand = Language.eL_DEFAULT;
                    CZonalRecognitionApplication.GetRecognitionParameters(ref revLanguage_Hand, ref ucDepth);
                    // Handwritten text is an OCR context with text type eTT_COMBINED.
                    // PrintContexts uses this type to list it as OCR TEXT HAND and to offer it for
                    // handwritten zones.
                    objContext = new COcrContext(revLanguage_Hand, eTextType.eTT_COMBINED);
                    break;
                case "3":
                    {
                        eBarcodeType ebcType;
                        // Create default context if no selection
                        if (CZonalRecognitionApplication.SelectBarcodeType(out ebcType) == true)
                        {
                            objContext = new CBarcodeContext(ebcType);
                        }
                        else
                        {
                            objContext = new CBarcodeContext();
                        }

                        Console.WriteLine("The work depth depends on the document quality:");
                        Console.WriteLine("- 0 means faster processing of well-printed (and scanned) documents");
                        Console.WriteLine("- 100 means slower processing of low-quality documents");
                        ucDepth = iDRSSetupLibNet.SampleUtils.GetAnswerAsByte("Which work depth do you want to use? (0-100):");
                    }
                    break;
                default:
                    return;
            }
            // Each case that gets this far has set objContext, so this test holds whenever the
            // switch did not return.
            if (objContext != null)
            {
                // The identifier is read as an unsigned number and cast to int, the type that Add
                // takes for the style id.
                int nStyleId = (int)GetContextIdentifier();

                // Add the newly constucted context into the list 
                objContext.WorkDepth = ucDepth;
                // Work depth is set on the base context just before it is added, so every kind of
                // context gets the depth chosen above.
                objMultiContext.Add(objContext, nStyleId);
            }
        }


        /// <summary>
        /// Prints the current contexts, with their identifiers, before the menu. It then returns
        /// the raw choice, trimmed and lower-cased, and AddContext maps it to a context kind.
        /// </summary>
        public static string GetContextChoice(CMultiContext objMultiContext)
        {
            // Display the contexts already defined
            PrintContexts(objMultiContext, true, true, true);
            iDRSSetupLibNet.SampleUtils.StartConsoleMenu("Select Context type");
            Console.WriteLine("(1) Ocr Text.");
            Console.WriteLine("(2) Ocr Hand written text.");
            Console.WriteLine("(3) Barcode.");
            Console.WriteLine("(4) Return to previous menu.");

            return Console.ReadLine().ToLower().Trim();
        }


        /// <summary>
        /// Reads the identifier for a new context. It is not compared with the identifiers already
        /// in objMultiContext.
        /// </summary>
        private static uint GetContextIdentifier()
        {
            return iDRSSetupLibNet.SampleUtils.GetAnswerAsUInteger("Please enter the context identifier for the new context:");
        }
    }
}
