// Stand-in written for this project, not the vendor's library: the members of ComponentOne's C1PdfDocument
// that "Save As PDF" calls. It writes a one-page PDF through the PDFsharp package. On Linux PDFsharp finds
// no system fonts by itself, so text is set in the DejaVu Sans files of the Debian package fonts-dejavu-core.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace C1.C1Pdf
{
    public enum ImageSizeModeEnum { Scale }

    public class PdfDocumentInfo
    {
        public string Author { get; set; }
        public DateTime CreationDate { get; set; }
        public string Creator { get; set; }
        public string Keywords { get; set; }
        public string Producer { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
    }

    public class C1PdfDocument
    {
        private PdfDocument doc;
        private XGraphics gfx;

        static C1PdfDocument()
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
        }

        public PdfDocumentInfo DocumentInfo { get; } = new PdfDocumentInfo();

        public int MaxHeaderBookmarkLevel { get; set; }

        public float RotateAngle { get; set; }

        public bool UseFastTextOut { get; set; }

        public PaperKind PaperKind { get; set; } = PaperKind.Letter;

        /// <summary>The page in points: letter, turned for LetterRotated.</summary>
        public RectangleF PageRectangle
        {
            get { return PaperKind == PaperKind.LetterRotated ? new RectangleF(0, 0, 792, 612) : new RectangleF(0, 0, 612, 792); }
        }

        public void Clear()
        {
            gfx?.Dispose();
            gfx = null;
            doc = null;
        }

        private XGraphics Page()
        {
            if (gfx == null)
            {
                doc = new PdfDocument();
                PdfPage page = doc.AddPage();
                page.Width = XUnit.FromPoint(PageRectangle.Width);
                page.Height = XUnit.FromPoint(PageRectangle.Height);
                gfx = XGraphics.FromPdfPage(page);
            }
            return gfx;
        }

        /// <summary>Draws the image in rect, scaled to keep its proportions and placed by align.</summary>
        public void DrawImage(Image image, RectangleF rect, ContentAlignment align, ImageSizeModeEnum mode)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                using (XImage xi = XImage.FromStream(ms))
                {
                    double f = Math.Min(rect.Width / image.Width, rect.Height / image.Height), w = image.Width * f, h = image.Height * f;
                    int a = (int)align;
                    double fx = (a & 0x111) != 0 ? 0 : (a & 0x222) != 0 ? 0.5 : 1, fy = a < 0x10 ? 0 : a < 0x100 ? 0.5 : 1;
                    Page().DrawImage(xi, rect.X + (rect.Width - w) * fx, rect.Y + (rect.Height - h) * fy, w, h);
                }
            }
        }

        /// <summary>Draws the text with its top left corner at point.</summary>
        public void DrawString(string text, Font font, Brush brush, PointF point)
        {
            Color c = (brush as SolidBrush)?.Color ?? Color.Black;
            XFont xf = new XFont(font.Name, font.SizeInPoints, (XFontStyleEx)(int)(font.Style & (FontStyle.Bold | FontStyle.Italic)));
            Page().DrawString(text, xf, new XSolidBrush(XColor.FromArgb(c.A, c.R, c.G, c.B)), point.X, point.Y, XStringFormats.TopLeft);
        }

        public void Save(Stream stream)
        {
            Page();
            doc.Info.Title = DocumentInfo.Title ?? string.Empty;
            doc.Info.Author = DocumentInfo.Author ?? string.Empty;
            doc.Info.Subject = DocumentInfo.Subject ?? string.Empty;
            doc.Info.Keywords = DocumentInfo.Keywords ?? string.Empty;
            doc.Info.Creator = DocumentInfo.Creator ?? string.Empty;
            if (DocumentInfo.CreationDate != default(DateTime)) doc.Info.CreationDate = DocumentInfo.CreationDate;
            gfx.Dispose();
            gfx = null;
            doc.Save(stream, false);
        }

        /// <summary>Gives PDFsharp the DejaVu Sans files for every family it asks for.</summary>
        private class DejaVuFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                return new FontResolverInfo(bold ? "DejaVuSans-Bold" : "DejaVuSans", false, italic);
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes("/usr/share/fonts/truetype/dejavu/" + faceName + ".ttf");
            }
        }
    }
}
