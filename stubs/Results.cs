// SDK stand-in: the two views of a page's recognition results, for the recognition SDK that
// can't be had. The doc view is page -> zones -> lines -> words -> text elements, with barcode
// data in barcode zones; the content view is sections -> columns -> zones -> paragraph groups ->
// paragraphs -> lines -> words -> text elements with a plain style. Layout analysis is a plain
// stand-in: one section with one column holding the text zones, and no tables.
using System;
using System.Collections.Generic;
using System.Linq;
using iDRSLib;

namespace IDRSNET
{
    public class CPageResults : IDisposable
    {
        private readonly PageData m_objResults;

        public CPageResults(CPage argPage)
        {
            m_objResults = argPage.CheckRecognized();
        }

        public CIDRSDocPage GetDocPage()
        {
            return new CIDRSDocPage(m_objResults);
        }

        public void Dispose()
        {
        }
    }

    public class CIDRSDocPage
    {
        internal CIDRSDocPage(PageData objPage)
        {
            Zones = objPage.Zones.Select(z => new CIDRSDocZone(z)).ToList();
        }

        public IList<CIDRSDocZone> Zones { get; }
        public uint ZoneCount => (uint)Zones.Count;
    }

    public class CIDRSDocZone
    {
        internal CIDRSDocZone(ZoneData objZone)
        {
            ZoneType = objZone.Kind == ZoneKind.Barcode ? eZoneType.BARCODE : objZone.Kind == ZoneKind.Handwritten ? eZoneType.TEXT_FAINT : eZoneType.TEXT;
            Coordinates = new CIDRSRect((uint)Math.Max(0, objZone.Top), (uint)Math.Max(0, objZone.Left), (uint)Math.Max(0, objZone.Bottom), (uint)Math.Max(0, objZone.Right));
            TextZone = new CIDRSDocTextZone(objZone.Lines);
            BarcodeZone = new CIDRSDocBarcodeZone(objZone.Barcodes);
        }

        public eZoneType ZoneType { get; }
        public CIDRSRect Coordinates { get; }
        public CIDRSDocTextZone TextZone { get; }
        public CIDRSDocBarcodeZone BarcodeZone { get; }
    }

    public class CIDRSDocTextZone
    {
        internal CIDRSDocTextZone(IEnumerable<LineData> lstLines)
        {
            Lines = lstLines.Select(l => new CIDRSDocLine(l)).ToList();
        }

        public IList<CIDRSDocLine> Lines { get; }
        public uint LineCount => (uint)Lines.Count;
    }

    public class CIDRSDocLine
    {
        internal CIDRSDocLine(LineData objLine)
        {
            Words = objLine.Words.Select(w => new CIDRSDocWord(w)).ToList();
        }

        public IList<CIDRSDocWord> Words { get; }
        public uint WordCount => (uint)Words.Count;
    }

    public class CIDRSDocWord
    {
        internal CIDRSDocWord(WordData objWord)
        {
            // In this stub every character becomes one text element carrying the whole word's
            // confidence, while the SDK gives each text element a confidence of its own.
            TextElements = objWord.Text.Select(c => new CIDRSDocTextElement(c.ToString(), objWord.Confidence)).ToList();
        }

        public IList<CIDRSDocTextElement> TextElements { get; }
        public uint TextElementCount => (uint)TextElements.Count;
    }

    public class CIDRSDocTextElement
    {
        internal CIDRSDocTextElement(string strText, int iConfidence)
        {
            Text = strText;
            Confidence = iConfidence;
        }

        public string Text { get; }
        public int Confidence { get; }
    }

    public class CIDRSDocBarcodeZone
    {
        internal CIDRSDocBarcodeZone(IEnumerable<BarcodeData> lstBarcodes)
        {
            BarcodeDataVector = lstBarcodes.Select(b => new CIDRSDocBarcodeData(b)).ToList();
        }

        public IList<CIDRSDocBarcodeData> BarcodeDataVector { get; }
    }

    public class CIDRSDocBarcodeData
    {
        internal CIDRSDocBarcodeData(BarcodeData objBarcode)
        {
            BarcodeType = objBarcode.Type;
            Orientation = objBarcode.Orientation;
            Confidence = objBarcode.Confidence;
            Text = objBarcode.Text;
        }

        public eBarcodeType BarcodeType { get; }
        public int Orientation { get; }
        public int Confidence { get; }
        public string Text { get; }
    }

    public interface IPageElementList<T> : IEnumerable<T>
    {
        int Count { get; }
        T this[int iIndex] { get; }
    }

    internal class PageElementList<T> : List<T>, IPageElementList<T>
    {
        public PageElementList(IEnumerable<T> lstItems) : base(lstItems)
        {
        }
    }

    public class CPageContent2
    {
        internal CPageContent2(PageData objPage)
        {
            var lstTextZones = objPage.Zones.Where(z => z.Kind != ZoneKind.Barcode).Select(z => new CPageZone(z));
            Sections = new PageElementList<CPageSection2>(new[] { new CPageSection2(new[] { new CPageColumn(lstTextZones) }) });
        }

        public IPageElementList<CPageSection2> Sections { get; }
    }

    public class CPageSection2
    {
        internal CPageSection2(IEnumerable<CPageColumn> lstColumns)
        {
            Columns = new PageElementList<CPageColumn>(lstColumns);
            Zones = new PageElementList<CPageZone>(new CPageZone[0]);
        }

        public IPageElementList<CPageColumn> Columns { get; }
        public IPageElementList<CPageZone> Zones { get; }
    }

    public class CPageColumn
    {
        internal CPageColumn(IEnumerable<CPageZone> lstZones)
        {
            Zones = new PageElementList<CPageZone>(lstZones);
        }

        public IPageElementList<CPageZone> Zones { get; }
    }

    public class CPageZone
    {
        internal CPageZone(ZoneData objZone)
        {
            Data = objZone;
            ZoneType = objZone.Kind == ZoneKind.Barcode ? eZoneType.BARCODE : eZoneType.eZoneTypeText;
        }

        internal ZoneData Data { get; }
        public eZoneType ZoneType { get; }
    }

    public class CPageZoneText
    {
        public CPageZoneText(CPageZone argZone)
        {
            var objGroup = new CPageParagraphsGroup(argZone.Data.Paragraphs.Select(p => new CPageParagraph(p)));
            ParagraphsGroups = new PageElementList<CPageParagraphsGroup>(new[] { objGroup });
        }

        public IPageElementList<CPageParagraphsGroup> ParagraphsGroups { get; }
    }

    /// <summary>
    /// Plain stand-in: the layout analysis finds no tables, so a table zone has no cells.
    /// </summary>
    public class CPageZoneTable
    {
        public CPageZoneTable(CPageZone argZone)
        {
            CellsList = new PageElementList<CPageTableCell>(new CPageTableCell[0]);
        }

        public IPageElementList<CPageTableCell> CellsList { get; }
    }

    public class CPageTableCell
    {
        public int RowIndex { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
        public CPageStyleTableCell Style { get; set; } = new CPageStyleTableCell();
        public IPageElementList<CPageTextLine> TextLines { get; set; } = new PageElementList<CPageTextLine>(new CPageTextLine[0]);
    }

    public enum eHorizAlign { eHorizAlignUnknown, eHorizAlignLeft, eHorizAlignRight, eHorizAlignJustify, eHorizAlignCenter, eHorizAlignChar, eHorizAlignLastValue }

    public enum eVertAlign { eVertAlignUnknown, eVertAlignTop, eVertAlignMiddle, eVertAlignBottom, eVertAlignBaseline, eVertAlignLastValue }

    public class CPageStyleTableCell
    {
        public bool LeftBorder { get; set; }
        public bool TopBorder { get; set; }
        public bool RightBorder { get; set; }
        public bool BottomBorder { get; set; }
        public int LeftBorderWidth { get; set; }
        public int TopBorderWidth { get; set; }
        public int RightBorderWidth { get; set; }
        public int BottomBorderWidth { get; set; }
        public CIDRSColor LeftBorderColor { get; set; } = new CIDRSColor(0, 0, 0);
        public CIDRSColor TopBorderColor { get; set; } = new CIDRSColor(0, 0, 0);
        public CIDRSColor RightBorderColor { get; set; } = new CIDRSColor(0, 0, 0);
        public CIDRSColor BottomBorderColor { get; set; } = new CIDRSColor(0, 0, 0);
        public int LeftPadding { get; set; }
        public int RightPadding { get; set; }
        public CIDRSColor BackgroundColor { get; set; } = new CIDRSColor(255, 255, 255);
        public eHorizAlign HorizontalAlignment { get; set; }
        public eVertAlign VerticalAlignment { get; set; }
    }

    public class CPageParagraphsGroup
    {
        internal CPageParagraphsGroup(IEnumerable<CPageParagraph> lstParagraphs)
        {
            Paragraphs = new PageElementList<CPageParagraph>(lstParagraphs);
        }

        public IPageElementList<CPageParagraph> Paragraphs { get; }
    }

    public class CPageParagraph
    {
        internal CPageParagraph(ParagraphData objParagraph)
        {
            Lines = new PageElementList<CPageTextLine>(objParagraph.Lines.Select(l => new CPageTextLine(l)));
        }

        public IPageElementList<CPageTextLine> Lines { get; }
    }

    public class CPageTextLine
    {
        internal CPageTextLine(LineData objLine)
        {
            Words = new PageElementList<CPageWord>(objLine.Words.Select(w => new CPageWord(w)));
        }

        public IPageElementList<CPageWord> Words { get; }
    }

    public class CPageWord
    {
        internal CPageWord(WordData objWord)
        {
            TextElements = new PageElementList<CPageTextElement>(objWord.Text.Select(c => new CPageTextElement(c.ToString())));
        }

        public IPageElementList<CPageTextElement> TextElements { get; }
    }

    public class CPageTextElement
    {
        internal CPageTextElement(string strTextValue)
        {
            TextValue = strTextValue;
        }

        public string TextValue { get; }

        /// <summary>
        /// Plain stand-in: every text element has the same plain style.
        /// </summary>
        public CPageStyleTextElement Style { get; } = new CPageStyleTextElement();
    }

    public class CPageStyleTextElement
    {
        public CIDRSColor ForegroundColor { get; } = new CIDRSColor(0, 0, 0);
        public CPageStyleFont PageStyleFont { get; } = new CPageStyleFont();
        public bool IsUnderlined => false;
        public bool IsBold => false;
        public bool IsItalic => false;
    }

    public class CPageStyleFont
    {
        public CPageFont PageFont { get; } = new CPageFont();
    }

    public class CPageFont
    {
        public string FontFamilyName => "Times New Roman";
    }
}
