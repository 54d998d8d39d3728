/*
 * A contract for preparing and running a strategy from a RobotParametersDto asynchronously, with
 * errors, continuation and the run reported through callbacks rather than return values. It also
 * checks whether a named strategy needs updating against a remote script, returning a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using Core.Classes;
using MTS.Parameters;
using TA.Script;

namespace MTS.Interfaces
{
    public interface IStrategyDownloader
    {
        Task PrepareStrategyAndRunAsync(RobotParametersDto command,
            Action<string, bool, string> reportError,
            Action continuationStart,
            TestParameters testParameters,
            Action<MTSItem, bool, MTSWorker> runAction);

        DateTime UpdateStrategyIfNecessary(string name, TorlafenScriptEntity remoteScript, List<string> hashesToUpdate);
    }
}
