/*
 * Describes the caller that IDataAggregator methods take as initiator: its period, its Min and Max
 * time bounds, and calls for unchecked days and active requests.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    public interface IControlForArchiveRequest
    {
        int Period { get; set; }
        DateTime Min { get; }
        DateTime Max { get; }
        void ProcessUncheckedDays(int idfi, List<DateTime> days);
        void CheckActiveRequests();
    }
}
