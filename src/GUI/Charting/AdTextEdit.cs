/*
 * A DevExpress text editor that exposes its text as a typed value through ControlValue. It parses
 * the text with GUIObjectPropertiesControl.TryConvert and falls back to the last value assigned
 * when parsing fails. ControlValueChanged is raised when focus leaves the editor.
 */
using DevExpress.XtraEditors;
using GUI.Controls;
using System;
using System.Windows.Forms;

namespace GUI.Charting
{
    public class AdTextEdit:TextEdit,ITorlafenControl
    {
        Type _valueType=typeof(string);
        object InitialValue;

        public object ControlValue
        {
            get 
            {
                // For string values the raw text is returned with no conversion.
                if (_valueType == typeof(string)) return Text;

                object result;
                bool convOk = GUIObjectPropertiesControl.TryConvert(_valueType, this.Text, out result);

                // If the text cannot be parsed, for example "abc" for an int value type, the
                // getter returns the value last assigned through the setter, not null.
                if (convOk == false || result == null)
                {
                    result = InitialValue;
                }
                return result;
            }
            set 
            { 
                // The value must not be null, since ToString is called on it. It is kept as the
                // fallback for failed conversions.
                InitialValue = value;
                this.Text = value.ToString();
            }
        }

        public Type ValueType
        {
            get
            {
                return _valueType;
            }
            set
            {
                SetValueType(value);
            }
        }

        private void SetValueType(Type value)
        {
            _valueType = value;
        }

        public AdTextEdit()
        {
            // Tied to Leave, so listeners hear of a change once, when focus moves away, not on
            // each keystroke. The event fires on every Leave, even if the text is unchanged.
            this.Leave += new EventHandler(AdTextEdit_TextChanged);
        }

        void AdTextEdit_TextChanged(object sender, EventArgs e)
        {
            if (ControlValueChanged != null)
            {
                ControlValueChanged(this, new EventArgs());
            }
        }
        public event EventHandler ControlValueChanged;
        public void PrepareControl(AcPropertyDefinition prop)
        {
            
        }

        /// <summary>
        /// Routes the interface's Visible to the control's own Visible property.
        /// </summary>
        bool ITorlafenControl.Visible { get => Visible; set => Visible=value; }
    }
}
