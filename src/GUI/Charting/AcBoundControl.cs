using System;
using System.Globalization;
using System.Windows.Forms;
using ChartEngines.Interfaces;
using DevExpress.XtraEditors;

namespace GUI.Charting
{
    /// <summary>
    /// Property-grid editor of a bound that may be set or not (AcValueWithCheck, e.g. an axis's
    /// minimum and maximum): the box says whether the bound is set, the field holds its value.
    /// </summary>
    public class AcBoundControl : XtraUserControl, ITorlafenControl
    {
        private readonly CheckEdit _allowed;
        private readonly TextEdit _value;
        private AcValueWithCheck _initial = new AcValueWithCheck();

        public AcBoundControl()
        {
            _allowed = new CheckEdit { Dock = DockStyle.Left, Width = 20 };
            _value = new TextEdit { Dock = DockStyle.Fill };
            Controls.Add(_value);
            Controls.Add(_allowed);
            _allowed.CheckedChanged += (s, e) =>
            {
                _value.Enabled = _allowed.Checked;
                OnControlValueChanged();
            };
            _value.Leave += (s, e) => OnControlValueChanged();
        }

        /// <summary>
        /// The edited bound; the object given is handed back while nothing was changed, so an
        /// unchanged bound is not written again.
        /// </summary>
        public object ControlValue
        {
            get
            {
                double value;
                if (!double.TryParse(_value.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                    value = _initial.Value;
                if (_initial.Allowed == _allowed.Checked && _initial.Value == value)
                    return _initial;
                return new AcValueWithCheck(value, _allowed.Checked);
            }
            set
            {
                _initial = value as AcValueWithCheck ?? new AcValueWithCheck();
                _allowed.Checked = _initial.Allowed;
                _value.Text = _initial.Value.ToString(CultureInfo.CurrentCulture);
                _value.Enabled = _initial.Allowed;
            }
        }

        public event EventHandler ControlValueChanged;

        private void OnControlValueChanged()
        {
            if (ControlValueChanged != null)
                ControlValueChanged(this, EventArgs.Empty);
        }

        public void PrepareControl(AcPropertyDefinition prop)
        {
        }
    }
}
