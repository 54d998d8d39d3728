namespace GUI
{
    /// <summary>
    /// A toolbar command as a window offers it: the action, the data it carries (e.g. a font for
    /// combo captions) and the caption group it sits in.
    /// </summary>
    public class ToolBarActionAndData
    {
        public ToolBarAction Action;
        public object Data;
        public AdSubMenus SubMenu;

        /// <summary>
        /// Space before the item in menus and toolbars; int.MinValue means none was set.
        /// </summary>
        public int LeftIndent = int.MinValue;

        /// <summary>
        /// Set by windows whose check buttons follow their own state; the caption asks it when
        /// drawing the button.
        /// </summary>
        public ButtonIsCheckedHandler ButtonIsChecked;

        public ToolBarActionAndData(ToolBarAction action)
            : this(action, null, AdSubMenus.asmUnused)
        {
        }

        public ToolBarActionAndData(ToolBarAction action, object data, AdSubMenus subMenu)
        {
            Action = action;
            Data = data;
            SubMenu = subMenu;
        }

        /// <summary>
        /// Windows build a new list of actions on every call, so two items are the same command
        /// when action and data match.
        /// </summary>
        /// <summary>
        /// The action's full name, shown as the caption button's tooltip.
        /// </summary>
        public string ToolbarCaption
        {
            get
            {
                var attribute = GUI.Charting.GUIObjectPropertiesControl.GetToolBarActionAttribute(Action);
                return attribute != null ? attribute.FullName : Action.ToString();
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as ToolBarActionAndData;
            return other != null && other.Action == Action && Equals(other.Data, Data);
        }

        public override int GetHashCode()
        {
            return (int)Action ^ (Data == null ? 0 : Data.GetHashCode());
        }

        public override string ToString()
        {
            return Action.ToString();
        }
    }
}
