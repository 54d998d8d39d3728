/*
 * Tracks a last closed bar time per input name; names never recorded read as DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TA.Script.MultiInput
{
	public class LastClosePoints
	{
		private Dictionary<string, DateTime> lastClosePoints = new Dictionary<string, DateTime>();

		public void CorrectInput(string name, DateTime dateTime)
		{
			if (!lastClosePoints.ContainsKey(name))
			{
				lastClosePoints.Add(name, DateTime.MinValue);
			}
			// Only moves forward: an earlier or equal time leaves the stored one unchanged.
			if (dateTime > lastClosePoints[name])
			{
				lastClosePoints[name] = dateTime;
			}
		}

		public void CorrectInputMin(string name, DateTime dateTime)
		{
			if (!lastClosePoints.ContainsKey(name))
			{
				lastClosePoints.Add(name, DateTime.MinValue);
			}
			// Only moves backward, replacing the stored time when the given one is earlier.
			if (dateTime < lastClosePoints[name])
			{
				lastClosePoints[name] = dateTime;
			}
		}

		public int Count { get { return lastClosePoints.Count; } }

		public DateTime GetLastClosedPoint(string name)
		{
			if (!lastClosePoints.ContainsKey(name))
			{
				return DateTime.MinValue;
			}
			return lastClosePoints[name];
		}

		public LastClosePoints Clone()
		{
			var clone = new LastClosePoints();

			foreach (var p in lastClosePoints)
			{
				// The new instance starts empty, so each name receives its stored time unchanged.
				clone.CorrectInput(p.Key, p.Value);
			}
			return clone;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (var p in lastClosePoints)
			{
				// Writes each name and time pair followed by a semicolon.
				sb.AppendFormat(string.Format("{0} {1};",p.Key, p.Value));
			}
			return sb.ToString();
		}
	}
}
