/*
 * Tells whether the process runs with package identity by asking kernel32, and always answers
 * false off Windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evritra.Voice.Common
{
    public static class NativeModelWrapper
    {
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        /// <summary>
        /// True only when the process runs as a packaged Windows app.
        /// </summary>
        public static bool IsUwpApp()
        {
            // Without this guard, the call below would fail on platforms that have no kernel32.
            if (!OperatingSystem.IsWindows())
            {
                return false;
            }
            int length = 0;
            // A zero length and a null buffer only probe: an unpackaged process gets
            // APPMODEL_ERROR_NO_PACKAGE, while a packaged one gets a buffer-too-small error and
            // still counts as packaged.
            return GetCurrentPackageFullName(ref length, null) != APPMODEL_ERROR_NO_PACKAGE;
        }
    }
}
