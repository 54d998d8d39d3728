/*
 * Gives uniform access to a control: a value read and written as object, an event raised when it
 * changes, visibility, and preparation from an AcPropertyDefinition.
 */
namespace GUI
{
    #region Using Directives

    using System;

    using GUI.Charting;

    #endregion

    /// <summary>
    /// описывает универсальность доступа к элементам управления.
    /// </summary>
    public interface ITorlafenControl
    {
        object ControlValue { get; set; }

        event EventHandler ControlValueChanged;

        void PrepareControl(AcPropertyDefinition prop);

        bool Visible { get; set; }
    }
}
