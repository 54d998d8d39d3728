/*
 * Converts bytes to uppercase hex text, two characters per byte, unseparated.
 */
using System;

namespace SELRABEX.Common.Helpers {

    public sealed class HexEncoding {

        public static String ToString(Byte[] bytes) {
            return BitConverter.ToString(bytes).Replace("-", String.Empty);
        }
    }
}
