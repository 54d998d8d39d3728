namespace TA.Script
{
    using System.Linq;
    using SELRABEX.Common.DataStructures;

    public partial class MTSItem
    {
        /// <summary>
        /// True when an indicator in the strategy's conditions reads this input; type is the stream type it
        /// reads (the input's own type when unused).
        /// </summary>
        public bool IsInputInUse(AdsInput inp, out DataPointsEnum type)
        {
            foreach (AdsIndicatorDefinition indicator in Actions.Values.SelectMany(a => a.GetIndicators()))
            {
                var stream = indicator.Access2Stream as AdsInputStream;
                if (stream != null && stream.BaseInput == inp)
                {
                    type = stream.StreamType;
                    return true;
                }
            }
            type = inp.Type;
            return false;
        }
    }
}
