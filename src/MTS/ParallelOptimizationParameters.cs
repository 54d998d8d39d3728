/*
 * Pairs a list of optimization parameter values with a report that maps each
 * OptimizationResult.Kind to a double, and keeps both references as given.
 */
using System.Collections.Generic;
using TA;

namespace MTS
{
    public class ParallelOptimizationParameters
    {
        public List<double> Parameters;
        public Dictionary<OptimizationResult.Kind, double> Report;

        public ParallelOptimizationParameters(List<double> parameters, Dictionary<OptimizationResult.Kind, double> report)
        {
            Parameters = parameters;
            Report = report;
        }
    }
}
