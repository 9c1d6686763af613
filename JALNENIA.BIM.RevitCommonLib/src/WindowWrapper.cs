/*
 * Wraps a raw window handle as an IWin32Window, for example as a dialog owner.
 */
using System;
using System.Windows.Forms;

namespace JALNENIA.BIM.RevitCommonLib
{
	public class WindowWrapper : IWin32Window
	{
		private IntPtr _hwnd;

		public WindowWrapper(IntPtr h)
		{
			_hwnd = h;
		}

		public IntPtr Handle
		{
			get { return _hwnd; }
		}
	}

}
