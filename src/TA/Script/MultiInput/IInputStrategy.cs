namespace TA.Script.MultiInput
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// The i input strategy.
    /// </summary>
    public interface IInputStrategy
    {

        /// <summary>
        ///  Возвращает индекс текущего входного потока с заданным именем
        /// </summary>
        /// <param name="name"> Имя входного потока </param>
        int GetCurrentIndex(string name);

        /// <summary>
        /// Returns the time of the bar at index in the named stream as a long. Index values are
        /// expected to follow GetCurrentIndex for the same name.
        /// </summary>
        long GetLongTime(string name, int index);

        IList<DateTime> GetTimes(string name);

        /// <summary>
        /// Takes the last closed bar times for all inputs in one call.
        /// </summary>
        void SetLastClosedPoints(LastClosePoints lastClosedPoints);

        /// <summary>
        /// Gets the reaction mode.
        /// </summary>
        MTSReaction ReactionMode { get; }

        /// <summary>
        /// A flag that lets test runs return early.
        /// </summary>
        bool FastReturnInTest { get; }

        /// <summary>
        /// False until the inputs are ready to be read.
        /// </summary>
        bool IsReady { get; }
    }
}
