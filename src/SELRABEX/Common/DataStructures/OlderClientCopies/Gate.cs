/*
 * Gate codes, with None as zero.
 */
using System.Xml.Serialization;

namespace SELRABEX.Common.DataStructures
{
    public enum Gate
    {
        None = 0,

        //AD3
        TESTMUAT = 1,
        /// <summary>
        /// Numbered implicitly from here on, so SPBEX is 20 and an inserted member shifts every
        /// later code.
        /// </summary>
        MICEX,
        SELT,
        MICSR,
        RTSEX,
        FORTS,
        RTS,
        PRIME,
        IFAX,
        OTC,
        EQ,
        DEPO,
        TESTF,
        TESTM,
        SR,
        HELL,
        TORLAFEN,
        TESTS,
        TESTSPBEX,
        SPBEX,
    }
}
