/*
 * Checks HotkeyService in two ways. Pressing a key raises the action bound to it only while that
 * action's group is enabled. Key bindings and group switches set through one instance are read
 * back by another instance loaded from the same file. Load creates the service through its
 * non-public constructor and initializes it with a temporary path unique to each test instance.
 * Dispose deletes that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GUI.Services;
using Xunit;

namespace DormeVio.Tests.Start
{
    /// <summary>
    /// The terminal's hotkeys: a bound key raises its action, and the bindings the settings make
    /// are there again on the next start.
    /// </summary>
    public class HotkeyServiceTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test class instance keeps tests from sharing a settings file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "hotkeys-" + Guid.NewGuid().ToString("N") + ".cfg");

        public void Dispose()
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        private HotkeyService Load()
        {
            // The true argument lets Activator call a non-public constructor.
            var service = (HotkeyService)Activator.CreateInstance(typeof(HotkeyService), true);
            service.Initialize(path);
            return service;
        }

        private static Hotkey Find(HotkeyService service, HotkeyAction action)
        {
            // Single fails the test if the action appears in no group or in more than one.
            return service.GetGroups().SelectMany(g => g.Hotkeys).Single(h => h.Action == action);
        }

        [Theory]
        [InlineData(Keys.F5, true, true)]
        [InlineData(Keys.F6, true, false)]
        [InlineData(Keys.F5, false, false)]
        public void A_key_raises_the_action_bound_to_it_while_its_group_is_on(Keys pressed, bool groupOn, bool raises)
        {
            // Cases: F5 with the group on raises ClosePosition; F6 raises nothing; F5 with the
            // group off is ignored.
            var service = Load();
            Find(service, HotkeyAction.ClosePosition).Key = Keys.F5;
            service.GetGroups().Single(g => g.Hotkeys.Any(h => h.Action == HotkeyAction.ClosePosition)).IsEnabled = groupOn;
            var raised = new List<HotkeyAction>();
            service.Action += raised.Add;

            service.KeyPress(pressed);

            // Joining every raised action also catches a wrong action or a second one being
            // raised.
            Assert.Equal(raises ? "ClosePosition" : "", string.Join(",", raised));
        }

        [Fact]
        public void Bindings_and_group_switches_are_there_after_a_restart()
        {
            var first = Load();
            Find(first, HotkeyAction.ConnectFrontEnds).Key = Keys.Control | Keys.K;
            Find(first, HotkeyAction.StopAllRobots).Key = Keys.F12;
            first.GetGroups().Single(g => g.Hotkeys.Any(h => h.Action == HotkeyAction.StopAllRobots)).IsEnabled = false;

            // The second instance has only the file to go by, so whatever it shows was stored by
            // the first.
            var second = Load();

            Assert.Equal(Keys.Control | Keys.K, Find(second, HotkeyAction.ConnectFrontEnds).Key);
            Assert.Equal(Keys.F12, Find(second, HotkeyAction.StopAllRobots).Key);
            // An action that was never bound stays at Keys.None after the reload.
            Assert.Equal(Keys.None, Find(second, HotkeyAction.OrderForm).Key);
            Assert.False(second.GetGroups().Single(g => g.Hotkeys.Any(h => h.Action == HotkeyAction.StopAllRobots)).IsEnabled);
        }
    }
}
