/*
 * Declares the Windows device-change message constants, the device-interface broadcast structure
 * and the user32 calls that register and unregister for device notifications.
 */
using System;
using System.Runtime.InteropServices;

namespace ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection
{
    /// <summary>
    /// The user32 device-notification calls and constants UsbDeviceArrivalWatcher uses.
    /// </summary>
    internal static class Win32
    {
        public const int WM_DEVICECHANGE = 0x0219;

        public const int DBT_DEVICEARRIVAL = 0x8000;
        /// <summary>
        /// Values carried in wParam of WM_DEVICECHANGE for device arrival and removal.
        /// </summary>
        public const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        public const int DBT_DEVTYP_DEVICEINTERFACE = 0x00000005;

        public const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
        public const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

        /// <summary>
        /// Must match the native layout; dbcc_size has to be set to the marshaled size before the
        /// structure is passed to RegisterDeviceNotification.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// Marshaled inline as a fixed 255-character buffer that holds the device path.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] dbcc_name;
        }

        /// <summary>
        /// Gives a zero handle on failure; Marshal.GetLastWin32Error then gives the reason.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr notificationFilter, int flags);

        /// <summary>
        /// Takes the handle that RegisterDeviceNotification returned.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
