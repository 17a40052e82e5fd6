using System;
using System.ComponentModel.Design;

namespace CN.COM.Obnovo.UltraForms.Application
{
    /// <summary>
    /// The running program's service container: the program registers its services here, and
    /// every UltraForm looks them up through Current.
    /// </summary>
    public class UltraApplication : ServiceContainer
    {
        private static UltraApplication _current;

        public UltraApplication()
        {
            _current = this;
        }

        public static UltraApplication Current
        {
            get { return _current; }
        }

        public IServiceProvider ServiceProvider
        {
            get { return this; }
        }
    }
}
