/*
 * Base form that turns on resize redraw and double buffering, and resolves services through
 * UltraApplication.Current rather than a component site. It raises an InitialActivated event the
 * first time the form is activated. Message 546 addressed to this form's handle is also treated as
 * an activation, so it can trigger that first-activation event.
 */
#region

using System;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Application;

#endregion

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltraForm : Form
    {
        #region 字段

        private IServiceProvider _serviceProvider;
        private bool _initialActivatedRaised;
        private static readonly object InitialActivatedEvent = new object();
        private static bool _appThemed;

        #endregion

        #region ctor

        static UltraForm()
        {
            // CompareTo gives a non-negative result for version 6.0 and later. For example, 6.1
            // sets the flag, while 5.1 leaves it false.
            if (Environment.OSVersion.Version.CompareTo(new Version(6, 0, 0, 0)) >= 0)
                _appThemed = true;
        }

        public UltraForm()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);
            this._serviceProvider = UltraApplication.Current;
        }

        #endregion

        #region properties

        public static bool IsAppThemed
        {
            get { return _appThemed; }
        }

        #endregion

        #region method

        /// <summary>
        /// After Dispose clears the provider, every lookup returns null.
        /// </summary>
        protected override object GetService(Type service)
        {
            if (this._serviceProvider != null) return this._serviceProvider.GetService(service);
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _serviceProvider = null;
            base.Dispose(disposing);
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 546:
                {
                    // Only messages whose LParam matches this form's handle call OnActivated. The
                    // message is passed to base.WndProc either way.
                    if (m.LParam == Handle)
                    {
                        this.OnActivated(EventArgs.Empty);
                    }
                    break;
                }
            }
            base.WndProc(ref m);
        }


        protected virtual void OnInitialActivated(EventArgs e)
        {
            // The handler is kept in the Events list under a static key shared by all instances.
            var handler = (EventHandler) Events[InitialActivatedEvent];
            if (handler != null) handler(this, e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (!this._initialActivatedRaised)
            {
                // The flag is set before raising the event, so an activation during a handler does
                // not raise it a second time.
                this._initialActivatedRaised = true;
                this.OnInitialActivated(e);
            }
        }

        #endregion
        protected IServiceProvider ServiceProvider
        {
            get { return this._serviceProvider; }
        }
        #region Event

        public event EventHandler InitialActivated
        {
            add { Events.AddHandler(InitialActivatedEvent, value); }
            remove { Events.RemoveHandler(InitialActivatedEvent, value); }
        }

        #endregion
    }
}
