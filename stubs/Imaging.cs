// SDK stand-in: images, pages and their pre-processing, for the recognition SDK that can't be
// had. Images are System.Drawing bitmaps (see iDRSLib.ImageIO). Deskew, perspective correction
// and source-type detection are plain stand-ins: they leave the image as it is.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using iDRSLib;

namespace IDRSNET
{
    public enum ColorMode { COLOR_MODE_BW, COLOR_MODE_GREYSCALE, COLOR_MODE_COLOR }

    public enum FileFormat { FILE_FORMAT_PNG = 0, IDRS_PNG = 0 }

    /// <summary>
    /// The SDK instance. The stand-in keeps no state in it.
    /// </summary>
    public class CIDRS : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class CIDRSColor
    {
        public CIDRSColor(byte bRed, byte bGreen, byte bBlue)
        {
            Red = bRed;
            Green = bGreen;
            Blue = bBlue;
        }

        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
    }

    /// <summary>
    /// A rectangle in pixels; the constructor takes top, left, bottom, right.
    /// </summary>
    public class CIDRSRect
    {
        public CIDRSRect()
        {
        }

        public CIDRSRect(uint uiTop, uint uiLeft, uint uiBottom, uint uiRight)
        {
            Top = (int)uiTop;
            Left = (int)uiLeft;
            Bottom = (int)uiBottom;
            Right = (int)uiRight;
        }

        public int Left { get; set; }
        public int Top { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }

        public void op_Assign(CIDRSRect argRect)
        {
            Left = argRect.Left;
            Top = argRect.Top;
            Right = argRect.Right;
            Bottom = argRect.Bottom;
        }

        internal Rectangle ToRectangle()
        {
            return Rectangle.FromLTRB(Left, Top, Right, Bottom);
        }
    }

    public class CImageOptionsPng
    {
        public enum PngMode { IDRS_PNG_AUTO, PNG_MODE_24 }

        public CImageOptionsPng(PngMode mode)
        {
            Mode = mode;
        }

        public PngMode Mode { get; }
    }

    /// <summary>
    /// An image: loaded from a file, its properties, its pixels, saved as PNG.
    /// </summary>
    public class CImage : IDisposable, ICloneable
    {
        public CImage(CIDRS argIdrs)
        {
        }

        internal Bitmap Bitmap { get; set; }

        public ColorMode ColorMode { get; private set; }

        public static uint GetPageCount(CIDRS argIdrs, string strFilePath)
        {
            return ImageIO.GetPageCount(strFilePath);
        }

        public void Load(string strFilePath)
        {
            Load(strFilePath, 0);
        }

        public void Load(string strFilePath, uint uiPageIndex)
        {
            ColorMode enColorMode;
            Bitmap objBitmap = ImageIO.Load(strFilePath, uiPageIndex, out enColorMode);
            Bitmap?.Dispose();
            Bitmap = objBitmap;
            ColorMode = enColorMode;
        }

        public void GetProperties(out uint uiHeight, out uint uiWidth, out ColorMode enColorMode, out uint uiResolution)
        {
            Bitmap objBitmap = CheckLoaded();
            uiHeight = (uint)objBitmap.Height;
            uiWidth = (uint)objBitmap.Width;
            enColorMode = ColorMode;
            uiResolution = (uint)Math.Round(objBitmap.HorizontalResolution);
        }

        public CImagePixels ImagePixels
        {
            get { return new CImagePixels(CheckLoaded()); }
        }

        /// <summary>
        /// In this stub the format and options are ignored and the image is always written as PNG,
        /// while the SDK applies the options it is given.
        /// </summary>
        public void Save(string strFilePath, FileFormat fileFormat, CImageOptionsPng argOptions)
        {
            SavePng(CheckLoaded(), strFilePath);
        }

        internal static void SavePng(Bitmap objBitmap, string strFilePath)
        {
            try
            {
                objBitmap.Save(strFilePath, ImageFormat.Png);
            }
            catch (Exception ex) when (ex is ExternalException || ex is System.IO.IOException || ex is UnauthorizedAccessException)
            {
                throw new CIDRSException(ErrorCode.ERR_FS_FILE_NOT_FOUND, "Can't save " + strFilePath + ": " + ex.Message);
            }
        }

        public object Clone()
        {
            var objCopy = new CImage(null) { ColorMode = ColorMode };
            if (Bitmap != null)
                objCopy.Bitmap = (Bitmap)Bitmap.Clone();
            return objCopy;
        }

        private Bitmap CheckLoaded()
        {
            if (Bitmap == null)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "No image loaded.");
            return Bitmap;
        }

        public void Dispose()
        {
            Bitmap?.Dispose();
            Bitmap = null;
        }
    }

    /// <summary>
    /// Pixel access to an image; pixels outside it are left alone.
    /// </summary>
    public class CImagePixels
    {
        private readonly Bitmap m_objBitmap;

        internal CImagePixels(Bitmap objBitmap)
        {
            m_objBitmap = objBitmap;
        }

        public void SetPixelColor(uint uiX, uint uiY, CIDRSColor argColor)
        {
            if (uiX < m_objBitmap.Width && uiY < m_objBitmap.Height)
                m_objBitmap.SetPixel((int)uiX, (int)uiY, Color.FromArgb(argColor.Red, argColor.Green, argColor.Blue));
        }
    }

    /// <summary>
    /// A page: its source image, its recognition zones (the page layer) and its recognition
    /// results.
    /// </summary>
    public class CPage : IDisposable
    {
        private IList<CRecognitionZone> m_lstPageLayer = new List<CRecognitionZone>();

        public CPage(CIDRS argIdrs)
        {
        }

        internal CImage SourceImage { get; private set; }

        internal PageData Results { get; set; }

        public IList<CRecognitionZone> PageLayer
        {
            get { return m_lstPageLayer; }
            set { m_lstPageLayer = value ?? new List<CRecognitionZone>(); }
        }

        public CPageContent2 PageContent2
        {
            get { return new CPageContent2(CheckRecognized()); }
        }

        public void LoadSourceImage(string strFilePath, bool bLoadInColor)
        {
            LoadSourceImage(strFilePath, bLoadInColor, 0);
        }

        public void LoadSourceImage(string strFilePath, bool bLoadInColor, uint uiPageIndex)
        {
            var objImage = new CImage(null);
            objImage.Load(strFilePath, uiPageIndex);
            ReplaceSourceImage(objImage);
        }

        /// <summary>
        /// In this stub the image is always cloned whatever bCopy says, so later changes to
        /// argImage never reach the page.
        /// </summary>
        public void SetSourceImage(CImage argImage, bool bCopy)
        {
            ReplaceSourceImage((CImage)argImage.Clone());
        }

        private void ReplaceSourceImage(CImage objImage)
        {
            SourceImage?.Dispose();
            SourceImage = objImage;
            Results = null;
        }

        public void SaveSourceImage(string strFilePath, FileFormat fileFormat, CImageOptionsPng argOptions)
        {
            CheckSourceImage().Save(strFilePath, fileFormat, argOptions);
        }

        internal CImage CheckSourceImage()
        {
            if (SourceImage == null || SourceImage.Bitmap == null)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "The page has no source image.");
            return SourceImage;
        }

        internal PageData CheckRecognized()
        {
            if (Results == null)
                throw new CIDRSException(ErrorCode.ERR_FMT_PARAMNOTSUPPORTED, "The page has not been recognized.");
            return Results;
        }

        public void Dispose()
        {
            SourceImage?.Dispose();
        }
    }

    /// <summary>
    /// Plain stand-in: a page is always taken for an image file.
    /// </summary>
    public class CImageSource : IDisposable
    {
        public enum SourceType { IDRS_SOURCE_TYPE_IMAGE_FILE, SOURCE_TYPE_RAW_PDF, CAMERA, eSourceScreenCapture }

        public CImageSource(CIDRS argIdrs)
        {
        }

        public SourceType GetSourceType(CPage argPage)
        {
            argPage.CheckSourceImage();
            return SourceType.IDRS_SOURCE_TYPE_IMAGE_FILE;
        }

        public SourceType GetSourceType(string strFilePath)
        {
            return strFilePath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? SourceType.SOURCE_TYPE_RAW_PDF : SourceType.IDRS_SOURCE_TYPE_IMAGE_FILE;
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Plain stand-in: deskew leaves the page as it is.
    /// </summary>
    public class CDeskew : IDisposable
    {
        public CDeskew(CIDRS argIdrs)
        {
        }

        public void Deskew(CPage argPage)
        {
            argPage.CheckSourceImage();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The four corners of a page in the image.
    /// </summary>
    public class PerspectiveCorners
    {
        public Point TopLeft, TopRight, BottomRight, BottomLeft;
    }

    /// <summary>
    /// Plain stand-in: the detected corners are the image's own, and correcting with them leaves
    /// the page as it is.
    /// </summary>
    public class CPerspective : IDisposable
    {
        private readonly CPage m_objPage;

        public CPerspective(CPage argPage)
        {
            m_objPage = argPage;
        }

        public PerspectiveCorners Corners
        {
            get
            {
                Bitmap objBitmap = m_objPage.CheckSourceImage().Bitmap;
                return new PerspectiveCorners
                {
                    TopLeft = new Point(0, 0), TopRight = new Point(objBitmap.Width - 1, 0),
                    BottomRight = new Point(objBitmap.Width - 1, objBitmap.Height - 1), BottomLeft = new Point(0, objBitmap.Height - 1)
                };
            }
        }

        public void Correct(PerspectiveCorners argCorners)
        {
            m_objPage.CheckSourceImage();
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Measures real elapsed time; Start(false) goes on from the time already measured.
    /// </summary>
    public class CStopwatch : IDisposable
    {
        private readonly Stopwatch m_objStopwatch = new Stopwatch();

        public void Start()
        {
            Start(true);
        }

        public void Start(bool bReset)
        {
            if (bReset)
                m_objStopwatch.Reset();
            m_objStopwatch.Start();
        }

        public void Stop()
        {
            m_objStopwatch.Stop();
        }

        public void GetElapsedTime(ref uint uiHours, ref uint uiMinutes, ref uint uiSeconds, ref uint uiMilliseconds)
        {
            TimeSpan tsElapsed = m_objStopwatch.Elapsed;
            uiHours = (uint)tsElapsed.TotalHours;
            uiMinutes = (uint)tsElapsed.Minutes;
            uiSeconds = (uint)tsElapsed.Seconds;
            uiMilliseconds = (uint)tsElapsed.Milliseconds;
        }

        public void Dispose()
        {
        }
    }
}
