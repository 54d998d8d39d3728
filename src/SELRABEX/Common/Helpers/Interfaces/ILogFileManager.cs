/*
 * Manages file logging. Add takes a BaseEvent and returns a bool, and settings cover folder path,
 * EventsLoggingLevels level, a uint size limit and a header flag.
 */
namespace SELRABEX.Common.Helpers.Interfaces
{
    public interface ILogFileManager : BaseEventManager
    {
        string FolderPath { get; set; }
        EventsLoggingLevels LoggingLevel { get; set; }
        uint SizeLimit { get; set; }
        bool IsHeaderNeeded { get; set; }

        bool Add(BaseEvent errorEvent);
        void CutAllStreams();
        void WriteAllStream();
        void Stop();
    }
}
