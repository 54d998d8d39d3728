namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Биржевой шлюз
    /// </summary>
    public enum Gate
    {
        /// <summary>
        /// Уникальный Id шлюза не задан.
        /// </summary>
        None = 0,

        /// <summary>
        /// Each value is a fixed code both sides of the protocol rely on, so never renumber or
        /// reuse one; give new gateways new numbers.
        /// </summary>
        TESTMUAT = 1,

        /// <summary>
        /// Московская Биржа
        /// </summary>
        MICEX = 2,

        /// <summary>
        /// SELT
        /// </summary>
        SELT = 3,

        MICSR = 4,

        RTSEX = 5,

        FORTS = 6,

        RTS = 7,

        PRIME = 8,

        IFAX = 9,

        OTC = 10,

        EQ = 11,

        DEPO = 12,

        TESTF = 13,

        TESTM = 14,

        SR = 15,

        HELL = 16,

        TORLAFEN = 17,

        TESTS = 18,

        /// <summary>
        /// SPBEX TEST
        /// </summary>
        TESTSPBEX = 19,

        /// <summary>
        /// SPBEX
        /// </summary>
        SPBEX = 20,
        /// <summary>
        /// No gate yet: the first quote or aggregate sets it.
        /// </summary>
        Neutral = None,
        NoGate = None,
        /// <summary>
        /// Names other callers use for the exchange gates; SpbexFix (fixing) and CurexFast are gates of
        /// their own.
        /// </summary>
        Micex = MICEX,
        Spbex = SPBEX,
        SPB = SPBEX,
        SpbexFD = SPBEX,
        SpbexFix = 21,
        CurexFast = 22
    }
}
