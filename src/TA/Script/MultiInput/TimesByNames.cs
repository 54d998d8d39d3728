/*
 * Caches, for each input name, the list of bar times and a map from time to position, both built
 * from the script's OHLCV keys in seconds. A cached entry is reused while the caller's TimesIndex
 * equals the stored one and is rebuilt otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TA.Script.MultiInput
{
	public class Times
	{
		 public IList<DateTime> List { get; private set; }
		 public Dictionary<DateTime, int> Dic { get; private set; }

		public Times(IList<DateTime> list, Dictionary<DateTime, int> dic)
		{
			List = list;
			Dic = dic;
		}
	}

	public class TimesByNames
	{
		private ScriptedCode code;

		private Dictionary<string, IList<DateTime>> times = new Dictionary<string, IList<DateTime>>();
		private Dictionary<string, Dictionary<DateTime, int>> timesDic = new Dictionary<string, Dictionary<DateTime, int>>();

		private Dictionary<string, TimesIndex> indexes = new Dictionary<string, TimesIndex>();

		public TimesByNames(ScriptedCode code)
		{
			this.code = code;
		}

		public Times GetTimesDic(string name, TimesIndex currentIndex)
		{
			TimesIndex index;
			if (!indexes.TryGetValue(name, out index))
			{
				indexes.Add(name, TimesIndex.Default);
				times.Add(name, null);
				index = indexes[name];
			}

			if (index == currentIndex)
			{
				return new Times(times[name], timesDic[name]);
			}

			var dic = new Dictionary<DateTime, int>();

			var i = 0;
			foreach (var key in code.GetOhlcvKeys(name))
			{
				// For example, keys a, b, c give positions 0, 1 and 2; a repeated time makes Add
				// throw.
				dic.Add(SELRABEX.Common.DataStructures.DataPoint.DateTimeFromSeconds(key), i);
				i++;
			}

			// The marker is stored only after the build finishes, so a build that throws leaves
			// the old marker in place.
			indexes[name] = currentIndex;
			times[name] = dic.Keys.ToList();
			timesDic[name] = dic;

			return new Times(times[name], timesDic[name]);
        }
	}
}
