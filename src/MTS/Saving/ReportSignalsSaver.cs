/*
 * Serves a worker's signals and trades from memory as a read-only saver, either snapshotted from a
 * live worker or loaded from report XML. Loading deserializes a ReportSaveClass, rebuilds the
 * worker from its Worker record, and then has that worker pull signals and trades back through
 * this object. Every add, update and clear method does nothing, WaitSaver finishes at once, and
 * ConvertTo always fails. SaveToFile and GetObjectToSave go the other way and turn the held lists
 * into the serializable classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TA;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

namespace MTS.Saving
{
	public class ReportSignalsSaver : ITradeSignalSaver, IBaseSaver<ITradeSignalSaver>
	{
		public event Action<Exception, string, int> OnSeriousError;

		public MTSWorker Mts { get; private set; }

		/// <summary>
		/// These three lists are the only data the saver holds; they are filled once, by a
		/// constructor or LoadSaveClass, and the Add methods never change them.
		/// </summary>
		List<SignalPoint> signals = new List<SignalPoint>();
		List<PseudoTrade> openTrades = new List<PseudoTrade>();
		List<PseudoTrade> closeTrades = new List<PseudoTrade>();

		public ReportSignalsSaver(MTSWorker mts)
		{
			this.Mts = mts;
			// ToList makes a new list, so signals the worker gets afterwards are not in this
			// snapshot.
			signals  = mts.GetSignals().ToList();
			// Flattens every per-key collection of the dictionary into one list and drops the
			// keys; the Get methods regroup trades by SID.
			openTrades = mts.OpenTrades.Values.SelectMany(v => v).ToList();
			closeTrades = mts.CloseTrades.Values.SelectMany(v => v).ToList();
		}

		/// <summary>
		/// The requested mode overwrites the Report mode that GetObjectToSave stored, so the
		/// rebuilt worker runs in the caller's mode. InitParameters runs only after start capital
		/// has been restored.
		/// </summary>
		void LoadSaveClass(ReportSaveClass reportSaveClass, TA.Script.WorkingModes mode)
		{
			reportSaveClass.Worker.WorkingMode = (int) mode;
			Mts = LiteDbWorkerSaver.GetWorker(reportSaveClass.Worker).Worker;
			// SaveToFile writes StartCapital into SystemMoney, so it is restored as StartCapital.
			Mts.StartCapital = reportSaveClass.Worker.SystemMoney;
			Mts.InitParameters();
			foreach (SignalSaveClass signal in reportSaveClass.Signals)
			{
				signals.Add(signal.GetSignalPoint());
			}
			foreach (TradeSaveClass openTrade in reportSaveClass.OpenTrades)
			{
				openTrades.Add(openTrade.GetPseudoTrade());
			}
			foreach (TradeSaveClass closeTrade in reportSaveClass.CloseTrades)
			{
				closeTrades.Add(closeTrade.GetPseudoTrade());
			}
		}

		/// <summary>
		/// FileShare.ReadWrite lets the report be read while another process still has it open for
		/// writing.
		/// </summary>
		public ReportSignalsSaver(string fileName, TA.Script.WorkingModes mode = Script.WorkingModes.Report)
		{
			using (FileStream fs =new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				Create(fs, mode);
			}
		}

		public ReportSaveClass ReportSaveClass { get; private set; }

		/// <summary>
		/// Mts is null on this path until LoadSaveClass sets it, so LoadSignals and LoadTrades must
		/// come after it or they throw.
		/// </summary>
		void Create(Stream stream, TA.Script.WorkingModes mode)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(ReportSaveClass));
			using (XmlTextReader xmld = new XmlTextReader(stream))
			{
				// Normalization off keeps text as written, and Prohibit makes the reader throw on
				// any DTD.
				xmld.Normalization = false;
				xmld.DtdProcessing = DtdProcessing.Prohibit;
				ReportSaveClass = (ReportSaveClass)serializer.Deserialize(xmld);
			}
			LoadSaveClass(ReportSaveClass, mode);
			Mts.LoadSignals(this);
			Mts.LoadTrades(this);
		}
		
		/// <summary>
		/// dummy is never read; it only gives this overload a different signature from the
		/// file-name constructor, which also takes a string and a mode.
		/// </summary>
		public ReportSignalsSaver(string xml, TA.Script.WorkingModes mode, int dummy)
		{
			using (MemoryStream fs = new MemoryStream())
			{
				StreamWriter sw = new StreamWriter(fs);
				sw.Write(xml);
				sw.Flush();
				// The writer leaves the position at the end, so it is reset to 0 or the reader
				// would see no XML.
				fs.Position = 0;
				Create(fs, mode);
			}
		}

		public void SaveToFile(string fileName)
		{
			ReportSaveClass reportSaveClass = GetObjectToSave();
			// Stores start capital in SystemMoney, which LoadSaveClass reads back as start capital.
			reportSaveClass.Worker.SystemMoney = Mts.StartCapital;
			// CreateNew throws if the file exists, so any old file is deleted first.
			if (File.Exists(fileName))
			{
				File.Delete(fileName);
			}
			using (FileStream fs =new FileStream(fileName,FileMode.CreateNew))
			{
				var sets = new XmlWriterSettings() { Indent = true };
				XmlSerializer ser = new XmlSerializer(typeof(ReportSaveClass));
				var w = XmlWriter.Create(fs, sets);
				ser.Serialize(w, reportSaveClass);
			}

		}

		/// <summary>
		/// Always labels the worker as Report mode and sets Bin to null so it is not serialized.
		/// The lists keep the order of the held signals and trades.
		/// </summary>
		public ReportSaveClass GetObjectToSave()
		{
			var worker = LiteDbWorkerSaver.GetObjectForSave(Mts);
			worker.WorkingMode = (int)TA.Script.WorkingModes.Report;
			worker.Bin = null;
			List<SignalSaveClass> signals_ = new List<SignalSaveClass>();
			foreach (SignalPoint sp in signals)
			{
				SignalSaveClass ssc = new SignalSaveClass(sp);
				signals_.Add(ssc);
			}
			List<TradeSaveClass> openTrades_ = new List<TradeSaveClass>();
			foreach (PseudoTrade pt in openTrades)
			{
				TradeSaveClass tsc = new TradeSaveClass(pt);
				openTrades_.Add(tsc);
			}
			List<TradeSaveClass> closeTrades_ = new List<TradeSaveClass>();
			foreach (PseudoTrade pt in closeTrades)
			{
				TradeSaveClass tsc = new TradeSaveClass(pt);
				closeTrades_.Add(tsc);
			}
			ReportSaveClass reportSaveClass = new ReportSaveClass {
				Worker = worker,
				Signals = signals_,
				OpenTrades = openTrades_,
				CloseTrades = closeTrades_
			};
			return reportSaveClass;
		}

		#region ITradeSignalSaver Members

		public SignalSaverType SaverType
		{
			get
			{
				return SignalSaverType.Fake;
			}
		}

		/// <summary>
		/// Points every signal at the current worker before returning, and returns the internal
		/// list itself, so changes made by the caller affect this saver.
		/// </summary>
		public List<SignalPoint> GetAllSignalPoints()
		{
			foreach (var signal in signals)
			{
				signal.MTS = this.Mts;
			}
			return signals;
		}

		/// <summary>
		/// No-ops: a report is read-only, so new or changed items are discarded.
		/// </summary>
		public void AddSignalPoint(SignalPoint item){ }
		public void AddSignalPoints(List<SignalPoint> items) { }
		public void UpdateSignalPoint(SignalPoint item) { }
		/// <summary>
		/// Returns only trades whose SID is a key of signals and sets each one's Signal; for keys
		/// {1, 3} and trades with SID 1, 2 and 3, the trades with SID 1 and 3 are returned. They
		/// are the held objects themselves, so the Signal link stays on them.
		/// </summary>
		public List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals)
		{
			var ret = openTrades.Where(t=>signals.ContainsKey(t.SID)).ToList();
			foreach (var item in ret)
			{
				item.Signal = signals[item.SID];
			}
			return ret;
		}
		public void AddOpenTrade(PseudoTrade item) { }
		public void AddOpenTrades(List<PseudoTrade> items) { }
		public List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals)
		{
			var ret = closeTrades.Where(t => signals.ContainsKey(t.SID)).ToList();
			foreach (var item in ret)
			{
				item.Signal = signals[item.SID];
			}
			return ret;
		}
		public void AddCloseTrade(PseudoTrade item) { }
		public void AddCloseTrades(List<PseudoTrade> items) { }
		public void ClearAllItems() { }

		/// <summary>
		/// Nothing is ever pending, so a task that has already completed is returned and
		/// timeToStart is not used.
		/// </summary>
		public Task WaitSaver(int timeToStart = 0)
		{
			var tcs = new TaskCompletionSource<int>();
			tcs.SetResult(0);
			return tcs.Task;
		}

		/// <summary>
		/// Always returns false and leaves workerSaver untouched.
		/// </summary>
		public bool ConvertTo(ITradeSignalSaver workerSaver)
		{
			
			return false;
		}

		#endregion
	}
}
