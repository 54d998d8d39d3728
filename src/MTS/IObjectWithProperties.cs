/*
 * Declares an empty internal class that has no members.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.DataAggregation;
using TA;
using TA.Script;



namespace MTS
{
    internal class IObjectWithProperties
    {
        
    }
}
