/*
 * Checks the start-up version check against a local WebApiServer that serves a version list for
 * the NORMAL circuit. Each test prepares the core, publishes a list, and starts the check by
 * loading ConnectionInfo or by selecting a circuit. It then polls for up to 15 seconds for the
 * effect: the update window, the saved files, or a circuit event. The shared state the tests
 * change (active circuit, protocol and connection files, event handlers, MainForm's window) is put
 * back before asserting or in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
                // Loading ConnectionInfo starts the version check against the server.
                ConnectionInfo.Instance.Load();

                var watch = Stopwatch.StartNew();
                UpdateForm form;
                // DoEvents pumps messages so the update window can be created on this thread; the
                // loop stops when it opens or after 15 seconds, leaving form null.
                while ((form = Application.OpenForms.OfType<UpdateForm>().FirstOrDefault()) == null && watch.Elapsed < TimeSpan.FromSeconds(15))
                    Application.DoEvents();
                MainForm.Instance.Hide();
                // the start bar's window goes with this test's thread: later tests' work runs where they call it
                typeof(Control).GetMethod("DestroyHandle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(MainForm.Instance, null);

                Assert.NotNull(form);
                // The window must show a control whose text names the newer version.
                Assert.Contains(form.Controls.OfType<Control>(), c => c.Text == $"Доступна новая версия {newer}.");
                form.Close();
            }
        }

        // A newer protocol and connection file in the list: each is saved once over a backup of the old one
        // (saving the connection file asks the list again, which must see the protocol just loaded).
        [Fact]
        public void A_newer_protocol_is_saved_once_and_its_backup_is_the_old_file()
        {
            DormeVio.Tests.Core.CoreSetup.Prepare();
            string protocol = ApplicationInfo.ProtocolPath, connection = ApplicationInfo.ConnectionPath, old = File.ReadAllText(protocol);
            var circuit = ApplicationInfo.ActiveCircuit;
            // Counts circuit selected or cancelled events; two are awaited, one for each reading
            // of the list.
            int checks = 0;
            Action<WorkingCircuit> checkDone = c => Interlocked.Increment(ref checks);
            ApplicationInfo.OnCircuitSelected += checkDone;
            ApplicationInfo.OnCircuitCancelled += checkDone;
            try
            {
                using (var web = new WebApiServer(new JArray(), new Dictionary<string, string>(), 8080))
                {
                    web.Versions = new JObject { ["NORMAL"] = new JArray(
                        new JObject { ["SoftwareType"] = "Protocol", ["Version"] = "1.1", ["file"] = protocol },
                        new JObject { ["SoftwareType"] = "Connection", ["Version"] = "1.2", ["file"] = Path.Combine(SELRABEX.Common.Helpers.ApplicationPaths.ApplicationDefaultFolders, "Config", "ConnectionInfo.cfg") }) };
                    web.Start();
                    // as at the start: no circuit yet
                    ApplicationInfo.SetActiveCircuit(WorkingCircuit.Unknown, false);
                    ConnectionInfo.Instance.Load();
                    var watch = Stopwatch.StartNew();
                    // Polls until both readings have ended or 15 seconds pass; the assertions then
                    // find out what was saved.
                    while (checks < 2 && watch.Elapsed < TimeSpan.FromSeconds(15))
                        Thread.Sleep(50);
                }
                // The backup must keep the old version and the protocol file the new one, so the
                // protocol was saved once over a backup.
                Assert.Equal("1.0", (string)System.Xml.Linq.XDocument.Load(protocol + ".bak").Root.Attribute("version"));
                Assert.Equal("1.1", (string)System.Xml.Linq.XDocument.Load(protocol).Root.Attribute("version"));
                // ConnectionInfo must have taken the 1.2 file from the list.
                Assert.Equal(new Version(1, 2), ConnectionInfo.Instance.Version);
            }
            finally
            {
                ApplicationInfo.OnCircuitSelected -= checkDone;
                ApplicationInfo.OnCircuitCancelled -= checkDone;
                // The protocol, its backup and the connection file are restored, and both are
                // reloaded, so later tests see the original files.
                File.WriteAllText(protocol, old);
                File.Delete(protocol + ".bak");
                if (File.Exists(connection + ".bak"))
                    File.Copy(connection + ".bak", connection, true);
                File.Delete(connection + ".bak");
                SELRABEX.Common.Helpers.Packer.Initialize(protocol);
                ConnectionInfo.Instance.Load();
                ApplicationInfo.SetActiveCircuit(circuit, false);
            }
        }

        // A circuit whose version list is read is reported selected to the circuit's listeners.
        [Fact]
        public void A_circuit_whose_version_list_is_read_is_reported_selected()
        {
            DormeVio.Tests.Core.CoreSetup.Prepare();
            ConnectionInfo.Instance.Load();
            var circuit = ApplicationInfo.ActiveCircuit;
            // Unknown first, so the later selection of NORMAL is a change the listeners hear
            // about.
            ApplicationInfo.SetActiveCircuit(WorkingCircuit.Unknown, false);
            WorkingCircuit? selected = null;
            Action<WorkingCircuit> onSelected = c => selected = c;
            ApplicationInfo.OnCircuitSelected += onSelected;
            try
            {
                using (var web = new WebApiServer(new JArray(), new Dictionary<string, string>(), 8080))
                {
                    web.Versions = new JObject { ["NORMAL"] = new JArray() };
                    web.Start();
                    // Passing true sets NORMAL and reads its version list, after which the
                    // selection is reported to the listeners.
                    ApplicationInfo.SetActiveCircuit(WorkingCircuit.NORMAL, true);
                    var watch = Stopwatch.StartNew();
                    // Polls until the event arrives or 15 seconds pass.
                    while (selected == null && watch.Elapsed < TimeSpan.FromSeconds(15))
                        Thread.Sleep(50);
                }
                Assert.Equal(WorkingCircuit.NORMAL, selected);
            }
            finally
            {
                ApplicationInfo.OnCircuitSelected -= onSelected;
                // The original circuit is set back without another check.
                ApplicationInfo.SetActiveCircuit(circuit, false);
            }
        }
    }
}
