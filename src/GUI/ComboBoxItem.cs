/*
 * Pairs a display name with an integer key and an optional tag for list controls. ToString returns
 * the name, which a combo box shows when no display member is set.
 */
using Core;

namespace GUI
{
    public class ComboBoxItem : ICaptionComboItem
    {
        public string Name;
        public int Key;
        public object Tag;

        public ComboBoxItem(string name, int key)
        {
            Name = name;
            Key = key;
        }

        public ComboBoxItem(string name, int key, object tag)
            : this(name, key)
        {
            Tag = tag;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
