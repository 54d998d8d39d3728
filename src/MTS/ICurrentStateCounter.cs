using TA.Script;

namespace MTS
{
    /// <summary>
    /// Interface, which allows to build our signal processor
    /// </summary>
    public interface ICurrentStateCounter
    {
        /// <summary>
        ///  Minimum price step for our object, i.e. futures RTS-6.15 has 10 ruble step, for stock it can be one percent of stock cost
        /// </summary>
        /// <returns></returns>
        double GetPriceStep();

        /// <summary>
        /// Cost of current price step in money
        /// </summary>
        double GetPriceStepCost();                 
        
        /// <summary>
        /// What mode calculate profit working? It can be WorkingModes.TESTING (when testing using history), WorkingModes.REAL_TIME, 
        /// </summary>
        WorkingModes WorkingMode { get;}
    }
}
