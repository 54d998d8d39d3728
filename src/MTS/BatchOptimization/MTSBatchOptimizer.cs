/*
 * Reads an optimization task from an XML file into an OptimizationTemplate and runs each of its
 * algorithms' optimizations over one instrument and timeframe, saving every result to a file.
 * ProcessInstrument stores the template in a field, subscribes to the manager's result event, and
 * loads history once through a tester built for the first algorithm. It then builds a tester per
 * algorithm that reuses that history, its time range and the derived capital limits. The event
 * handler reads the stored template to build a file path from instrument, timeframe, strategy and
 * fixed parameter values, saves the result with a timestamp and deletes older files with the same
 * base name. The handler is detached in a finally block and in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Classes;
using MTS.Parameters;
using MTS.Saving;
using TA;
using TA.Script;

namespace MTS.BatchOptimization
{
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class MTSBatchOptimizer : IDisposable
    {
        /// <summary>
        /// Strategy id given to every batch tester, so batch runs share one id.
        /// </summary>
        public static readonly int BatchMTSId = int.MaxValue;
        public static readonly string OptimaPath = @"c:\MTSOptima";
        public static readonly string OptimaTaskFile = @"c:\MTSOptima\task.xml";
        /// <summary>
        /// Account string passed to testers when the caller gives none.
        /// </summary>
        public const string DefaultAccount = "00000-000";
        public const double StartCapital = 1000000.0;
        public const double DefaultRepoCommission = 18.8;

        /// <summary>
        /// Set by ProcessInstrument before the handler is attached; the handler reads SaveFolder
        /// from it, so it must not be null when results arrive.
        /// </summary>
        OptimizationTemplate template;

        private void Instance_OnOptimizationResultReady(MTSWorker worker, OptimizationResult result)
        {
            var mtsItem = ScriptsManager.Instance.GetLoadedStrategy(worker.Strategy.Name);    

            var finInstr = worker.SymbolObject;
            // Keeps only the text before the first space, so "ABC XYZ" becomes "ABC" in folder and
            // file names.
            if (worker.SymbolObject.IndexOf(' ') != -1)
                finInstr = worker.SymbolObject.Substring(0, worker.SymbolObject.IndexOf(' ')).Trim();
            var strategyName = worker.Strategy.Name;
            var paramsStr = string.Empty;
            // Parameters not selected for optimization hold one value for the whole run, so their
            // values label the file; ordering by name gives the same set the same label, e.g. A=5
            // and B=10 give "A5_B10".
            var unusedParams = result.AllParameters.Where(p => !p.Selected).OrderBy(p => p.Name).ToList();
            foreach (var param in unusedParams)
            {
                paramsStr += string.Format("{0}{1}_", param.Name, param.Value);
            }
            paramsStr = paramsStr.TrimEnd('_');
            string fullPath = null;
            string pathSave = null;
            if (string.IsNullOrWhiteSpace(template.SaveFolder))
            {
                // With no fixed parameters the format ends in "_", which TrimEnd removes; the
                // layout is root, instrument, timeframe, then a file named from all four parts.
                fullPath = Path.Combine(OptimaPath, string.Format(@"{0}\{1}\{0}_{1}_{2}_{3}", finInstr, worker.GetTimeFrameName(), strategyName, paramsStr)).TrimEnd('_');
                pathSave = Path.Combine(OptimaPath, string.Format(@"{0}\{1}", finInstr, worker.GetTimeFrameName()));
            }
            else
            {
                fullPath = Path.Combine(OptimaPath, template.SaveFolder, string.Format(@"{0}\{1}\{0}_{1}_{2}_{3}", finInstr, worker.GetTimeFrameName(), strategyName, paramsStr)).TrimEnd('_');
                pathSave = Path.Combine(OptimaPath, template.SaveFolder, string.Format(@"{0}\{1}", finInstr, worker.GetTimeFrameName()));
            }
            // The suffix is an underscore, eight date digits, an underscore and four time digits,
            // 14 characters in all, which the scan below strips to recover a file's base name.
            var savePath = string.Format("{0}_{1:yyyyMMdd_HHmm}.optim", fullPath, DateTime.Now);
            var togglePaths = new List<string>();
            if (!Directory.Exists(pathSave))
                Directory.CreateDirectory(pathSave);
            var filesInFolder = Directory.GetFiles(pathSave);
            foreach (var f in filesInFolder)
            {
                // Names of 14 characters or fewer cannot carry the suffix and are left alone.
                if (Path.GetFileNameWithoutExtension(f).Length > 14)
                {
                    var file = Path.GetFileNameWithoutExtension(f).Substring(0, Path.GetFileNameWithoutExtension(f).Length - 14);
                    // Only earlier saves of the same instrument, timeframe, strategy and fixed
                    // values are collected; the name of the new file is excluded so it is not
                    // deleted.
                    if (file == Path.GetFileNameWithoutExtension(fullPath) && Path.GetFileName(f) != Path.GetFileName(savePath))
                    {
                        togglePaths.Add(f);
                    }
                }
            }
            OptimizationAndReportSaver.SaveOptimizationResult(worker, result, mtsItem, savePath, worker, template);
            // Old files are removed only after the new one exists, so a failed save leaves the
            // previous results in place.
            if(File.Exists(savePath))
            {
                foreach (var path in togglePaths)
                {
                    File.Delete(path);
                }
            }
        }


        /// <summary>
        /// Returns without doing anything when the template is null or has no algorithms.
        /// </summary>
        public void ProcessInstrument(OptimizationTemplate template)
        {
            if (template == null || 
                template.OptimizationAlgorithms == null || 
                template.OptimizationAlgorithms.Count == 0)
            {
                return;
            }

            this.template = template;

            // The first algorithm's strategy is used only to load history and derive limits; when
            // it is not loaded it is prepared through GetMtsItemByName.
            var mtsItem = ScriptsManager.Instance.GetLoadedStrategy(template.OptimizationAlgorithms[0].AlgorithmName);

            if(mtsItem == null)
                mtsItem = GetMtsItemByName(template.IdFi, template.TimeFrameIntParam, template.OptimizationAlgorithms[0].AlgorithmName);

            try
            {        
                // Attached inside the try so the finally block detaches it even when loading
                // history fails.
                MTSManager.Instance.OnOptimizationResultReady += Instance_OnOptimizationResultReady;

                var testerGen = GetTesterConfigured(mtsItem, template);

                var progressGen = new ProgressClass(testerGen) { Text = "", State = ProgressState.Create };
                Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> storedData;
                // History is loaded once into storedData and passed to every algorithm's
                // optimization.
                MTSManager.Instance.GetHistoryForTest(testerGen, out storedData, false, progressGen);

                // The range found while loading history is copied to every tester, so all
                // algorithms run over the same bars.
                var startTime = testerGen.StartTime;
                var lastTime = testerGen.LastTime;
                var minMaxCapital = GetMinMaxCapital(testerGen, storedData);

                foreach (var alg in template.OptimizationAlgorithms)
                {
                    // A failure in one algorithm is logged and the loop moves on to the next.
                    try
                    {
                        mtsItem = ScriptsManager.Instance.GetLoadedStrategy(alg.AlgorithmName);
                        
                        if (mtsItem == null)
                            mtsItem = GetMtsItemByName(template.IdFi, template.TimeFrameIntParam, alg.AlgorithmName);

                        var tester = GetTesterConfigured(mtsItem, template);

                        // These assignments replace the defaults that GetTesterConfigured set.
                        tester.StartTime = startTime;
                        tester.LastTime = lastTime;
                        tester.MinShort = minMaxCapital.MinShort;
                        tester.MaxLong = minMaxCapital.MaxLong;
                        tester.StartCapital = minMaxCapital.StartCapital;

                        var progressMts = new ProgressClass(tester) { Text = "", State = ProgressState.Create };
                        tester.ProgressObject = progressMts;

                        // Results are delivered through OnOptimizationResultReady, which the
                        // handler above saves.
                        MTSManager.Instance.DoOptimizeMTSOneItem(tester, alg.Parameters.ToList(), progressMts, storedData);
                    }
                    catch (Exception ex)
                    {
                        LogFileManager.AddError(string.Format("MTSManager.GetOptimTask iteration {0} exception:", alg.AlgorithmName), ex, "error");
                    }
                }
            
            }
            catch (Exception ex1)
            {
                LogFileManager.AddError("MTSBatchOptimizer.ProcessInstrument exception:", ex1, "error");
            }
            finally
            {
                MTSManager.Instance.OnOptimizationResultReady -= Instance_OnOptimizationResultReady;
            }
        }


        /// <summary>
        /// Prepares a strategy by name for one instrument and timeframe and blocks until that
        /// finishes; returns null if the open callback never runs.
        /// </summary>
        public static MTSItem GetMtsItemByName(int idfi, int tfInt, string algName)
        {

            MTSItem mtsItem = null;

            // Messages are logged only when flagged as errors; other updates are dropped.
            Action<string, bool, string> actUpd = (str, error, theirAlgName) => 
            {
                if (error)
                    LogFileManager.AddError(string.Format("MTSBatchOptimizer.ProcessInstrument iteration {0} exception: {1}", theirAlgName, str), null, "error");
            };

            // Captures the prepared strategy into the local that the method returns.
            Action<MTSItem, bool, MTSWorker> actOpen = (theirMtsItem, showDialog, mtest) =>
            {
                mtsItem = theirMtsItem;
            };

            var robotParameters = new RobotParametersDto
            {
                AlgorithmName = algName,
                Inputs = new List<RobotInputDto>
                {
                    new RobotInputDto
                    {
                        FinInstrument = new BaseDto(idfi, ""),
                        Name = "Input1",
                        TimeFrame = new BaseDto(tfInt, "")
                    }
                }
            };

            var myTask = MTSManager.Instance.StratDownloader.PrepareStrategyAndRunAsync(
                robotParameters,
                actUpd,
                () => { },
                new TestParameters(true, false, true),
                actOpen);

            // Blocks the caller; an exception in the task surfaces here as an AggregateException.
            myTask.Wait();

            return mtsItem;
        }


        /// <summary>
        /// Derives start capital and position limits from the last close price; the data must hold
        /// at least one series, since First throws on an empty dictionary.
        /// </summary>
        public static MinMaxCapital GetMinMaxCapital(MTSWorkerTesting tester, Dictionary<string, Dictionary<long, OhlcvDataPointEntity>> data)
        {
            double startCapital = StartCapital;
            double minShort = -1.0;
            double maxLong = 1.0;
            MarketBoardEntity marketBoard = Core.DataStorageShared.GetMarketBoard(tester.IdFi);

            // Takes the close of the last entry, in enumeration order, of the first series.
            var lastClose = data.First().Value.Last().Value.Close;
            
            int lotSize = tester.TradingSecurity.LotSize;
            // A lot size of 0 is treated as 1 so the division below cannot divide by zero.
            if (lotSize == 0)
            {
                lotSize = 1;
            }

            if (tester.LimitType == LimitsControl.ABSOLUTE)
            {
                // Integer arithmetic rounds the affordable quantity down to whole lots: capital
                // 1,000,000, close 350 and lot 10 give 2857, then 285, then 2850, so the limits
                // are -2850 and 2850.
                maxLong = (int)(tester.StartCapital / lastClose) / lotSize * lotSize;
                minShort = -1.0 * maxLong;
            }

            // On the repo board the capital equals the last close and limits reset to ±1,
            // overriding the absolute result.
            if (marketBoard.IdMarketBoard == MarketBoardType.Repo)
            {
                startCapital = lastClose;
                minShort = -1.0;
                maxLong = 1.0;
            }

            return new MinMaxCapital(startCapital, minShort, maxLong);
        }

        /// <summary>
        /// Builds a tester from the template's instrument, timeframe and day offsets with the
        /// default account.
        /// </summary>
        public static MTSWorkerTesting GetTesterConfigured(MTSItem mtsItem, OptimizationTemplate template)
        {
            return GetTesterConfigured(
                mtsItem,
                template.IdFi,
                template.TimeFrameIntParam,
                DefaultAccount, 
                template.TimeIntervalOptimStartDaysBack,
                template.TimeIntervalOptimEndDaysBack);
        }

        /// <summary>
        /// Builds a tester for one input on the given instrument and timeframe with fixed
        /// commission, slippage, order type and limits; throws when the strategy is not compiled.
        /// </summary>
        public static MTSWorkerTesting GetTesterConfigured(MTSItem mtsItem, int idfi, int timeFrame, string account = DefaultAccount, 
            int startDaysBack = 0, int endDaysBack = 0)
        {
            // Always yields 2270 bars, whatever the timeframe.
            var countedBars = GetHistoryBars(timeFrame);

            // A strategy loaded from its files learns its inputs and parameters from its code.
            if (mtsItem.Inputs.Count == 0)
                ScriptCompiler.RefreshMTS(mtsItem);
            if (!mtsItem.IsCompiled)
                throw new Exception(string.Format("Strategy {0} is not compiled", mtsItem.Name));
            var tester = new MTSWorkerTesting(Guid.NewGuid(), mtsItem);            
            tester.MTSID = BatchMTSId;
            tester.AddInput(new AdsInput("Input1", 101, timeFrame, idfi) { IsForTrading = true });
            tester.TradingSecurity = new AdsSecurity(idfi);
            tester.LimitType = LimitsControl.ABSOLUTE;
            tester.MinShort = -100.0;
            tester.MaxLong = 100.0;
            tester.StartCapital = StartCapital;
            tester.ClosePositionLastBar = true;
            tester.HistoryType = HistoryTypes.BARS;
            tester.CountedBars = countedBars;
            tester.HistoryStart = DateTime.Now.Date.AddDays(-200);
            tester.HistoryEnd = DateTime.Now.Date;
            tester.ReportType = ReportType.NotSpecified;

            // Both offsets zero keeps the bar-count history; otherwise the offsets are added to
            // today, so -30 and 0 test from 30 days back to today.
            if (Math.Abs(startDaysBack) + Math.Abs(endDaysBack) > 0)
            {
                tester.HistoryType = HistoryTypes.DATES;
                tester.HistoryStart = DateTime.Now.Date.AddDays(startDaysBack);
                tester.HistoryEnd = DateTime.Now.Date.AddDays(endDaysBack);
            }

            tester.CommissionType = SlippageTypes.POINTS;
            tester.Commission = 0.04;
            tester.SlippageType = SlippageTypes.POINTS;
            tester.OrderSlippage = 0.0;
            tester.RepoCommission = DefaultRepoCommission;

            var marketBoard = Core.DataStorageShared.GetMarketBoard(idfi);
            // Repo trades carry no commission of either kind.
            if (marketBoard.IdMarketBoard == MarketBoardType.Repo)
            {
                tester.Commission = 0.0;
                tester.RepoCommission = 0.0;
            }
            if (marketBoard.IdMarketBoard == MarketBoardType.CETS)
            {
                tester.Commission = 0.05;
            }


            tester.OrderType = SELRABEX.Common.DataStructures.OrderType.MarketIfTouched;
            tester.Account = account;

            return tester;
        }
        /// <summary>
        /// get task parameters
        /// </summary>
        /// <returns></returns>
        public static OptimizationTemplate GetTask()
        {            
            // Returns null when no task file exists.
            if (!File.Exists(OptimaTaskFile)) 
                return null;

            string xmlText = File.ReadAllText(OptimaTaskFile);
            var doc = new XmlDocument();
            doc.InnerXml = xmlText;
            // The OptimizationTemplate node must exist, as must IdFi and TimeFrameIntParam below,
            // or the call throws; int.Parse also throws on non-numeric text.
            var templateSerializedXml = doc.SelectNodes("OptimizationTask/OptimizationTemplate")[0].OuterXml;
            
            XmlSerializer serializer = new XmlSerializer(typeof(OptimizationTemplate));
            StringReader rdr = new StringReader(templateSerializedXml);
            var template = (OptimizationTemplate)serializer.Deserialize(rdr);           
            template.IdFi = int.Parse(doc.SelectNodes("OptimizationTask/IdFi")[0].InnerXml);
            template.TimeFrameIntParam = int.Parse(doc.SelectNodes("OptimizationTask/TimeFrameIntParam")[0].InnerXml);
            // These optional values fall back to null or 0 through the helpers when their nodes
            // are absent.
            template.SaveFolder = GetStringFromXmlPath(doc, "OptimizationTask/OptimizationTimeInterval/FolderName");
            template.TimeIntervalId = GetIntFromXmlPath(doc, "OptimizationTask/OptimizationTimeInterval/OptimizationTimeIntervalId");
            template.TemplateId = GetIntFromXmlPath(doc, "OptimizationTask/OptimizationTemplate/OptimizationTemplateId");
            template.TimeIntervalOptimStartDaysBack = GetIntFromXmlPath(doc, "OptimizationTask/OptimizationTimeInterval/OptimStartDaysBack");
            template.TimeIntervalOptimEndDaysBack = GetIntFromXmlPath(doc, "OptimizationTask/OptimizationTimeInterval/OptimEndDaysBack");
            return template;
        }

        /// <summary>
        /// Returns the inner XML of the first match, or null when nothing matches.
        /// </summary>
        private static string GetStringFromXmlPath(XmlDocument xml, string path)
        {
            var str = xml.SelectNodes(path);
            if (str != null)
                if (str.Count > 0)
                {
                    return str[0].InnerXml;
                }
            return null;
        }

        /// <summary>
        /// Returns the first match parsed as an int, 0 when nothing matches; text that is not an
        /// integer makes int.Parse throw.
        /// </summary>
        private static int GetIntFromXmlPath(XmlDocument xml, string path)
        {
            var str = xml.SelectNodes(path);
            if (str != null)
            if (str.Count > 0)
            {
                return int.Parse(str[0].InnerXml);
            }
            return 0;
        }

        private static int GetHistoryBars(int timeFrame)
        {
            return 2270;
        }

        /// <summary>
        /// Detaches the handler for the case where the instance is disposed while ProcessInstrument
        /// is still running.
        /// </summary>
        public void Dispose()
        {
            MTSManager.Instance.OnOptimizationResultReady -= Instance_OnOptimizationResultReady;
        }

        /// <summary>
        /// Read-only result of GetMinMaxCapital, copied into each tester by ProcessInstrument.
        /// </summary>
        public class MinMaxCapital
        {
            public double MinShort { get; private set; }
            public double MaxLong { get; private set; }
            public double StartCapital { get; private set; }

            public MinMaxCapital(double startCapital, double minShort, double maxLong)
            {
                this.StartCapital = startCapital;
                this.MinShort = minShort;
                this.MaxLong = maxLong;
            }
        }
    }

    /// <summary>
    /// This is a template sent for optimization. It's elements include financial instruments with time frames and algorithms with parameters
    /// </summary>
    public class OptimizationTemplate
    {
        /// <summary>
        /// Filled from the task file's own node, not from the serialized template.
        /// </summary>
        public int IdFi { get; set; }
        public int TimeFrameIntParam { get; set; }
        /// <summary>
        /// Empty or whitespace puts results directly under the optimization root folder.
        /// </summary>
        public string SaveFolder { get; set; }
        public int TimeIntervalId { get; set; }
        public int TemplateId { get; set; }
        /// <summary>
        /// Days added to today's date; when both offsets are zero, history is loaded by bar count
        /// instead.
        /// </summary>
        public int TimeIntervalOptimStartDaysBack { get; set; }
        public int TimeIntervalOptimEndDaysBack { get; set; }
        /// <summary>
        /// The first entry also serves to load the history shared by all entries.
        /// </summary>
        public List<OptimizationAlgorithm> OptimizationAlgorithms { get; set; }
    }
}
