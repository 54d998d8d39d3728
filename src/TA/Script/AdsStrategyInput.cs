/*
 * A strategy-side input that also reports bar times through the owning script and carries a
 * new-bar flag the caller sets through SetNewBarValue. Its generated source declares a public
 * property named after the input instead of overriding Input.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TA.Script
{
	public class AdsStrategyInput : AdsInput
	{
		public AdsStrategyInput(){}

		public AdsStrategyInput(string name, int type, int timeframe, string security)
			: base(name, type, timeframe, security)
		{}

		public AdsStrategyInput(string name, int type, int timeframe, int idFi)
			: base(name, type, timeframe, idFi)
		{ }

		public AdsStrategyInput(AdsInput template) : base(template)
		{ }

		public TimeSpan BarTime(int index = 0)
		{
			return Owner.BarTime(Name, index);
		}

		public DateTime BarDate(int index = 0)
		{
			return Owner.BarDate(Name, index);
		}

		public DateTime GetTime()
		{
			// Returns the local wall clock, not a bar time.
			return DateTime.Now;
		}

		[XmlIgnore]
		[Browsable(false)]
		public bool NewBar { get; private set; }

		/// <summary>
		/// Overrides the base no-op so that the flag is stored.
		/// </summary>
		public override void SetNewBarValue(bool newBar)
		{
			NewBar = newBar;
		}

		public override string Prepare4Compiler()
		{
			var source = string.Format("AdsStrategyInput __input_{0} = new AdsStrategyInput()", Name) + @"{ "
					+ string.Format(@"Name = ""{0}"", Type = DataPointsEnum.{1}", Name, Type)
				+ @" };";
			source = source + string.Format("\npublic AdsStrategyInput {0}", Name) + @"{ get { return __input_" + Name
				+ @"; } set { SetInput(__input_" + Name + @", value); } }";
			return source;
		}
	}
}
