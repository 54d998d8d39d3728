/*
 * Exposes a reflected field as a PropertyDescriptor carrying the field's attributes, so
 * TypeDescriptor-based editors can read and write it like a property on the declaring type.
 */
namespace TA.Script
{
    using System;
    using System.ComponentModel;
    using System.Reflection;

    public class FieldPropertyDescriptor : PropertyDescriptor
    {
        private FieldInfo _field;

        public FieldPropertyDescriptor(FieldInfo field)
            : base(field.Name, (Attribute[])field.GetCustomAttributes(typeof(Attribute), true))
        {
            this._field = field;
        }

        public FieldInfo Field => _field;

        /// <summary>
        /// Two descriptors are equal when they wrap the same field, consistent with GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            FieldPropertyDescriptor other = obj as FieldPropertyDescriptor;
            return other != null && other._field.Equals(_field);
        }

        public override int GetHashCode() => _field.GetHashCode();

        public override bool IsReadOnly => false;

        /// <summary>
        /// Reset does nothing, and CanResetValue reports false to match.
        /// </summary>
        public override void ResetValue(object component) { }
        public override bool CanResetValue(object component) => false;

        public override bool ShouldSerializeValue(object component) => true;

        public override Type ComponentType => _field.DeclaringType;

        public override Type PropertyType => _field.FieldType;

        public override object GetValue(object component) => _field.GetValue(component);

        /// <summary>
        /// Raises ValueChanged after every write, so handlers added through AddValueChanged are
        /// notified.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            _field.SetValue(component, value);
            OnValueChanged(component, EventArgs.Empty);
        }
    }

}
