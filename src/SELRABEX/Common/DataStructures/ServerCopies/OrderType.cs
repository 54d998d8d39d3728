/*
 * Order kinds stored as sbyte, with explicit codes from None = 0 to TechREPO = 27 and no gaps.
 * Only MKT, LMT, STP and STL carry an EnumDescription attribute, each given a Russian label
 * together with the member itself; the other members have none.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum OrderType : sbyte
    {
        None = 0,

        [EnumDescription("Маркет", OrderType.MKT)]
        MKT = 1,

        [EnumDescription("Лимит", OrderType.LMT)]
        LMT = 2,

        LWA = 3,

        NOS = 4,

        MIT = 5,

        LIT = 6,

        [EnumDescription("Стоп-Маркет", OrderType.STP)]
        STP = 7,

        [EnumDescription("Стоп-Лимит", OrderType.STL)]
        STL = 8,

        TRL = 9,

        TRS = 10,

        TSL = 11,

        BRS = 12,

        BSL = 13,
        //Repurchase With Security (прямое РПС)
        RPS = 14,

        INT = 15,

        SMU = 16,

        SMX = 17,

        VDP = 18,

        MDP = 19,

        //Repurchase With Executed Funds (прямое РСС)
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
