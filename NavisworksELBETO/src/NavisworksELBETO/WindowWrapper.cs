/*
 * Wraps a raw window handle as an IWin32Window so it can serve as a dialog owner, as
 * LZProgressBarForm.Start does with the process's main window.
 */
using System;
using System.Windows.Forms;

namespace NavisworksELBETO
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public IntPtr Handle
        {
            get { return _hwnd; }
        }

        public WindowWrapper(IntPtr h)
        {
            _hwnd = h;
        }
    }
}
