/*
 * Holds one instrument's starting capital and the equity values appended in call order by
 * AddPoint, exposed as a read-only view of the same list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TA.Portfolio
{
	public class AssetEquity
	{
		public int Idfi { get; private set; }
		public double StartCapital { get; private set; }
		private List<double> balanceList = new List<double>();

		public AssetEquity(int idfi, double startCapital)
		{
			Idfi = idfi;
			StartCapital = startCapital;
		}

		public ReadOnlyCollection<double> BalanceList { get {return balanceList.AsReadOnly();}}

		public void AddPoint(double balance)
		{
			balanceList.Add(balance);
		}
	}
}
