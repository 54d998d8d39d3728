/*
 * Document kinds stored as sbyte. Only None is explicit, so TRD is 1 and RegisterClientBroker is
 * 15, and inserting a member renumbers every member after it.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum DocumentType : sbyte
    {
        None=0,
        TRD,
        EXP,
        REP,
        DEP,
        MON,
        URE,
        OCO,
        HEG,
        Certificate,
        SWA,
        Withdrawal,
        Transfer,
        ChangePassword,
        RegisterClientDepo,
        RegisterClientBroker,
    }
}
