/*
 * Double-buffered drawing surface: a bitmap big enough to hold the chart area at its control
 * coordinates, a Graphics opened on that bitmap, and IGraphics methods that each pass their
 * arguments unchanged to that Graphics. A caller creates one instance per area and reuses it while
 * Fits returns true for the current area. It draws the frame through the IGraphics calls, then
 * calls CopyTo in the paint handler to put the finished pixels on the control. Dispose releases
 * the Graphics and then the bitmap and sets both to null. After that Fits returns false and every
 * drawing call fails, so the caller must replace the instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Off-screen canvas: the chart draws into a bitmap the size of its area, then copies the
    /// finished frame to the control at once (CopyTo), so a paint never shows half a chart.
    /// </summary>
    public class FastGraphics : IGraphics, IDisposable
    {
        /// <summary>
        /// The only pixel store; it exists from the constructor until Dispose, and the Graphics
        /// below draws into it.
        /// </summary>
        private Bitmap _buffer;

        /// <summary>
        /// Opened on _buffer in the constructor, so every forwarded call and every mode property
        /// below acts on the bitmap, not the screen; null after Dispose.
        /// </summary>
        public Graphics Graphics { get; private set; }

        /// <summary>
        /// The area the buffer covers, in control coordinates.
        /// </summary>
        public Rectangle Bounds { get; private set; }

        /// <summary>
        /// Returns the same bitmap the frame is drawn into, not a copy, so a reader sees whatever
        /// has been drawn so far, and gets null after Dispose.
        /// </summary>
        public Bitmap Bitmap
        {
            get { return _buffer; }
        }

        public FastGraphics(Rectangle area)
        {
            // Stored exactly as given, so Fits and CopyTo use the requested rectangle even when
            // Math.Max below enlarges the buffer.
            Bounds = area;
            // The bitmap spans from the control origin to the area's right and bottom edges, not
            // just its width and height, so drawing at control coordinates lands on the same
            // pixels: for area (10, 20, 100, 50) it is 110 by 70. Math.Max keeps each side at
            // least 1 because GDI+ rejects a zero-size bitmap, so an empty area at the origin
            // gives a 1 by 1 buffer.
            _buffer = new Bitmap(Math.Max(1, area.Right), Math.Max(1, area.Bottom));
            Graphics = Graphics.FromImage(_buffer);
        }

        /// <summary>
        /// True when the buffer was made for this area and can be drawn on again.
        /// </summary>
        public bool Fits(Rectangle area)
        {
            // Rectangle equality compares both position and size, so an area that only moved also
            // fails and needs a new buffer; the null test makes a disposed instance never fit.
            return Bounds == area && _buffer != null;
        }

        /// <summary>
        /// Puts the drawn frame on the target.
        /// </summary>
        public void CopyTo(Graphics target)
        {
            // Destination and source are both Bounds, so only the area's pixels are copied,
            // unscaled and to the same place on the target; the strip between the origin and the
            // area's top-left corner stays unused in the buffer. Needs a live buffer, so it must
            // not follow Dispose.
            target.DrawImage(_buffer, Bounds, Bounds, GraphicsUnit.Pixel);
        }

        public void Dispose()
        {
            // Releases the Graphics before the bitmap it was opened on, and sets each field to
            // null so that a second Dispose does nothing.
            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }
            if (_buffer != null)
            {
                _buffer.Dispose();
                _buffer = null;
            }
        }

        /// <summary>
        /// Each drawing method from here on is a one-line pass-through to the buffer's Graphics
        /// with the same arguments; all of them dereference Graphics, so calling any of them after
        /// Dispose throws NullReferenceException.
        /// </summary>
        public void DrawLine(Pen pen, int x1, int y1, int x2, int y2)
        {
            Graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        public void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            Graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        public void DrawLine(Pen pen, Point pt1, Point pt2)
        {
            Graphics.DrawLine(pen, pt1, pt2);
        }

        public void DrawLine(Pen pen, PointF pt1, PointF pt2)
        {
            Graphics.DrawLine(pen, pt1, pt2);
        }

        public void DrawLines(Pen pen, Point[] points)
        {
            Graphics.DrawLines(pen, points);
        }

        public void DrawRectangle(Pen pen, Rectangle rect)
        {
            Graphics.DrawRectangle(pen, rect);
        }

        public void DrawRectangle(Pen pen, int x, int y, int width, int height)
        {
            Graphics.DrawRectangle(pen, x, y, width, height);
        }

        public void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            Graphics.DrawRectangle(pen, x, y, width, height);
        }

        /// <summary>
        /// Measurement goes through the buffer's Graphics, so sizes are taken with the same
        /// settings DrawString uses for the frame, and text layout matches what lands on the
        /// bitmap.
        /// </summary>
        public SizeF MeasureString(string text, Font font)
        {
            return Graphics.MeasureString(text, font);
        }

        public SizeF MeasureString(string text, Font font, int width)
        {
            return Graphics.MeasureString(text, font, width);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea)
        {
            return Graphics.MeasureString(text, font, layoutArea);
        }

        public SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat)
        {
            return Graphics.MeasureString(text, font, origin, stringFormat);
        }

        public SizeF MeasureString(string text, Font font, int width, StringFormat format)
        {
            return Graphics.MeasureString(text, font, width, format);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat)
        {
            return Graphics.MeasureString(text, font, layoutArea, stringFormat);
        }

        public void DrawString(string s, Font font, Brush brush, float x, float y)
        {
            Graphics.DrawString(s, font, brush, x, y);
        }

        public void DrawString(string s, Font font, Brush brush, PointF point)
        {
            Graphics.DrawString(s, font, brush, point);
        }

        public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle)
        {
            Graphics.DrawString(s, font, brush, layoutRectangle);
        }

        public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
        {
            Graphics.DrawString(s, font, brush, x, y, format);
        }

        public void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format)
        {
            Graphics.DrawString(s, font, brush, point, format);
        }

        public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            Graphics.DrawString(s, font, brush, layoutRectangle, format);
        }

        public void DrawImage(Image image, Point point)
        {
            Graphics.DrawImage(image, point);
        }

        public void DrawImage(Image image, PointF point)
        {
            Graphics.DrawImage(image, point);
        }

        public void DrawImage(Image image, int x, int y)
        {
            Graphics.DrawImage(image, x, y);
        }

        public void DrawImage(Image image, float x, float y)
        {
            Graphics.DrawImage(image, x, y);
        }

        public void DrawImage(Image image, Rectangle rect)
        {
            Graphics.DrawImage(image, rect);
        }

        public void DrawImage(Image image, RectangleF rect)
        {
            Graphics.DrawImage(image, rect);
        }

        public void DrawImage(Image image, int x, int y, int width, int height)
        {
            Graphics.DrawImage(image, x, y, width, height);
        }

        public void DrawImage(Image image, float x, float y, float width, float height)
        {
            Graphics.DrawImage(image, x, y, width, height);
        }

        public void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit)
        {
            Graphics.DrawImage(image, destRect, srcRect, srcUnit);
        }

        public void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttr)
        {
            Graphics.DrawImage(image, destRect, srcX, srcY, srcWidth, srcHeight, srcUnit, imageAttr);
        }

        public void DrawImageUnscaled(Image image, int x, int y)
        {
            Graphics.DrawImageUnscaled(image, x, y);
        }

        public void FillRectangle(Brush brush, Rectangle rect)
        {
            Graphics.FillRectangle(brush, rect);
        }

        public void FillRectangle(Brush brush, RectangleF rect)
        {
            Graphics.FillRectangle(brush, rect);
        }

        public void FillRectangle(Brush brush, int x, int y, int width, int height)
        {
            Graphics.FillRectangle(brush, x, y, width, height);
        }

        public void FillRectangle(Brush brush, float x, float y, float width, float height)
        {
            Graphics.FillRectangle(brush, x, y, width, height);
        }

        public void FillPolygon(Brush brush, Point[] points)
        {
            Graphics.FillPolygon(brush, points);
        }

        public void FillPolygon(Brush brush, PointF[] points)
        {
            Graphics.FillPolygon(brush, points);
        }

        public void DrawPolygon(Pen pen, Point[] points)
        {
            Graphics.DrawPolygon(pen, points);
        }

        public void DrawPolygon(Pen pen, PointF[] points)
        {
            Graphics.DrawPolygon(pen, points);
        }

        public void FillPath(Brush brush, GraphicsPath path)
        {
            Graphics.FillPath(brush, path);
        }

        public void DrawPath(Pen pen, GraphicsPath path)
        {
            Graphics.DrawPath(pen, path);
        }

        public void FillEllipse(Brush brush, Rectangle rect)
        {
            Graphics.FillEllipse(brush, rect);
        }

        public void FillEllipse(Brush brush, int x, int y, int width, int height)
        {
            Graphics.FillEllipse(brush, x, y, width, height);
        }

        public void FillEllipse(Brush brush, float x, float y, float width, float height)
        {
            Graphics.FillEllipse(brush, x, y, width, height);
        }

        public void DrawEllipse(Pen pen, Rectangle rect)
        {
            Graphics.DrawEllipse(pen, rect);
        }

        public void DrawEllipse(Pen pen, int x, int y, int width, int height)
        {
            Graphics.DrawEllipse(pen, x, y, width, height);
        }

        public void DrawEllipse(Pen pen, float x, float y, float width, float height)
        {
            Graphics.DrawEllipse(pen, x, y, width, height);
        }

        /// <summary>
        /// The clip stays on the buffer's Graphics across frames while the instance is reused, so
        /// each SetClip needs a matching ResetClip, or later drawing is cut off.
        /// </summary>
        public void SetClip(Rectangle rect)
        {
            Graphics.SetClip(rect);
        }

        public void ResetClip()
        {
            Graphics.ResetClip();
        }

        public Region Clip
        {
            get { return Graphics.Clip; }
            set { Graphics.Clip = value; }
        }

        /// <summary>
        /// These mode properties read and write the buffer's Graphics directly; a value set once
        /// holds for every later frame on this instance and is lost when a new FastGraphics
        /// replaces it after Fits fails.
        /// </summary>
        public SmoothingMode SmoothingMode
        {
            get { return Graphics.SmoothingMode; }
            set { Graphics.SmoothingMode = value; }
        }

        public PixelOffsetMode PixelOffsetMode
        {
            get { return Graphics.PixelOffsetMode; }
            set { Graphics.PixelOffsetMode = value; }
        }

        public InterpolationMode InterpolationMode
        {
            get { return Graphics.InterpolationMode; }
            set { Graphics.InterpolationMode = value; }
        }

        public TextRenderingHint TextRenderingHint
        {
            get { return Graphics.TextRenderingHint; }
            set { Graphics.TextRenderingHint = value; }
        }
    }
}
