/*
 * Provides a drop-down selector drawn in a form's caption area. It paints the selected item's
 * text, with an optional small down-arrow, and shows an AdExtraList popup of items when pressed.
 * Items are held twice: in the DropDown's list for display and in the keyed Items dictionary for
 * lookup. The add, remove and fill methods update both on the UI thread through
 * MainForm.ExecWithInvoke, then widen the control to fit the longest name. A selection made in the
 * popup is copied into selectedValue, reported to SelectedValueChanged and OnSelectedChanged, and
 * the owning BaseForm is asked to redraw. A key assigned before its item exists is selected once
 * an item with that key is added.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SELRABEX.Common;
using DevExpress.Skins;
using DevExpress.XtraBars;
using Core;
using SELRABEX.Common.Helpers;
using DevExpress.Utils.Drawing;
using System.Collections.Concurrent;
using System.Linq;

namespace GUI {
    public class CaptionComboBox : ADCaptionButton, ICaptionCombo {
        /// <summary>
        /// Static lock shared by every instance, so keys handed out by GetIndex differ across all
        /// combos.
        /// </summary>
        public static object locker = new object();
        public static int _index = 0;
        /// <summary>
        /// Every read increments the shared counter, so two reads return two different values; the
        /// first value ever returned is 1.
        /// </summary>
        public static int Index {
            get { return GetIndex(); }
        }
        private static int GetIndex() {
            var result = 0;
            lock (locker) {
                _index++;
                result = _index;
            }
            return result;
        }
        public event EventHandler SelectedValueChanged;
        /// <summary>
        /// The key is stored even when no item has it yet; the DropDown selection is cleared and
        /// picked up later by AddItem or FillComboBox. For example, setting 5 on an empty combo
        /// leaves SelectedItem null, and a later AddItem with key 5 selects that item.
        /// </summary>
        public int SelectedValue {
            get { return selectedValue; }
            set {
                selectedValue = value;
                if (Items.TryGetValue(selectedValue, out var item))
                    DropDown.SelectedItem = item;
                else
                    DropDown.SelectedItem = null;
                if (Owner != null)
                    (Owner as BaseForm).RedrawButtonsPublic();
            }
        }
        public void HidePopup()
        {
            DropDown.HidePopup();
        }
        public string SelectedString {
            get {
                return DropDown.SelectedItem == null ? null : (DropDown.SelectedItem as ComboBoxItem).Name;
            }
        }
        public event SelectedItemChanged OnSelectedChanged;
        private Color TextColor { get; set; }
        private Color? ButtonColor { get; set; }
        public bool ShowComboTriangle { get; set; } = false;
        public AdExtraList DropDown = new AdExtraList();
        public bool AddElementEmpty = true;
        public bool AddElementAll = true;
        /// <summary>
        /// The default of -1 equals the key of the "&lt;Все&gt;" and empty placeholder items, so
        /// FillComboBox selects the placeholder unless told otherwise.
        /// </summary>
        private int selectedValue = -1;
        private StringFormat _format = new StringFormat() { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center, FormatFlags = StringFormatFlags.NoWrap };

        private Bitmap OnePixel = ADUtils.CreateBitmap(1, 1);
        protected ConcurrentDictionaryEx<int, ComboBoxItem> Items = new ConcurrentDictionaryEx<int, ComboBoxItem>();

        /// <summary>
        /// Called by ButtonPressed just before the popup opens, with the current SelectedItem, so
        /// the caller can repopulate the list.
        /// </summary>
        public FillItemsHandler FillItems;
        /// <summary>
        /// SelectedValue is set to -1 before SelectedItemChanged is subscribed, so clearing the
        /// initial selection raises none of this control's events.
        /// </summary>
        public CaptionComboBox(ToolBarActionAndData action, XtraForm owner, int x, int totalHeight, string toolTip, Size size, BarManager manager, Font font = null, Color? fore = null)
          : base(action, owner, x, totalHeight, toolTip, size) {
            this.Font = font;
            this.ButtonColor = fore;
            Skins.Instance.SkinChanged += Instance_SkinChanged;
            SetButtonsImage();
            DropDown.Manager = manager;
            this.SelectedValue = -1;
            this.DropDown.SelectedItemChanged += comboBox_SelectedValueChanged;
            DropDown.MouseLeave += DropDown_MouseLeave;
            this.DropDown.ShowButton = false;
        }

        private Color BackGroundColor;
        private Color ActiveBackGroundColor;
        private SkinBorder BorderColor;

        #region dispose
        /// <summary>
        /// Unsubscribing from the static Skins.Instance keeps the singleton from holding this
        /// instance. DropDown is nulled afterwards, which MouseLeaveCaption checks for.
        /// </summary>
        protected override void Dispose(bool disposing) {
            Skins.Instance.SkinChanged -= Instance_SkinChanged;
            DropDown.SelectedItemChanged -= comboBox_SelectedValueChanged;
            DropDown.MouseLeave -= DropDown_MouseLeave;
            this.ClearAll();
            DropDown.Manager = null;
            DropDown = null;
            base.Dispose(disposing);
        }
        #endregion dispose

        void DropDown_MouseLeave(object sender, EventArgs e)
        {
            DropDown.HidePopup();
        }
        #region MouseLeaveCaption
        /// <summary>
        /// Hides the popup when the cursor has left its horizontal span, or has moved more than
        /// TotalHeight above its top. Example: with a popup at X 100 and width 200, a cursor at X
        /// 350 hides it.
        /// </summary>
        internal override void MouseLeaveCaption() {
            #region Hide "New Item"
            if (DropDown == null) return;
            var g = DropDown.ScreenLocation;
            if (Cursor.Position.X < DropDown.ScreenLocation.X || Cursor.Position.X > (DropDown.ScreenLocation.X + DropDown.Size.Width))
                DropDown.HidePopup();
            if (Cursor.Position.Y <= DropDown.ScreenLocation.Y - TotalHeight)
                DropDown.HidePopup();
            #endregion Hide "New Item"
            base.MouseLeaveCaption();
        }
        #endregion

        #region SelectedItem
        /// <summary>
        /// The setter calls ToString on the value to set Text, so it expects a non-null value.
        /// </summary>
        public object SelectedItem {
            get { return GetSelectedItem(); }
            set { SetSelectedItem(value); }
        }

        private void SetSelectedItem(object value) {
            Text = value.ToString();
            DropDown.SelectedItem = value;
        }

        private object GetSelectedItem() {
            return DropDown.SelectedItem;
        }
        #endregion

        /// <summary>
        /// Only when owned does this redraw the form, copy the new key into selectedValue and raise
        /// both events. SelectedValueChanged gets the dropdown as sender, and OnSelectedChanged
        /// gets Action and the key. A cleared selection leaves selectedValue at its previous key.
        /// The popup is hidden in both branches.
        /// </summary>
        private void comboBox_SelectedValueChanged(object sender, EventArgs e) {
            if (this.Owner != null) {
                (this.Owner as BaseForm).RedrawButtonsPublic();
                if (DropDown.SelectedItem != null)
                    selectedValue = (DropDown.SelectedItem as ComboBoxItem).Key;
                if (SelectedValueChanged != null)
                    SelectedValueChanged(sender, e);
                DropDown.HidePopup();
                if (OnSelectedChanged != null)
                    OnSelectedChanged(Action, selectedValue);
            }
            else
                DropDown.HidePopup();
        }

        /// <summary>
        /// The popup is anchored 5 px left of and above the button, and is made 20 px wider than
        /// the control. It opens only with two or more items, so a combo holding just a placeholder
        /// does not drop down.
        /// </summary>
        public override void ButtonPressed() {
            Point p = new Point(ButtonRectangle.Left - 5, ButtonRectangle.Top - 5);
            DropDown.Width = this.Size.Width + 20;
            if (FillItems != null)
                FillItems(this, SelectedItem);
            if (Items.Count > 1)
                DropDown.ShowPopup(this.Owner.PointToScreen(p));
        }
        void DrawPixel(Graphics canvas, int x, int y, Color color) {
            OnePixel.SetPixel(0, 0, color);
            canvas.DrawImageUnscaled(OnePixel, x, y);
        }
        private void Instance_SkinChanged(object sender, EventArgs e) {
            SetButtonsImage();
            this.Redraw();
        }

        private void Redraw()
        {
            var owner = this.Owner;
            if (owner == null) return;
            ((BaseForm)this.Owner).RedrawButtonsPublic();
        }

        /// <summary>
        /// Text, background and border colors come from the common skin of the default look and
        /// feel. This runs again on every skin change.
        /// </summary>
        void SetButtonsImage() {
            DevExpress.Skins.Skin editorsSkin = EditorsSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
            editorsSkin = CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);
            TextColor = editorsSkin.Colors[CommonColors.WindowText];
            BackGroundColor = editorsSkin.Colors[CommonColors.Window];
            ActiveBackGroundColor = editorsSkin.Colors[CommonColors.Window];
            SkinElement element = editorsSkin[CommonSkins.SkinTextBorder];
            BorderColor = element.Border;
        }

        /// <summary>
        /// Shows the selected item's text when there is one; the setter only stores the fallback
        /// shown when nothing is selected.
        /// </summary>
        public override string Text {
            get {
                if (this.SelectedItem == null)
                    return _text;
                else
                    return SelectedItem.ToString();
            }
            set {
                _text = value;
            }
        }

        /// <summary>
        /// Returns false and draws nothing when disabled; otherwise returns true. visible is set
        /// only when the text is actually painted. The button rectangle is recomputed when the
        /// position or height changes, or when its width differs from Size.
        /// </summary>
        public override bool DrawButtons(GraphicsCache cache, bool useClip, Color color, int totalHeight, int x, Rectangle bounds, out bool visible, Image image = null) {
            visible = false;
            if (!Enabled)
                return false;
            if (totalHeight != this.TotalHeight | this.X != x | ButtonRectangle.Left != x) {
                this.X = x;
                UpdateButtonRectangle(cache.Graphics);
            }
            if (this.ButtonRectangle.Width != this.Size.Width) {
                UpdateButtonRectangle(cache.Graphics);
            }
            var g = cache.Graphics;
            SizeF size = g.MeasureString(this.Text, this.Font != null ? this.Font : AppConfig.Appearance.CaptionFont);
            // Example: measured text width 57.3 gives 58 + 4 = 62 px, or 77 px with the arrow slot
            // added.
            int width = (int)Math.Ceiling(size.Width) + 4;
            int triangle = 0;
            bool showTriangle = ShowComboTriangle && Items.Count > 1;
            if (showTriangle)
                width = width + 15;
            // Past the right edge of bounds (with slack of width - 4), nothing is painted but true
            // is still returned.
            if (ButtonRectangle.Right > bounds.Right + width - 4)
                return true;

            // The rectangle takes the text width, which can differ from Size.Width; the width
            // check above then recomputes it on the next draw.
            ButtonRectangle = new Rectangle(ButtonRectangle.X, ButtonRectangle.Y, width, ButtonRectangle.Height);
            // Focus highlight: TextColor at alpha 40 of 255, inset by one pixel.
            if (Focused)
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(40, TextColor))) {
                    Rectangle b = ButtonRectangle;
                    b.X++;
                    b.Y++;
                    b.Width = b.Width - 1;
                    b.Height = b.Height - 2;
                    g.FillRectangle(brush, b);
                }
            Rectangle rec = ButtonRectangle;
            rec.Y++;
            using (SolidBrush brush = new SolidBrush(ButtonColor != null ? ButtonColor.Value : AppConfig.Appearance.CaptionForeColor)) {
                if (showTriangle) {
                    rec.Width -= triangle;
                    using (Pen p = new Pen(brush)) {
                        // The two strokes meet 10 px from the right edge and 4 px below the
                        // vertical middle, forming a V about 10 px wide.
                        g.DrawLine(p, new Point(ButtonRectangle.Right - 15, ButtonRectangle.Top + ButtonRectangle.Height / 2 - 1), new Point(ButtonRectangle.Right - 10, ButtonRectangle.Top + ButtonRectangle.Height / 2 + 4));
                        g.DrawLine(p, new Point(ButtonRectangle.Right - 5, ButtonRectangle.Top + ButtonRectangle.Height / 2 - 1), new Point(ButtonRectangle.Right - 10, ButtonRectangle.Top + ButtonRectangle.Height / 2 + 4));
                    }
                }
                g.DrawString(this.Text, this.Font != null ? this.Font : AppConfig.Appearance.CaptionFont, brush, rec, _format);
            }
            visible = true;
            return true;
        }

        /// <summary>
        /// The width is at least 60, and each name is measured plus 20 px padding; the control only
        /// grows, never shrinks. Example: names of 50 and 75 px give max(60, 70, 95) = 95.
        /// </summary>
        private void UpdateWidth() {
            int width = 60;
            using (Bitmap bitmap = ADUtils.CreateBitmap(300, 20)) {
                using (Graphics graphics = Graphics.FromImage(bitmap)) {
                    foreach (var item in Items.Values) {
                        width = Math.Max(width, (int)graphics.MeasureString(item.Name, Font != null ? Font : AppConfig.Appearance.CaptionFont).Width + 20);
                    }
                    if (width > this.Size.Width) {
                        this.Size = new Size(width, this.Size.Height);
                        UpdateButtonRectangle(graphics);
                        if (Owner != null)
                            (Owner as BaseForm).RedrawButtonsPublic();
                    }
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread. Reusing a key replaces the dictionary entry, while the DropDown
        /// list gains another entry.
        /// </summary>
        public void AddItem(ComboBoxItem item) {
            MainForm.ExecWithInvoke(() => {
                this.DropDown.Items.Add(item);
                Items[item.Key] = item;
                if (DropDown.SelectedItem == null && selectedValue == item.Key)
                    this.DropDown.SelectedItem = item;
                UpdateWidth();
            });
        }
        /// <summary>
        /// The key comes from the shared counter, so automatic keys do not repeat across combos.
        /// </summary>
        public void AddItem(string item) {
            AddItem(new ComboBoxItem(item, GetIndex()));
        }
        public void RemoveItem(ComboBoxItem item) {
            MainForm.ExecWithInvoke(() => {
                this.DropDown.Items.Remove(item);
                Items.Remove(item.Key);
                UpdateWidth();
            });
        }
        /// <summary>
        /// Removes only the first item whose Name matches exactly; does nothing if none matches.
        /// </summary>
        public void RemoveItem(string i)
        {
            foreach (var item in Items)
                if (item.Value.Name == i) {
                    RemoveItem(item.Value);
                    return;
                }
        }
        /// <summary>
        /// The dictionary is cleared at once on the calling thread, while the list is rebuilt
        /// inside the invoke; a null items argument clears only the dictionary. "&lt;Все&gt;" wins
        /// over the empty placeholder, and both use key -1. With neither placeholder, a leftover
        /// placeholder selection is cleared.
        /// </summary>
        public void FillComboBox(IEnumerable<ComboBoxItem> items, object selected = null)
        {
            Items.Clear();
            if (items != null)
                MainForm.ExecWithInvoke(() => {
                    this.DropDown.Items.Clear();
                    if (AddElementAll) {
                        ComboBoxItem item = new ComboBoxItem("<Все>", -1);
                        Items[item.Key] = item;
                        this.DropDown.Items.Add(item);
                        if (DropDown.SelectedItem == null && selectedValue == item.Key)
                            DropDown.SelectedItem = item;
                    }
                    else if (AddElementEmpty) {
                        ComboBoxItem item = new ComboBoxItem("", -1);
                        Items[item.Key] = item;
                        this.DropDown.Items.Add(item);
                        if (DropDown.SelectedItem == null && selectedValue == item.Key)
                            DropDown.SelectedItem = item;
                    }
                    else if (DropDown.SelectedItem != null && (DropDown.SelectedItem as ComboBoxItem).Key == -1)
                        DropDown.SelectedItem = null;
                    foreach (var item in items) {
                        this.DropDown.Items.Add(item);
                        Items[item.Key] = item;
                        // An item whose Name equals the string passed as selected is always
                        // selected, and later matches override earlier ones. Otherwise the first
                        // item matching selectedValue is chosen while nothing is selected yet.
                        if ((selected != null && item.Name == (string)selected) || (DropDown.SelectedItem == null && selectedValue == item.Key))
                            DropDown.SelectedItem = item;
                    }
                    UpdateWidth();
                });
        }

        public void FillComboBox()
        {
            // ToList snapshots the items before the overload clears the dictionary. A lazy Where
            // would otherwise enumerate the emptied dictionary and add nothing.
            FillComboBox(Items.Values.Where(i => i.Key != -1).ToList(), null);
        }

        /// <summary>
        /// Inserts or replaces the entry for Key, then rebuilds both lists from the dictionary.
        /// </summary>
        public void UpdateElement(int Key, string Name)
        {
            var changed = false;
            if (Items.TryGetValue(Key, out var item)) {
                if (!item.Name.Equals(Name))
                    changed = true;
            }
            else
                changed = true;
            Items[Key] = new ComboBoxItem(Name, Key);
            FillComboBox();
            if (changed) {
                FillComboBox();
            }
        }

        /// <summary>
        /// SelectedValue is set before items are added so AddItem can select the matching one.
        /// Items must be ComboBoxItem instances, and keys already in the dictionary are skipped.
        /// </summary>
        public void DoFilling(IList<ICaptionComboItem> items, int selected)
        {
            this.Items.Clear();
            this.DropDown.Items.Clear();
            this.SelectedValue = selected;
            foreach (ComboBoxItem item in items) {
                if (!this.Items.ContainsKey(item.Key))
                    this.AddItem(item);
            }
        }
        public void ClearAll()
        {
            Items.Clear();
            DropDown.Items.Clear();
        }
    }
}
