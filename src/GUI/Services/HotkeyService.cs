using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Core.Extensions;
using SELRABEX.Common.Helpers;

namespace GUI.Services
{
    /// <summary>
    /// The terminal's key bindings: each HotkeyAction may hold one key. Windows pass every command
    /// key to KeyPress; a key bound to an action of an enabled group raises Action. The bindings
    /// are read from the file given to Initialize and written back there whenever a key or a
    /// group's switch changes (the settings dialog edits the objects GetGroups returns).
    /// </summary>
    public class HotkeyService
    {
        private static readonly HotkeyService instance = new HotkeyService();

        public static HotkeyService Instance
        {
            get { return instance; }
        }

        private readonly List<HotkeyGroup> groups = new List<HotkeyGroup>();
        private string path;

        /// <summary>
        /// Raised on the thread that called KeyPress (the UI thread), with the action bound to the
        /// pressed key.
        /// </summary>
        public event System.Action<HotkeyAction> Action;

        /// <summary>
        /// The groups follow the sections of HotkeyAction: the window and terminal commands, then
        /// the trading commands (from BuyMKT), then the robot commands (from StopAllRobots). Every
        /// action starts with no key and every group enabled.
        /// </summary>
        private HotkeyService()
        {
            groups.Add(new HotkeyGroup(this, "Общие", HotkeyAction.OrderForm, HotkeyAction.ScrollToEnd));
            groups.Add(new HotkeyGroup(this, "Торговля", HotkeyAction.BuyMKT, HotkeyAction.NewStrategy));
            groups.Add(new HotkeyGroup(this, "Роботы", HotkeyAction.StopAllRobots, HotkeyAction.StopCurrentRobot));
        }

        /// <summary>
        /// Reads the bindings from the file, one "Name=Value" line each: an action name with its
        /// key (as Keys.ToString() writes it, e.g. "S, Control") or a group name with True/False.
        /// A missing file leaves every action unbound; unknown or unreadable lines are skipped.
        /// </summary>
        public void Initialize(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                return;

            try
            {
                foreach (var line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq <= 0)
                        continue;
                    string name = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();

                    HotkeyAction action;
                    Keys key;
                    bool enabled;
                    if (Enum.TryParse(name, out action) && Enum.TryParse(value, out key))
                    {
                        var hotkey = Find(action);
                        if (hotkey != null)
                            hotkey.SetKey(key);
                    }
                    else if (bool.TryParse(value, out enabled))
                    {
                        var group = groups.FirstOrDefault(g => g.Name == name);
                        if (group != null)
                            group.SetEnabled(enabled);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("HotkeyService.Initialize " + path, ex);
            }
        }

        /// <summary>
        /// Raises Action for the action bound to the key, if its group is enabled. Keys.None and
        /// unbound keys raise nothing.
        /// </summary>
        public void KeyPress(Keys key)
        {
            if (key == Keys.None)
                return;

            var hotkey = groups.Where(g => g.IsEnabled).SelectMany(g => g.Hotkeys).FirstOrDefault(h => h.Key == key);
            if (hotkey != null && Action != null)
                Action(hotkey.Action);
        }

        /// <summary>
        /// The service's own groups; changes made to them are saved at once.
        /// </summary>
        public List<HotkeyGroup> GetGroups()
        {
            return groups;
        }

        private Hotkey Find(HotkeyAction action)
        {
            return groups.SelectMany(g => g.Hotkeys).FirstOrDefault(h => h.Action == action);
        }

        /// <summary>
        /// Writes every group switch and every bound key to the file given to Initialize; before
        /// Initialize nothing is written.
        /// </summary>
        internal void Save()
        {
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                var lines = new List<string>();
                foreach (var group in groups)
                {
                    lines.Add(group.Name + "=" + group.IsEnabled);
                    lines.AddRange(group.Hotkeys.Where(h => h.Key != Keys.None).Select(h => h.Action + "=" + h.Key));
                }

                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllLines(path, lines);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("HotkeyService.Save " + path, ex);
            }
        }
    }

    /// <summary>
    /// A set of actions shown together in the settings; switching a group off stops its keys.
    /// </summary>
    public class HotkeyGroup
    {
        private readonly HotkeyService owner;
        private bool isEnabled = true;

        internal HotkeyGroup(HotkeyService owner, string name, HotkeyAction first, HotkeyAction last)
        {
            this.owner = owner;
            Name = name;
            Hotkeys = Enum.GetValues(typeof(HotkeyAction)).Cast<HotkeyAction>()
                .Where(a => a >= first && a <= last)
                .Select(a => new Hotkey(owner, a))
                .ToList();
        }

        public string Name { get; private set; }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                owner.Save();
            }
        }

        public List<Hotkey> Hotkeys { get; private set; }

        internal void SetEnabled(bool value)
        {
            isEnabled = value;
        }
    }

    /// <summary>
    /// One action and the key bound to it (Keys.None: no key).
    /// </summary>
    public class Hotkey
    {
        private readonly HotkeyService owner;
        private Keys key;

        internal Hotkey(HotkeyService owner, HotkeyAction action)
        {
            this.owner = owner;
            Action = action;
            Description = action.GetDescription();
        }

        public HotkeyAction Action { get; private set; }

        public string Description { get; private set; }

        public Keys Key
        {
            get { return key; }
            set
            {
                key = value;
                owner.Save();
            }
        }

        internal void SetKey(Keys value)
        {
            key = value;
        }
    }
}
