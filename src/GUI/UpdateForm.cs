/*
 * Shows a single update window that follows the shared AutomaticUpdater through its states and
 * lets the user start, abort or install an update. ShowUpdate creates the form or brings the open
 * one forward, after cancelling any connection progress form owned by the main form. The form
 * subscribes to the updater's StateChanged event, moves each notification onto the UI thread, and
 * rewrites the label, the progress image and the main button caption for each state. The main
 * button's action is chosen from the updater's current state, not from its caption.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Core;

namespace GUI
{
    public partial class UpdateForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The one open window, or null; ShowUpdate sets it and the Closed handler clears it.
        /// </summary>
        private static UpdateForm _instance;
        /// <summary>
        /// Private so that windows are only made through ShowUpdate.
        /// </summary>
        private UpdateForm()
        {
            InitializeComponent();
            progressPictureBox.Visible = false;
            
            updateLabel.Text = String.Format("Доступна новая версия {0}.", AutomaticUpdater.Instance.OnlineVersion);
            AutomaticUpdater.Instance.StateChanged += _updater_StateChanged;
            // A download under way keeps the handler, so that its end still starts the installation.
            Closed += (o, args) =>
            {
                if (AutomaticUpdater.Instance.State != AutomaticUpdater.UpdateState.Downloading)
                    AutomaticUpdater.Instance.StateChanged -= _updater_StateChanged;
            };
        }
        #region ShowUpdate

        public static void ShowUpdate()
        {
            // Null when there is no main form or it owns no such form, and then nothing is
            // cancelled.
            var connectionForm = MainForm.Instance?.OwnedForms.OfType<ConnectionProcessForm>().FirstOrDefault();
            connectionForm?.CancelIt();
            // A second call while the window is open creates nothing and only raises the existing
            // window.
            if (_instance != null)
            {
                _instance.BringToFront();
                return;
            }
            _instance = new UpdateForm();
            // Clearing the field on close lets the next ShowUpdate build a fresh window.
            _instance.Closed += (o, args) => _instance = null;
            // Without a live main form the window is created and stored but not shown.
            if (MainForm.Instance != null && !MainForm.Instance.IsDisposed)
                _instance.Show(MainForm.Instance);
        }
        #endregion
        void _updater_StateChanged(AutomaticUpdater.UpdateState updateState, int downloadingPercent, double totalSize, Version newVersion)
        {
            // The updater may raise the event off the UI thread; Invoke re-enters this same method
            // on the form's thread, and the return stops the off-thread call from touching
            // controls.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => _updater_StateChanged(updateState, downloadingPercent, totalSize, newVersion)));
                return;
            }
            switch (updateState)
            {
                // These states leave the window as it is.
                case AutomaticUpdater.UpdateState.Idle:
                case AutomaticUpdater.UpdateState.Ready:
                    break;
                case AutomaticUpdater.UpdateState.Found:
                    progressPictureBox.Visible = false;
                    updateLabel.Text = string.Format(AutomaticUpdater.Instance.MandatoryUpdate ? "Доступно обязательное обновление {0}" : "Доступна новая версия {0}. Установить?", newVersion);
                    break;
                case AutomaticUpdater.UpdateState.Downloading:
                    progressPictureBox.Visible = true;
                    // The percent is shown as given and the size with at most two decimals, so 37
                    // and 12.345 become 37% of 12.35 (with the current culture's decimal
                    // separator).
                    updateLabel.Text = string.Format(AutomaticUpdater.Instance.MandatoryUpdate ? "Скачивается обязательное обновление {0}% из {1:0.##} МБ." : "Скачивается обновление {0}% из {1:0.##} МБ.", downloadingPercent, totalSize);
                    updateButton.Text = "Прервать";
                    break;
                case AutomaticUpdater.UpdateState.Aborted:
                    progressPictureBox.Visible = false;
                    updateLabel.Text = (
                        AutomaticUpdater.Instance.MandatoryUpdate
                        ? "Отменено скачивание обязательного обновления. Дальнейшая работа с приложением будет прекращена."
                        : "Скачивание обновления отменено."
                    );
                    updateButton.Text = "Скачать";
                    break;
                case AutomaticUpdater.UpdateState.Error:
                    progressPictureBox.Visible = false;
                    updateLabel.Text = "Ошибка скачивания обновления.";
                    updateButton.Text = "Скачать";
                    break;
                case AutomaticUpdater.UpdateState.IsReadyToInstall:
                    progressPictureBox.Visible = false;
                    updateLabel.Text = "Установить обновление. Приложение будет закрыто.";
                    updateButton.Text = "Установить";
                    // Reaching this state starts the installation at once, without waiting for a
                    // click.
                    AutomaticUpdater.Instance.InstallUpdate();
                    break;
                case AutomaticUpdater.UpdateState.Installing:
                    updateLabel.Text = "Устанавливается обновление. Приложение будет закрыто.";
                    updateButton.Text = "Закрыть";
                    break;
                case AutomaticUpdater.UpdateState.InstallationError:
                    updateLabel.Text = "Ошибка обновления.";
                    updateButton.Text = "Скачать";
                    break;
            }
        }

        /// <summary>
        /// States other than those listed, such as Installing or Error, make the click do nothing.
        /// </summary>
        private void updateButton_Click(object sender, EventArgs e)
        {
            switch (AutomaticUpdater.Instance.State)
            {
                case AutomaticUpdater.UpdateState.Found:
                case AutomaticUpdater.UpdateState.Aborted:
                    AutomaticUpdater.Instance.DownloadUpdate();
                    break;
                case AutomaticUpdater.UpdateState.Downloading:
                    AutomaticUpdater.Instance.AbortUpdateDownload();
                    break;
                case AutomaticUpdater.UpdateState.IsReadyToInstall:
                    AutomaticUpdater.Instance.InstallUpdate();
                    break;
            }
        }

        /// <summary>
        /// The current state is written to the error log before the download is aborted and the
        /// window is closed.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            SELRABEX.Common.Helpers.LogFileManager.AddError("Отмена установки: " + AutomaticUpdater.Instance.State, null, "error");
            AutomaticUpdater.Instance.AbortUpdateDownload();
            Close();
        }
    }
}
