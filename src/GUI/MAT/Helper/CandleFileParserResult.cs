namespace GUI.MAT.Helper
{
    /// <summary>
    /// What a candle data file says of its data: the instrument's ticker, the time frame and the
    /// price step.
    /// </summary>
    public class CandleFileParserResult
    {
        public string Ticker { get; set; }

        public int Timeframe { get; set; }

        public double PriceStep { get; set; }
    }
}
