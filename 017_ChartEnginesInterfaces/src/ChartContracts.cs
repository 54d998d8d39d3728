using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// The chart engine as panels, series, primitives and the caller's hooks see it.
    /// </summary>
    public interface IChartEngine
    {
    }

    /// <summary>
    /// Canvas the chart draws on: the GDI+ calls the engine uses.
    /// </summary>
    public interface IGraphics
    {
        void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
        void DrawLine(Pen pen, float x1, float y1, float x2, float y2);
        void DrawLine(Pen pen, Point pt1, Point pt2);
        void DrawLine(Pen pen, PointF pt1, PointF pt2);
        void DrawLines(Pen pen, Point[] points);
        void DrawRectangle(Pen pen, Rectangle rect);
        void DrawRectangle(Pen pen, int x, int y, int width, int height);
        void DrawRectangle(Pen pen, float x, float y, float width, float height);
        SizeF MeasureString(string text, Font font);
        SizeF MeasureString(string text, Font font, int width);
        SizeF MeasureString(string text, Font font, SizeF layoutArea);
        SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat);
        SizeF MeasureString(string text, Font font, int width, StringFormat format);
        SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat);
        void DrawString(string s, Font font, Brush brush, float x, float y);
        void DrawString(string s, Font font, Brush brush, PointF point);
        void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle);
        void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format);
        void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format);
        void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format);
        void DrawImage(Image image, Point point);
        void DrawImage(Image image, PointF point);
        void DrawImage(Image image, int x, int y);
        void DrawImage(Image image, float x, float y);
        void DrawImage(Image image, Rectangle rect);
        void DrawImage(Image image, RectangleF rect);
        void DrawImage(Image image, int x, int y, int width, int height);
        void DrawImage(Image image, float x, float y, float width, float height);
        void DrawImage(Image image, Rectangle destRect, Rectangle srcRect, GraphicsUnit srcUnit);
        void DrawImage(Image image, Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttr);
        void DrawImageUnscaled(Image image, int x, int y);
        void FillRectangle(Brush brush, Rectangle rect);
        void FillRectangle(Brush brush, RectangleF rect);
        void FillRectangle(Brush brush, int x, int y, int width, int height);
        void FillRectangle(Brush brush, float x, float y, float width, float height);
        void FillPolygon(Brush brush, Point[] points);
        void FillPolygon(Brush brush, PointF[] points);
        void DrawPolygon(Pen pen, Point[] points);
        void DrawPolygon(Pen pen, PointF[] points);
        void FillPath(Brush brush, GraphicsPath path);
        void DrawPath(Pen pen, GraphicsPath path);
        void FillEllipse(Brush brush, Rectangle rect);
        void FillEllipse(Brush brush, int x, int y, int width, int height);
        void FillEllipse(Brush brush, float x, float y, float width, float height);
        void DrawEllipse(Pen pen, Rectangle rect);
        void DrawEllipse(Pen pen, int x, int y, int width, int height);
        void DrawEllipse(Pen pen, float x, float y, float width, float height);
        void SetClip(Rectangle rect);
        void ResetClip();
        Region Clip { get; set; }
        SmoothingMode SmoothingMode { get; set; }
        PixelOffsetMode PixelOffsetMode { get; set; }
        InterpolationMode InterpolationMode { get; set; }
        TextRenderingHint TextRenderingHint { get; set; }
    }

    public interface IAcSeries
    {
    }

    public interface IAcValue
    {
    }

    public interface IAcValueAxis
    {
    }
}
