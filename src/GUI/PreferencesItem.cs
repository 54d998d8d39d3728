namespace GUI
{
    using System.Collections.Generic;

    /// <summary>
    /// A page of a window's preferences: the main page made of preference modules, or the page of
    /// grid columns.
    /// </summary>
    public class PreferencesItem
    {
        public IList<IPreferencesModule> Modules { get; private set; }
        public bool IsColumns { get; private set; }

        private PreferencesItem(IList<IPreferencesModule> modules, bool isColumns)
        {
            Modules = modules;
            IsColumns = isColumns;
        }

        public static PreferencesItem Main(params IPreferencesModule[] modules)
        {
            return new PreferencesItem(modules, false);
        }

        public static PreferencesItem Columns
        {
            get { return new PreferencesItem(new IPreferencesModule[0], true); }
        }
    }
}
