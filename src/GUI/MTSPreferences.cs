/*
 * Edits the colors and font sizes of a TwoRowsControl for the first and second rows, the selected
 * row, grouping headers and the counter. FillParamsFromControl copies the control's values into
 * the editors, and Apply writes the edited values back. Call FillParamsFromControl first, or Apply
 * pushes the designer defaults of Color.Empty and size 12 onto the control.
 */
using System;
using DevExpress.XtraEditors;

namespace GUI
{
    /// <summary>
    /// Панель оформления для "МТС"
    /// </summary>
    public partial class MTSPreferences : XtraUserControl, ControlPreferencesInterface
    {
        /// <summary>
        /// Ссылка на фрейм для определения настроек
        /// </summary>
        private TwoRowsControl Parent;

        /// <summary>
        /// Конструктор
        /// </summary>
        public MTSPreferences(TwoRowsControl ctrl)
        {
            InitializeComponent();
            Dock = System.Windows.Forms.DockStyle.Fill;
            Parent = ctrl;
        }

        /// <summary>
        /// Сохранить изменения
        /// </summary>
        public void Apply()
        {
            Parent.FirstRowColor = ceFirstRowColor.Color;
            // The second-row color editor sets MainFontColor.
            Parent.MainFontColor = ceSecondRowColor.Color;
            Parent.FocusedRowColor = ceSelectedRowColor.Color;
            Parent.GroupingColor = ceGroupingColor.Color;
            // Font sizes are stored as combo text and parsed here. The combos block typing and
            // only list sizes 8 to 24, so Parse normally gets one of those values.
            Parent.GroupingFontHeight = Int32.Parse(cbxGroupingFontSize.Text);
            Parent.CounterColor = ceCounterColor.Color;
            Parent.CounterFontHeight = Int32.Parse(cbxCounterFontSize.Text);
            Parent.FirstRowFontSize = Int32.Parse(cbxFirstRowFontSize.Text);
            Parent.SecondRowFontSize = Int32.Parse(cbxSecondRowFontSize.Text);
        }

        /// <summary>
        /// Заполнить виджеты из данных процесса
        /// </summary>
        public void FillParamsFromControl()
        {
            ceFirstRowColor.Color = Parent.FirstRowColor;
            ceSecondRowColor.Color = Parent.MainFontColor;
            ceSelectedRowColor.Color = Parent.FocusedRowColor;
            ceGroupingColor.Color = Parent.GroupingColor;
            cbxGroupingFontSize.Text = Parent.GroupingFontHeight.ToString();
            ceCounterColor.Color = Parent.CounterColor;
            cbxCounterFontSize.Text = Parent.CounterFontHeight.ToString();
            cbxFirstRowFontSize.Text = Parent.FirstRowFontSize.ToString();
            cbxSecondRowFontSize.Text = Parent.SecondRowFontSize.ToString();
        }
    }
}
