using System;
using System.Text;
using System.IO;
using IDRSNET;


namespace ZonalRecognition
{
    class CZoneWriter
    {
         #region Members

        String m_strOutputFile;
        CIDRSDocZone m_objDocZone;

        #endregion Members

        #region Constructors

        public CZoneWriter()
        {
        }    

        public CZoneWriter(String strOutputFile, CIDRSDocZone objDocZone)
        {
            m_strOutputFile = strOutputFile;
            m_objDocZone = objDocZone;
        }

        #endregion Constructors

        #region Methods        
        public void WriteZone()
        {
            // Encoding.Unicode is UTF-16 little endian with a byte order mark; append is false, so
            // the file is replaced.
            using (StreamWriter objStreamWriter = new StreamWriter(m_strOutputFile, false, Encoding.Unicode))
            {
               switch (m_objDocZone.ZoneType)
               {
                   case eZoneType.TEXT:
                   case eZoneType.TEXT_FAINT:
                        SaveTextResult(objStreamWriter);
                        break;

                    case eZoneType.BARCODE:
                        SaveBarcodeResult(objStreamWriter);
                        break;

                    // Other zone types still produce an empty file.
                    default:
                        break;
               }
            }
        }          

        /// <summary>
        /// Save OCR text into an ouput file.
        /// </summary>
        public void SaveTextResult(StreamWriter argStreamWriter)
        {    
            // Browse the structure to print contents.
            for (UInt32 uiCurrLine = 0; uiCurrLine < m_objDocZone.TextZone.LineCount; uiCurrLine++)                                               
                 SaveOcrResult(m_objDocZone.TextZone.Lines[(int)uiCurrLine], argStreamWriter);
        }

        /// <summary>
        /// Save barcode text into an output file.
        /// </summary>
        public void SaveBarcodeResult(StreamWriter argStreamWriter)
        {            
            // Each barcode found in the zone gets one line.
            foreach (CIDRSDocBarcodeData objBarcodeData in m_objDocZone.BarcodeZone.BarcodeDataVector)
            {
                 argStreamWriter.Write(objBarcodeData.Text);
                 // Lines end in a bare "\n" rather than Environment.NewLine.
                 argStreamWriter.Write("\n");
            }                
        }

        /// <summary>
        /// Save OCR text into an output file.
        /// </summary>
        public void SaveOcrResult(CIDRSDocLine argIDRSDocLine, StreamWriter argStreamWriter)
        {
            // Browse the structure to print contents.
            for (UInt32 uiCurrWord = 0; uiCurrWord < argIDRSDocLine.WordCount; uiCurrWord++)
            {     
                CIDRSDocWord objDocWord = argIDRSDocLine.Words[(int)uiCurrWord];
                for (UInt32 uiCurrTextEl = 0; uiCurrTextEl < objDocWord.TextElementCount; uiCurrTextEl++)
                {
                    // A text element may be more than one character, so its full Text string is
                    // written.
                    argStreamWriter.Write(objDocWord.TextElements[(int)uiCurrTextEl].Text);
                }

                // Separate the words with a space.
                if (uiCurrWord != (argIDRSDocLine.WordCount - 1))
                    argStreamWriter.Write(" ");
            }
            // Terminate the unicode text with \n. 
            argStreamWriter.Write("\n");
        }        
        #endregion Methods
    }
}
