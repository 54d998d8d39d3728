using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.DataAggregation;
using Core.Interface.Account;
using Core.Interface.Orders;
using Core.Platform;
using TA;
using TA.Interface;
using TA.Script;


using Core.ExternalPlatformsWrapper;
using Core.Model.MarketData.Subscription;

namespace MTS
{
    /// <summary>
    /// Declared empty; it has no members.
    /// </summary>
    internal class IObjectWithProperties
    {
        
    }
}
