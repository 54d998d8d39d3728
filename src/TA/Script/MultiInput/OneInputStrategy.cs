/*
 * Single-input variant: every name is ignored, and indexes and times come straight from the
 * script. It reacts on price unless the script uses closed bars.
 */
using System;
using System.Collections.Generic;

namespace TA.Script.MultiInput
{
	public class OneInputStrategy : IInputStrategy
	{
		private ScriptedStrategy code;

		public  bool IsReady
		{
			get { return code.Times.Count > 0; }
		}

		public bool FastReturnInTest { get { return true; } }
		
		public MTSReaction ReactionMode
		{
			get { return code.UseClosedBar ? MTSReaction.OnBar : MTSReaction.OnPrice; }
		}

		public OneInputStrategy(ScriptedStrategy code)
		{
			this.code = code;
		}

		public int GetCurrentIndex(string name)
		{
			return code.CurrentIndex;
		}

		public IList<DateTime> GetTimes(string name)
		{
			return code.Times;
		}

		public long GetLongTime(string name, int index)
		{
			var shiftedIndex = GetCurrentIndex(name) - Math.Abs(index);
			if (shiftedIndex < 0)
			{
				return 0;
			}
			// Converts the bar time at the current index minus the absolute offset to seconds;
			// offsets before the first bar give 0.
			return SELRABEX.Common.DataStructures.DataPoint.SecondsFromDateTime(GetTimes(name)[shiftedIndex]);
		}

		public void SetLastClosedPoints(LastClosePoints lastClosedPoints)
		{
			// do nothing
		}
	}
}
