/*
 * Builds a scrollable form with one label and editor row for each public field or property that
 * carries an EditableProperty attribute, read from a subject and, for a script indicator, also
 * from the indicator it wraps. Fill must run first: it resets all state, picks an editor by the
 * member's value type, and stores each starting value as oldValue. UpdateElements hides or shows
 * rows by label and lays them out again. ApplyChanges compares each editor's value with its
 * oldValue and writes back only the values that differ. Check box and combo changes are passed on
 * through the public events.
 */
namespace GUI.Charting
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using ChartEngines;
    using ChartEngines.Interfaces;
    using DevExpress.XtraEditors;
    using SELRABEX.Common.DataStructures;
    using TA.Script;

    /// <summary>
    /// Property editor of a chart object (series, axis, indicator, drawing): one row per member
    /// marked [EditableProperty] (label + editor chosen by the member's type), in Order.
    /// ApplyChanges writes the edited values back. The static helpers read the description
    /// attributes of enum members.
    /// </summary>
    public class GUIObjectPropertiesControl : XtraUserControl
    {
        /// <summary>
        /// Default row height, and the cut-off for multi-line text: a string member whose Height is
        /// over 23 gets a memo editor. Rows are spaced by their editor's height plus 2.
        /// </summary>
        private const int RowHeight = 23;
        /// <summary>
        /// Editors start at x = 130 + Left. Labels are 130 - 8 = 122 pixels wide.
        /// </summary>
        private const int LabelWidth = 130;

        /// <summary>
        /// Keyed by attribute type and enum value, so each pair is looked up by reflection only
        /// once. The dictionary is static and concurrent, so every instance and thread shares it,
        /// and a null result is stored as well.
        /// </summary>
        private static readonly ConcurrentDictionary<Tuple<Type, Enum>, Attribute> AttributeCache =
            new ConcurrentDictionary<Tuple<Type, Enum>, Attribute>();

        /// <summary>
        /// Rows in display order. A row's RowIndex equals its position in this list.
        /// </summary>
        private readonly List<AcPropertyDefinition> _properties = new List<AcPropertyDefinition>();
        // Rows hidden by UpdateElements (an editor's Visible reads false while the panel is hidden).
        private readonly HashSet<AcPropertyDefinition> _hidden = new HashSet<AcPropertyDefinition>();

        /// <summary>
        /// Raised for every combo change, after OnSeriesStyleChanged when that event applies.
        /// </summary>
        public event ComboSelectChanged OnComboSelectChanged;
        public event CheckBoxChanged OnCheckBoxChanged;
        public event ComboSelectChanged OnSeriesStyleChanged;
        /// <summary>
        /// Raised once all rows exist but before they are laid out, so a handler that hides rows
        /// through UpdateElements changes the height Fill returns.
        /// </summary>
        public event ExternalFill PostFill;

        public GUIObjectPropertiesControl()
        {
            // Rows that do not fit in the control's height can be scrolled into view.
            AutoScroll = true;
        }

        /// <summary>
        /// The object being edited.
        /// </summary>
        public object Subject { get; private set; }

        #region Enum descriptions

        /// <summary>
        /// The attribute of type T on the enum member, or null; of members sharing the value (the
        /// styles' other names), the one that has it.
        /// </summary>
        public static T GetDescriptionAttribute<T>(Enum value) where T : Attribute
        {
            // A null value returns null before the cache is used.
            if (value == null)
                return null;
            // Boxed enums are equal when their type and value match, so aliases that share a
            // number share one cache entry. Example: with A = 1 and B = 1, where only B has the
            // attribute, both A and B return B's attribute.
            return (T)AttributeCache.GetOrAdd(Tuple.Create(typeof(T), value), key =>
            {
                // An enum's public static fields are its members. GetValue(null) returns each
                // member as a boxed enum, which can be compared with the key.
                FieldInfo field = key.Item2.GetType().GetFields(BindingFlags.Public | BindingFlags.Static)
                    .FirstOrDefault(f => f.IsDefined(typeof(T), false) && Equals(f.GetValue(null), key.Item2));
                // A value with no member carrying the attribute stores null, so later calls also
                // get null without repeating the reflection.
                return field == null ? null : Attribute.GetCustomAttribute(field, typeof(T));
            });
        }

        public static ToolbarActionAttribute GetToolBarActionAttribute(ToolBarAction action)
        {
            return GetDescriptionAttribute<ToolbarActionAttribute>(action);
        }

        /// <summary>
        /// The item a list shows for an enum member: its SeriesStyleDescription, else its
        /// EnumDescriptionAttribute, else the value.
        /// </summary>
        public static object GetDescription(Enum value)
        {
            // Any attribute object or enum value can end up as a combo item, so the result is
            // typed as object.
            return (object)GetDescriptionAttribute<SeriesStyleDescription>(value)
                   ?? (object)GetDescriptionAttribute<EnumDescriptionAttribute>(value)
                   ?? value;
        }

        /// <summary>
        /// Parses text into the type (through its Parse); false when it does not parse.
        /// </summary>
        public static bool TryConvert(Type type, string text, out object result)
        {
            // Any exception thrown by Convert means false with a null result. No exception reaches
            // the caller.
            try
            {
                result = AcPropertyDefinition.Convert(type, text);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        #endregion

        #region Fill

        /// <summary>
        /// Builds the rows for the object (members whose label or name is in exclude are left
        /// out) and returns the height they take.
        /// </summary>
        public int Fill(Control owner, object subject, string[] exclude = null)
        {
            // Paired with ResumeLayout in the finally block, so layout also resumes on the early
            // return for a null subject.
            SuspendLayout();
            try
            {
                // Removes the previous subject's rows, including any hidden ones, before the new
                // subject is read.
                Controls.Clear();
                _properties.Clear();
                _hidden.Clear();
                // Subject is updated even when it is null. In that case there are no rows and the
                // height is 0.
                Subject = subject;
                if (subject == null)
                    return 0;

                // A script indicator's members are read from the wrapper and from its Indicator.
                // When Indicator is null, target falls back to the subject and only one pass runs.
                object target = subject is ciScriptIndicator ? (object)((ciScriptIndicator)subject).Indicator ?? subject : subject;
                // The script's function parameters are matched to rows by label below.
                List<AdsFuncParameter> parameters = subject is ciScriptIndicator ? ((ciScriptIndicator)subject).GetFuncParameters() : null;

                var members = new List<AcPropertyDefinition>();
                // The subject is scanned first, so on a name clash its member wins and the
                // target's member is skipped.
                foreach (var owningObject in target == subject ? new[] { subject } : new[] { subject, target })
                {
                    foreach (MemberInfo member in owningObject.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance)
                                                              .Where(m => m is FieldInfo || m is PropertyInfo))
                    {
                        // The attribute is searched with inherit set to true. Members without it,
                        // or with Visible false, get no row.
                        var attribute = (EditableProperty)Attribute.GetCustomAttribute(member, typeof(EditableProperty), true);
                        if (attribute == null || !attribute.Visible)
                            continue;
                        // An exclude entry matches either the attribute's label or the member's
                        // name.
                        if (exclude != null && (exclude.Contains(attribute.Label) || exclude.Contains(member.Name)))
                            continue;
                        if (members.Any(p => p.MInfo.Name == member.Name))
                            continue;
                        var definition = new AcPropertyDefinition(subject, member, attribute);
                        if (parameters != null)
                            definition.Parameter = parameters.FirstOrDefault(p => p.parName == attribute.Label);
                        members.Add(definition);
                    }
                }

                int y = 0;
                // OrderBy is stable, so rows with the same Order keep the order in which they were
                // found.
                foreach (var definition in members.OrderBy(p => p.CProperty.Order))
                {
                    // A member whose type has no editor gets neither an editor nor a label.
                    var editor = CreateEditor(definition);
                    if (editor == null)
                        continue;
                    // The label is inset 4 pixels and sits 3 pixels below the row top, so it lines
                    // up with the editor text.
                    var label = new LabelControl
                    {
                        Text = definition.CProperty.Label,
                        AutoSizeMode = LabelAutoSizeMode.None,
                        Location = new Point(4, y + 3),
                        Size = new Size(LabelWidth - 8, RowHeight - 4)
                    };
                    var control = (Control)editor;
                    control.Location = new Point(LabelWidth + definition.CProperty.Left, y);
                    // Width is Size, or 120 when Size is not set. Height is Height - 2, but never
                    // less than 21. Example: Height 60 gives 58, while Height 0 or 10 gives 21.
                    control.Size = new Size(definition.CProperty.Size > 0 ? definition.CProperty.Size : 120,
                                            Math.Max(RowHeight - 2, definition.CProperty.Height > 0 ? definition.CProperty.Height - 2 : RowHeight - 2));
                    Controls.Add(label);
                    Controls.Add(control);
                    // The editor is linked before PrepareControl is called and before its value is
                    // set, so both steps can reach the definition's controls.
                    definition.LinkToControl(editor, label);
                    // Taken before the Add below, so it equals the row's position in _properties.
                    definition.RowIndex = _properties.Count;
                    editor.PrepareControl(definition);
                    object value = definition.GetValue();
                    // The value read at fill time is the baseline that ApplyChanges compares
                    // against. A null value leaves the editor at its default.
                    definition.oldValue = value;
                    if (value != null)
                        editor.ControlValue = value;
                    // Handlers are attached after the starting value is set, so setting it raises
                    // none of this control's events.
                    HookEvents(definition, editor);
                    _properties.Add(definition);
                    y += control.Height + 2;
                }

                if (PostFill != null)
                    PostFill(this);
                // The returned height counts only the rows that are visible after PostFill.
                return LayoutRows();
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// The editor for the member's type: check box, list (enums, given values), colour,
        /// font, pen, grid line, date or text.
        /// </summary>
        private ITorlafenControl CreateEditor(AcPropertyDefinition definition)
        {
            // The checks run in order and the first match wins. bool comes before the list
            // editors, and a tall string comes before the plain text editor.
            Type type = definition.GetValueType();
            if (type == typeof(bool))
                return new AdCheckEdit { Name = "chk" + definition.MInfo.Name, Text = "" };
            // A Values list overrides the member's type: any member that has Values gets a pick
            // list.
            if (type.IsEnum || definition.CProperty.Values != null)
            {
                var combo = new AdComboBoxEdit { Name = "cbx" + definition.MInfo.Name };
                // The user can only pick a listed item and cannot type free text.
                combo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                if (definition.CProperty.Values != null)
                    combo.Properties.Items.AddRange(definition.CProperty.Values);
                else
                    foreach (var item in Enum.GetValues(type).Cast<Enum>().Select(GetDescription).Distinct())
                        combo.Properties.Items.Add(item);
                return combo;
            }
            if (type == typeof(Color))
                return new ExtendedColorEdit { Name = "clr" + definition.MInfo.Name };
            if (type == typeof(AcFont))
                return new AdFontEdit { Name = "fnt" + definition.MInfo.Name };
            if (type == typeof(Pen))
                return new ExtraPenEdit { Name = "pen" + definition.MInfo.Name };
            if (type == typeof(AcGridPen))
                return new GUI.Charting.Controls.GridEdit { Name = "grd" + definition.MInfo.Name };
            if (type == typeof(AcValueWithCheck))
                return new AcBoundControl { Name = "bnd" + definition.MInfo.Name };
            if (type == typeof(DateTime))
                return new AdDateTimeEdit { Name = "dte" + definition.MInfo.Name };
            if (type == typeof(string) && definition.CProperty.Height > RowHeight)
                return new AdMemoEdit { Name = "mem" + definition.MInfo.Name };
            // IsPrimitive also covers numeric types such as int, double and char, but not decimal,
            // which is why decimal is checked separately. ValueType tells the text editor which
            // type the text stands for.
            if (type == typeof(string) || type.IsPrimitive || type == typeof(decimal))
                return new AdTextEdit { Name = "txt" + definition.MInfo.Name, ValueType = type };
            // Any other type gets no editor, so Fill skips the member.
            return null;
        }

        private void HookEvents(AcPropertyDefinition definition, ITorlafenControl editor)
        {
            var control = (Control)editor;
            // Only check boxes and combos forward their changes. The editor control itself is
            // passed to the handler as the second argument.
            if (editor is AdCheckEdit)
                editor.ControlValueChanged += (s, e) =>
                {
                    if (OnCheckBoxChanged != null)
                        OnCheckBoxChanged(this, control);
                };
            else if (editor is AdComboBoxEdit)
                editor.ControlValueChanged += (s, e) =>
                {
                    // One combo change can raise two events: first the style event when the picked
                    // item is a SeriesStyleDescription, then the general combo event.
                    if (((AdComboBoxEdit)editor).SelectedItem is SeriesStyleDescription && OnSeriesStyleChanged != null)
                        OnSeriesStyleChanged(this, control);
                    if (OnComboSelectChanged != null)
                        OnComboSelectChanged(this, control);
                };
        }

        /// <summary>
        /// Places the visible rows one under the other; returns their height.
        /// </summary>
        private int LayoutRows()
        {
            // Hidden rows take no space and the rows below move up. Example: three rows 21 high
            // with the middle one hidden get tops 0 and 23, and the method returns 46.
            int y = 0;
            foreach (var definition in _properties)
            {
                var control = (Control)definition.LinkedControl;
                bool visible = !_hidden.Contains(definition);
                // A label is always shown or hidden together with its editor.
                control.Visible = definition.LinkedLabel.Visible = visible;
                if (!visible)
                    continue;
                control.Top = y;
                definition.LinkedLabel.Top = y + 3;
                y += control.Height + 2;
            }
            return y;
        }

        #endregion

        public AcPropertyDefinition GetPropertyByLabel(string label)
        {
            // Returns the first row with the label, or null when none matches.
            return _properties.FirstOrDefault(p => p.CProperty.Label == label);
        }

        /// <summary>
        /// Shows or hides the rows with these labels.
        /// </summary>
        public void UpdateElements(string[] labels, bool visible)
        {
            // Labels that match no row are ignored, and because _hidden is a set, hiding a row
            // twice does nothing extra.
            foreach (var definition in _properties.Where(p => labels.Contains(p.CProperty.Label)))
                if (visible)
                    _hidden.Remove(definition);
                else
                    _hidden.Add(definition);
            LayoutRows();
        }

        /// <summary>
        /// Writes the edited values that changed into the object. changed receives them;
        /// needRebuild is set when one of them is Critical. False when a value could not be set.
        /// </summary>
        public bool ApplyChanges(out bool callOnPropertyChanged, out bool needRebuild, List<AcPropertyDefinition> changed)
        {
            // The out values are set before the loop, so they are false when there are no rows.
            callOnPropertyChanged = false;
            needRebuild = false;
            bool ok = true;
            foreach (var definition in _properties)
            {
                object value = definition.LinkedControl.ControlValue;
                // Equals handles null and compares boxed values by value, so a row is skipped when
                // its editor still holds the value last read.
                if (Equals(value, definition.oldValue))
                    continue;
                try
                {
                    // The last argument is true when the editor returned text rather than a typed
                    // value.
                    definition.SetValue(definition.GetValueType(), value, value is string);
                    // Re-read from the object, so the baseline matches what the setter actually
                    // stored. A second ApplyChanges then writes nothing for this row.
                    definition.oldValue = definition.GetValue();
                    // The caller's list must not be null. Changed rows are appended to it and the
                    // list is never cleared here.
                    changed.Add(definition);
                    callOnPropertyChanged = true;
                    if (definition.CProperty.Critical)
                        needRebuild = true;
                }
                catch (Exception ex)
                {
                    // A failing row does not stop the others. Its oldValue is kept, so the next
                    // ApplyChanges tries that row again.
                    ok = false;
                    SELRABEX.Common.Helpers.LogFileManager.AddError("GUIObjectPropertiesControl.ApplyChanges " + definition, ex, "error");
                }
            }
            return ok;
        }

        /// <summary>
        /// Gives the labels the current skin's text colour.
        /// </summary>
        public void ApplySkin()
        {
            // Each label takes this control's ForeColor. Invalidate(true) also repaints the child
            // controls.
            foreach (var definition in _properties)
                definition.LinkedLabel.ForeColor = ForeColor;
            Invalidate(true);
        }
    }
}
