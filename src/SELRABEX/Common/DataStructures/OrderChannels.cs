namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// No member has value 0, so a default-initialized field holds a value outside the named set.
    /// </summary>
    public enum OrderChannels
    {
        AA = 1,
        AD4DT = 2,
        AD35 = 3,
        AD4MT = 4,
        AD4LK = 5,
        MBL = 6,
        CLCK = 7,
        SFA = 8,
        AI = 9,
        TM = 10,
        PHONE = 11,
        // Names Core uses; codes past the ones above are not known here.
        Empty = 12,
        SPECTRA = 13,


    }
}
