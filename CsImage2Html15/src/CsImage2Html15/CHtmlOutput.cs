/*
 * Writes recognized page content to an HTML file while walking the content tree. The constructor
 * opens the file and writes the opening tags, AddPage may be called for each page, and CloseFile
 * writes the closing tags and closes the stream; that order must be kept, and writing after
 * CloseFile fails because the stream is closed. AddPage visits each section's column zones, then
 * the section's own zones, and AddZone sends text zones to the line writer and table zones to the
 * table writer. The text elements of every word are wrapped in font and style tags, and characters
 * other than ASCII letters and digits are written as numeric references.
 */
using IDRSNET;
using System;
using System.IO;
using System.Text;
using System.Linq;

namespace CsImage2Html15
{
    public class CHtmlOutput
    {
        /// <summary>
        /// Shared by every write method and owned by this object; only CloseFile closes it.
        /// </summary>
        private StreamWriter m_objStreamWriter;

        public CHtmlOutput(string strFilePath)
        {
            // This StreamWriter constructor creates the file or overwrites an existing one, and
            // writes UTF-8 by default.
            m_objStreamWriter = new StreamWriter(strFilePath);

            m_objStreamWriter.Write("<html><head></head><body>\n");
        }

        public void AddZone(CPageZone argZone)
        {
            // Zone types other than text and table write nothing here, though AddPage still
            // follows them with a break.
            switch (argZone.ZoneType)
            {
                case eZoneType.eZoneTypeText:
                    AddTextZone(new CPageZoneText(argZone));
                    break;

                case eZoneType.eZoneTypeTable:
                    AddTableZone(new CPageZoneTable(argZone));
                    break;
            }
        }

        /// <summary>
        /// Within each section, zones inside columns are written before zones attached directly to
        /// the section, and every zone is followed by a &lt;br&gt;, including an empty table.
        /// </summary>
        public void AddPage(CPageContent2 argPageContent2)
        {
            foreach (CPageSection2 objSection in argPageContent2.Sections)
            {
                foreach (CPageColumn objColumn in objSection.Columns)
                {
                    foreach (CPageZone objZone in objColumn.Zones)
                    {
                        AddZone(objZone);
                        m_objStreamWriter.Write("<br>\n");
                    }
                }
                foreach (CPageZone objZone in objSection.Zones)
                {
                    AddZone(objZone);
                    m_objStreamWriter.Write("<br>\n");
                }
            }
        }

        public void CloseFile()
        {
            m_objStreamWriter.Write("</body></html>"); // close body and html
            m_objStreamWriter.Close(); // close output file
        }

        /// <summary>
        /// Words are joined by a single space, with none before the first, because k counts the
        /// words already written. Text elements inside one word are written back to back, so a word
        /// split into several elements still reads as one word.
        /// </summary>
        private void AddLine(CPageTextLine argPageTextLine)
        {
            int k = 0;
            foreach (CPageWord objWord in argPageTextLine.Words)
            {
                if (k != 0)
                {
                    m_objStreamWriter.Write(" ");
                }
                k++;

                foreach (CPageTextElement objTextElement in objWord.TextElements)
                {
                    WriteTextElement(objTextElement);
                }
            }
        }

        /// <summary>
        /// Each text line ends with a &lt;br&gt;; paragraph and group boundaries add no further
        /// markup, so paragraphs are separated only by line breaks.
        /// </summary>
        private void AddTextZone(CPageZoneText argPageTextZone)
        {
            foreach (CPageParagraphsGroup objParaGroup in argPageTextZone.ParagraphsGroups)
            {
                foreach (CPageParagraph objPara in objParaGroup.Paragraphs)
                {
                    foreach (CPageTextLine objTextLine in objPara.Lines)
                    {
                        AddLine(objTextLine);
                        m_objStreamWriter.Write("<br>\n");
                    }
                }
            }
        }

        /// <summary>
        /// Method that takes a border parameter [Left, Top, Right, Bottom] and returns
        /// an equivalent HTML border string.
        /// </summary>
        /// <param name="bEnabled">Is the border enabled</param>
        /// <param name="strBorderType">Type of the border : [Left, Right, Top, Bottom] </param>
        /// <param name="iBorderWidth">Border width </param>
        /// <param name="argBorderColor">Border color </param>
        /// <returns></returns>

        private string GetBorderString(bool bEnabled, String strBorderType, int iBorderWidth, CIDRSColor argBorderColor)
        {
            // A disabled border yields an empty string, so it is left out of the style. For an
            // enabled left border of width 2 in pure red, the result is " border-left:2px solid
            // #ff0000;".
            string strBorderString = "";
            if (bEnabled)
            {
                strBorderString = " border-" + strBorderType + ":" + iBorderWidth.ToString() +"px solid " + this.GetHtmlColorCode(argBorderColor) + ";";
            }
            return strBorderString;
        }

        private string GetPadding(string strDirection, int iValue)
        {
            // For a value of 3 this gives " padding-left: 3;", with the number written as is.
            return string.Format(" padding-{0}: {1};", strDirection, iValue);
        }

        private string GetHtmlColorCode(CIDRSColor argColor)
        {
            // BitConverter.ToString gives uppercase hex pairs joined by dashes, such as FF-00-80
            // for red 255, green 0 and blue 128. Lowercasing and removing the dashes yields
            // #ff0080, which is always seven characters long.
            string strColor = BitConverter.ToString(new byte[] { argColor.Red, argColor.Green, argColor.Blue }).ToLowerInvariant();
            return "#" + strColor.Replace("-", "");
        }

        private string GetStyleInformation(CPageStyleTableCell argPageStyleTableCell)
        {
            // The arrays are indexed by the integer value of the alignment enums, so their order
            // must match those values; the checks below exclude the Unknown and LastValue ends
            // before indexing.
            string[] arrHorizontalAlignString = { "", "left", "right", "justify", "center", "char" };
            string[] arrVerticalAlignString = { "", "top", "middle", "bottom", "baseline" };

            string strStyleInformation = "";

            string strStyle = "";

            strStyle += GetBorderString(argPageStyleTableCell.BottomBorder, "bottom", argPageStyleTableCell.BottomBorderWidth, argPageStyleTableCell.BottomBorderColor);
            strStyle += GetBorderString(argPageStyleTableCell.LeftBorder, "left", argPageStyleTableCell.LeftBorderWidth, argPageStyleTableCell.LeftBorderColor);
            strStyle += GetBorderString(argPageStyleTableCell.RightBorder, "right", argPageStyleTableCell.RightBorderWidth, argPageStyleTableCell.RightBorderColor);
            strStyle += GetBorderString(argPageStyleTableCell.TopBorder, "top", argPageStyleTableCell.TopBorderWidth, argPageStyleTableCell.TopBorderColor);
            strStyle += GetPadding("left", argPageStyleTableCell.LeftPadding);
            strStyle += GetPadding("right", argPageStyleTableCell.RightPadding);
            strStyle += string.Format(" background-color:{0};", this.GetHtmlColorCode(argPageStyleTableCell.BackgroundColor));

            // The result has the form style="..." followed by optional align and valign
            // attributes, and it is inserted into the td tag as is. The background color is always
            // written, even when no border is enabled.
            strStyleInformation += string.Format("style=\"{0}\"", strStyle);
            if (argPageStyleTableCell.HorizontalAlignment < eHorizAlign.eHorizAlignLastValue &&
                argPageStyleTableCell.HorizontalAlignment > eHorizAlign.eHorizAlignUnknown)
            {
                strStyleInformation += string.Format(" align=\"{0}\"", arrHorizontalAlignString[(int)argPageStyleTableCell.HorizontalAlignment]);
            }
            if (argPageStyleTableCell.VerticalAlignment < eVertAlign.eVertAlignLastValue &&
                argPageStyleTableCell.VerticalAlignment > eVertAlign.eVertAlignUnknown)
            {
                strStyleInformation += string.Format(" valign=\"{0}\"", arrVerticalAlignString[(int)argPageStyleTableCell.VerticalAlignment]);
            }
            return strStyleInformation;
        }

        private void AddTableZone(CPageZoneTable argPageZoneTable)
        {
            // A table with no cells writes no table markup at all.
            if (argPageZoneTable.CellsList.Count == 0)
            {
                return;
            }

            m_objStreamWriter.Write("<table style=\"border-collapse:collapse;\">\n<tr>");

            // A new row starts whenever a cell's RowIndex differs from the previous cell's, so
            // cells must arrive grouped by row. Row indices 0, 0, 1 give two rows holding two
            // cells and one cell, while 0, 1, 0 would give three rows. The value -1 marks that no
            // cell has been seen yet.
            int iLastRowProcessed = -1;
            foreach (CPageTableCell objCell in argPageZoneTable.CellsList)
            {
                if (iLastRowProcessed == -1)
                {
                    iLastRowProcessed = objCell.RowIndex;
                }
                else if (iLastRowProcessed != objCell.RowIndex)
                {
                    m_objStreamWriter.Write("</tr>\n<tr>");
                    iLastRowProcessed = objCell.RowIndex;
                }
                string strStyleInformation = GetStyleInformation(objCell.Style);

                m_objStreamWriter.Write(string.Format("\n\t<td colspan={0} rowspan={1} {2}>", objCell.ColumnSpan, objCell.RowSpan, strStyleInformation));

                // Each line ends with a break, as in text zones, so adjacent lines don't merge.
                foreach (CPageTextLine objTextLine in objCell.TextLines)
                {
                    AddLine(objTextLine);
                    m_objStreamWriter.Write("<br>");
                }
                // An empty cell gets a non-breaking space so it still has content.
                if (objCell.TextLines.Count == 0)
                {
                    m_objStreamWriter.Write("&nbsp;");
                }

                m_objStreamWriter.Write("</td>");
            }

            m_objStreamWriter.Write("</tr>\n</table>");
        }

        private void WriteTextElement(CPageTextElement argPageTextElement)
        {
            // The opening tags u, b and i are closed below in the reverse order i, b, u, so the
            // tags nest properly for any combination of styles.
            m_objStreamWriter.Write(string.Format("<font color=\"{0}\" face=\"{1}\" >", GetHtmlColorCode(argPageTextElement.Style.ForegroundColor), argPageTextElement.Style.PageStyleFont.PageFont.FontFamilyName));
            if (argPageTextElement.Style.IsUnderlined)
            {
                m_objStreamWriter.Write("<u>");
            }
            if (argPageTextElement.Style.IsBold)
            {
                m_objStreamWriter.Write("<b>");
            }
            if (argPageTextElement.Style.IsItalic)
            {
                m_objStreamWriter.Write("<i>");
            }

            int m;
            StringBuilder sbTextValue = new StringBuilder();
            string s = argPageTextElement.TextValue;
            for (m = 0; m < s.Length; m++)
            {
                char c = s[m];
                // Only ASCII letters and digits are written as-is. Every other character becomes a
                // numeric character reference padded to at least four digits: a space becomes
                // "&#0032;", and "<" becomes "&#0060;", which also escapes markup. A character
                // outside the BMP is encoded once, from both of its UTF-16 halves.
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                {
                    sbTextValue.Append(c);
                }
                else if (char.IsSurrogatePair(s, m))
                {
                    // The format only pads short values: é (233) becomes &#0233;, while a code
                    // point above 9999 keeps all its digits, as in &#128512;.
                    sbTextValue.Append(string.Format("&#{0:0000};", char.ConvertToUtf32(s, m)));
                    // Skips the low surrogate that ConvertToUtf32 has already consumed.
                    m++;
                }
                else
                {
                    // A lone surrogate half that is not part of a pair also ends up here and is
                    // written as its own code unit number.
                    sbTextValue.Append(string.Format("&#{0:0000};", (int)c));
                }
            }
            m_objStreamWriter.Write(sbTextValue.ToString());
            if (argPageTextElement.Style.IsItalic)
            {
                m_objStreamWriter.Write("</i>");
            }
            if (argPageTextElement.Style.IsBold)
            {
                m_objStreamWriter.Write("</b>");
            }
            if (argPageTextElement.Style.IsUnderlined)
            {
                m_objStreamWriter.Write("</u>");
            }
            m_objStreamWriter.Write("</font>");
        }
    }
}
