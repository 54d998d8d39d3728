/*
 * Describes one archive query: instrument id, point type, time frame, a cancellation token that
 * defaults to None, and either a Begin/End range or a Count anchored at one date. Null fields tell
 * which form a request has, and the caching key depends on that.
 */
using System;
using System.Threading;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
  public class ArchiveDataRequest
  {
    public int IdFi { get; }

    public DataPointsEnum PointType { get; }

    public TradeFrame TimeFrame { get; }

    public DateTime? Begin { get; }

    public DateTime? End { get; }

    public int? Count { get; }

    public CancellationToken Cancel { get; }

    public ArchiveDataRequest(int idFi, DataPointsEnum pointType, TradeFrame timeFrame,
      DateTime begin, DateTime end, CancellationToken? cancel = null)
    {
      IdFi = idFi;
      PointType = pointType;
      TimeFrame = timeFrame;
      // Reversed dates are swapped so Begin is never after End, and Count stays null.
      Begin = begin < end ? begin : end;
      End = end > begin ? end : begin;
      Cancel = cancel ?? CancellationToken.None;
    }

    public ArchiveDataRequest(int idFi, DataPointsEnum pointType, TradeFrame timeFrame,
      DateTime begin, int count, CancellationToken? cancel = null)
    {
      IdFi = idFi;
      PointType = pointType;
      TimeFrame = timeFrame;
      // A non-negative count reads forward from begin (Begin set, End null). A negative one reads
      // backward to begin: count -5 gives End=begin, Begin=null and Count=5.
      Begin = count < 0 ? default(DateTime?) : begin;
      End = count >= 0 ? default(DateTime?) : begin;
      Count = Math.Abs(count);
      Cancel = cancel ?? CancellationToken.None;
    }

    public ArchiveDataRequest(int idFi, DataPointsEnum pointType, TradeFrame timeFrame,
      int count, DateTime end, CancellationToken? cancel = null)
    {
      IdFi = idFi;
      PointType = pointType;
      TimeFrame = timeFrame;
      // Here the anchor is the end date. Count 5 gives End=end and Begin=null, while count -5
      // gives Begin=end, End=null and Count=5.
      Begin = count >= 0 ? default(DateTime?) : end;
      End = count < 0 ? default(DateTime?) : end;
      Count = Math.Abs(count);
      Cancel = cancel ?? CancellationToken.None;
    }

    /// <summary>
    /// Copies every field except the time frame, including the cancellation token.
    /// </summary>
    public ArchiveDataRequest(ArchiveDataRequest request, TradeFrame timeFrame)
    {
      IdFi = request.IdFi;
      PointType = request.PointType;
      TimeFrame = timeFrame;
      Begin = request.Begin;
      End = request.End;
      Count = request.Count;
      Cancel = request.Cancel;
    }

    public override string ToString()
    {
      return $"IdFi={IdFi} PointType={PointType} TimeFrame={TimeFrame} Begin={Begin:yyyy-MM-dd HH:mm} End={End:yyyy-MM-dd HH:mm} Count={Count}";
    }
  }
}
