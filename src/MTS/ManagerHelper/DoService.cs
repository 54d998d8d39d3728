/*
 * Starts its worker thread in the constructor, before the logger and script updater fields are
 * assigned; the loop first reads those fields after three 15-second sleeps, on its fourth pass.
 * Every pass ends with CheckStopRules. On maintenance passes, log trimming runs first, then
 * contract refresh and script checks, and TrySaveLog is called only when trimming reported that it
 * had not already written to disk. SetStrategyDownloader replaces the updater that later passes
 * use.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using MTS.BatchOptimization;
using MTS.Interfaces;
using MTS.ManagerHelper.ServiceTasks;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MTS.ManagerHelper
{
    /// <summary>
    /// Background service loop: every 15 s checks stop rules; every fourth pass (60 s) trims logs,
    /// refreshes contract values and updates the outdated site strategies.
    /// </summary>
    public class DoService
    {
        private MTSLogger mtsLogger;
        private ThreadBase mtsServiceThread;

        private ScriptUpdater scriptUpdater;

        public DoService(MTSLogger mtsLogger, IStrategyDownloader stratDownloader)
        {
            var mtsManagerListener = new ParameterizedThreadStart(DoServiceProc);
            var mtsManagerParams = new ThreadParamsBase("MTSManager_DoService" + Guid.NewGuid().ToString(), ThreadPriority.Normal, null);
            mtsServiceThread = new ThreadBase(mtsManagerListener, mtsManagerParams);
            mtsServiceThread.Start();

            this.mtsLogger = mtsLogger;
            scriptUpdater = new ScriptUpdater(stratDownloader);
        }

        protected void DoServiceProc(object prms)
        {
            // The counter is incremented before the sleep, so maintenance first runs on pass 4,
            // then on passes 8, 12 and so on.
            int counter = 0;
            while (true)
            {
                counter++;
                Thread.Sleep(15000);

                if (counter % 4 == 0)
                {
                    var savedOnDisk = RemoveOldMessages(counter);

                    UpdateTradingSecurities();
                    CheckScripts();

                    if (savedOnDisk == false)
                    {
                        MTSManager.Instance.TrySaveLog();
                    }
                }

                CheckStopRules();
            }
        }

        /// <summary>
        /// The site's newer versions replace the outdated strategies (ScriptUpdater).
        /// </summary>
        private void CheckScripts()
        {
            try
            {
                scriptUpdater.Check();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("DoService.CheckScripts", ex, "error");
            }
        }

        public void SetStrategyDownloader(IStrategyDownloader stratDownloader)
        {
            // A new updater starts with lastRemoteRequestTime at MinValue, so its next check may
            // query the downloader at once.
            scriptUpdater = new ScriptUpdater(stratDownloader);
        }

        private bool RemoveOldMessages(int counter)
        {
            bool savedOnDisk = false;
            try
            {
                // Passes the ids of every currently listed strategy to ClearOld.
                var mtsIds = new HashSet<int>(MTSManager.Instance.GetMTSList().Select(w => w.MTSID));

                // The flag is true on passes 12, 24, 36…, that is on every third maintenance pass.
                savedOnDisk = this.mtsLogger.ClearOld(mtsIds, counter % 12 == 0);
            }
            catch
            {
            }

            // Any exception leaves savedOnDisk false, so the caller then calls TrySaveLog.
            return savedOnDisk;
        }

        /// <summary>
        /// Проверить условия остановки со страницы Стоп-режима
        /// </summary>
        private void CheckStopRules()
        {
            foreach (var mts in MTSManager.Instance.GetMTSList())
            {
                // Only strategies in WorkingStates.None have their rules checked; a strategy whose
                // check returns null keeps running.
                if (mts.StateOfWork == TA.Script.WorkingStates.None)
                {
                    StopRuleAction stopReason = mts.CheckStopRules();
                    if (stopReason != null)
                    {
                        mts.StopByRule(stopReason);
                    }
                }
            }
        }

        /// <summary>
        /// Обновить значения контрактов из базы данных (на случай изменения торгов и т.д.)
        /// </summary>
        private void UpdateTradingSecurities()
        {
            // Keys are copied first so the loop works on a snapshot of ids rather than the live
            // dictionary.
            List<int> securitiesIds = MTSManager.Instance.TradingSecurities.Keys.ToList();

            foreach (int idSecurity in securitiesIds)
            {
                try
                {
                    FinInfoExtEntity fie;
                    // Securities with no FinInfoExt entry keep their current lot size and price
                    // step.
                    if (DataStorageShared.FinInfoExt.TryGetValue(idSecurity, out fie))
                    {
                        var entities = MTSManager.Instance.TradingSecurities[idSecurity];
                        var list = entities.ToList(); //пытаемся уменьшить число exception'ов;
                        foreach (MTSWorker mts in list)
                        {
                            // Workers without a TradingSecurity are skipped; the others get lot
                            // size and price step from the stored info.
                            if (mts.TradingSecurity != null)
                            {
                                mts.TradingSecurity.LotSize = fie.Lot;
                                mts.TradingSecurity.PriceStep = fie.PriceStep;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }
    }
}
