/*
 * A strip 20 pixels high for editing one level: a spin editor 80 pixels wide on the left and a
 * colour editor that fills the rest.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GUI.Controls;

namespace GUI.Charting
{
    /// <summary>Editor of a level (AcValueWithColor): its value and its colour.</summary>
    public class ValueWithColorEditor : UserControl
    {
        public SpinEdit _Value;
        public ExtendedColorEdit _Color;

        public ValueWithColorEditor()
        {
            _Value = new SpinEdit { Dock = DockStyle.Left, Width = 80 };
            _Color = new ExtendedColorEdit { Dock = DockStyle.Fill };
            // WinForms docks controls from the last one added to the first. The left-docked spin
            // editor is therefore placed first, and the fill-docked colour editor takes the width
            // that is left.
            Controls.Add(_Color);
            Controls.Add(_Value);
            Height = 20;
        }
    }
}
