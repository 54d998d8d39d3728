using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Гейты
    /// </summary>
    public enum Gate
    {
        /// <summary>
        /// Members are numbered implicitly from None = 0, so each gate's number is its position.
        /// Inserting or reordering members changes the numbers of every gate that follows.
        /// </summary>
        None,
        /// <summary>
        /// Гейт теста рынка
        /// </summary>
        TESTMUAT,
        /// <summary>
        /// Гейт срочного рынка
        /// </summary>
        MICEX,
        /// <summary>
        /// Гейт фондового рынка
        /// </summary>
        SELT,
        /// <summary>
        /// Гейт Сейшорного рынка
        /// </summary>
        MICSR,

        /// <summary>
        /// Гейт срочного рынка РТС
        /// </summary>
        RTSEX,
        /// <summary>
        /// Гейт срочного рынка FORTS
        /// </summary>
        FORTS,
        /// <summary>
        /// Гейт фондового рынка РТС
        /// </summary>
        RTS,
        /// <summary>
        /// Гейт рынка PrimeBroker
        /// </summary>
        PRIME,

        /// <summary>
        /// Гейт срочного рынка ФОРТС Московской Биржи.
        /// </summary>
        IFAX,

        
        /// <summary>
        /// OTC and EQ have no description; their numbers still come from their position in the
        /// list.
        /// </summary>
        OTC,
        EQ,

        /// <summary>
        /// Гейт рынка Депо
        /// </summary>
        DEPO,
        /// <summary>
        /// Гейт теста рынка FORTS
        /// </summary>
        TESTF,

        /// <summary>
        /// Гейт теста рынка SELT
        /// </summary>
        TESTM,
        /// <summary>
        /// Гейт теста рынка Сейшорного рынка
        /// </summary>
        SR,

        /// <summary>
        /// Гейт теста рынка Hell
        /// </summary>
        HELL,
        /// <summary>
        /// Гейт теста рынка TORLAFEN
        /// </summary>
        TORLAFEN,
        /// <summary>
        /// Гейт теста рынка STOCKSPBEX
        /// </summary>
        TESTS,
        /// <summary>
        /// Гейт теста срочного рынка FORTS
        /// </summary>
        TESTSPBEX,
        /// <summary>
        /// Гейт срочного рынка FORTS  Санкт-Петербургской валютной биржи.
        /// </summary>
        SPBEX,
    }
}
