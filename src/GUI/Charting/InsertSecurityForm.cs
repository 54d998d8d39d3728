using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace GUI.Charting
{
    /// <summary>
    /// Форма изменения/добавления инструментов в чарт
    /// </summary>
    public partial class InsertSecurityForm : XtraForm
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public InsertSecurityForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Заменить инструмент в графике
        /// </summary>
        private void sbReplace_Click(object sender, EventArgs e)
        {
            this.ActionToDo = ActionToDoWithChart.atdReplace;
        }
        /// <summary>
        /// Добавить новый инструмент в новую область
        /// </summary>
        private void sbAddSecurity_Click(object sender, EventArgs e)
        {
            this.ActionToDo = ActionToDoWithChart.atdNewArea;
        }
        /// <summary>
        /// Создать новый график (вкладку)
        /// </summary>
        private void sbNewChart_Click(object sender, EventArgs e)
        {
            this.ActionToDo = ActionToDoWithChart.atdNewChart;
        }

        /// <summary>
        /// This stays atdNone when the dialog is closed with Cancel or the close box. The three
        /// action buttons also return DialogResult.OK, so the caller reads this value after OK.
        /// </summary>
        public ActionToDoWithChart ActionToDo = ActionToDoWithChart.atdNone;


    }
}
