/*
 * Signed-byte document codes; None is zero and the values 0 to 15 run without gaps.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum DocumentType : sbyte
    {
        None = 0,
        TRD = 1,
        EXP = 2,
        REP = 3,
        DEP = 4,
        MON = 5,
        URE = 6,
        OCO = 7,
        HEG = 8,
        Certificate = 9,
        SWA = 10,
        Withdrawal = 11,
        Transfer = 12,
        ChangePassword = 13,
        RegisterClientDepo = 14,
        RegisterClientBroker = 15,
        /// <summary>
        /// Codes 16 to 24 are unassigned, so Manual and Suborder sit at 25 and 26.
        /// </summary>
        Manual = 25,
        Suborder=26
    }
}
