using System;
using System.Windows;
using System.Windows.Interop;

using System.Windows.Controls;


namespace braleLix
{
    /// <summary>
    /// Used to wrap the window handle so it's not using System.Windows.Forms.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {

        #region Constructor

        private IntPtr _hwnd;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowWrapper"/> class.
        /// </summary>
        /// <param name="handle">The handle to wrap.</param>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        #endregion

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
