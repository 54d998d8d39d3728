/*
 * Carries an archive query result. It holds either points, with an optional Next task for a
 * following chunk, or an error code and text. The originating request is kept in both cases.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
  public class ArchiveDataResponse
  {
    public IEnumerable<DataPoint> Points { get; }

    public Task<ArchiveDataResponse> Next { get; }

    public ArchiveDataRequest Request { get; }

    public ArchiveError Error { get; }

    public string ErrorText { get; }

    public bool IsOK => Error == ArchiveError.NoError;

    public ArchiveDataResponse(ArchiveDataRequest request, IEnumerable<DataPoint> points)
    {
      Points = points;
      Request = request;
    }

    public ArchiveDataResponse(ArchiveDataRequest request, IEnumerable<DataPoint> points, Task<ArchiveDataResponse> next)
      : this(request, points)
    {
      Next = next;
    }

    /// <summary>
    /// Error responses leave Points and Next null.
    /// </summary>
    public ArchiveDataResponse(ArchiveDataRequest request, ArchiveError error, string errorText = "")
    {
      Request = request;
      Error = error;
      ErrorText = errorText;
    }

    /// <summary>
    /// Takes the request and points from the given response but attaches a new Next, and it does
    /// not carry over the error fields.
    /// </summary>
    public ArchiveDataResponse(ArchiveDataResponse response, Task<ArchiveDataResponse> next)
      : this(response.Request, response.Points, next)
    { }

    public override string ToString()
    {
      // Points.Count() enumerates the sequence, which may run a deferred query again.
      return Error != ArchiveError.NoError ? $"Error={Error} {ErrorText}" :
        $"Points=[{Points.Count()}]{(Next == null ? "" : " Next")}";
    }
  }
}
