/*
 * Copies a per-point field, drawdown or profit/loss, from the input data points into an output
 * series. Setting Stream picks the field and also sets Algorithm and DefaultSeries to DD or PL.
 * The constructor sets the stream through SetParameters, whose first parameter must be a
 * SignalStreams value. SerializeToString writes the algorithm name and the stream as an integer,
 * separated by a semicolon.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SELRABEX.Common.DataStructures;
using TA.Script;
using ChartEngines.Interfaces;

namespace TA {
  public class IndSignalField : IndicatorBase {
    private SignalStreams _Stream;

    public SignalStreams Stream {
      get {
        return _Stream;
      }
      set {
        SetStream(value);
      }
    }

    private void SetStream(SignalStreams value) {
      _Stream = value;
      switch (Stream) {
      case SignalStreams.DrawDown: {
        Algorithm = "DD";
        DefaultSeries = "DD";
      }
      break;

      case SignalStreams.ProfitLoss: {
        Algorithm = "PL";
        DefaultSeries = "PL";
      }
      break;
      }
    }

    public IndSignalField(params object[] parameters)
        : base(parameters) {
      InputType = DataPointsEnum.SignalField;

      // Runs before the switch below, so Stream already holds the first parameter. For any stream
      // other than DrawDown or ProfitLoss, the indicator goes on the parent axis.
      SetParameters(parameters);

      switch (Stream) {
      case SignalStreams.DrawDown: {
        Algorithm = "DD";
        Description = "DD";
      }
      break;

      case SignalStreams.ProfitLoss: {
        Algorithm = "PL";
        Description = "PL";
      }
      break;

      default: {
        ParentAxis = true;
      }
      break;
      }
    }

    public override void SetParameters(params object[] parameters) {
      base.SetParameters(parameters);
      ChangeParameters(parameters);
    }

    public override void ChangeParameters(params object[] parameters) {
      base.ChangeParameters(parameters);
      // With no parameters the stream keeps its previous value, which for a new object is the
      // enum's default.
      if (parameters.Length == 0) {
        return;
      }

      // The cast unboxes, so the parameter must be a boxed SignalStreams or its underlying integer
      // type; anything else throws InvalidCastException.
      Stream = (SignalStreams)parameters[0];
    }

    /// <summary>
    /// Skips identities already present, so a repeated identity in the series keeps its first value
    /// instead of making Add throw.
    /// </summary>
    public void Add2Points(SortedList<long, double> points, long id, double value) {
      if (false == points.ContainsKey(id)) {
        points.Add(id, value);
      }
    }

    public override double Evaluate(SortedList<string, SortedList<long, double> > values,
        List<DataPoint> series, DataPointsEnum pointsType, bool all, string where) {
      double value = 0;

      // Uses the first list in the table by key order; with an empty table the method returns 0.
      if (0 != values.Count) {
        var points = values.Values[0];

        if (0 == points.Count) {
          // Fill pass for an empty list. Any stream other than DrawDown reads the PL field here.
          foreach (var point in series) {
            value = Stream == SignalStreams.DrawDown ? point["DD"] : point["PL"];
            Add2Points(points, point.Identity, value);
          }
        }
        else {
          // Later calls read only the last point and return its field without storing it. Here a
          // stream other than DrawDown or ProfitLoss leaves the result at 0.
          var point = series.Last();

          switch (Stream) {
          case SignalStreams.DrawDown: {
            value = point["DD"];
          }
          break;

          case SignalStreams.ProfitLoss: {
            value = point["PL"];
          }
          break;
          }
        }
      
      }

      return value;
    }

    public override string SerializeToString() {
      string result = Algorithm + ";" + ((int)Stream).ToString();

      return result;
    }
  }
}
