/*
 * Links charts to their data. The visualization exposes an aggregator and instrument lookups, and
 * each instrument description points back to an aggregator and a visualization.
 */
using System.Collections;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using System.Windows.Forms;
using Core.Archive;

namespace Core
{
	/// <summary>
	/// Поддержка графиков, источники данных
	/// </summary>
	public interface IDataVisualization
	{
		IDataAggregator Aggregator { get; }
		double GetPriceStep(int id);
		string GetCaption(string id, bool brackets, bool include);
		/// <summary>
		/// check defaults to false. The next overload takes an existing description instead of an
		/// id.
		/// </summary>
		IInstrumentDescription GetInstrumentDescription(int id, bool check = false);
		IInstrumentDescription GetInstrumentDescription(IInstrumentDescription desc);
		List<IInstrumentDescription> GetInstruments(ICollection collection);
		/// <summary>
		/// Takes and returns object, so callers must cast both the chart and the result; name
		/// defaults to null.
		/// </summary>
		object SelectInstrument(object chart, string name = null);
	}

	public interface IInstrumentDescription
	{
		int IdFI { get; set; }
		string Description { get; }
		FinInstrumentEntity Security { get; set; }
		/// <summary>
		/// Settable, as are Aggregator and DataVisualization below, so a description can be
		/// re-linked after it is created.
		/// </summary>
		DataPointsEnum DataKind { get; set; }
		IDataAggregator Aggregator { get; set; }
		IDataVisualization DataVisualization { get; set; }
		string GetDescription();
		bool SameAs(int id);
	}
}
