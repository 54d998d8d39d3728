/*
 * A context menu strip that builds its items in two ways. AddOrUpdate inserts plain buttons whose
 * clicks are re-raised as OnAdItemClick along with the clicked item. AddItem appends
 * AdToolStripItem entries and wires them straight to the caller's MouseDown handler.
 * AdToolStripItem turns off auto-sizing and sets a fixed size from its measured caption when it is
 * given a positive top margin.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GUI.Controls
{
    public class AdContextMenuStrip : ContextMenuStrip
    {
        private AdContextMenuStrip _parentStrip;

        
        public AdContextMenuStrip ParentStrip
        {
            get {
                return _parentStrip;
            } 
            set {
                _parentStrip = value;
            } 
        }


        /// <summary>
        /// Событие OnAdItemClick
        /// </summary>
        public event AdItemClickedHandler OnAdItemClick;


        /// <summary>
        /// Always creates and inserts a new button and never replaces an existing item; the tag
        /// travels with the item and comes back through OnAdItemClick.
        /// </summary>
        public void AddOrUpdate(int index, string caption, object tag)
        {
            ToolStripItem item = new ToolStripButton(caption);
            item.Tag = tag;
            item.Click += AdContextMenuStrip_Click;
            // A negative index means one before the current last item: with three items it becomes
            // 2, so the new button lands ahead of the old last one.
            if (index < 0) index = (this.Items.Count - 1);
            Items.Insert(index, item); 
        }

        void AdContextMenuStrip_Click(object sender, EventArgs e)
        {
            if (this.OnAdItemClick != null)
            {
                this.OnAdItemClick(this, (ToolStripItem)sender);
            }
        }

        // Конструкторы


        public AdContextMenuStrip(System.Drawing.Size imageSize)
        {
            InitializeComponent();
            this.ImageScalingSize = imageSize;
        }

        /// <summary>
        /// Joins item texts, each followed by a bar, and stops once the text reaches 10 characters:
        /// items Buy, Sell and Close give "Buy|" (4), then "Buy|Sell|" (9), then "Buy|Sell|Close|"
        /// (15), and then the loop breaks.
        /// </summary>
        public override string ToString()
        {
            string result = "";

            foreach (ToolStripItem t in this.Items)
            {
                if (result.Length >= 10) break;

                result = result + t.Text + "|";
            }

            return result;
        }

        /// <summary>
        /// The item is appended at the end and its clicks go only to the given MouseDown handler; a
        /// non-selectable item is added disabled, so it shows but cannot be used.
        /// </summary>
        public ToolStripItem AddItem(MouseEventHandler down, string caption, Image image, object tag, bool useImage = true, int textIndent = 0, int imageIndent = 0, int topMargin = 0, bool selectable = true)
        {
            ToolStripItem item = new AdToolStripItem(this, caption, image, useImage, textIndent, imageIndent, topMargin, selectable,null);

            int index = this.Items.Add(item);
            if (item != null && index >= 0)
            {
                item.Tag = tag;
                item.MouseDown += down;
                item.Enabled = selectable;
                item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            }

            return item;
        }


        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }

    public class AdToolStripItem : ToolStripMenuItem
    {
        public bool UseImage { get; set; }
        public int TextIndent { get; set; }
        public bool Selectable { get; set; }

        public int ImageIndent { get; set; }

        public int TopMargin { get; set; }
        
        public override string Text
        {
            get
            {
                return
                    base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        public AdToolStripItem(ContextMenuStrip owner, string text, Image image, bool useImage, int textIndent, int imageIndent, int topMargin, bool selectable, EventHandler onClick)
            : base(text, image, onClick)
        {
            this.UseImage = useImage;
            this.TextIndent = textIndent;
            this.ImageIndent = imageIndent;
            this.TopMargin = topMargin;


            // The height is the larger of the default height and the measured text height, plus
            // the top margin and both item margins; the width is the measured text width plus the
            // default horizontal padding. For example, a 60×15 caption with a default height of
            // 22, a top margin of 5 and zero item margins gets a height of 27.
            if (topMargin > 0)
            {

                this.AutoSize = false;
                Size size = TextRenderer.MeasureText(text, owner.Font);
                size.Height = Math.Max(DefaultSize.Height, size.Height);
                size.Height += TopMargin + Margin.Top + Margin.Bottom;
                size.Width += DefaultPadding.Left + DefaultPadding.Right;
                this.Size = size;
            }

        }

    }
}
