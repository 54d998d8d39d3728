/*
 * Draws a flat, borderless button from one image holding three frames of equal height stacked
 * vertically, with optional text to its right. SetImages stores the strip and clears
 * BackgroundImage, because OnPaint only draws the strip when BackgroundImage is null. The mouse
 * handlers keep the pressed and focused flags, and AssignImage turns them into SelectedImage.
 * OnPaint then copies the matching frame and picks the text colour from the same flags. MaskColor
 * can install an ImageAttributes that tints every frame drawn after it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

using GUI.Controls;


namespace GUI
{
    internal class ButtonPicture : Button, IClickable
    {
        /// <summary>
        /// The getter returns the IsDoubleBuffered field. The setter ignores the assigned value and
        /// pushes that field's current value to the base property instead.
        /// </summary>
        protected override bool DoubleBuffered
        {
            get { return IsDoubleBuffered; }
            set
            {
                base.DoubleBuffered = IsDoubleBuffered;
            }
        }
        public bool IsDoubleBuffered = true;


        public ButtonPicture() : base()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            FlatAppearance.MouseDownBackColor = Color.Transparent;
            FlatAppearance.MouseOverBackColor = Color.Transparent;
            BackColor = Color.Transparent;
            BackgroundImageLayout = ImageLayout.None;
            Text = "";
        }


        /// <summary>
        /// Frame height is Image.Height / 3 by integer division. A 58-pixel strip gives 19-pixel
        /// frames, and its last row is never drawn.
        /// </summary>
        private const int ImagesCount = 3;

        protected bool isPressed;
        protected bool isFocused;


        private Image Image;
        private SelectedImageEnum SelectedImage;

        private Color maskColor;
        private ImageAttributes imageAttributes;
        
        public void SetImages(Image backGroundImage)
        {
            SetImages(backGroundImage, false);
        }

        /// <summary>
        /// When ApplySize is true the button is sized to one frame, so a null image throws here.
        /// Refresh repaints at once with the new strip.
        /// </summary>
        public void SetImages(Image backGroundImage, bool ApplySize)
        {
            Image = backGroundImage;
            this.BackgroundImage = null;
            if (ApplySize)
            {
                this.Size = new Size(Image.Width, Image.Height / ImagesCount);
            }

            // запуск перерисовки
            this.Refresh();
        }

        /// <summary>
        /// Returns Size.Empty until an image has been set.
        /// </summary>
        public Size GetDefaultSize()
        {
            if (Image != null)
            {
                return new Size(Image.Width, Image.Height / ImagesCount);
            }

            return Size.Empty;
        }

        /// <summary>
        /// The setter is the only accessor. It rebuilds the matrix only when the colour changes.
        /// Once imageAttributes exists it is never cleared, so every later paint goes through the
        /// attributes branch.
        /// </summary>
        public Color MaskColor
        {
            set
            {
                if (value != maskColor)
                {
                    //  запоминаем значение и обновляем матрицу цветовой регуляции

                    maskColor = value;

                    if (imageAttributes == null)
                    {
                        imageAttributes = new ImageAttributes();
                    }

                    // настройка цвета прозрачности

                    float[][] colorMatrixElements = {
                    new float[] {1, 0, 0, 0, 0},
                    new float[] {0, 1, 0, 0, 0},
                    new float[] {0, 0, 1, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {value.R / 255f, value.G / 255f, value.B / 255f, 0, 1}};

                    // The fifth matrix row is the GDI+ translation row, so each channel gets the
                    // mask component added and clamped. A mask of (255, 0, 0) adds 1.0 to red,
                    // which saturates red in every pixel.
                    ColorMatrix colorMatrix = new ColorMatrix(colorMatrixElements);

                    imageAttributes.SetColorMatrix(colorMatrix,
                        ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                }
            }
        }

        /// <summary>
        /// Paints everything itself without calling base.OnPaint, so the standard button face is
        /// never drawn. A call made off the UI thread paints nothing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (InvokeRequired)
            {
                return;
            }
            
            OnPaintBackground(pevent);

            int imageWidth = 0;           

            if (BackgroundImage == null && Image != null)
            {
                // рисуем фоновую картинку

                Point imageLocation = new Point();
                imageWidth = Image.Width;

                // With no text the frame is drawn at the origin. With text it is drawn at the clip
                // rectangle's location.
                if (Text != "")
                {
                    imageLocation = pevent.ClipRectangle.Location;
                }

                int destHeight = Image.Height / ImagesCount;

                Rectangle destRect = new Rectangle(imageLocation, new Size(Image.Width, destHeight));

                if (imageAttributes == null)
                {
                    // The integer value of SelectedImage is the row index. With 20-pixel frames,
                    // value 2 reads source rows 40 to 59.
                    Rectangle srcRect = new Rectangle(0, destHeight * (int)SelectedImage, Image.Width, destHeight);
                    pevent.Graphics.DrawImage(Image, destRect, srcRect, GraphicsUnit.Pixel);
                }
                else
                {
                    pevent.Graphics.DrawImage(Image, destRect, 0, destHeight * (int)SelectedImage,
                        Image.Width, destHeight, GraphicsUnit.Pixel, imageAttributes);
                }
            }
            else
            {
                // With a BackgroundImage set, only its width is used, to push the text aside. The
                // base background pass draws that image.
                if (BackgroundImage != null)
                {
                    imageWidth = BackgroundImage.Width;
                }
            }

            if (Text != "")
            {
                // текст на кнопке
                // A copy: the generic default is the format of every DrawString given none.
                StringFormat sFormat = new StringFormat(StringFormat.GenericDefault);
                sFormat.Alignment = StringAlignment.Near;
                sFormat.LineAlignment = StringAlignment.Center;
                
                // Only BottomLeft changes the layout, moving the text to the bottom. Every other
                // TextAlign keeps it left-aligned and vertically centred.
                switch (TextAlign)
                {
                    case ContentAlignment.BottomLeft:
                        sFormat.Alignment = StringAlignment.Near;
                        sFormat.LineAlignment = StringAlignment.Far;
                        break;
                }

                const int TEXT_MARGIN_LEFT = 2;
                // The text starts 2 pixels after the image. For a 100-pixel clip and a 16-pixel
                // image, the text box is x + 18 with width 82.
                Rectangle textRect = new Rectangle(pevent.ClipRectangle.X + imageWidth + TEXT_MARGIN_LEFT,
                    pevent.ClipRectangle.Y, pevent.ClipRectangle.Width - imageWidth - TEXT_MARGIN_LEFT, pevent.ClipRectangle.Height);

                Color txtForeColor = ForeColor;

                // The colour follows the same flags as the frame. Pressed while hovered gives
                // DarkGray, hovered only gives White, and otherwise ForeColor is used.
                if (isFocused)
                {
                    if(isPressed)
                    {
                        txtForeColor = Color.DarkGray;
                    }
                    else
                    {
                        txtForeColor = Color.White;
                    }
                }

                using (SolidBrush sBrush = new SolidBrush(txtForeColor))
                {
                    pevent.Graphics.DrawString(Text, Font, sBrush, textRect, sFormat);
                }
            }
        }

        /// <summary>
        /// Only updates SelectedImage. A repaint has to happen separately for the change to show,
        /// as OnMouseMove does with Refresh.
        /// </summary>
        private void AssignImage()
        {
            if (isFocused)
            {
                if (isPressed)
                {
                    SelectedImage = SelectedImageEnum.Pressed;
                }
                else
                {
                    SelectedImage = SelectedImageEnum.Focused;
                }
            }
            else
            {
                SelectedImage = SelectedImageEnum.Standard;
            }
        }

        /// <summary>
        /// Returning false suppresses the keyboard focus rectangle.
        /// </summary>
        protected override bool ShowFocusCues
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Disabled buttons keep their flags unchanged. The base handler still runs in every case.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (Enabled)
            {
                isPressed = true;
                AssignImage();
            }

            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (Enabled)
            {
                isPressed = false;
                AssignImage();
            }

            base.OnMouseUp(mevent);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled)
            {
                isFocused = false;
                AssignImage();
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// No Enabled check is needed here, because isPressed can only become true through the
        /// enabled path in OnMouseDown. Refresh runs only when hover actually flips.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mevent)
        {
            if (isPressed)
            {
                //логика странная, но MouseDown is raised by OnMouseUp, if Cursor left bounds; therefore we use the Cursor location
                bool IsFocused = ClientRectangle.Contains(mevent.Location);

                // optimization if focused is same, nothing to do
                if (IsFocused != isFocused)
                {
                    isFocused = IsFocused;

                    AssignImage();

                    Refresh();
                }
            }

            base.OnMouseMove(mevent);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Enabled)
            {
                isFocused = true;
                AssignImage();
            }

            base.OnMouseEnter(e);
        }

        /// <summary>
        /// The whole client rectangle counts as clickable.
        /// </summary>
        public bool InsideClickableArea(Point point)
        {
            return ClientRectangle.Contains(point);
        }
    }
}
