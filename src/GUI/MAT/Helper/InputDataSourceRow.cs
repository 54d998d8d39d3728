/*
 * Row model for a list of strategy inputs. It shows each input's name, instrument and timeframe,
 * and optionally the candle file bound to it. Setters write changes back into the wrapped AdsInput
 * and refresh the matching display text.
 */
using SELRABEX.Common.DataStructures;
using TA.Script;

namespace GUI.MAT.Helper
{
    public class InputDataSourceRow
    {
        public AdsInput Input { get; private set; }
        public bool IsForTrading { get; private set; }
 

        public InputDataSourceRow(AdsInput source, int inputsCount)
        {
            this.Input = source;
            this.TimeFrame = new GUI.Charting.AcTimeFrame(source.Timeframe).ToString();
            this.Instrument = Core.DataStorageShared.GetSecurityCode(source.IdFI, false, false);
            // A sole input always counts as trading. A trading input named X is displayed as X
            // (T).
            IsForTrading = inputsCount == 1 || source.IsForTrading;
            this.Name = string.Format("{0}{1}",source.Name, IsForTrading ? " (T)" : "");
            this.FileName = string.Empty;
        }
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike Name, this returns the input's bare name without the trading suffix.
        /// </summary>
        public string RealName
        {
            get
            {
                if (Input != null)
                    return Input.Name;
                return string.Empty;
            }
        }

        public string Instrument
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string FileName
        {
            get;
            private set;
        }

        public string FileInstrument
        {
            get;
            private set;
        }

        public int FileTimeFrame
        {
            get; set;
        }

        public double PriceStep
        {
            get; private set;
        }

        public string TimeFrame
        {
            get;  set;
        }

        public int TimeFrameInt
        {
            get
            {
                if (Input != null)
                    return Input.Timeframe;
                return 0;
            }
        }

        /// <summary>
        /// After a file is bound, the TimeFrame text reflects the file's timeframe, while
        /// TimeFrameInt still reads the Input's.
        /// </summary>
        internal void SetFileInfo(string fileName, CandleFileParserResult candleFileParserResult)
        {
            this.FileName = fileName;
            this.FileInstrument = candleFileParserResult.Ticker;
            this.FileTimeFrame = candleFileParserResult.Timeframe;
            this.PriceStep = candleFileParserResult.PriceStep;
            this.TimeFrame = new GUI.Charting.AcTimeFrame(FileTimeFrame).ToString();
        }
        /// <summary>
        /// SetTimeFrame and SetIdfi write into Input, so they need a non-null Input.
        /// </summary>
        internal void SetTimeFrame(int timeFrame)
        {
            this.Input.Timeframe = timeFrame;
            this.TimeFrame = new GUI.Charting.AcTimeFrame(timeFrame).ToString();
        }
        internal void SetIdfi(int idFi)
        {
            this.Input.IdFI = idFi;
            var code = Core.DataStorageShared.GetSecurityCode(idFi, true, false);
            this.Instrument = code;
        }
    }
}
