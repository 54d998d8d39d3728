/*
 * Paints context menus in flat custom colours instead of the stock professional look. SetBrush
 * sets the background, arrow, pen and selection colours, SetMarginBackground sets the image margin
 * colours, and SetSelectedImage can swap the flat selection fill for a stretched image. The
 * ToolStrip paint callbacks then read this shared state while the menu draws. Items of type
 * AdToolStripItem with UseImage off get their text drawn from the item-background callback, so the
 * text callback skips them. Errors while painting fall back to the base renderer or are written to
 * the log, so painting does not throw.
 */
using SELRABEX.Common.Helpers;
using GUI.Controls;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GUI.Charting
{
    public class AdContextMenuStripRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Optional image stretched over the highlighted item. While it is null, the highlight is a
        /// flat fill with SelectedBrush.
        /// </summary>
        Image selectedItem = null;
       
        /// <summary>
        /// Drawn at the right edge of items whose Tag is a Control. SetBrush recolours this bitmap
        /// in place.
        /// </summary>
        Image arrow = ProjectResources.SmallArrow;
        Image selectedArrow = ProjectResources.SmallArrow;

        //niz boja za boje pozadine ikonice do liniju sa tekstom
        Color[] marginColors = new Color[2];

        public Brush GradientBrush
        {
            get;
            set;
        }
        public Brush BackgroundBrush
        {
            get;
            set;
        }

        public Pen Pen
        {
            get;
            set;
        }

        public Brush HighlightBrush
        {
            get;
            set;
        }

        public Brush SelectedBrush
        {
            get;
            set;
        }

        /// <summary>
        /// Only back1 and fore are used. Call this before the menu first paints, because the
        /// background, selection and arrow drawing all read the brushes and pen it creates.
        /// </summary>
        public void SetBrush(Color back1,Color back2,Color fore)
        {
            BackgroundBrush = new SolidBrush(back1);
                        

            // Clearing the cached margin gradient makes OnRenderImageMargin rebuild it on the next
            // paint from the current marginColors.
            GradientBrush = null;
            
            // OverrideColor receives these bitmaps themselves, so the stored arrow images are
            // recoloured to fore rather than copies of them.
            Bitmap img = (Bitmap)arrow;

            ADUtils.OverrideColor(img, fore);
            img = (Bitmap)selectedArrow;
            ADUtils.OverrideColor(img, fore);

            Pen = new Pen(fore);

            // Alpha 50 of 255 gives a faint tint of the text colour, so highlighted text stays
            // readable over it.
            SelectedBrush = new SolidBrush(Color.FromArgb(50, fore));
        }
        /// <summary>
        /// Passing null switches the highlight back to the flat SelectedBrush fill.
        /// </summary>
        public void SetSelectedImage(Bitmap image)
        {
            selectedItem = image;
        }
        /// <summary>
        /// If BackgroundBrush is still null, FillRectangle throws, and the catch lets the base
        /// renderer paint instead.
        /// </summary>
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            try
            {
               
                e.Graphics.FillRectangle(BackgroundBrush, e.AffectedBounds);
            }
            catch (Exception)
            {
                base.OnRenderToolStripBackground(e);
            }
        }
      
    
        /// <summary>
        /// Left empty so that no default submenu arrows appear. The arrow is drawn in
        /// OnRenderMenuItemBackground instead.
        /// </summary>
        protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
        {
        }
       
      
        /// <summary>
        /// Left empty so the menu is drawn without a border.
        /// </summary>
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        /// <summary>
        /// Nine-slice stretch with fixed 3-pixel side borders and 6-pixel top and bottom borders.
        /// Corners are copied unscaled, edges stretch along one axis and the centre stretches both
        /// ways. Example: a 20x16 image into a 100x24 rectangle puts the corners at offsets (0,0),
        /// (0,18), (97,18) and (97,0). The centre source (3,6,14,4) then stretches to (3,6,94,12).
        /// The rectangle must be at least 6 wide and 12 high, or the stretched widths go negative.
        /// </summary>
        protected void DrawSelection(Graphics canvas, Rectangle dest, Image img)
        {
          

            //gornje uglove za rectangle
            Rectangle src = new Rectangle(0, 0, 3, 6);
            Rectangle trg = new Rectangle(dest.X, dest.Y, 3, 6);

            //rajsuje gornji levi ugao za rectangle
            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);
            //donji uglovi rectangle
            src.Y = img.Size.Height - 6;
            // The source y now points at the image's bottom 6 rows, and the target y at the
            // rectangle's bottom 6 rows.
            trg.Y = dest.Y + dest.Height - 6;

            //rajsuje donji levi ugao za rectangle
            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // Moving both x values to the right edge reuses the bottom y values for the
            // bottom-right corner. Resetting y below then gives the top-right corner.
            src.X = img.Size.Width - 3;
            trg.X = dest.X + dest.Width - 3;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.Y = 0;
            trg.Y = dest.Y;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);


            src.X = 3;
            src.Y = 0;
            src.Width = img.Size.Width - 6;
            src.Height = 6;

            trg.X = dest.X + 3;
            trg.Y = dest.Y;
            trg.Width = dest.Width - 6;
            trg.Height = 6;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = 3;
            src.Y = 6;
            src.Width = img.Size.Width - 6;
            src.Height = img.Size.Height - 12;

            trg.X = dest.X + 3;
            trg.Y = dest.Y + 6;
            trg.Width = dest.Width - 6;
            trg.Height = dest.Height - 12;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = 3;
            src.Y = img.Size.Height - 6;
            src.Width = img.Size.Width - 6;
            src.Height = 6;


            trg.X = dest.X + 3;
            trg.Y = dest.Y + dest.Height - 6;
            trg.Width = dest.Width - 6;
            trg.Height = 6;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // Draws the 3 rows above the centre strip again over the top edge, and below it over
            // the bottom edge. This keeps src.X, trg.X and the stretched widths from the
            // bottom-edge step.
            src.Y = 0;
            src.Height = 3;

            trg.Y = dest.Y;
            trg.Height = 3;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.Y = img.Size.Height - 3;
            src.Height = 3;

            trg.Y = dest.Y + dest.Height - 3;
            trg.Height = 3;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            // The left and right edges are 3 pixels wide and stretch only vertically, between the
            // 6-pixel corners.
            src.X = 0;
            src.Y = 6;
            src.Width = 3;
            src.Height = img.Size.Height - 12;

            trg.X = dest.X;
            trg.Y = dest.Y + 6;
            trg.Width = 3;
            trg.Height = dest.Height - 12;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);

            src.X = img.Size.Width - 3;
            src.Y = 6;
            src.Width = 3;
            src.Height = img.Size.Height - 12;

            trg.X = dest.X + dest.Width - 3;
            trg.Y = dest.Y + 6;
            trg.Width = 3;
            trg.Height = dest.Height - 12;

            canvas.DrawImage(img, trg, src, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Flat-highlight overload. It ignores any selection image.
        /// </summary>
        protected void DrawSelection(Graphics canvas, Rectangle dest)
        {
           canvas.FillRectangle(SelectedBrush,dest);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            try
            {

                // Uses the clip bounds as the item's own area, inset by 1 pixel on each side. The
                // highlight and arrow are placed relative to this rectangle.
                Rectangle bounds = new Rectangle(1, 1, (int)e.Graphics.VisibleClipBounds.Width - 2, (int)e.Graphics.VisibleClipBounds.Height - 2);

                if (e.Item.Selected && e.Item.Enabled)
                {
                    // Needs BackgroundBrush to be a SolidBrush. Any other brush, or null, raises
                    // an exception that the catch below logs, and the highlight is not drawn.
                    Color backColor= (BackgroundBrush as SolidBrush).Color;

                    Color selColor = ADUtils.GetGradientColor(backColor);

                    // HighlightBrush is reassigned from SelectedBrush on every highlighted paint,
                    // so a value set from outside does not last.
                    HighlightBrush = SelectedBrush;

                    if (selectedItem == null)
                    {
                        e.Graphics.FillRectangle(HighlightBrush, bounds);
                    }
                    else
                    {
                        DrawSelection(e.Graphics, bounds, selectedItem);
                    }

                    // The arrow is drawn in both branches, 3 pixels from the right and centred
                    // vertically, so items with a Control tag show it whether highlighted or not.
                    if(e.Item.Tag is Control)
                    {
                        e.Graphics.DrawImage(arrow, new Point(bounds.Left + bounds.Width - arrow.Width - 3, bounds.Y + bounds.Height / 2 - arrow.Height / 2));
                    }
                }
                else
                {
                    if(e.Item.Tag is Control)
                    {
                        e.Graphics.DrawImage(arrow, new Point(bounds.Left + bounds.Width - arrow.Width - 3, bounds.Y + bounds.Height / 2 - arrow.Height / 2));
                    }
                }

                // AdToolStripItem with UseImage off draws its own text here, at TextIndent and
                // TopMargin inside its content rectangle. OnRenderItemText then skips it so the
                // text is not drawn twice.
                var item = e.Item as AdToolStripItem;

                if (item != null)
                {
                    if (!item.UseImage)
                    {
                        e.Graphics.DrawString(item.Text, item.Owner.Font, new SolidBrush(item.Owner.ForeColor), item.ContentRectangle.Left + item.TextIndent, item.ContentRectangle.Top + item.TopMargin);
                    }
                }


            }
            catch (Exception ex)
            {
                // Painting errors are logged under "charting" and not thrown again, so a failure
                // leaves the item partly drawn.
                LogFileManager.AddError("Renderer: ", ex, "charting");
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
        {
            // Passes to the base renderer only the items whose text was not already drawn in
            // OnRenderMenuItemBackground.
            if (!(e.Item is AdToolStripItem) || (e.Item as AdToolStripItem).UseImage == true)
            {
                base.OnRenderItemText(e);
            }
        }

        protected override void OnRenderItemImage(ToolStripItemImageRenderEventArgs e)
        {
            var item = e.Item as AdToolStripItem;

            if (item == null || item.UseImage == true)
            {
                if (e.Item.Image != null)
                {
                    // A non-zero ImageIndent moves the image right by that many pixels, keeping
                    // its size. Plain ToolStripItems always use the base drawing.
                    if (item == null || item.ImageIndent == 0)
                    {
                        base.OnRenderItemImage(e);
                    }
                    else
                    {

                        e.Graphics.DrawImage(item.Image, e.ImageRectangle.Left + item.ImageIndent, e.ImageRectangle.Top, e.ImageRectangle.Width, e.ImageRectangle.Height);
                    }
                }
            }
        }

        /// <summary>
        /// The colours only take effect while GradientBrush is null, so call this before the first
        /// margin paint or follow it with SetBrush.
        /// </summary>
        public void SetMarginBackground(Color back1,Color back2)
        {
            marginColors[0] = back1;
            marginColors[1] = back2;
        }

        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
            try
            {
                // The gradient is built once, from the first AffectedBounds it sees, and reused
                // until SetBrush clears it. With a 180-degree angle the colour runs horizontally
                // across the margin.
                if (GradientBrush == null)
                {
                    GradientBrush = new LinearGradientBrush(
                    e.AffectedBounds,
                    marginColors[0],
                    marginColors[1], 180F);
                }


                e.Graphics.FillRectangle(GradientBrush, e.AffectedBounds);
            }
            catch (Exception)
            {
                base.OnRenderImageMargin(e);
            }
        }

        public void DrawToolStripBorder(ToolStripRenderEventArgs e)
        {
        }
    }
}
