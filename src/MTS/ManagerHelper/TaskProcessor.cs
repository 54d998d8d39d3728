/*
 * Starts two endless polling threads when the optimizer folder exists: one for optimization tasks
 * every 15 s and one for test tasks every 3 s. Each pass refreshes lastTimeDisconnected, then
 * skips unless the folder still exists and the sub-account is listed. It also skips until a minute
 * has passed since all front ends were last seen disconnected. An optimization task is processed
 * and its task file then deleted. A test task runs up to two backtests, each writing its own
 * result file; its task file is deleted only when a pass throws.
 */
using SELRABEX.Common.Helpers;
using Core;
using Core.Classes;
using MTS.BatchOptimization;
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace MTS.ManagerHelper
{
    public class TaskProcessor
    {
        private DateTime lastTimeDisconnected;

        public TaskProcessor()
        {
            // If the folder is missing at construction, neither thread starts, even if it appears
            // later.
            if (Directory.Exists(MTSBatchOptimizer.OptimaPath))
            {
                {
                    var mtsManagerListener = new ParameterizedThreadStart(ProcessOptimTask);
                    var mtsManagerParams = new ThreadParamsBase("MTSManager_OptimTasks" + Guid.NewGuid().ToString(), ThreadPriority.Normal, null);
                    ThreadBase thread = new ThreadBase(mtsManagerListener, mtsManagerParams);
                    thread.Start();
                }

                {
                    var mtsManagerListener2 = new ParameterizedThreadStart(ProcessTestTask);
                    var mtsManagerParams2 = new ThreadParamsBase("MTSManager_TestTasks" + Guid.NewGuid().ToString(), ThreadPriority.Normal, null);
                    ThreadBase thread2 = new ThreadBase(mtsManagerListener2, mtsManagerParams2);
                    thread2.Start();
                }
            }
        }

        public void SetLastTimeDisconnected()
        {
            var fef = ConnectionManager.Instance.FrontEnds;

            int cntDisconnected = 0;

            foreach (var ff in fef.Values)
            {
                if (ff != null)
                {
                    if (ff.Status == SELRABEX.Common.DataStructures.ConnectionStatus.Disconnected || ff.Status == SELRABEX.Common.DataStructures.ConnectionStatus.ConnectionError)
                    {
                        cntDisconnected++;
                    }
                }
            }

            // Example: with three front ends and two disconnected, no alert; all three must be
            // Disconnected or ConnectionError. Any null entry counts in the total but not as
            // disconnected, so it blocks the alert, and an empty collection never raises it.
            var disconnectAlert = cntDisconnected > 0 && cntDisconnected == fef.Values.Count;

            if (disconnectAlert)
                lastTimeDisconnected = DateTime.Now;
        }

        protected void ProcessOptimTask(object prms)
        {
            while (true)
            {
                try
                {
                    Thread.Sleep(15000);
                    SetLastTimeDisconnected();
                    var optimaPath = MTSBatchOptimizer.OptimaPath;
                    if (!Directory.Exists(optimaPath))
                        continue;

                    var anAccount = DataStorageShared.SubAccountRazdels.Values
                        .FirstOrDefault(ac => ac.CodeSubAccount == "77546-000");
                    if (anAccount == null)
                    {
                        // A missing sub-account is treated like a disconnection and restarts the
                        // one-minute wait.
                        lastTimeDisconnected = DateTime.Now;
                        continue;
                    }

                    // Work is taken only a full minute after the last moment seen as disconnected.
                    if ((DateTime.Now - lastTimeDisconnected).TotalMinutes < 1)
                        continue;

                    var task = MTSBatchOptimizer.GetTask();
                    if (task == null)
                        continue;

                    using (var opt = new MTSBatchOptimizer())
                    {
                        opt.ProcessInstrument(task);
                    }

                    // Reached only when processing returns normally; on an exception the task file
                    // stays and is picked up again next pass.
                    File.Delete(MTSBatchOptimizer.OptimaTaskFile);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("MTSManager.GetOptimTask exception", ex, "error");
                }
            }
        }

        protected void ProcessTestTask(object prms)
        {
            while (true)
            {
                try
                {
                    Thread.Sleep(3000);
                    SetLastTimeDisconnected();
                    var optimaPath = MTSBatchOptimizer.OptimaPath;
                    if (!Directory.Exists(optimaPath))
                        continue;

                    var anAccount = DataStorageShared.SubAccountRazdels.Values
                        .FirstOrDefault(ac => ac.CodeSubAccount == "77546-000");
                    if (anAccount == null)
                    {
                        lastTimeDisconnected = DateTime.Now;
                        continue;
                    }

                    if ((DateTime.Now - lastTimeDisconnected).TotalMinutes < 1)
                        continue;

                    var task = MTSBatchTester.GetTestTask();
                    if (task == null)
                        continue;
                    // A zero StartCapital is replaced before the runs.
                    if (task.StartCapital == 0)
                        task.StartCapital = 1000000; //convert json bug fix

                    var opt = new MTSBatchTester();
                    // The tripled-period run goes first; an existing result file skips that run,
                    // so once both files exist each pass does no new work while the task file
                    // remains.
                    if (!File.Exists(MTSBatchTester.TestTaskResult3))
                    {
                        var report = opt.ProcessTest(task, true); //test on 3x period
                        Saving.OptimizationAndReportSaver.SaveReport(report, MTSBatchTester.TestTaskResult3);
                    }

                    if (!File.Exists(MTSBatchTester.TestTaskResult))
                    {
                        var report = opt.ProcessTest(task);
                        Saving.OptimizationAndReportSaver.SaveReport(report, MTSBatchTester.TestTaskResult);
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("MTSManager.GetTestTask exception", ex, "error");
                    // After any failure the task file is removed so the same task is not retried;
                    // an error while deleting is ignored.
                    try
                    {
                        File.Delete(MTSBatchTester.TestTaskFile);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
