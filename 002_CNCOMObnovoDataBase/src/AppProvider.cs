/*
 * Gathers the data providers behind one static class. Each property just returns that provider's
 * Instance, so callers share whatever object the provider's own creation logic yields instead of
 * constructing providers themselves.
 */
namespace CN.COM.Obnovo.DataBase
{
    public class AppProvider
    {
        public static UserProvider Users
        {
            get { return UserProvider.Instance; }
        }
        public static SecurityProvider Security 
        {
            get { return SecurityProvider.Instance; }
        }

        /// <summary>
        /// SystemProvider.Instance
        /// </summary>
        public static SystemProvider System
        {
            get { return SystemProvider.Instance; }
        }
        public static PayeeProvider Payees
        {
            get { return PayeeProvider.Instance; }
        }

        public static FormatProvider Formats
        {
            get { return FormatProvider.Instance; }
        }

        public static ContentProvider Contents
        {
            get { return ContentProvider.Instance; }
        }

        /// <summary>
        /// Exposed under the name EasyProvider, but like the other properties it simply returns
        /// ValdaLorProvider.Instance.
        /// </summary>
        public static ValdaLorProvider EasyProvider
        {
            get { return ValdaLorProvider.Instance; }
        }




    }
}
