/*
 * Signed-byte order type codes numbered explicitly from 0 to 27 without gaps; None is zero and the
 * default.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum OrderType : sbyte
    {
        None = 0,
        /// <summary>
        /// Only MKT, LMT, STP and STL carry an EnumDescription, each pairing a Russian label with
        /// the member itself; the rest have none.
        /// </summary>
        [EnumDescription("Маркет", MKT)]
        MKT = 1,
        [EnumDescription("Лимит", LMT)]
        LMT = 2,
        LWA = 3,
        NOS = 4,
        MIT = 5,
        LIT = 6,
        [EnumDescription("Стоп-Маркет", STP)]
        STP = 7,
        [EnumDescription("Стоп-Лимит", STL)]
        STL = 8,
        TRL = 9,
        TRS = 10,
        TSL = 11,
        BRS = 12,
        BSL = 13,
        RPS = 14,
        INT = 15,
        SMU = 16,
        SMX = 17,
        VDP = 18,
        MDP = 19,
        REES = 20,
        CLMON = 21,
        DUMON = 22,
        TechRPS = 23,
        SWAP = 24,
        TechSWAP = 25,
        REPO = 26,
        TechREPO = 27
    }
}
