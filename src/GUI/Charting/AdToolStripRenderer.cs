/*
 * Paints tool strips docked at the top or left, and context menus, in custom colours. Callers
 * first supply colours and pens: SetBrush for the background, SetSelectedBrush for the hover fill
 * and Pen, which also derives SelectedPen. The paint callbacks then read those properties. When
 * BackImage is set, the background comes from a DevExpress skin image stretched by its sizing
 * margins instead of the brush. Highlighted items have their text, arrows and image pixels drawn
 * in SelectedPen's colour. The static DrawRoundedRectangle overloads draw the outline of checked
 * buttons and can be called from other code.
 */
using SELRABEX.Common.Helpers;
using DevExpress.Skins;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace GUI.Charting
{
    public class AdToolStripRenderer : ToolStripSystemRenderer
    {
        /// <summary>
        /// Backing field for Pen. Setting Pen also creates SelectedPen.
        /// </summary>
        Pen pen;
        private Brush Brush
        {
            get;
            set;
        }
        public Pen Pen
        {
            get
            { 
                return pen; 
            }

            set
            {
                SetPen(value);
            }

        }
        /// <summary>
        /// SelectedPen gets a new pen of the same colour and default width. It is read for
        /// highlighted text, arrows and images, and for checked-button borders, so Pen must be set
        /// before such items paint.
        /// </summary>
        private void SetPen(Pen value)
        {
            pen = value;

            if (pen != null)
            {
                SelectedPen = new Pen(pen.Color);
            }
        }
        public Pen LightPen
        {
            get;
            set;
        }
        public Color BackColor1
        {
            get;
            set;
        }

        public Color BackColor2
        {
            get;
            set;
        }

        public SkinElement BackImage
        {
            get;
            set;
        }

        public SkinElement SelectedItem
        {
            get;
            set;
        }

        public Brush SelectedBrush
        {
            get;
            set;
        }

        public Pen SelectedPen
        {
            get;
            set;
        }


        /// <summary>
        /// A top-docked strip gets a vertical gradient. A left-docked strip or a context menu gets
        /// a horizontal one, running from GetGradientColor(back) to back. The gradient fits the
        /// strip's DisplayRectangle at the time of the call. SelectedBrush is set to the same
        /// brush, or to null when the strip matches neither case.
        /// </summary>
        public void SetBrush(Color back, ToolStrip toolStrip)
        {
            LinearGradientBrush b = null;

            if (toolStrip.Dock == DockStyle.Top)
            {

                b = new LinearGradientBrush(toolStrip.DisplayRectangle,
                ADUtils.GetGradientColor(back), back, 90F);

                Brush = b;
            }

            // A context menu docked at the top matches both tests, so this horizontal gradient
            // replaces the vertical one.
            if (toolStrip.Dock == DockStyle.Left || toolStrip is ContextMenuStrip)
            {

                b = new LinearGradientBrush(toolStrip.DisplayRectangle,
                ADUtils.GetGradientColor(back), back, 180F);

                Brush = b;
            }

            SelectedBrush = b;

        }

        /// <summary>
        /// Keeps both colours, since BackColor2 also fills checked buttons. The background becomes
        /// a flat BackColor2 fill, and back only takes effect through BackColor1.
        /// </summary>
        public void SetBrush(Color back, Color back2, ToolStrip toolStrip)
        {
            BackColor1 = back;
            BackColor2 = back2;


            if (toolStrip.Dock == DockStyle.Top)
            {
                var solidBrush = new SolidBrush(BackColor2);

                Brush = solidBrush;
            }

            if (toolStrip.Dock == DockStyle.Left || toolStrip is ContextMenuStrip)
            {
              
                var solidBrush = new SolidBrush(BackColor2);

                Brush = solidBrush;
            }
           
        }

        /// <summary>
        /// Builds the hover fill used by OnRenderButtonBackground. It is sized to the strip's
        /// DisplayRectangle at the time of the call.
        /// </summary>
        public void SetSelectedBrush(Color back, Color back2, ToolStrip toolStrip)
        {
            if (toolStrip.Dock == DockStyle.Top)
            {

                LinearGradientBrush b = new LinearGradientBrush(toolStrip.DisplayRectangle,
                back2, back, 90F);

                // The Blend(1) sizing does not matter, because both arrays are replaced with three
                // entries. Each factor is the share of the ending colour at its position. For a
                // top strip that gives pure back at the start, an even mix 30% along and pure
                // back2 at the end.
                Blend blend = new Blend(1);

                blend.Factors = new float[] { 1F, 0.5F, 0F };
                blend.Positions = new float[] { 0F, 0.3F, 1F };

                b.Blend = blend;

                SelectedBrush = b;
            }

            if (toolStrip.Dock == DockStyle.Left || toolStrip is ContextMenuStrip)
            {
                LinearGradientBrush b = new LinearGradientBrush(toolStrip.DisplayRectangle,
                back, back2, 180F);


                Blend blend = new Blend(1);

                blend.Factors = new float[] { 1F, 0.5F, 0F };
                // Same three factors, but the even mix sits 70% along the horizontal gradient.
                blend.Positions = new float[] { 0F, 0.7F, 1F };

                b.Blend = blend;

                SelectedBrush = b;
            }

        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            try
            {
                // A skin image takes priority over the brush background.
                if (BackImage != null)
                {
            
                    DrawSelection(e.ToolStrip,e.Graphics, e.AffectedBounds,BackImage);
                 
                   
                }
                else
                {
                    // Strips docked in other positions get no background painted here. If Brush is
                    // null, FillRectangle throws and the base renderer paints instead.
                    if (e.ToolStrip.Dock == DockStyle.Top)
                    {
                        e.Graphics.FillRectangle(Brush, e.AffectedBounds);
                    }
                    if (e.ToolStrip.Dock == DockStyle.Left || e.ToolStrip is ContextMenuStrip)
                    {
                        e.Graphics.FillRectangle(Brush, e.AffectedBounds);
                    }
                }

            }
            catch (Exception)
            {
                base.OnRenderToolStripBackground(e);
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        /// <summary>
        /// The branches are checked in order: hover with a SelectedItem set, then a checked button,
        /// then everything else.
        /// </summary>
        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
        
            if (e.Item.Selected && SelectedItem != null)
            {
                // SelectedItem only switches this hover fill on; its image is not drawn. The fill
                // is inset 2 pixels horizontally and 3 vertically, and it covers what the base
                // renderer drew.
                base.OnRenderButtonBackground(e);
                
                Rectangle rect = new Rectangle(2, 3,
                                                   e.Item.Width - 4, e.Item.Height - 6);

                e.Graphics.FillRectangle(SelectedBrush, rect);
            }
            else if (e.Item is ToolStripButton && (e.Item as ToolStripButton).Checked)
            {
               Rectangle bounds=new Rectangle(0,0,e.Item.Size.Width,e.Item.Size.Height);


               // A checked button gets a rounded box with a 6-pixel corner arc, filled with
               // BackColor2 and outlined with SelectedPen. The base background is then drawn over
               // it.
               DrawRoundedRectangle(e.Graphics, bounds,6, SelectedPen,new SolidBrush(BackColor2),true);

                base.OnRenderButtonBackground(e);
                
            }
            else if (e.Item.Selected)
            {
                 base.OnRenderButtonBackground(e);
            }
            else
            {
                base.OnRenderButtonBackground(e);
            }
        }
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
            if (e.Item.Selected)
            {
                // Highlighted items use SelectedPen's colour. Others use the owner's text colour.
                e.ArrowColor = SelectedPen.Color;
            }
            else
            {
                e.ArrowColor = e.Item.Owner.ForeColor;
            }

            base.OnRenderArrow(e);
        }
        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            if (e.Item.Selected)
            {
                e.TextColor = SelectedPen.Color;
            }
            base.OnRenderItemText(e);
        }
        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            base.OnRenderItemCheck(e);
        }
        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            // OverrideColor changes the image's pixels in place, so the image must be a Bitmap. It
            // is recoloured only while drawing and then set to the owner's ForeColor. An image
            // that had other colours before keeps ForeColor after the first hover.
            if (e.Item.Selected)
            {
                ADUtils.OverrideColor((Bitmap)e.Image, SelectedPen.Color);
            }

            base.OnRenderItemImage(e);

            if (e.Item.Selected)
            {
                ADUtils.OverrideColor((Bitmap)e.Image, e.Item.Owner.ForeColor);
            }


        }
     

        /// <summary>
        /// Nine-slice stretch of a skin image, using its SizingMargins as the fixed borders. For a
        /// left-docked strip, a rotated copy is used so that a horizontal skin runs along the
        /// vertical strip.
        /// </summary>
        protected void DrawSelection(ToolStrip strip,Graphics canvas, Rectangle dest,SkinElement elem)
        {

            Image img = elem.Image.Image;

            if (strip.Dock == DockStyle.Left)
            {
                img = (Image)elem.Image.Image.Clone();
                img.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            
            SkinPaddingEdges padding = elem.Image.SizingMargins;

            // Nearest-neighbour sampling with half-pixel offset keeps the copied border slices
            // sharp instead of blurred at their joins.
            canvas.InterpolationMode = InterpolationMode.NearestNeighbor;
            canvas.PixelOffsetMode = PixelOffsetMode.Half;

            // The centre is drawn first, one pixel narrower than the area between the margins.
            // Example: a 40x20 image with margins of 4 into a 200x30 rectangle copies source
            // (4,4,31,12) onto target (4,4,191,22).
            var src = new Rectangle(padding.Left,padding.Top,img.Size.Width - (padding.Left + padding.Right)-1, img.Size.Height - (padding.Top + padding.Bottom));
            var trg = new Rectangle(dest.Left+padding.Left,dest.Top+padding.Top, dest.Width-(padding.Left+padding.Right)-1, dest.Height - (padding.Top + padding.Bottom));

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // The top edge keeps the centre's x and width and takes the top margin's rows.
            // Math.Max(1, ...) gives at least one pixel even when a margin is 0.
            src.Y = 0;
            src.Height = Math.Max(1, padding.Top);
            trg.Y = dest.Top;
            trg.Height = Math.Max(1, padding.Top);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // After the edge, the slices go top-left, left edge, bottom-left, top-right, right
            // edge and bottom-right. Corners are copied at their margin size, and side edges
            // stretch only vertically.
            src.X = 0;
            src.Y = 0;
            src.Height = Math.Max(1, padding.Top);
            src.Width = Math.Max(1, padding.Left);

            trg.X = dest.X;
            trg.Y = dest.Y;
            trg.Height = Math.Max(1, padding.Top);
            trg.Width = Math.Max(1, padding.Left);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = 0;
            src.Y = padding.Top;
            src.Height = img.Size.Height - (padding.Top + padding.Bottom);
            src.Width = Math.Max(1, padding.Left);

            trg.X = dest.X;
            trg.Y = dest.Y+padding.Top;
            trg.Height = dest.Height - (padding.Top + padding.Bottom);
            trg.Width = Math.Max(1, padding.Left);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = 0;
            src.Y = img.Size.Height-padding.Bottom;
            src.Height = Math.Max(1, padding.Bottom);
            src.Width = Math.Max(1, padding.Left);

            trg.X = dest.X;
            trg.Y = dest.Bottom-padding.Bottom;
            trg.Height = Math.Max(1, padding.Bottom);
            trg.Width = Math.Max(1, padding.Left);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = img.Size.Width- padding.Right;
            src.Y = 0;
            src.Height = Math.Max(1, padding.Top);
            src.Width = Math.Max(1, padding.Right);

            trg.X = dest.Right-padding.Right;
            trg.Y = dest.Y;
            trg.Height = Math.Max(1, padding.Top);
            trg.Width = Math.Max(1, padding.Right);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = img.Size.Width-padding.Right;
            src.Y = padding.Top;
            src.Height = img.Size.Height - (padding.Top + padding.Bottom);
            src.Width = Math.Max(1, padding.Right);

            trg.X = dest.Right - padding.Right;
            trg.Y = dest.Y + padding.Top;
            trg.Height = dest.Height - (padding.Top + padding.Bottom);
            trg.Width = Math.Max(1, padding.Right);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = img.Size.Width - padding.Right;
            src.Y = img.Size.Height-padding.Bottom;
            src.Height = Math.Max(1, padding.Bottom);
            src.Width = Math.Max(1, padding.Right);

            trg.X = dest.Right - padding.Right;
            trg.Y = dest.Bottom-padding.Bottom;
            trg.Height = Math.Max(1, padding.Bottom);
            trg.Width = Math.Max(1, padding.Right);

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // The bottom edge samples one row higher in the source. Its target starts at dest.X
            // rather than after the left margin, so it runs under the bottom-left corner.
            src.X = padding.Left;
            src.Width = img.Size.Width-(padding.Left+padding.Right);
            src.Y = img.Size.Height - padding.Bottom-1;
            src.Height = Math.Max(1, padding.Bottom);


            trg.X = dest.X;
            trg.Width = dest.Width - (padding.Left + padding.Right);
            trg.Y = dest.Bottom - padding.Bottom;
            trg.Height = src.Height;
          

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

        }
        /// <summary>
        /// Left empty so that no move grip is drawn.
        /// </summary>
        protected override void OnRenderGrip(ToolStripGripRenderEventArgs e)
        {
        }

        /// <summary>
        /// Same geometry as the Graphics overload below, drawn through the FillPath and DrawPath of
        /// the canvas passed in.
        /// </summary>
        public static void DrawRoundedRectangle(ChartEngines.FastGraphics canvas, Rectangle bounds,
                                                int cornerRadius, Pen drawPen, Brush brush, bool border)
        {
            // Insets the bounds by the pen width rounded up, so the stroke stays inside the given
            // rectangle. Example: bounds (0,0,40,20) with a 1-pixel pen become (1,1,38,18).
            int strokeOffset = Convert.ToInt32(Math.Ceiling(drawPen != null ? drawPen.Width : 0.0F));
            bounds = Rectangle.Inflate(bounds, -strokeOffset, -strokeOffset);
            using (GraphicsPath gfxPath = new GraphicsPath())
            {
                // Each corner arc's ellipse is cornerRadius wide and high, so the value acts as a
                // diameter. The four quarter-arcs run clockwise from the top-left, and
                // CloseAllFigures joins them with straight edges.
                gfxPath.AddArc(bounds.X, bounds.Y, cornerRadius, cornerRadius, 180, 90);
                gfxPath.AddArc(bounds.X + bounds.Width - cornerRadius, bounds.Y, cornerRadius, cornerRadius, 270, 90);
                gfxPath.AddArc(bounds.X + bounds.Width - cornerRadius, bounds.Y + bounds.Height - cornerRadius, cornerRadius, cornerRadius, 0, 90);
                gfxPath.AddArc(bounds.X, bounds.Y + bounds.Height - cornerRadius, cornerRadius, cornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                if (brush != null)
                {
                    canvas.FillPath(brush, gfxPath);
                }

                if (border == true && drawPen != null)
                {
                    // Sets round caps on the pen passed in, and the change stays on that pen after
                    // the call.
                    drawPen.StartCap = drawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    canvas.DrawPath(drawPen, gfxPath);
                }
            }
        }

        /// <summary>
        /// With a null pen there is no inset and no outline. With a null brush there is no fill.
        /// With border false only the fill is drawn.
        /// </summary>
        public static void DrawRoundedRectangle(Graphics canvas, Rectangle bounds,
                                                int cornerRadius, Pen drawPen, Brush brush, bool border)
        {
            int strokeOffset = Convert.ToInt32(Math.Ceiling(drawPen != null ? drawPen.Width : 0.0F));
            bounds = Rectangle.Inflate(bounds, -strokeOffset, -strokeOffset);
            using (GraphicsPath gfxPath = new GraphicsPath())
            {
                gfxPath.AddArc(bounds.X, bounds.Y, cornerRadius, cornerRadius, 180, 90);
                gfxPath.AddArc(bounds.X + bounds.Width - cornerRadius, bounds.Y, cornerRadius, cornerRadius, 270, 90);
                gfxPath.AddArc(bounds.X + bounds.Width - cornerRadius, bounds.Y + bounds.Height - cornerRadius, cornerRadius, cornerRadius, 0, 90);
                gfxPath.AddArc(bounds.X, bounds.Y + bounds.Height - cornerRadius, cornerRadius, cornerRadius, 90, 90);
                gfxPath.CloseAllFigures();

                if (brush != null)
                {
                    canvas.FillPath(brush, gfxPath);
                }
                if (border == true && drawPen != null)
                {
                    drawPen.StartCap = drawPen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
                    canvas.DrawPath(drawPen, gfxPath);
                }
            }
        }
    }
    
}
