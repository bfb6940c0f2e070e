/*
 * Watches Windows device-change broadcasts for one USB device, identified by vendor and product
 * ID, and raises arrival and departure events for it. Start creates a background thread that
 * builds a hidden message window, registers it for device-interface notifications and then pumps
 * its messages. Start blocks until registration has been attempted. The window's WndProc filters
 * the notifications by the VID/PID pattern and hands subscribers a private unmanaged copy of each
 * matching broadcast structure on a thread-pool thread. Stop, or Dispose, unregisters and destroys
 * the window under the shared lock.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Message = System.Windows.Forms.Message;

namespace ValbeLia.SpiritDeviceConnector.Instruments.DeviceConnection
{
    public class UsbDeviceArrivalWatcher : IDisposable
    {
        /// <summary>
        /// Initialised with empty delegates so the window can invoke them without a null check when
        /// nobody has subscribed. The Message's LParam points to a copied buffer that is freed as
        /// soon as the handlers return, so subscribers must not keep it.
        /// </summary>
        public event Action<Message> DeviceArrivedEvent = delegate { };
        public event Action<Message> DeviceDepartedEvent = delegate { };

        /// <summary>
        /// Non-null exactly while the watcher is started; Start and Stop read and change it only
        /// under lockObject.
        /// </summary>
        private MessageWindow messageWindow;
        /// <summary>
        /// Handle returned by registration; zero after Stop or when registration failed.
        /// </summary>
        private IntPtr notificationHandle;
        private readonly object lockObject = new object();
        private readonly string formattedVidPidPattern;

        public UsbDeviceArrivalWatcher(int vid, int pid)
        {
            // Formats as four-digit lowercase hex, so vid 0x4D8 and pid 0xA give
            // "VID_04d8&PID_000a". Matching is case-insensitive, so a device path containing
            // "VID_04D8&PID_000A" still matches.
            formattedVidPidPattern = string.Format("VID_{0:x4}&PID_{1:x4}", vid, pid);
        }

        #region Public Methods

        public void Start()
        {
            lock (lockObject)
            {
                // Calling Start again while already started does nothing, so at most one window
                // and one registration exist at a time.
                if (messageWindow != null)
                {
                    return;
                }

                // Create a new thread and hide a window in it.
                using (ManualResetEvent windowHiddenEvent = new ManualResetEvent(false))
                {
                    // The window must be created on the thread that pumps its messages, because
                    // window messages are queued to the creating thread. Application.Run below
                    // provides that pump.
                    var thread = new Thread(() =>
                    {
                        messageWindow = new MessageWindow(this);
                        // Register to receive arrival and departure messages.
                        RegisterForDeviceNotification();

                        // Notify that the window has been created.
                        windowHiddenEvent.Set();
                        // Runs a message loop with no form, which keeps dispatching to the hidden
                        // window for the life of this thread's loop.
                        Application.Run();
                    })
                    {
                        // Marked as background so the pump thread does not keep the process alive
                        // on exit.
                        Name = "USB Watcher Message Pump",
                        IsBackground = true,
                    };
                    thread.Start();
                    // Blocks the caller until the thread has created the window and tried to
                    // register, so messageWindow and notificationHandle are set when Start
                    // returns.
                    windowHiddenEvent.WaitOne();
                }
            }
        }

        public void Stop()
        {
            MessageWindow windowToDispose = null;

            lock (lockObject)
            {
                // Calling Stop when not started, or a second time, just returns.
                if (messageWindow == null)
                {
                    return;
                }

                // Unregister.
                Win32.UnregisterDeviceNotification(notificationHandle);
                notificationHandle = IntPtr.Zero;

                // Both fields are reset together, so a later Start sees a stopped watcher and
                // creates a fresh window and registration.
                windowToDispose = messageWindow;
                messageWindow = null;
            }

            // Dispose outside of the lock to avoid deadlocks (we call Invoke in the callbacks).
            windowToDispose.Dispose();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on the pump thread after the window exists, since the registration targets
        /// messageWindow.Handle.
        /// </summary>
        private void RegisterForDeviceNotification()
        {
            // Register for this device.
            var broadcastDeviceInterface = new Win32.DEV_BROADCAST_DEVICEINTERFACE();
            var size = Marshal.SizeOf(broadcastDeviceInterface);
            // dbcc_size must hold the marshalled size of the structure, because the API reads it
            // to learn the structure's length.
            broadcastDeviceInterface.dbcc_size = size;
            broadcastDeviceInterface.dbcc_devicetype = Win32.DBT_DEVTYP_DEVICEINTERFACE;
            
            // The filter is passed as a pointer, so the structure is marshalled into a temporary
            // unmanaged buffer that is freed right after the call.
            IntPtr interfaceHandle = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(broadcastDeviceInterface, interfaceHandle, true);

            // DEVICE_NOTIFY_ALL_INTERFACE_CLASSES asks for every device interface class, so the
            // filter's class GUID is not used. Narrowing to one device happens in WndProc by the
            // VID/PID text.
            notificationHandle = Win32.RegisterDeviceNotification(messageWindow.Handle, 
                interfaceHandle, Win32.DEVICE_NOTIFY_ALL_INTERFACE_CLASSES | Win32.DEVICE_NOTIFY_WINDOW_HANDLE);
            Marshal.FreeHGlobal(interfaceHandle);

            // On failure the window still exists and Start still returns normally; no device
            // messages arrive and no exception is thrown.
            if (notificationHandle == IntPtr.Zero)
            {
                Console.WriteLine("Failed to RegisterDeviceNotification");
            }
        }

        #endregion

        #region IDisposable implementation

        public void Dispose()
        {
            Stop();
        }

        #endregion

        #region Helper class

        // Hidden window for receiving messages from the OS.
        // If we want to only listen for USB devices we could have some logic for deciding if the 
        // DEV_BROADCAST_DEVICEINTERFACE structure is of the type we're looking for.
        // See the docs for details : msdn.microsoft.com/en-us/library/aa363246(VS.85).aspx
        private class MessageWindow : NativeWindow , IDisposable
        {
            private readonly UsbDeviceArrivalWatcher usbDeviceArrivalWatcher;
            private static readonly Type ClassType = typeof(MessageWindow);
            private static readonly ILog Logger = LogManager.GetLogger(ClassType);

            internal MessageWindow(UsbDeviceArrivalWatcher usbDeviceArrivalWatcher)
            {
                this.usbDeviceArrivalWatcher = usbDeviceArrivalWatcher;
                // Default CreateParams gives an invisible top-level window, enough to receive
                // broadcast device messages. The caption is set because Mono's X11 driver can't
                // take a null one.
                CreateHandle(new CreateParams { Caption = string.Empty });
            }
            
            #region IDisposable implementation

            public void Dispose()
            {
                DestroyHandle();
                GC.SuppressFinalize(this);
            }

            #endregion

            // Copies the broadcast structure into a new unmanaged buffer that the caller must free.
            private static Message CopyMessage(Message m)
            {
                // The first field of every broadcast header is its total size in bytes, including
                // the variable-length name. A size of 200 therefore copies 200 bytes into the new
                // buffer.
                int size = Marshal.ReadInt32(m.LParam);
                var bytes = new byte[size];
                Marshal.Copy(m.LParam, bytes, 0, size);
                IntPtr copy = Marshal.AllocHGlobal(size);
                Marshal.Copy(bytes, 0, copy, size);
                return Message.Create(m.HWnd, m.Msg, m.WParam, copy);
            }

            /// <summary>
            /// Acts only on WM_DEVICECHANGE arrivals and completed removals; every other message
            /// goes straight to base processing.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                if (m.Msg == Win32.WM_DEVICECHANGE)
                {
                    int wParam=m.WParam.ToInt32();
                    if (wParam == Win32.DBT_DEVICEARRIVAL)
                    {
                        // Offset 4 skips the 4-byte size field to read the header's device type.
                        // The type is checked before the pointer is treated as a device-interface
                        // structure.
                        int devType = Marshal.ReadInt32(m.LParam, 4);
                        Logger.DebugFormat("Device arrived with a device type of {0}.", devType);
                        if (devType == Win32.DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            var devInterface = (Win32.DEV_BROADCAST_DEVICEINTERFACE) Marshal.PtrToStructure(
                                m.LParam, typeof (Win32.DEV_BROADCAST_DEVICEINTERFACE));

                            // The whole name array is converted, so the string keeps whatever
                            // follows the terminating null. The log line trims at the first '\0',
                            // while the pattern search runs over the full text.
                            string devPathName = new string(devInterface.dbcc_name);

                            Logger.DebugFormat("DBT_DEVICEARRIVAL, name = {0}", 
                                devPathName.Substring(0, devPathName.IndexOf('\0')));
                            if(devPathName.IndexOf(usbDeviceArrivalWatcher.formattedVidPidPattern, 
                                StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                // Handlers run on a pool thread so slow subscribers never block
                                // this message pump; the device data is copied now and the copy is
                                // freed once the handlers return.
                                ThreadPool.QueueUserWorkItem(obj =>
                                {
                                    // The state object is the copied Message, so the pointer freed
                                    // in finally is the copy, not the OS-owned LParam, which is
                                    // valid only during this WndProc call.
                                    var msg = (Message) obj;
                                    try { usbDeviceArrivalWatcher.DeviceArrivedEvent(msg); }
                                    finally { Marshal.FreeHGlobal(msg.LParam); }
                                }, CopyMessage(m));
                            }
                        }
                    }
                    else if (wParam == Win32.DBT_DEVICEREMOVECOMPLETE)
                    {
                        int devType = Marshal.ReadInt32(m.LParam, 4);
                        Logger.DebugFormat("Device departed with a device type of {0}.", devType);
                        if (devType == Win32.DBT_DEVTYP_DEVICEINTERFACE)
                        {
                            var devInterface = (Win32.DEV_BROADCAST_DEVICEINTERFACE) Marshal.PtrToStructure(
                                m.LParam, typeof (Win32.DEV_BROADCAST_DEVICEINTERFACE));

                            string devPathName = new string(devInterface.dbcc_name);

                            Logger.DebugFormat("DBT_DEVICEREMOVECOMPLETE, name = {0}",
                                devPathName.Substring(0, devPathName.IndexOf('\0')));
                            if (devPathName.IndexOf(usbDeviceArrivalWatcher.formattedVidPidPattern,
                                StringComparison.InvariantCultureIgnoreCase) >= 0)
                            {
                                // Same hand-off as for arrival: copy the structure now, raise the
                                // event on a pool thread, and free the copy after the handlers
                                // return.
                                ThreadPool.QueueUserWorkItem(obj =>
                                {
                                    var msg = (Message) obj;
                                    try { usbDeviceArrivalWatcher.DeviceDepartedEvent(msg); }
                                    finally { Marshal.FreeHGlobal(msg.LParam); }
                                }, CopyMessage(m));
                            }
                        }
                    }
                }

                // Called for every message, including handled device messages, so default window
                // processing still runs.
                base.WndProc(ref m);
            }
        }

        #endregion
    }
}
