using System;

namespace LordaRex
{
    /// <summary>
    ///     Identifies whether the support reply was helpful.
    /// </summary>
    [Flags]
    public enum RatingFeedback
    {
        /// <summary>
        ///     Feedback form enabled, but no answer.
        /// </summary>
        None = 0,
        /// <summary>
        ///     "Problem not solved"
        /// </summary>
        ProblemNotSolved = 1,
        /// <summary>
        ///     "Slow"
        /// </summary>
        MediocreSpeed = 2,
        /// <summary>
        ///     "Not Knowledgeable"
        /// </summary>
        PoorKnowledge = 4
    }
}
