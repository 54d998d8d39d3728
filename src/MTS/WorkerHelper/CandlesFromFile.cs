/*
 * Holds four values passed to the constructor, a flag, an instrument string, a timeframe number
 * and a file name, as properties with private setters.
 */
namespace MTS.WorkerHelper
{
    public class CandlesFromFile
    {
        public bool CandleFiles { get; private set; }
        public string FileInstrument { get; private set; }
        public int FileTimeframe { get; private set; }
        public string FileName { get; private set; }

        public CandlesFromFile(bool candleFiles, string fileInstrument, int fileTimeframe, string fileName)
        {
            CandleFiles = candleFiles;
            FileInstrument = fileInstrument;
            FileTimeframe = fileTimeframe;
            FileName = fileName;
        }
    }
}
