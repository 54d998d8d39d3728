/*
 * Pairs a strategy name with its list of optimization parameters; the parameterless constructor
 * leaves both null until set.
 */
using System.Collections.Generic;
using TA;

namespace MTS.BatchOptimization
{
    /// <summary>
    /// Wrap for name and parameters
    /// </summary>
    public class OptimizationAlgorithm
    {
        public OptimizationAlgorithm()
        {
        }

        public OptimizationAlgorithm(string algorithm, List<OptimizatonParameters> parameters)
        {
            AlgorithmName = algorithm;
            Parameters = parameters;
        }

        public string AlgorithmName { get; set; }

        public List<OptimizatonParameters> Parameters { get; set; }
    }
}
