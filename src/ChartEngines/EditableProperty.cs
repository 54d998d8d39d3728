/*
 * An attribute that holds UI metadata for an editable parameter. It stores a label, description,
 * allowed values, order, horizontal position, size, height, a critical flag, a linked name, and
 * the artificial and visible flags. The second constructor chains to the first and then overrides
 * left. Every field can be changed later through its property.
 */
using System;

namespace ChartEngines
{
    public class EditableProperty : System.Attribute
    {
        public const int ParameterWidth = 40;
        public const int ParameterMiddleWidth = 120;
        public const int ParameterLargeWidth = 200;

        protected string description;
        protected string label;
        protected object[] values;
        protected int order;
        protected int left;
        protected int size;
        protected int height;
        protected bool critical;
        protected bool artificial;
        protected bool visible;
        protected string linked;

        /// <summary>
        /// Height defaults to 23, critical to false and linked to empty. Artificial always starts
        /// false, visible true and left 0; only the property setters or the second constructor
        /// change them.
        /// </summary>
        public EditableProperty(string f_label, string f_description, object[] f_values, int f_order, int f_size, int f_height = 23, bool f_critical = false, string linked2 = "")
        {
            description = f_description;
            label = f_label;
            values = f_values;
            order = f_order;
            size = f_size;
            height = f_height;
            critical = f_critical;
            artificial = false;
            visible = true;
            left = 0;
            linked = linked2;
        }

        /// <summary>
        /// Sets every field through the first constructor, then replaces its left of 0 with f_left.
        /// </summary>
        public EditableProperty(string f_label, string f_description, object[] f_values, int f_order, int f_size, int f_height, bool f_critical, int f_left, string linked2 = "")
            : this(f_label, f_description, f_values, f_order, f_size, f_height, f_critical, linked2)
        {
            left = f_left;
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        public object[] Values
        {
            get { return values; }
            set { values = value; }
        }

        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }

        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public bool Critical
        {
            get { return critical; }
            set { critical = value; }
        }

        public bool Artificial
        {
            get { return artificial; }
            set { artificial = value; }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        public string Linked
        {
            get { return linked; }
            set { linked = value; }
        }

        public override string ToString()
        {
            // A label of "Period" and a description of "Bars" give "Period; Bars".
            return string.Format("{0}; {1}", Label, Description);
        }
    }
}
