namespace GUI
{
    using System;

    /// <summary>
    /// A window's own index over a manager's values: its name (one index per name), the values it
    /// takes and the window using it (Engine.GetIndex adds the index and subscribes the window).
    /// </summary>
    public class FilteredIndexProperties<TValue>
    {
        public FilteredIndexProperties(string name, Func<TValue, bool> filter, int subscriber)
        {
            Name = name;
            Filter = filter;
            Subscriber = subscriber;
        }

        public string Name { get; private set; }

        public Func<TValue, bool> Filter { get; private set; }

        public int Subscriber { get; private set; }
    }
}
