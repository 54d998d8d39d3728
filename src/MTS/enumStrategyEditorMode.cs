/*
 * Strategy editor modes as flags: the five modes take powers of two from 1 to 16, so they can be
 * combined. Each carries a display string in its EnumDescription attribute.
 */
using System;
using SELRABEX.Common.DataStructures;


namespace MTS
{
    /// <summary>
    /// Режим работы редактора стратегий
    /// </summary>
    [Flags]
    public enum enumStrategyEditorMode
    {
        [EnumDescription("Тестирование", TestMode)]
        TestMode = 1,

        [EnumDescription("Оптимизация", OptimizationMode)]
        OptimizationMode = 2,

        [EnumDescription("Добавление", NewActiveMode)]
        NewActiveMode = 4,

        [EnumDescription("Редактирование", EditActiveMode)]
        EditActiveMode = 8,

        [EnumDescription("Программирование", ProgrammingMode)]
        ProgrammingMode = 16,

        /// <summary>
        /// Names the strategy properties wizard uses.
        /// </summary>
        Test = TestMode,
        /// <summary>
        /// These aliases share numeric values with the modes above, so turning a value back into a
        /// name can give either name.
        /// </summary>
        Optimize = OptimizationMode,
        Activate = NewActiveMode,
        Change = EditActiveMode,
    }
}
