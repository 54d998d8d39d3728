// Stand-in for DevExpress (namespaces DevExpress.XtraEditors.Controls, .Mask, .Repository).
// Written from the project's callers in GUI and DormeVio, not from the maker's code or documentation: only the
// types and members the project uses. Editor settings ("Properties") are plain values that the editors apply to the
// WinForms control each one derives from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.LookAndFeel;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Ellipsis, Close, Right, Left, Up, Down, Combo, Glyph, Plus, Minus, Redo, Undo, Delete, Search, Clear, Separator, DropDown, OK, SpinUp, SpinDown, SpinRight, SpinLeft, OpenFile }
    public enum TextEditStyles { Standard, HideTextEditor, DisableTextEditor }
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
    public enum CheckStyles { Standard, Radio, Style1, Style2, UserDefined }
    public enum EditValueChangedFiringMode { Default, Buffered }
    public enum PopupCloseMode { Normal, Cancel, Immediate, ButtonClick, CloseUpKey }
    public enum CameraMenuItemVisibility { Auto, Always, Never }

    /// <summary>A button of a button editor.</summary>
    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        /// <summary>
        /// This stub drops the superTip and enableImageTransparency arguments and has no properties
        /// for them, whereas the DevExpress EditorButton keeps both from this constructor.
        /// </summary>
        public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation,
            Image image, KeyShortcut shortcut, AppearanceObject appearance, string toolTip, object tag, object superTip, bool enableImageTransparency)
            : this(kind)
        {
            Caption = caption; Width = width; Enabled = enabled; Visible = visible; IsLeft = isLeft; ImageLocation = imageLocation; Image = image;
            Shortcut = shortcut; if (appearance != null) Appearance.Assign(appearance); ToolTip = toolTip; Tag = tag;
        }
        public ButtonPredefines Kind { get; set; }
        public string Caption { get; set; } = "";
        public int Width { get; set; } = -1;
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool IsLeft { get; set; }
        public ImageLocation ImageLocation { get; set; }
        public Image Image { get; set; }
        public KeyShortcut Shortcut { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string ToolTip { get; set; }
        public object Tag { get; set; }
        public int Index { get; internal set; }
    }

    public class EditorButtonCollection : System.Collections.ObjectModel.Collection<EditorButton>
    {
        public event EventHandler CollectionChanged;
        public void AddRange(EditorButton[] buttons) { foreach (var b in buttons) Add(b); }
        protected override void InsertItem(int index, EditorButton item) { base.InsertItem(index, item); Renumber(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Renumber(); }
        protected override void ClearItems() { base.ClearItems(); Renumber(); }
        void Renumber() { for (int i = 0; i < Count; i++) this[i].Index = i; CollectionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button) { Button = button; }
        public EditorButton Button { get; }
    }
    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
        public object OldValue { get; }
        public object NewValue { get; set; }
    }
    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    public class CloseUpEventArgs : EventArgs
    {
        public CloseUpEventArgs(object value) : this(value, true) { }
        public CloseUpEventArgs(object value, bool accept) : this(value, accept, PopupCloseMode.Normal) { }
        public CloseUpEventArgs(object value, bool accept, PopupCloseMode closeMode) { Value = value; AcceptValue = accept; CloseMode = closeMode; }
        public object Value { get; set; }
        public bool AcceptValue { get; set; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

    public class ClosedEventArgs : EventArgs
    {
        public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
        public PopupCloseMode CloseMode { get; }
    }
    public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

    public class CustomDisplayTextEventArgs : EventArgs
    {
        public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
        public object Value { get; }
        public string DisplayText { get; set; }
    }
    public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

    public class ComboBoxItemCollection : IList
    {
        readonly List<object> items = new List<object>();
        int updateCount;
        internal event EventHandler Changed;
        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; Fire(); } }
        public int Add(object item) { items.Add(item); Fire(); return items.Count - 1; }
        public void AddRange(ICollection collection) { foreach (var o in collection) items.Add(o); Fire(); }
        public void AddRange(object[] collection) { items.AddRange(collection); Fire(); }
        public void Insert(int index, object item) { items.Insert(index, item); Fire(); }
        public void Remove(object item) { items.Remove(item); Fire(); }
        public void RemoveAt(int index) { items.RemoveAt(index); Fire(); }
        public void Clear() { items.Clear(); Fire(); }
        public bool Contains(object item) { return items.Contains(item); }
        public int IndexOf(object item) { return items.IndexOf(item); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Fire(); } }
        public void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void Fire() { if (updateCount == 0) Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>An item of a combo box's list: its value.</summary>
    public class ComboBoxItem
    {
        public ComboBoxItem() { }
        public ComboBoxItem(object value) { Value = value; }
        public object Value { get; set; }
        public override string ToString() { return Convert.ToString(Value); }
    }

    public class ImageComboBoxItem : ComboBoxItem
    {
        public ImageComboBoxItem() { }
        public ImageComboBoxItem(object value) { Value = value; Description = Convert.ToString(value); }
        public ImageComboBoxItem(string description, object value, int imageIndex) { Description = description; Value = value; ImageIndex = imageIndex; }
        public ImageComboBoxItem(string description, int imageIndex) : this(description, description, imageIndex) { }
        public string Description { get; set; }
        public int ImageIndex { get; set; } = -1;
        public override string ToString() { return Description ?? Convert.ToString(Value); }
    }

    public class ImageComboBoxItemCollection : ComboBoxItemCollection
    {
    }

    public class RadioGroupItem
    {
        public RadioGroupItem() { }
        public RadioGroupItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; set; }
        public string Description { get; set; }
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
    }

    public class RadioGroupItemCollection : System.Collections.ObjectModel.Collection<RadioGroupItem>
    {
        internal event EventHandler Changed;
        public void AddRange(RadioGroupItem[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, RadioGroupItem item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo() { }
        public LookUpColumnInfo(string fieldName) { FieldName = fieldName; Caption = fieldName; }
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LookUpColumnInfoCollection : System.Collections.ObjectModel.Collection<LookUpColumnInfo>
    {
        public void AddRange(LookUpColumnInfo[] columns) { foreach (var c in columns) Add(c); }
    }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem() { }
        public CheckedListBoxItem(object value) { Value = value; }
        public CheckedListBoxItem(object value, bool isChecked) { Value = value; CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public CheckedListBoxItem(object value, string description, CheckState state) { Value = value; Description = description; CheckState = state; }
        public object Value { get; set; }
        public string Description { get; set; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; set; } = true;
        public override string ToString() { return Description ?? Convert.ToString(Value); }
    }

}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; }
        public string EditMask { get; set; } = "";
        public bool UseMaskAsDisplayFormat { get; set; }
        public bool IgnoreMaskBlank { get; set; } = true;
        public System.Globalization.CultureInfo Culture { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;

    public enum TimeEditStyle { SpinButtons, TouchUI }
    public enum ZoomingOperationMode { Default, MouseWheel, ControlMouseWheel }

    /// <summary>Settings of an editor. Setting a value raises PropertiesChanged; the editor that owns it applies them.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        // Designer code brackets its set-up with BeginInit/EndInit: nothing to defer here.
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public RepositoryItem()
        {
            Appearance.Changed += (s, e) => OnPropertiesChanged();
        }
        internal event EventHandler PropertiesChanged;
        protected internal void OnPropertiesChanged() { PropertiesChanged?.Invoke(this, EventArgs.Empty); }

        public string Name { get; set; }
        public object Tag { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel(null);
        public bool AutoHeight { get; set; } = true;
        public bool AllowFocused { get; set; } = true;
        public DefaultBoolean AllowHtmlDraw { get; set; }
        bool readOnly;
        public bool ReadOnly { get { return readOnly; } set { readOnly = value; OnPropertiesChanged(); } }
        /// <summary>
        /// Unlike DevExpress, where changing any setting notifies the owning editor, here only
        /// setters written with a backing field, such as ReadOnly, raise PropertiesChanged.
        /// BorderStyle, NullText, AutoHeight and the formats change silently.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        public string NullText { get; set; } = "";
        public int EditValueChangedDelay { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();

        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event CustomDisplayTextEventHandler CustomDisplayText;
        public event EventHandler Click;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;

        protected internal void RaiseEditValueChanged(object sender) { EditValueChanged?.Invoke(sender, EventArgs.Empty); }
        protected internal void RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); }
        protected internal void RaiseClick(object sender) { Click?.Invoke(sender, EventArgs.Empty); }
        protected internal void RaiseDoubleClick(object sender) { DoubleClick?.Invoke(sender, EventArgs.Empty); }
        protected internal void RaiseKeyDown(object sender, KeyEventArgs e) { KeyDown?.Invoke(sender, e); }

        /// <summary>The text a cell or editor shows for the value.</summary>
        public virtual string GetDisplayText(object value)
        {
            string text = value == null || value is DBNull ? NullText : DisplayFormat.GetDisplayText(value);
            if (CustomDisplayText != null)
            {
                var e = new CustomDisplayTextEventArgs(value, text);
                CustomDisplayText(this, e);
                text = e.DisplayText;
            }
            return text;
        }

        /// <summary>
        /// Assign here copies only the appearance, ReadOnly, AutoHeight, NullText, BorderStyle and
        /// the display format's type and string. No subclass overrides it, so masks, buttons,
        /// items, ranges, EditFormat and handlers are not copied either. DevExpress's Assign copies
        /// all the settings of the item.
        /// </summary>
        public virtual void Assign(RepositoryItem item)
        {
            if (item == null) return;
            Appearance.Assign(item.Appearance);
            ReadOnly = item.ReadOnly; AutoHeight = item.AutoHeight; NullText = item.NullText; BorderStyle = item.BorderStyle;
            DisplayFormat.FormatType = item.DisplayFormat.FormatType; DisplayFormat.FormatString = item.DisplayFormat.FormatString;
        }

        /// <summary>
        /// BeginUpdate does nothing in this stub, so every notifying setter called between
        /// BeginUpdate and EndUpdate raises PropertiesChanged at once, and EndUpdate raises it once
        /// more. In DevExpress, BeginUpdate holds change notifications back until the matching
        /// EndUpdate.
        /// </summary>
        public virtual void BeginUpdate() { }
        public virtual void EndUpdate() { OnPropertiesChanged(); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        int maxLength; char passwordChar;
        public MaskProperties Mask { get; } = new MaskProperties();
        public int MaxLength { get { return maxLength; } set { maxLength = value; OnPropertiesChanged(); } }
        public char PasswordChar { get { return passwordChar; } set { passwordChar = value; OnPropertiesChanged(); } }
        public CharacterCasing CharacterCasing { get; set; }
        public HorzAlignment HAlignment { get; set; }
        public DefaultBoolean AllowNullInput { get; set; }
        public string EditMask { get { return Mask.EditMask; } set { Mask.EditMask = value; } }
        /// <summary>Hint text for an empty editor (kept; the WinForms text box shows none).</summary>
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        public event KeyPressEventHandler KeyPress;
        protected internal void RaiseKeyPress(object sender, KeyPressEventArgs e) { KeyPress?.Invoke(sender, e); }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Vertical;
        public bool WordWrap { get; set; } = true;
        public bool AcceptsReturn { get; set; } = true;
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        TextEditStyles textEditStyle;
        public RepositoryItemButtonEdit()
        {
            Buttons.Add(new EditorButton(ButtonPredefines.Ellipsis));
            Buttons.CollectionChanged += (s, e) => OnPropertiesChanged();
        }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get { return textEditStyle; } set { textEditStyle = value; OnPropertiesChanged(); } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        /// <summary>
        /// This stub raises ButtonPressed and then ButtonClick from one call with the same
        /// arguments. In DevExpress, ButtonPressed fires when the mouse button goes down on the
        /// editor button, and ButtonClick fires only when the click completes.
        /// </summary>
        protected internal void RaiseButtonClick(object sender, EditorButton button)
        {
            var e = new ButtonPressedEventArgs(button);
            ButtonPressed?.Invoke(sender, e);
            ButtonClick?.Invoke(sender, e);
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.Combo)); }
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public PopupCloseMode CloseUpKey { get; set; }
        public event EventHandler Popup;
        public event CancelEventHandler QueryPopUp;
        public event CloseUpEventHandler CloseUp;
        public event ClosedEventHandler Closed;
        protected internal void RaisePopup(object sender) { Popup?.Invoke(sender, EventArgs.Empty); }
        protected internal bool RaiseQueryPopUp(object sender) { var e = new CancelEventArgs(); QueryPopUp?.Invoke(sender, e); return !e.Cancel; }
        protected internal void RaiseCloseUp(object sender, CloseUpEventArgs e) { CloseUp?.Invoke(sender, e); }
        protected internal void RaiseClosed(object sender, ClosedEventArgs e) { Closed?.Invoke(sender, e); }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items.Changed += (s, e) => OnPropertiesChanged(); }
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public int DropDownRows { get; set; } = 7;
        public bool Sorted { get; set; }
        public bool CaseSensitiveSearch { get; set; }
        public event MeasureItemEventHandler MeasureItem;
        public event EventHandler SelectedIndexChanged;
        protected internal void RaiseMeasureItem(object sender, MeasureItemEventArgs e) { MeasureItem?.Invoke(sender, e); }
        protected internal bool HasMeasureItem { get { return MeasureItem != null; } }
        protected internal void RaiseSelectedIndexChanged(object sender) { SelectedIndexChanged?.Invoke(sender, EventArgs.Empty); }
    }

    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        public HorzAlignment GlyphAlignment { get; set; }
        /// <summary>
        /// This Items hides the base combo box's Items, so code that reaches the item through a
        /// RepositoryItemComboBox reference sees a separate, empty list. DevExpress has one item
        /// collection for the image combo box.
        /// </summary>
        public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
        public RepositoryItemImageComboBox() { Items.Changed += (s, e) => OnPropertiesChanged(); }

        public override string GetDisplayText(object value)
        {
            foreach (ImageComboBoxItem i in Items)
                if (Equals(i.Value, value)) return i.Description;
            return base.GetDisplayText(value);
        }
    }

    public class RepositoryItemFontEdit : RepositoryItemComboBox
    {
        public RepositoryItemFontEdit()
        {
            foreach (var f in FontFamily.Families) Items.Add(f.Name);
        }
    }

    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public bool ShowWebColors { get; set; } = true;
        public ColorDialogOptions ColorDialogOptions { get; } = new ColorDialogOptions();
    }

    public class ColorDialogOptions
    {
        public bool ShowMakeWebSafeButton { get; set; } = true;
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public DateTime MinValue { get; set; } = DateTime.MinValue;
        public DateTime MaxValue { get; set; } = DateTime.MaxValue;
        public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
        public DevExpress.XtraEditors.Repository.VistaCalendarViewStyle VistaCalendarViewStyle { get; set; }
        public DefaultBoolean VistaDisplayMode { get; set; }
        public DefaultBoolean VistaEditTime { get; set; }
    }

    [Flags] public enum VistaCalendarViewStyle { Default = 0, MonthView = 1, YearView = 2, YearsGroupView = 4, CenturyView = 8 }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.SpinUp)); }
        public TimeEditStyle TimeEditStyle { get; set; }
        public DateTime TouchUIMinValue { get; set; } = DateTime.MinValue;
        public DateTime TouchUIMaxValue { get; set; } = DateTime.MaxValue;
    }

    public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
    {
        public bool AllowEditDays { get; set; } = true;
        public bool AllowEditSeconds { get; set; } = true;
        public TimeSpan MinValue { get; set; } = TimeSpan.Zero;
        public TimeSpan MaxValue { get; set; } = TimeSpan.MaxValue;
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        decimal maxValue, minValue, increment = 1; bool isFloatValue = true;
        public RepositoryItemSpinEdit() { Buttons.Clear(); Buttons.Add(new EditorButton(ButtonPredefines.SpinUp)); }
        public decimal MaxValue { get { return maxValue; } set { maxValue = value; OnPropertiesChanged(); } }
        public decimal MinValue { get { return minValue; } set { minValue = value; OnPropertiesChanged(); } }
        public decimal Increment { get { return increment; } set { increment = value; OnPropertiesChanged(); } }
        public bool IsFloatValue { get { return isFloatValue; } set { isFloatValue = value; OnPropertiesChanged(); } }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        string caption = ""; CheckStyles checkStyle;
        public string Caption { get { return caption; } set { caption = value ?? ""; OnPropertiesChanged(); } }
        public CheckStyles CheckStyle { get { return checkStyle; } set { checkStyle = value; OnPropertiesChanged(); } }
        public int RadioGroupIndex { get; set; } = -1;
        public bool AutoWidth { get; set; }
        public bool FullFocusRect { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        protected internal void RaiseCheckedChanged(object sender) { CheckedChanged?.Invoke(sender, EventArgs.Empty); }
        protected internal void RaiseCheckStateChanged(object sender) { CheckStateChanged?.Invoke(sender, EventArgs.Empty); }

        public override string GetDisplayText(object value) { return Equals(value, ValueChecked) ? "\u2611" : "\u2610"; }
    }


    public class RepositoryItemRadioGroup : RepositoryItem
    {
        public RepositoryItemRadioGroup() { Items.Changed += (s, e) => OnPropertiesChanged(); }
        public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
        public int Columns { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        public event EventHandler SelectedIndexChanged;
        protected internal void RaiseSelectedIndexChanged(object sender) { SelectedIndexChanged?.Invoke(sender, EventArgs.Empty); }
    }

    public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
    {
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public bool ShowFooter { get; set; } = true;
        public bool ShowHeader { get; set; } = true;
        public int DropDownRows { get; set; } = 7;

        /// <summary>ValueMember and DisplayMember; left empty on a dictionary, a pair's Key and Value.</summary>
        internal string ValueField { get { return string.IsNullOrEmpty(ValueMember) && DataSource is IDictionary ? "Key" : ValueMember; } }
        internal string DisplayField { get { return string.IsNullOrEmpty(DisplayMember) && DataSource is IDictionary ? "Value" : DisplayMember; } }

        /// <summary>The text of the DisplayMember of the row whose ValueMember equals the value.</summary>
        public override string GetDisplayText(object value)
        {
            var list = ListFromSource(DataSource);
            if (list != null && value != null && !string.IsNullOrEmpty(ValueField))
            {
                var props = ListBindingHelper.GetListItemProperties(list);
                var vp = props.Find(ValueField, true);
                var dp = string.IsNullOrEmpty(DisplayField) ? null : props.Find(DisplayField, true);
                if (vp != null)
                    foreach (var row in list)
                        if (Equals(vp.GetValue(row), value)) return dp == null ? Convert.ToString(row) : Convert.ToString(dp.GetValue(row));
            }
            return base.GetDisplayText(value);
        }

        internal static IList ListFromSource(object source)
        {
            var o = ListBindingHelper.GetList(source);
            return o as IList ?? (o is ICollection c ? new ArrayList(c) : null);
        }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
    {
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public int SortColumnIndex { get; set; }
    }

    public class RepositoryItemGridLookUpEdit : RepositoryItemLookUpEditBase
    {
        public XtraGrid.Views.Grid.GridView View { get; set; }

        /// <summary>The DataSource row whose ValueMember equals the key.</summary>
        public object GetRowByKeyValue(object keyValue)
        {
            var list = ListFromSource(DataSource);
            if (list == null || string.IsNullOrEmpty(ValueMember)) return null;
            var vp = ListBindingHelper.GetListItemProperties(list).Find(ValueMember, true);
            if (vp == null) return null;
            foreach (var row in list) if (Equals(vp.GetValue(row), keyValue)) return row;
            return null;
        }
    }

    public class RepositoryItemTreeListLookUpEdit : RepositoryItemLookUpEditBase
    {
        public XtraTreeList.TreeList TreeList { get; set; }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemButtonEdit
    {
        public string Caption { get; set; }
        public Color LinkColor { get; set; } = Color.Blue;
        public bool SingleClick { get; set; }
    }

    public class RepositoryItemRichTextEdit : RepositoryItem
    {
        public XtraRichEdit.DocumentFormat DocumentFormat { get; set; }
        public bool ShowCaretInReadOnly { get; set; } = true;
        public override string GetDisplayText(object value)
        {
            var s = Convert.ToString(value);
            return System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]*>", "");
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public System.Drawing.Drawing2D.InterpolationMode PictureInterpolationMode { get; set; }
        public bool AllowScrollViaMouseDrag { get; set; }
        public DefaultBoolean AllowZoomOnMouseWheel { get; set; }
        public double ZoomPercent { get; set; } = 100;
        public ContextMenuStrip ContextMenuStrip { get; set; }
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
        public bool ShowScrollBars { get; set; }
        public DefaultBoolean ShowZoomSubMenu { get; set; }
        public double ZoomAccelerationFactor { get; set; } = 1;
        public ZoomingOperationMode ZoomingOperationMode { get; set; }
        public bool ShowMenu { get; set; } = true;
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        int maximum = 10, minimum, tickFrequency = 1;
        public int Maximum { get { return maximum; } set { maximum = value; OnPropertiesChanged(); } }
        public int Minimum { get { return minimum; } set { minimum = value; OnPropertiesChanged(); } }
        public int TickFrequency { get { return tickFrequency; } set { tickFrequency = value; OnPropertiesChanged(); } }
        public bool ShowValueToolTip { get; set; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Maximum { get; set; } = 100;
        public int Minimum { get; set; }
        public int Step { get; set; } = 10;
        public bool ShowTitle { get; set; }
        public bool PercentView { get; set; } = true;
    }

    public class RepositoryItemCollection : System.Collections.ObjectModel.Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items) { foreach (var i in items) Add(i); }
        /// <summary>
        /// Any name not matched below, including editors DevExpress registers such as DateEdit or
        /// LookUpEdit, gives a RepositoryItemTextEdit here. DevExpress creates the repository item
        /// of the named editor.
        /// </summary>
        public RepositoryItem Add(string editorTypeName)
        {
            RepositoryItem item;
            switch (editorTypeName)
            {
                case "CheckEdit": item = new RepositoryItemCheckEdit(); break;
                case "SpinEdit": item = new RepositoryItemSpinEdit(); break;
                case "ComboBoxEdit": item = new RepositoryItemComboBox(); break;
                case "ButtonEdit": item = new RepositoryItemButtonEdit(); break;
                default: item = new RepositoryItemTextEdit(); break;
            }
            Add(item);
            return item;
        }
    }

}

