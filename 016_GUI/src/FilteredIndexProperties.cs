using System;

namespace GUI
{
    /// <summary>
    /// A window's own index over a manager's values: its name and the values it takes.
    /// </summary>
    public class FilteredIndexProperties<T>
    {
        public FilteredIndexProperties(string name, Func<T, bool> filter)
        {
            Name = name;
            Filter = filter;
        }

        public string Name { get; private set; }

        public Func<T, bool> Filter { get; private set; }
    }
}
