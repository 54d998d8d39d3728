/*
 * Runs one backtest described by a JSON task file and returns the tester holding its results.
 * GetTestTask reads and deserializes the task, or returns null when the file is absent.
 * ProcessTest finds the strategy among loaded scripts and then through the batch optimizer's
 * lookup. It builds a tester for the first input's instrument and timeframe, sets the history
 * window and parameter values, and loads history. It takes position limits from the task or from
 * an estimate, then runs the test without showing a report. TaskProcessor polls these path
 * constants and treats the result files' existence as a record of which runs are done.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Classes;
using MTS.Saving;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TA.Script;

namespace MTS.BatchOptimization
{
    public class MTSBatchTester
    {
        public readonly static string TestTaskFile = "c:\\MTSOptima\\testTask.json";
        public readonly static string TestTaskResult = "c:\\MTSOptima\\test.rep";
        public readonly static string TestTaskResult3 = "c:\\MTSOptima\\test3x.rep";

        public static RobotParametersDto GetTestTask()
        {
            if (!File.Exists(TestTaskFile)) return null;

            var content = File.ReadAllText(TestTaskFile);
            var testTask = RobotParametersDto.Deserialize(content);

            return testTask;
        }

        public MTSWorkerTesting ProcessTest(RobotParametersDto testTask, bool x3 = false)
        {
            if (testTask == null)
                throw new ArgumentNullException(nameof(testTask));

            if (testTask.AlgorithmName == null)
                throw new ArgumentNullException("testTask.AlgorithmName");

            // Only the first input is used, so Inputs must hold at least one element or this
            // indexing throws.
            int idInstrument = testTask.Inputs[0].FinInstrument.Id;
            int tf = testTask.Inputs[0].TimeFrame.Id;

            // A strategy already loaded by name wins; the optimizer lookup by instrument,
            // timeframe and name is tried only when none is loaded.
            var mtsItem = ScriptsManager.Instance.GetLoadedStrategy(testTask.AlgorithmName);
            if (mtsItem == null)
                mtsItem = MTSBatchOptimizer.GetMtsItemByName(idInstrument, tf, testTask.AlgorithmName);

            if (mtsItem == null)
                throw new Exception(string.Format("Algorithm {0} not exists even on server", testTask.AlgorithmName));

            MTSWorkerTesting mts = MTSBatchOptimizer.GetTesterConfigured(mtsItem, idInstrument, tf, "77546-000", 0, 0);

            ProgressClass progress = new ProgressClass(mts)
            {
                Text = "",
                State = ProgressState.Create
            };

            DateTime startHistoryDate = testTask.DateStart;
            DateTime endHistoryDate = testTask.DateEnd;

            //history is received for 3 times longer period
            if (x3)
            {
                var periodDays = (endHistoryDate - startHistoryDate).Days;
                startHistoryDate = endHistoryDate.AddDays(-3 * periodDays);

                // When both TestDateStart and TestDateEnd are set, they replace the whole window
                // and the tripled start is discarded; this override applies only in x3 mode.
                if (testTask.TestDateStart != DateTime.MinValue && testTask.TestDateEnd != DateTime.MinValue)
                {
                    startHistoryDate = testTask.TestDateStart;
                    endHistoryDate = testTask.TestDateEnd;
                }
            }

            mts.HistoryType = HistoryTypes.FromDateFixed;
            mts.HistoryStart = startHistoryDate;
            // HistoryEnd is pushed to the last minute of the end day, e.g. an end of day D at
            // 14:30 becomes D 23:59, while LastTime keeps the exact end value.
            mts.HistoryEnd = endHistoryDate.Date.AddDays(1).AddMinutes(-1);
            mts.StartTime = startHistoryDate;
            mts.LastTime = endHistoryDate;

            var dicParams = testTask.GetParametersDic();
            foreach (var item in dicParams)
            {
                // Parameters are matched by exact name against the tester's own parameter list.
                var par = mts.Parameters.FirstOrDefault(p => p._Name == item.Key);
                par.SetValue(item.Value, false);
            }

            Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> history;
            // History is keyed by input name, then by bar time in seconds, as
            // MTSTestStrategyOneInput reads it.
            MTSManager.Instance.GetHistoryForTest(mts, out history, false, progress);
            var minMax = MTSBatchOptimizer.GetMinMaxCapital(mts, history);

            // A positive LongLimit or a negative ShortLimit counts as set; zero or a wrong-signed
            // value falls back to the estimate computed from the loaded history.
            mts.MaxLong = (testTask.LongLimit > 0) ? testTask.LongLimit : minMax.MaxLong; //estimate if not defined
            mts.MinShort = (testTask.ShortLimit < 0) ? testTask.ShortLimit : minMax.MinShort; //estimate if not defined

            // Start capital always comes from the estimate, whatever the task holds.
            mts.StartCapital = minMax.StartCapital;

            var tester = new MTSTestOptimize(mts, history, MTSManager.Instance.ReportsManager, MTSManager.Instance);
            // The run completes before returning, so the returned worker already carries the
            // results the caller saves.
            tester.RunTestTaskNotShowReport();

            return mts;
        }
    }
}
