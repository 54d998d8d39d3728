using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Core;
using GUI;
using Newtonsoft.Json.Linq;
using WebApi;
using Xunit;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The start's version check (ConnectionInfo -> AutomaticUpdater.CheckVersion): a list with a newer
    /// installation than the build makes the start bar offer the update window.
    /// </summary>
    [Collection("Layouts")]
    public class UpdateCheckTests
    {
        [Fact]
        public void A_newer_installation_in_the_version_list_shows_the_update_window()
        {
            DormeVio.Tests.Core.CoreSetup.Prepare();
            if (MainForm.Instance == null)
                new MainForm(null).PreLoad();
            var build = typeof(AutomaticUpdater).Assembly.GetName().Version;
            var newer = new Version(build.Major, build.Minor + 1, 0, 0);
            // 8080: the shipped ConnectionInfo.cfg's WebConnection
            using (var web = new WebApiServer(new JArray(), new Dictionary<string, string>(), 8080))
            {
                web.Versions = new JObject { ["NORMAL"] = new JArray(new JObject { ["SoftwareType"] = "Installiation", ["Version"] = newer.ToString(), ["file"] = "setup.msi" }) };
                web.Start();
                MainForm.Instance.Show();
                ConnectionInfo.Instance.Load();

                var watch = Stopwatch.StartNew();
                UpdateForm form;
                while ((form = Application.OpenForms.OfType<UpdateForm>().FirstOrDefault()) == null && watch.Elapsed < TimeSpan.FromSeconds(15))
                    Application.DoEvents();
                MainForm.Instance.Hide();
                // the start bar's window goes with this test's thread: later tests' work runs where they call it
                typeof(Control).GetMethod("DestroyHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(MainForm.Instance, null);

                Assert.NotNull(form);
                Assert.Contains(form.Controls.OfType<Control>(), c => c.Text == $"Доступна новая версия {newer}.");
                form.Close();
            }
        }
    }
}
