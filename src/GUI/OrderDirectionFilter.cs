/*
 * Serializable flags for buy and sell; Buy | Sell is 3, meaning both.
 */
namespace GUI
{
    using System;

    [Flags]
    [Serializable]
    public enum OrderDirectionFilter
    {
        None = 0,
        Buy = 1, 
        Sell = 2,
    }
}
