/*
 * Manager contract for strategy workers: adding them to templates with parameters, values or
 * inputs, removing templates by name, cancelling optimization, and finding workers by id or
 * states.
 */
using System.Collections.Generic;
using TA;
using TA.Script;

namespace MTS
{
    public interface IMTSManager
    {
        void AddToTemplates(MTSWorker mts, List<OptimizatonParameters> parameters = null);
        void SetParamsAddToTemplates(MTSWorker mts, Dictionary<string, double> paramValues = null,
            List<AdsInput> input = null);
        void RemoveTemplateByName(string templateName);
        void CancelOptimization(IMTSDriver _driver);

        MTSWorker GetMTS(int id);

        List<MTSWorker> GetMTSList(List<WorkingStates> states);
    }
}
