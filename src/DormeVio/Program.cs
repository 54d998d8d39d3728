/*
 * Starts the desktop application. It sets up visual styles and skins, configures the file logger,
 * and loads connection and hotkey settings, then refuses to start a second copy unless
 * ApplicationInfo.IsInternal is set. It applies the configured culture to the main thread and as
 * the default for new threads, and hooks exception handlers that only log. It then builds a Unity
 * container, resolves the main form, starts metrics reporting and runs the message loop. After the
 * loop ends, the container is disposed and the log streams are cut.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DormeVio.Properties;
using SELRABEX.Common.Helpers;
using Core;
using Core.Services;
using DevExpress.Skins;
using GUI;
using GUI.Helpers;
using GUI.Services;
using Logger;
using Unity;
using Settings = DormeVio.Properties.Settings;

namespace DormeVio
{
    static class Program
    {
        /// <summary>
        /// The static constructor runs before Main, so design mode is applied ahead of every other
        /// startup step.
        /// </summary>
        static Program()
        {
            DesignModeHelper.ApplyDesignMode();
        }

        /// <summary>
        /// Holds the metrics timer so it stays referenced for the life of the process, since an
        /// unreferenced System.Threading.Timer can be collected and stop firing.
        /// </summary>
        static System.Threading.Timer _timer;
        #region Main

        /// <summary>
        /// Keeps the single-instance mutex referenced so its name stays held while the process
        /// runs. It stays null when the instance check is skipped.
        /// </summary>
        private static Mutex ApplicationMutex;

        /// <summary>
        /// Точка входа в приложение.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Thread.CurrentThread.Name = "Main Thread";

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SkinManager.EnableFormSkins();
            SkinManager.EnableMdiFormSkins();

            LogFileManager.Instance = new Logger.Logger();
            // The configured size is in megabytes, so 5 becomes 5 * 1024 * 1024 = 5,242,880 bytes.
            LogFileManager.Instance.SizeLimit = (uint) (AppConfig.Common.LogFileSize * 1024 * 1024);
			AppConfig.Common.ApplyLoggingLevel();
            LogFileManager.Instance.FolderPath = ApplicationPaths.Logs;
            ConnectionInfo.Instance.Load();
            HotkeyService.Instance.Initialize(ApplicationPaths.HotkeysConfig);

            // IsInternal short-circuits the check, so internal runs never create the mutex and may
            // start several copies.
            if (!ApplicationInfo.IsInternal && IsApplicationAlreadyRunning())
            {
                MainForm.ShowMessage("Один экземпляр терминала Сигма-Трейд уже запущен!\nПроверьте нет ли процесса Dormevio.exe в Диспетчере Задач Windows.\nЕсли есть, завершите его.",
                                      "Ошибка",
                                      MessageBoxButtons.OK);
                return;
            }

            // One culture object feeds both settings below. Each setting has its own try, so if
            // one fails the other is still applied and the failure is only logged.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(AppConfig.Appearance.CurentCulture);

            try { 
                Thread.CurrentThread.CurrentUICulture = culture;
                // also for the workers, under whose context the windows' invoked work runs
                CultureInfo.DefaultThreadCurrentUICulture = culture;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(
                    "Failed to set CurrentThread.CurrentUICulture to " + AppConfig.Appearance.CurentCulture, ex);
            }

            try { 
                Thread.CurrentThread.CurrentCulture = culture;
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(
                    "Failed to set CurrentThread.CurrentCulture to " + AppConfig.Appearance.CurentCulture, ex);
            }

            AppDomain.CurrentDomain.UnhandledException += UnhandledException;

            Application.ThreadException += ThreadException;

            // The container is disposed only when Application.Run returns, that is, after the main
            // form closes.
            using (var container = new Unity.UnityContainer())
            {
                container.ConfigureServices();

                var mainForm = container.Resolve<MainForm>();
                // PreLoad runs before Run, so its work completes before the form is shown.
                mainForm.PreLoad();

                SendDefaultMetrica();

                Application.Run(mainForm);
            }

            // Runs last, after the container has been disposed.
            LogFileManager.Instance.CutAllStreams();
        }

        private static bool IsApplicationAlreadyRunning()
        {
            // check for an already instance of trading terminal that is being run
            bool createdNew;
            // With initiallyOwned true, a new name leaves this process owning the mutex. If
            // another process already created it, createdNew is false and the method reports a
            // running instance.
            ApplicationMutex = new Mutex(true, "ElteRex 4.0", out createdNew);
            return !createdNew;
        }

        private static void SendDefaultMetrica()
        {
            // The configuration facts are sent once, on a task, so startup does not wait on the
            // hardware queries.
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "Monitor resolution", EnvironmentHelper.GetMonitorResolution());
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "Monitor count", EnvironmentHelper.GetMonitorCount().ToString());
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "CPU", EnvironmentHelper.GetProcessorName());
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "RAM", EnvironmentHelper.GetRamValue());
                TorlafenMetricaService.Instance.TrackEvent("Configuration", ".NET Version", EnvironmentHelper.GetFrameworkVersion());
            });

            // A due time of 0 fires immediately, then every 60 * 60 * 1000 = 3,600,000 ms (one
            // hour), on a thread-pool thread.
            _timer = new System.Threading.Timer((_) =>
            {
                var memory = EnvironmentHelper.GetRamUsage();
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "Ram usage", memory);

                var cpu = EnvironmentHelper.GetCpuUsage();
                TorlafenMetricaService.Instance.TrackEvent("Configuration", "Cpu usage", cpu);
            },
            null, 0, 60 * 60 * 1000);
        }

        /// <summary>
        /// Handles the UnhandledException event of the CurrentDomain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private static void UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // Receives exceptions from any thread. Logging here does not keep the process from
            // terminating.
            LogFileManager.AddError("UnhandledException", (Exception)args.ExceptionObject);
        }

        /// <summary>
        /// Once subscribed, Windows Forms routes UI-thread exceptions here instead of to its
        /// default error dialog. This handler only logs them.
        /// </summary>
        private static void ThreadException(object sender, ThreadExceptionEventArgs args)
        {
            LogFileManager.AddError("ThreadException", args.Exception);
        }

        #endregion
    }
}
