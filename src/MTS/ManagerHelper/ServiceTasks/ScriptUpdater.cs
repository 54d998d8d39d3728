/*
 * Asks the strategy downloader to refresh named strategies that appear in the site strategy list,
 * passing each name's list of strings alongside. A remote request is made only when more than a
 * minute has passed since lastRemoteRequestTime, which is set to whatever
 * UpdateStrategyIfNecessary returns.
 */
using Core;
using MTS.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MTS.ManagerHelper.ServiceTasks
{
    public class ScriptUpdater
    {
        private IStrategyDownloader stratDownloader;
        /// <summary>
        /// MinValue lets the first Check make a request at once.
        /// </summary>
        private DateTime lastRemoteRequestTime = DateTime.MinValue;

        public ScriptUpdater(IStrategyDownloader stratDownloader)
        {
            this.stratDownloader = stratDownloader;
        }

        private Dictionary<string, List<string>> GetScriptsToUpdateList()
        {
            var scriptNames = new Dictionary<string, List<string>>();
            scriptNames.Add("StepByStep_v2", new List<string>
            {
                "1566B13ABE3133A6A858A35C3BD90339",
                "551EF3493506B2F6FE15DC7CFE4BFB40",
                "E281E73789DAEA46DD3BDBA7052E3E31",
                "E766651F7403869CB0723171FBB4374B"
            });

            return scriptNames;
        }

        public void Check()
        {
            var scriptNames = GetScriptsToUpdateList();
            var dbStrats = Core.SiteTorlafenScriptManager.Instance.GetStrategies();

            foreach (var scriptName in scriptNames.Keys)
            {
                var md5List = scriptNames[scriptName];
                // Names are matched case-insensitively; a name missing from the site list is
                // skipped.
                var torlafenScript = dbStrats.FirstOrDefault(rs => rs.Name.Equals(scriptName, System.StringComparison.InvariantCultureIgnoreCase));
                if (torlafenScript != null)
                {
                    var now = DateTime.Now;
                    // When throttled, the loop stops, so the remaining names wait for a later
                    // Check.
                    if ((now - lastRemoteRequestTime).TotalMinutes > 1)
                        lastRemoteRequestTime = stratDownloader.UpdateStrategyIfNecessary(scriptName, torlafenScript, md5List);
                    else
                        break;
                }
            }
        }
    }
}
