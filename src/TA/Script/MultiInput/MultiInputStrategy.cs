/*
 * Gives a multi-input strategy per-input bar positions. Names are cut at the first dot to get the
 * input name, which is cached. The current index is where that input's last closed time sits in
 * its time map, and the maps come from TimesByNames, keyed by the script's time index.
 * SetLastClosedPoints must be called before GetCurrentIndex or GetLongTime.
 */
using System;
using System.Collections.Generic;

namespace TA.Script.MultiInput
{
	public class MultiInputStrategy : IInputStrategy
	{
		private ScriptedStrategy code;
		private Dictionary<string, string> inputNames = new Dictionary<string, string>();
		private LastClosePoints lastClosedPoints = null;
		private TimesByNames timesByNames;

		public MTSReaction ReactionMode
		{
			get { return MTSReaction.OnBar; }
		}

		public bool IsReady
		{
			get 
			{ 
				return lastClosedPoints != null && code.Times.Count > 0;
			}
		}

		public MultiInputStrategy(ScriptedStrategy code)
		{
			this.code = code;
			timesByNames = new TimesByNames(code);
		}

		private string GetInputName(string name)
		{
			string inputName;
			if (!inputNames.TryGetValue(name, out inputName))
			{
				// For example, Src.Close maps to Src, and a name without a dot maps to itself.
				inputName = name.Split('.')[0];
				inputNames.Add(name, inputName);
			}
			return inputName;
		}

		public int GetCurrentIndex(string name)
		{
			var inputName = GetInputName(name);
			var lastClosedPoint = lastClosedPoints.GetLastClosedPoint(inputName);
			var dic = GetTimesDic(inputName);
			// If the last closed time is not a key in the input's time map, -1 is returned.
			// This includes MinValue for inputs with no closed point yet.
			int currentIndex;
			if (!dic.TryGetValue(lastClosedPoint, out currentIndex))
			{
				return -1;
			}
            return currentIndex;
		}

		public long GetLongTime(string name, int index)
		{
			var inputName = GetInputName(name);
			var currentIndex = GetCurrentIndex(inputName);
            // The offset counts backwards whatever its sign: current index 10 with index -3 or 3
            // both give 7.
            var shiftedIndex = currentIndex - Math.Abs(index);
			if (shiftedIndex < 0)
			{
				return 0;
			}

			var arr = code.GetOhlcvKeys(inputName);
			// Returns the raw key in seconds, the same unit that TimesByNames converts from.
			return arr[shiftedIndex];
		}

		public bool FastReturnInTest { get { return false; } }

		public Dictionary<DateTime, int> GetTimesDic(string name)
		{
			var inputName = GetInputName(name);
			// The script's time index is the marker that makes TimesByNames rebuild the map when
			// it changes.
			return timesByNames.GetTimesDic(inputName, code.GetOhlcTimeIndex(inputName)).Dic;
		}

		public IList<DateTime> GetTimes(string name)
		{
			var inputName = GetInputName(name);
			return timesByNames.GetTimesDic(inputName, code.GetOhlcTimeIndex(inputName)).List;
		}

		public void SetLastClosedPoints(LastClosePoints lastClosedPoints)
		{
			this.lastClosedPoints = lastClosedPoints;
		}
	}
}
