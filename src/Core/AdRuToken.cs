/*
 * Reads Windows Installer data from the local machine registry for a fixed set of product keys and
 * returns the values found as one semicolon-terminated string. GetVersion and GetInstallDate build
 * the same InstallProperties path for each key and differ only in the value name they read. A read
 * that throws is logged and skipped, so one bad entry does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SELRABEX.Common.Helpers;

using Microsoft.Win32;

namespace Core
{
    public class AdRuToken
    {
        /// <summary>
        /// Product keys placed into the installer registry path; because this is a set, each key is
        /// queried once.
        /// </summary>
        private readonly HashSet<string> _keys = new HashSet<string>()
        {
            "C5A72DB286D6423409E7C0419F291481",
            "4BACB850352E50D4C9AB85D9855BEA07",
            "3284E2F369C38624C914A164A9A98B28",
            "05FD14CBF8D6F2F42BE1831A4C2565D5"
        };

        public string GetVersion()
        {
            var s = "";
            var keys = _keys.Select(key => $@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\{key}\InstallProperties");
            foreach (var key in keys)
            {
                try
                {
                    // Registry.GetValue returns null when the key path is absent, so the empty
                    // check skips missing products; a non-string value fails the cast and goes to
                    // the catch block.
                    var version = (string)Registry.GetValue(key, "DisplayVersion", null);
                    if (!string.IsNullOrEmpty(version))
                    {
                        s += version + ";";
                    }; 
                }
                catch (Exception exc)
                {
                    LogFileManager.AddError("AdRuToken.GetVersion", exc, "error");
                }
            }

            // With two products found the result looks like "1.0;2.0;", and with none it is an
            // empty string.
            return s;
        }

        public string GetInstallDate()
        {
            var s = "";
            var keys = _keys.Select(key => $@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\{key}\InstallProperties");
            foreach (var key in keys)
            {
                try
                {
                    var date = (string)Registry.GetValue(key, "InstallDate", null);
                    if (!string.IsNullOrEmpty(date))
                    {
                        s += date + ";";
                    }; 
                }
                catch (Exception exc)
                {
                    LogFileManager.AddError("AdRuToken.GetInstallDate", exc, "error");
                }
            }

            return s;
        }
    }
}
