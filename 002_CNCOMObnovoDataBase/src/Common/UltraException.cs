using System;

namespace CN.COM.Obnovo.Common
{
    /// <summary>
    /// An error of the program's own rules, whose message is shown to the user.
    /// </summary>
    public class UltraException : Exception
    {
        public UltraException(string message)
            : base(message)
        {
        }
    }
}
