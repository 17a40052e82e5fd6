/*
 * Wraps a raw window handle as an IWin32Window, so it can be passed wherever WinForms expects an
 * owner window.
 */
using System;
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltraWindowHandle:IWin32Window
    {
        private IntPtr _handler;

        public UltraWindowHandle(IntPtr handler)
        {
            _handler = handler;
        }

        #region IWin32Window 成员

        public IntPtr Handle
        {
            get { return _handler; }
        }

        #endregion
    }
}
