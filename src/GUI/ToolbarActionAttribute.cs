/*
 * Carries a toolbar action's display settings as an attribute on fields, read back through its
 * get-only properties. Each longer constructor chains to a shorter one and then sets only its own
 * extra arguments. Values that the chosen overload does not take keep their defaults: Button as
 * the control type, zero combo width, false for both Show flags, and null for the other strings.
 */
namespace GUI
{
    using System;

    /// <summary>
    /// Describes how a ToolBarAction shows on a caption toolbar and in menus: its group, names,
    /// images, kind of control and width. Constructors follow the argument lists in ToolBarAction.cs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ToolbarActionAttribute : Attribute
    {
        private string _imageName;
        /// <summary>
        /// Only the constructors that take a buttonImageName set this. When it is null,
        /// ButtonImageName falls back to the raw _imageName, not to ImageName. So an action with
        /// neither image gives null from ButtonImageName but "" from ImageName.
        /// </summary>
        private string _buttonImageName;

        public AdSubMenus SubMenu { get; private set; }
        public ToolBarAction Action { get; private set; }
        public string FullName { get; private set; }
        public string ShortName { get; private set; }

        /// <summary>
        /// Never null: an action without an image has "" here, so callers test ImageName != "".
        /// </summary>
        public string ImageName { get { return _imageName ?? ""; } }
        public string ImageNameOver { get; private set; }
        public string ImageNameChecked { get; private set; }
        public string ImageNameCheckedOver { get; private set; }
        public string Text { get; private set; }

        /// <summary>
        /// The image drawn on the caption button; the action's image when none is given.
        /// </summary>
        public string ButtonImageName { get { return _buttonImageName ?? _imageName; } }
        public ControlType ControlType { get; private set; }
        public string ToolTip { get; private set; }
        public int MinWidth { get; private set; }
        public int ComboBoxWidth { get; private set; }
        /// <summary>
        /// Both flags stay false unless the last constructor is used.
        /// </summary>
        public bool ShowInToolbar { get; private set; }
        public bool ShowInMenu { get; private set; }

        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName, int minWidth)
        {
            SubMenu = subMenu;
            Action = action;
            FullName = fullName;
            ShortName = shortName;
            MinWidth = minWidth;
            // Every chain ends here, so each attribute starts as a button. The combo and
            // control-type constructors overwrite this after their chained call.
            ControlType = ControlType.Button;
        }

        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName, string imageName, int minWidth)
            : this(subMenu, action, fullName, shortName, minWidth)
        {
            _imageName = imageName;
        }

        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName, string imageName, string text, int minWidth)
            : this(subMenu, action, fullName, shortName, imageName, minWidth)
        {
            Text = text;
        }

        /// <summary>
        /// The width is the fourth argument, before shortName, and that position tells this
        /// overload apart from the one taking imageName and text. This overload sets no image, so
        /// ImageName is "" for combos built this way.
        /// </summary>
        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, int comboBoxWidth, string shortName, string text, int minWidth)
            : this(subMenu, action, fullName, shortName, minWidth)
        {
            ComboBoxWidth = comboBoxWidth;
            Text = text;
            ControlType = ControlType.Combo;
        }

        /// <summary>
        /// Chains through the text constructor, so imageName, text and toolTip are all set.
        /// </summary>
        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName, string imageName, string text, string toolTip, int minWidth)
            : this(subMenu, action, fullName, shortName, imageName, text, minWidth)
        {
            ToolTip = toolTip;
        }

        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName,
            string imageName, string imageNameOver, string imageNameChecked, string imageNameCheckedOver, ControlType controlType, int minWidth)
            : this(subMenu, action, fullName, shortName, imageName, minWidth)
        {
            ImageNameOver = imageNameOver;
            ImageNameChecked = imageNameChecked;
            ImageNameCheckedOver = imageNameCheckedOver;
            // Set after the chained call, so the given type replaces the Button default.
            ControlType = controlType;
        }

        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName,
            string imageName, string imageNameOver, string imageNameChecked, string imageNameCheckedOver,
            string text, string buttonImageName, ControlType controlType, string toolTip, int minWidth)
            : this(subMenu, action, fullName, shortName, imageName, imageNameOver, imageNameChecked, imageNameCheckedOver, controlType, minWidth)
        {
            Text = text;
            _buttonImageName = buttonImageName;
            ToolTip = toolTip;
        }

        /// <summary>
        /// The only constructor that can turn ShowInToolbar and ShowInMenu on.
        /// </summary>
        public ToolbarActionAttribute(AdSubMenus subMenu, ToolBarAction action, string fullName, string shortName,
            string imageName, string imageNameOver, string imageNameChecked, string imageNameCheckedOver,
            string text, string buttonImageName, ControlType controlType, string toolTip, int minWidth, bool showInToolbar, bool showInMenu)
            : this(subMenu, action, fullName, shortName, imageName, imageNameOver, imageNameChecked, imageNameCheckedOver, text, buttonImageName, controlType, toolTip, minWidth)
        {
            ShowInToolbar = showInToolbar;
            ShowInMenu = showInMenu;
        }
    }
}
