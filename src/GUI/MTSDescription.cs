/*
 * Describes a trading robot as a chart instrument. It stores the id, data kind, aggregator and
 * visualization, looks up a matching entry in DataStorageShared.FinInstruments for Security, and
 * builds its description text by asking the visualization for a caption.
 */
using SELRABEX.Common.DataStructures;
using System.Collections.Concurrent;
using Core;

namespace GUI
{
	public class MTSDescription : IInstrumentDescription
	{
		public int IdFI { get; set; }

		public string Description
		{
			get { return GetDescription(); }
		}

		public FinInstrumentEntity Security { get; set; }

		public DataPointsEnum DataKind
		{
			get;
			set;
		}

		public IDataAggregator Aggregator
		{
			get;
			set;
		}

		public IDataVisualization DataVisualization
		{
			get;
			set;
		}

		/// <summary>
		/// Needs DataVisualization to be set; the copying constructor does not assign it.
		/// </summary>
		public string GetDescription()
		{
			return DataVisualization.GetCaption(IdFI.ToString(), false, false);
		}

		public MTSDescription(int Id, DataPointsEnum kind, IDataAggregator aggregator, IDataVisualization dataVisualization)
		{
			IdFI = Id;
			DataKind = kind;
			FinInstrumentEntity inst = null;
			Aggregator = aggregator;
			DataVisualization = dataVisualization;
			//инициализируем поле Security данными, если они есть
			var sec = DataStorageShared.FinInstruments.TryGetValue(IdFI, out inst);
			Security = inst;
		}

		public MTSDescription(IInstrumentDescription desc)
		{
			IdFI = desc.IdFI;
			DataKind = desc.DataKind;
			Security = desc.Security;
			Aggregator = desc.Aggregator;
		}

		public override string ToString()
		{
			return Description;
		}

		public bool SameAs(int id)
		{
			return this.IdFI == id;
		}
	}
}
