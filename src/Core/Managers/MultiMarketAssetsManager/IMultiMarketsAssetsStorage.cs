/*
 * Internal store in which Save takes, and Load returns, a whole Asset dictionary keyed by int;
 * Clear takes no arguments.
 */
using Core.Model.MultiMarketAssets;
using System.Collections.Generic;

namespace Core.Managers.MultiMarketAssetsManager
{
    internal interface IMultiMarketsAssetsStorage
    {
        void Save(IDictionary<int, Asset> assets);
        IDictionary<int, Asset> Load();
        void Clear();
    }
}
