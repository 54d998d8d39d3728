/*
 * A single Create method yields a sequence of Asset objects; the interface is internal.
 */
using Core.Model.MultiMarketAssets;
using System.Collections.Generic;

namespace Core.Managers.MultiMarketAssetsManager
{
    internal interface IMultiMarketAssetsLegacy
    {
        IEnumerable<Asset> Create();
    }
}
