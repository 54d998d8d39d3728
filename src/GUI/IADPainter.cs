namespace GUI
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Supplies caption layout for an ADControl: button group bounds, text bounds and the owning
    /// control.
    /// </summary>
    public interface IADPainter
    {
        /// <summary>
        /// Границы и позиции кнопок.
        /// </summary>
        Rectangle ButtonsBoundInternal { get; }

        /// <summary>
        /// Возвращает -1, если кнопок нет.
        /// </summary>
        int GetGroupBound(AdSubMenus group, HorizontalAlignment bound, out bool exists);

        /// <summary>
        /// Buttons added by the window, kept apart from SystemButtons so each group can be laid out
        /// and found separately.
        /// </summary>
        IList<ADCaptionButton> CustomButtons { get; }

        IList<ADCaptionButton> SystemButtons { get; }

        Rectangle visibleBounds { get; set; }

        /// <summary>
        /// Границы группы.
        /// </summary>
        Rectangle GetBoundsForGroup(AdSubMenus group);

        /// <summary>
        /// Границы и положение текста.
        /// </summary>
        Rectangle GetTextBounds();

        /// <summary>
        /// Gives the control this painter draws for.
        /// </summary>
        ADControl GetControl();
    }
}
