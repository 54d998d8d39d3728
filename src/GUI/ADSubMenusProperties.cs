namespace GUI
{
    /// <summary>
    /// Captions of the toolbar groups (AdSubMenus).
    /// </summary>
    public static class ADSubMenusProperties
    {
        public static readonly GroupNameList GroupNames = new GroupNameList();

        /// <summary>
        /// A group's caption is the caption of the toolbar action its ToolBarGroupAttribute names;
        /// null for a group without one.
        /// </summary>
        public class GroupNameList
        {
            public string this[AdSubMenus group]
            {
                get
                {
                    var groupAttribute = Charting.GUIObjectPropertiesControl.GetDescriptionAttribute<ToolBarGroupAttribute>(group);
                    if (groupAttribute == null || groupAttribute.Action == ToolBarAction.None)
                        return null;
                    var actionAttribute = Charting.GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(groupAttribute.Action);
                    return actionAttribute == null ? null : actionAttribute.FullName;
                }
            }
        }
    }
}
