/*
 * Lists four item kinds (inputs, history, strategy parameters and global variables), each with a
 * Russian display label in its Description attribute.
 */
using System.ComponentModel;

namespace GUI.MAT.CheckForm.InitFromReport
{
    public enum ItemType
    {
        [Description("Ряды данных")]
        Input,
        [Description("История")]
        History,
        [Description("Параметры стратегии")]
        Parameter,
        [Description("Глобальные переменные")]
        GlobalVariable
    }
}
