/*
 * Holds the trading parameters of one object as a plain entity: its identifiers, group, symbol and
 * names, futures maturity, fee and margin rates, prices, nominal and multiplier. Its compressed id
 * is the object id itself, and copying from another instance goes through the base Copy.
 */
using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Describes base trading information of a specific object
	/// </summary>
	public sealed class TSObjectEntity : EntityBase, IIdCompressed<int>, ICopyable<TSObjectEntity>
	{
		/// <summary>Название класса (категории инструментов): "Фонд, фут, кассовый и т.д."</summary>
		public ObjectGroup IdObjectGroup { get; set; }

		public LsrpEnum IdLsrp { get; set; }
		public int IdFiBalance { get; set; }
		public int IdObjectBase { get; set; }

		public override EntityType TypeID { get { return EntityType.TSObjectEntity; } }
		public int IdObject { get; set; }
		/// <summary>
		/// This is the same value as IdObject, so changing IdObject also changes the compressed
		/// key.
		/// </summary>
		public int IdCompressed { get { return IdObject; } }
		public int IdObjectFaceUnit { get; set; }
		public double AdmBCGT { get; set; }
		public double Mult { get; set; }
		public int IdObjectFut { get; set; }
		public DateTime FutMaturity { get; set; }
		public string DescObject { get; set; }
		public string SymbolObject { get; set; }
		public string NameObject { get; set; }
		public double FeeRate { get; set; }
		public double MargBuyRate { get; set; }
		public double MargSellRate { get; set; }
		public double BPriceRur { get; set; }
		public double BPrice { get; set; }
		public double Nominal { get; set; }
		public double SysRate { get; set; }
		public double MinCurlast { get; set; }

		/// <summary>
		/// No mask is applied. The base Copy runs and the result is always true.
		/// </summary>
		public bool CopyWithMask(TSObjectEntity from)
		{
			Copy(from);
			return true;
		}
	}
}
