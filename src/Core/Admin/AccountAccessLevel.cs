using System;
using Core.Admin;

namespace Core.Admin
{
    /// <summary>
    /// Flag values combine bitwise; 1 &lt;&lt; 1 is left unused. Everyone is 0xff, so it also
    /// covers the unused bits.
    /// </summary>
    [Flags]
    public enum AccountAccessLevel : int
    {
        /// <summary>
        /// Никто
        /// </summary>
        Nobody          = 0,

        /// <summary>
        /// Менеджер
        /// </summary>
        Manager         = 1,

        /// <summary>
        /// Администратор
        /// </summary>
        TorlafenAdmin       = 1 << 2,

        /// <summary>
        /// Margin Calls
        /// </summary>
        MarginCalls     = 1 << 3,
        

        /// <summary>
        /// Все
        /// </summary>
        Everyone        = 0xff
    }
}
