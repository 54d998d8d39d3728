using System;
using System.Runtime.InteropServices;

namespace GUI
{
    public static class WinInetHelper
    {
        [DllImport("wininet.dll", EntryPoint = "InternetSetOption",
        CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetSetOption(int hInternet,
            int dwOption, IntPtr lpBuffer, int dwBufferLength);

        internal const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;

        internal const int INTERNET_SUPPRESS_COOKIE_POLICY = 3;

        internal const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        public static bool SupressCookiePersist() {
            return SetOption(INTERNET_OPTION_SUPPRESS_BEHAVIOR, INTERNET_SUPPRESS_COOKIE_POLICY);
        }

        public static bool EndBrowserSession() {
            return SetOption(INTERNET_OPTION_END_BROWSER_SESSION, null);
        }

        /// <summary>
        /// Helper function that sets a single IE connection option.
        /// </summary>
        /// <param name="settingCode">Option to be set.</param>
        /// <param name="option">Value of the option.</param>
        /// <returns>True if the value was set successfully.</returns>
        private static bool SetOption(int settingCode, int? option)
        {
            IntPtr optionPtr = IntPtr.Zero;
            int bufferLength = 0;
            // Without a value, a null buffer of length 0 is passed, because ending the browser
            // session takes no argument.
            if (option != null)
            {
                // Allocate option value
                bufferLength = sizeof(int);
                // The value is written into COM task memory, which is freed right after the call.
                optionPtr = Marshal.AllocCoTaskMem(bufferLength);
                Marshal.WriteInt32(optionPtr, option.Value);
            }

            // A handle of 0 applies the option to the whole process rather than to one connection.
            bool success = InternetSetOption(0, settingCode, optionPtr,
                bufferLength);

            // Free option value if it exists
            if (optionPtr != IntPtr.Zero)
                Marshal.FreeCoTaskMem(optionPtr);

            // False means the call failed. SetLastError keeps the Win32 error available to
            // Marshal.GetLastWin32Error.
            return success;
        }
    }
}
