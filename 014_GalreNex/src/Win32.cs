using System;
using System.Runtime.InteropServices;

namespace GalreNex
{
    /// <summary>
    /// Fornece acesso aos recursos da API do
    /// Windows (Win32)
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Returns false on failure; the cause is available from the last Win32 error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr hWnd);
    }
}
