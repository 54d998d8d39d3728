namespace GUI
{
    #region Using Directives

    using DevExpress.XtraGrid.Views.BandedGrid;
    using System.Windows.Forms;

    #endregion

    /// <summary>
    /// Модуль сохранения и восстановления настроек контрола, привязанного к определённой полосе, которых нет в TorlafenControlSettings
    /// </summary>
    public interface IGridBandPreferencesModule
    {
        /// <summary>
        /// Settings are kept per band, so the same band must be passed to LoadSettings and
        /// StoreSettings.
        /// </summary>
        void LoadSettings(BaseForm form, GridBand band);

        void StoreSettings(BaseForm form, GridBand band);

        /// <summary>
        /// The control shown for editing these settings.
        /// </summary>
        Control GetControl();
    }
}
