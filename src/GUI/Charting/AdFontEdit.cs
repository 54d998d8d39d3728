/*
 * A WinForms control that edits a chart font object through a colour picker, a size combo and bold
 * and italic toggle buttons. Assigning ActualFont or ControlValue copies the object's colour, size
 * and style into the editors. Each editor's change handler then writes back into that same object:
 * the colour directly, and the font by rebuilding it from the size text and the two toggle states.
 * After every write-back the control raises ControlValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ChartEngines;

namespace GUI.Charting
{
    /// <summary>
    /// Edits an AcFont by colour, size, bold and italic; every change is written into ActualFont,
    /// then ControlValueChanged is raised.
    /// </summary>
    public class AdFontEdit : DevExpress.XtraEditors.XtraUserControl, ITorlafenControl
    {
        /// <summary>
        /// The handlers change this object in place rather than replacing it, so the object the
        /// caller assigned receives each edit.
        /// </summary>
        private AcFont actualFont;
        private IContainer components;
        private ExtendedColorEdit SymbolColor;
        private ComboBoxEdit SymbolFontSize;
        private CheckButton SymbolFontItalic;
        private CheckButton SymbolFontBold;
        private TableLayoutPanel tableLayoutPanel;

        public AcFont ActualFont
        {
            get { return actualFont; }
            set { SetActualFont(value);  }
        }
        void SetActualFont(AcFont value)
        {
            // Stored first because setting the editors below fires their change handlers, which
            // read ActualFont.
            actualFont = value;
            SymbolColor.Color = value.Color;
            // Truncated to whole points and stored as text, e.g. 10.5 becomes "10", because
            // GetFont parses the combo text.
            Font font = value.Font;
            SymbolFontSize.EditValue = ((int)font.Size).ToString();
            SymbolFontBold.Checked = font.Bold;
            SymbolFontItalic.Checked = font.Italic;
        }

        public AdFontEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each item is stored as its ToString text because GetFont parses the combo text. For
        /// example, passing {8, 10} lists "8" and "10". The current size text is left unchanged.
        /// </summary>
        public void SetFontSizes(object[] sizes)
        {
            SymbolFontSize.Properties.Items.Clear();
            foreach (object c in sizes)
            {
                SymbolFontSize.Properties.Items.Add(c.ToString());
            }
        }

        public object ControlValue
        {
            get { return ActualFont; }
            set 
            { 
                 // The cast throws InvalidCastException for anything that is not an AcFont.
                 ActualFont = (AcFont)value; 
            }
        }
        public event EventHandler ControlValueChanged;

        private void SymbolColor_ColorChanged(object sender, EventArgs e)
        {
            ActualFont.Color = SymbolColor.Color;
            if (ControlValueChanged != null)
                ControlValueChanged(this, new EventArgs());
        }

        /// <summary>
        /// Shared with the Bold and Italic buttons, so any of the three rebuilds the whole font.
        /// </summary>
        private void SymbolFontSize_EditValueChanged(object sender, EventArgs e)
        {
            ActualFont.Font = AdFontEdit.GetFont(this);
            if (ControlValueChanged != null)
                ControlValueChanged(this, new EventArgs());
        }

        public static Font GetFont(AdFontEdit control)
        {
            // Throws FormatException unless the size text is an integer.
            int size = int.Parse(control.SymbolFontSize.Text);
            return GetFont(control.ActualFont.Font, size, control.SymbolFontBold.Checked, control.SymbolFontItalic.Checked);
        }

        /// <summary>
        /// Only the family of prototype is kept; size is in points, and underline or strikeout are
        /// dropped.
        /// </summary>
        public static Font GetFont(Font prototype, int size, bool bold, bool italic)
        {
            // For example, bold true and italic false gives FontStyle.Bold, and both false leaves
            // Regular.
            FontStyle fs = FontStyle.Regular;
            if (bold)
                fs |= FontStyle.Bold;
            if (italic)
                fs |= FontStyle.Italic;
            return new Font(prototype.FontFamily, size, fs);
        }

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The size combo gets its default "12" before its handler is attached, so building the
        /// control does not run the handler. The row has four columns: colour at 54 px, size taking
        /// the rest, and bold and italic at 30 px each.
        /// </summary>
        private void InitializeComponent()
        {
            SymbolColor = new ExtendedColorEdit();
            SymbolFontSize = new ComboBoxEdit();
            SymbolFontItalic = new CheckButton();
            SymbolFontBold = new CheckButton();
            tableLayoutPanel = new TableLayoutPanel();
            ((ISupportInitialize)SymbolColor.Properties).BeginInit();
            ((ISupportInitialize)SymbolFontSize.Properties).BeginInit();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            // SymbolColor
            SymbolColor.ControlValue = Color.Empty;
            SymbolColor.EditValue = Color.Empty;
            SymbolColor.Location = new Point(0, 0);
            SymbolColor.Margin = new Padding(0);
            SymbolColor.MaximumSize = new Size(50, 20);
            SymbolColor.Name = "SymbolColor";
            SymbolColor.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            SymbolColor.Size = new Size(50, 20);
            SymbolColor.TabIndex = 73;
            SymbolColor.ColorChanged += new EventHandler(SymbolColor_ColorChanged);
            // SymbolFontSize
            SymbolFontSize.Dock = DockStyle.Fill;
            SymbolFontSize.EditValue = "12";
            SymbolFontSize.Location = new Point(54, 0);
            SymbolFontSize.Margin = new Padding(0, 0, 3, 0);
            SymbolFontSize.Name = "SymbolFontSize";
            SymbolFontSize.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            SymbolFontSize.Properties.Items.AddRange(new object[] { "8", "9", "10", "11", "12", "14", "16", "18", "20", "22", "24" });
            SymbolFontSize.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
            SymbolFontSize.Size = new Size(97, 20);
            SymbolFontSize.TabIndex = 74;
            SymbolFontSize.ToolTip = "Размер шрифта";
            SymbolFontSize.EditValueChanged += new EventHandler(SymbolFontSize_EditValueChanged);
            // SymbolFontItalic
            SymbolFontItalic.AllowFocus = false;
            SymbolFontItalic.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SymbolFontItalic.Appearance.Font = new Font("Tahoma", 11f, FontStyle.Italic);
            SymbolFontItalic.Appearance.Options.UseFont = true;
            SymbolFontItalic.Location = new Point(186, 0);
            SymbolFontItalic.Margin = new Padding(0);
            SymbolFontItalic.Name = "SymbolFontItalic";
            SymbolFontItalic.Size = new Size(28, 20);
            SymbolFontItalic.TabIndex = 75;
            SymbolFontItalic.Text = "I";
            SymbolFontItalic.CheckedChanged += new EventHandler(SymbolFontSize_EditValueChanged);
            // SymbolFontBold
            SymbolFontBold.AllowFocus = false;
            SymbolFontBold.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SymbolFontBold.Appearance.Font = new Font("Tahoma", 11f, FontStyle.Bold);
            SymbolFontBold.Appearance.Options.UseFont = true;
            SymbolFontBold.Location = new Point(154, 0);
            SymbolFontBold.Margin = new Padding(0, 0, 3, 0);
            SymbolFontBold.Name = "SymbolFontBold";
            SymbolFontBold.Size = new Size(27, 20);
            SymbolFontBold.TabIndex = 76;
            SymbolFontBold.Text = "B";
            SymbolFontBold.CheckedChanged += new EventHandler(SymbolFontSize_EditValueChanged);
            // tableLayoutPanel
            tableLayoutPanel.ColumnCount = 4;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 54f));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30f));
            tableLayoutPanel.Controls.Add(SymbolColor, 0, 0);
            tableLayoutPanel.Controls.Add(SymbolFontItalic, 3, 0);
            tableLayoutPanel.Controls.Add(SymbolFontSize, 1, 0);
            tableLayoutPanel.Controls.Add(SymbolFontBold, 2, 0);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Location = new Point(0, 0);
            tableLayoutPanel.Margin = new Padding(0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel.Size = new Size(214, 22);
            tableLayoutPanel.TabIndex = 77;
            // AdFontEdit
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "AdFontEdit";
            Size = new Size(214, 22);
            ((ISupportInitialize)SymbolColor.Properties).EndInit();
            ((ISupportInitialize)SymbolFontSize.Properties).EndInit();
            tableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// The explicit interface member forwards to the control's own Visible property.
        /// </summary>
        bool ITorlafenControl.Visible { get=>Visible; set=>Visible=value; }
    }
}
