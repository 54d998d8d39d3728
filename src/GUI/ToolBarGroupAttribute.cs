namespace GUI
{
    using System;

    /// <summary>
    /// Names the action that opens a toolbar group (AdSubMenus member); None for groups without one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ToolBarGroupAttribute : Attribute
    {
        public ToolBarAction Action { get; private set; }

        public ToolBarGroupAttribute(ToolBarAction action)
        {
            Action = action;
        }
    }
}
