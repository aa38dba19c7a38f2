/*
 * Runs a console menu that edits a caller-owned list of recognition zones, each made of a
 * rectangle, a zone type and the style id of the context that will read it. ChangeZones loops: it
 * prints the list, then dispatches to add, update, delete or delete-all, each of which changes the
 * passed list. AddZone and UpdateZone share GetZoneData, which asks for the type first, then the
 * coordinates through GetDimensionsForZone, then a context identifier. That identifier is chosen
 * from a listing that CsContextsConfigHelper.PrintContexts filters to the zone type. PrintZones
 * numbers zones from 1, and ChangeZones subtracts 1 to get list indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IDRSNET;

namespace ZonalRecognition
{
    /// <summary>
    /// Holds only static helpers; the zone list and the contexts belong to the caller and are
    /// passed into each call.
    /// </summary>
    class CsZonesConfigHelper
    {
        /// <summary>
        /// The new zone is appended, so it gets the next number in PrintZones. Its type starts as
        /// TEXT and its style as 0, and the style stays 0 when no contexts exist.
        /// </summary>
        public static void AddZone(CMultiContext objMultiContext, 
                                        ref IList<CRecognitionZone> rlstRecognitionZones)
        {
            eZoneType revZoneType = eZoneType.eZT_TEXT;
            uint uiStyle = 0;
            CIDRSRect objRect = new CIDRSRect();
            // Picking "Return" in GetZoneData adds no zone; an unknown choice keeps the TEXT type
            // and still reads the coordinates.
            if (!GetZoneData(objMultiContext, ref revZoneType, ref uiStyle, ref objRect))
                return;

            CRecognitionZone objZone = new CRecognitionZone(objRect, revZoneType, uiStyle);
            rlstRecognitionZones.Add(objZone);
        }
        
        
        /// <summary>
        /// Fills the outputs in place: the rectangle is copied into argRect by op_Assign, and
        /// ruiStyle is changed only when at least one context exists. Returns false, with the
        /// outputs untouched, when the user picks "Return".
        /// </summary>
        public static bool GetZoneData(CMultiContext objMultiContext, ref eZoneType revZoneType,
            ref uint ruiStyle, ref CIDRSRect argRect)
        {
            iDRSSetupLibNet.SampleUtils.StartConsoleMenu("Select Zone Type");
            Console.WriteLine("(1) Ocr Text.");
            Console.WriteLine("(2) Hand written text.");
            Console.WriteLine("(3) Barcode.");
            Console.WriteLine("(4) Return to previous menu.");
            Console.Write("Please enter your choice : ");
                        
            string strZoneTypeChoice = Console.ReadLine().Trim();
            switch (strZoneTypeChoice)
            {
                case "1":
                    revZoneType = eZoneType.eZT_TEXT;
                    break;
                case "2":
                    revZoneType = eZoneType.eZT_HHW;
                    break;
                case "3":
                        revZoneType = eZoneType.eZT_BARCODE;
                        break;
                case "4":
                        return false;
            }
            
            // Coordinates are asked for on every choice except "4", before the context identifier.
            // A non-numeric coordinate raises an exception out of GetDimensionsForZone, and the
            // identifier is then never asked for.
            GetDimensionsForZone(ref argRect);

            // With no contexts the style is left as the caller set it; AddZone and UpdateZone both
            // pass in 0.
            if (objMultiContext.Count == 0)
            {
                Console.WriteLine("Cannot associate context because there are no contexts defined");              
            }
            else
            {
                Console.WriteLine("Please associate the zone with one of the defined Contexts : \n\n");
                // Each zone type lists only the contexts it can use: TEXT shows printed OCR
                // contexts, HHW shows OCR contexts with combined text, and BARCODE shows barcode
                // contexts. The leading numbers in that listing are context positions, while the
                // prompt below asks for the identifier.
                switch (revZoneType)
                {
                    case eZoneType.eZT_TEXT:
                        CsContextsConfigHelper.PrintContexts(objMultiContext, true, false, false);
                        break;
                    case eZoneType.eZT_HHW:
                        CsContextsConfigHelper.PrintContexts(objMultiContext, false, false, true);
                        break;
                    case eZoneType.eZT_BARCODE:
                        CsContextsConfigHelper.PrintContexts(objMultiContext, false, true, false);
                        break;
                }

                // The identifier is stored as entered; it is not matched against the contexts just
                // listed.
                ruiStyle = iDRSSetupLibNet.SampleUtils.GetAnswerAsUInteger("Select the \"CONTEXT IDENTIFIER\" from the above contexts : ");
            }
            return true;
        }


        /// <summary>
        /// Removes by 0-based index, so each later zone moves up one place and its shown number
        /// drops by one. ChangeZones checks the range before calling this.
        /// </summary>
        public static void DeleteZone(uint uiIndex, ref IList<CRecognitionZone> rlstRecognitionZones)
        {
            rlstRecognitionZones.RemoveAt( (int) uiIndex);
        }


        /// <summary>
        /// Rewrites the zone at the 0-based index with a fresh type, rectangle and style taken from
        /// GetZoneData. The old values are not offered as defaults, so every field has to be
        /// entered again, and with no contexts the style becomes 0.
        /// </summary>
        public static void UpdateZone(CMultiContext objMultiContext, uint uiIndex, ref IList<CRecognitionZone> rlstRecognitionZones)
        {
            CRecognitionZone objZone = rlstRecognitionZones.ElementAt((int)uiIndex);         
            CIDRSRect objRect = new CIDRSRect();
            uint uiStyle = 0;
            eZoneType revZoneType = eZoneType.eZT_TEXT;
            // Picking "Return" in the type menu leaves the zone as it was.
            if (!GetZoneData(objMultiContext, ref revZoneType, ref uiStyle, ref objRect))
                return;

            // The zone is rebuilt from the fresh rectangle, so the old coordinates are replaced.
            objZone.RecognitionZone = new CPolygon(objRect);
            // revZoneType can only hold one of these three values here, because it starts as TEXT
            // and GetZoneData assigns only these. So the type and style are always written.
            switch (revZoneType)
            {
                case eZoneType.eZT_TEXT:
                    objZone.ZoneType = revZoneType;
                    objZone.ZoneStyle = uiStyle;
                    break;
                case eZoneType.eZT_HHW:
                    objZone.ZoneType = revZoneType;
                    objZone.ZoneStyle = uiStyle;
                    break;
                case eZoneType.eZT_BARCODE:
                    objZone.ZoneType = revZoneType;
                    objZone.ZoneStyle = uiStyle;
                    break;
            }
        }


        /// <summary>
        /// Zones are numbered from 1 in list order, which is the number ChangeZones expects for
        /// update and delete. Coordinates come from the bounding rectangle of each zone's polygon
        /// and are printed in the order Top, Left, Bottom, Right, the same order
        /// GetDimensionsForZone asks for them.
        /// </summary>
        public static void PrintZones(IList<CRecognitionZone> rlstRecognitionZones)
        {
            Console.WriteLine("The zones defined by you : ");
            if (rlstRecognitionZones.Count == 0)
            {
                Console.WriteLine("NO ZONES DEFINED");
                Console.WriteLine("NOTE: If you don't define any zone, the default zone is the full page, with Zone Type as TEXT");
                Console.WriteLine();
                Console.WriteLine();
                return;
            }
            else
            {
                Console.WriteLine();
                Console.WriteLine();
            }

            string strZoneType = string.Empty;
            int i = 1;
            foreach (CRecognitionZone objZone in rlstRecognitionZones)
            {
                // A zone of any other type prints the name left over from the zone before it, or
                // an empty name if it is the first zone.
                if (objZone.ZoneType == eZoneType.eZT_TEXT)
                {
                    strZoneType = "TEXT";
                }
                else if(objZone.ZoneType == eZoneType.eZT_HHW)
                {
                    strZoneType = "HANDWRITTEN";
                }
                else if(objZone.ZoneType == eZoneType.eZT_BARCODE)
                {
                        strZoneType = "BARCODE";
                }
                uint uiContextId = objZone.ZoneStyle;
                Console.WriteLine(i + ") ZoneType: " +strZoneType + ", Top: " + objZone.RecognitionZone.BoundingRect.Top + ", " + "Left: " + objZone.RecognitionZone.BoundingRect.Left +
                ", " + "Bottom: " + objZone.RecognitionZone.BoundingRect.Bottom + ", Right: " + objZone.RecognitionZone.BoundingRect.Right + ", CONTEXT IDENTIFIER: " + uiContextId);

                i++;
            }
            Console.WriteLine();
        }


        /// <summary>
        /// Leaves the list empty, so PrintZones then shows the full-page note.
        /// </summary>
        public static void DeleteAllZones(ref IList<CRecognitionZone> rlstRecognitionZones)
        {
            rlstRecognitionZones.Clear();
        }


        /// <summary>
        /// Reads four lines in the order Top, Left, Bottom, Right and passes them to the CIDRSRect
        /// constructor in that same order. Convert.ToUInt32 throws FormatException for empty or
        /// non-numeric text, and OverflowException for a negative value or one above 4294967295;
        /// nothing here catches these. The values are not checked against each other, so a Top
        /// larger than Bottom is accepted.
        /// </summary>
        public static void GetDimensionsForZone(ref CIDRSRect argRectZoneDimensions)
        {
            Console.WriteLine("Coordinates for new zone:\n");
            
            Console.Write("Enter value for Top: ");
            String sTop = Console.ReadLine().Trim();
            
            Console.Write("Enter value for Left: ");
            String sLeft = Console.ReadLine().Trim();
            
            Console.Write("Enter value for Bottom: ");
            String sBottom = Console.ReadLine().Trim();
            
            Console.Write("Enter value for Right: ");
            String sRight = Console.ReadLine().Trim();

            
            CIDRSRect objRect = new CIDRSRect((Convert.ToUInt32(sTop)),
                                              (Convert.ToUInt32(sLeft)),
                                              (Convert.ToUInt32(sBottom)),
                                              (Convert.ToUInt32(sRight)));

            // Copying into the passed object, instead of assigning to the ref, keeps the caller's
            // own instance.
            argRectZoneDimensions.op_Assign(objRect);
        }


        /// <summary>
        /// Repeats until "5" is chosen, reprinting the zones on each pass so their current numbers
        /// show before one is picked. Input matching no choice falls through the switch and the
        /// menu is shown again.
        /// </summary>
        public static void ChangeZones(CMultiContext objMultiContext, ref IList<CRecognitionZone> rlstRecognitionZones)
        {
            String sUserChoice;
            // The zone number last entered. A number that does not parse or names no zone is
            // reported and nothing is updated or deleted.
            uint uiZoneIndex = 1;

            do
            {
                PrintZones(rlstRecognitionZones);
                iDRSSetupLibNet.SampleUtils.StartConsoleMenu("Add/Update/Delete zones");
                Console.WriteLine("(1) Add new zone.");
                Console.WriteLine("(2) Update existing zone.");
                Console.WriteLine("(3) Delete existing zone.");
                Console.WriteLine("(4) Delete all zones.");
                Console.WriteLine("(5) Return to previous menu.");
                Console.Write("Please enter your choice : ");
                sUserChoice = Console.ReadLine().ToLower().Trim();
                switch (sUserChoice)
                {
                    case "1":
                        AddZone(objMultiContext, ref rlstRecognitionZones);
                        break;
                    case "2":
                        {
                            Console.WriteLine("Which zone you want to update. Please enter the number: ");
                            // With three zones, entering "2" updates the zone at index 1, while
                            // "0", "4" or "x" print the message. TryParse sets uiZoneIndex to 0
                            // when parsing fails.
                            if (uint.TryParse(Console.ReadLine(), out uiZoneIndex) && uiZoneIndex >= 1 && uiZoneIndex <= rlstRecognitionZones.Count)
                                UpdateZone(objMultiContext, uiZoneIndex-1, ref rlstRecognitionZones);
                            else
                                Console.WriteLine("Invalid zone number.");
                        }
                        break;
                    case "3":
                        {
                            Console.WriteLine("Which zone you want to delete. Please enter the number: ");
                            // A separate variable is parsed here, so uiZoneIndex changes only when
                            // a delete actually happens.
                            uint uiEnteredIndex;
                            if (uint.TryParse(Console.ReadLine(), out uiEnteredIndex) && uiEnteredIndex >= 1 && uiEnteredIndex <= rlstRecognitionZones.Count)
                            {
                                uiZoneIndex = uiEnteredIndex;
                                DeleteZone(uiZoneIndex-1, ref rlstRecognitionZones);
                            }
                            else
                                Console.WriteLine("Invalid zone number.");
                        }
                        break;
                    case "4":
                        DeleteAllZones(ref rlstRecognitionZones);
                        break;
                    case "5":
                        return;
                }
            }
            while (sUserChoice != "5");
        }
    }
}
