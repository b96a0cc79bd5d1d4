using System;
using System.Runtime.InteropServices;

namespace ValsaTro
{
    /// <summary>
    /// Holds a named mutex for the life of the process. The first process to create it owns it, and
    /// later ones see IsSingleInstance as false.
    /// </summary>
    internal sealed class cSingleInstance : IDisposable
    {
        #region [Dll Import]
        // Methods used to bring Window To Top
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern uint RegisterWindowMessage(string lpString);
        private const int SW_RESTORE = 9;
        private const int HWND_BROADCAST = 0xffff;
        #endregion

        #region [Declarations]

        private bool _Disposed;
        private readonly System.Threading.Mutex _Mutex;
        private readonly bool _OwnsMutex;

        #endregion
        public cSingleInstance(string key) 
        {
            if (String.IsNullOrEmpty(key))
                throw new ArgumentException("SingleInstance.Constructor : Key cannot be null or empty.");

            // The out flag is true only if this call created the mutex and holds it.
            _Mutex = new System.Threading.Mutex(true, key, out _OwnsMutex);
        }

        #region [Static]
        // Static method to verify if app instance already present and bring that window to focus
        public static bool ShowOtherInstance()
        {
            using (var proc = System.Diagnostics.Process.GetCurrentProcess())
            {
                // Search for other instances
                foreach (var otherProc in System.Diagnostics.Process.GetProcessesByName(proc.ProcessName))
                {
                    if (proc.Id != otherProc.Id)
                    {
                        if (IsIconic(otherProc.MainWindowHandle))
                            ShowWindowAsync(otherProc.MainWindowHandle, SW_RESTORE);

                        SetForegroundWindow(otherProc.MainWindowHandle);
                        return true;
                    }
                }

                // Didn't find any others of the same program, so return false to tell the program to continue launching
                return false;
            }
        }
        #endregion

        #region [Dispose]


        /// <summary>
        /// Throws once disposed, so the answer is read only while the mutex is held.
        /// </summary>
        public bool IsSingleInstance { get { if (_Disposed) throw new ObjectDisposedException("IsSingleInstance : Object disposed."); return _OwnsMutex; } }
        public void Dispose()
        {
            // Was dispose already called in first place ?
            if (!_Disposed)
            {
                _Disposed = true;

                // Was there a mutex initialized?
                if (_OwnsMutex)
                {
                    _Mutex.ReleaseMutex();
                }

                // Free mutex handle
                _Mutex.Close();
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer closes the mutex handle of an undisposed instance. It runs on the
        /// finalizer thread, which does not own the mutex, so it does not release it.
        /// </summary>
        ~cSingleInstance()
        {
            _Mutex.Close();
        }

        #endregion
    }
}
