/*
 * Declares native Windows entry points for GDI, DPAPI, kernel32 and user32. Also provides Hasher,
 * which derives a key from the CPU ProcessorId and compares it with the UltraCheque value under
 * HKCU\Software\Obnovo. The key is built by strJia reading the CPU id, then MD5Hasher scrambling
 * and hashing it, then AuthorizationKey applying the same transform again. The outcome of each
 * comparison is kept in the static checkCount. The remaining Hasher members read and write User,
 * Company and Email strings under the same registry key.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CN.COM.Obnovo.UltraForms  
{  
    class Win32  
    {  
        /// <summary>
        /// Mirrors the native DATA_BLOB: cbData is the byte count and pbData points to the bytes.
        /// Sequential layout keeps the field order the native side expects.
        /// </summary>
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = CharSet.Unicode), ComVisible(false)]
        public struct DATA_BLOB
        {
            public int cbData;
            public IntPtr pbData;
        }

        /// <summary>
        /// Returns a memory device context compatible with hDC; passing IntPtr.Zero makes it
        /// compatible with the screen.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static  extern IntPtr CreateCompatibleDC(IntPtr hDC);  
        
        /// <summary>
        /// On success, pDataOut.pbData is allocated by the system and must be released with
        /// LocalFree.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static  extern bool CryptProtectData(ref DATA_BLOB dataIn, string szDataDescr, IntPtr pEntropy, IntPtr pvReserved, IntPtr pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

        /// <summary>
        /// The same LocalFree rule applies to the decrypted output buffer.
        /// </summary>
        [DllImport("crypt32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool CryptUnprotectData(ref DATA_BLOB dataIn,System.Text.StringBuilder ppszDataDescr, IntPtr pEntropy, IntPtr pvReserved, IntPtr pPromptStruct, int dwFlags, ref DATA_BLOB pDataOut);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static  extern IntPtr GetModuleHandle(string moduleName);

        /// <summary>
        /// Returns IntPtr.Zero when the memory was freed.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LocalFree(IntPtr hMem);
        
        [System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true)]
        public static extern IntPtr GetActiveWindow();


        /// <summary>
        /// HandleRef keeps the object owning the DC alive until the native call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern int GetDeviceCaps(System.Runtime.InteropServices.HandleRef hDC, int nIndex);



   }  
}

namespace CN.COM.Obnovo.UltraForms.Utility
{
    using System;
    using System.Text;
    using System.Security.Cryptography;
    using System.Runtime.InteropServices;
    public class Hasher
    {
        /// <summary>
        /// Static, so every Hasher shares it. It is set true after a failed comparison and false
        /// after a match.
        /// </summary>
        public static bool checkCount=false;
        public string _HashText;
        public string HashText
        {
            get{ return _HashText; }
            set{ _HashText=value; }
        }
        /// <summary>
        /// Scrambles the UTF-8 bytes of HashText, hashes them with MD5, and returns the Base64 text
        /// trimmed and uppercased.
        /// </summary>
        public string MD5Hasher()
        {
            byte[] buffer = Encoding.UTF8.GetBytes(HashText);
            byte[] buffer2 = new byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                // Example: 'A' (65) at index 1 becomes 65<<3 = 520, truncated to 8. At index 0 it
                // becomes 65>>1 = 32.
                if ((i % 3) == 1)
                {
                    buffer2[i] = (byte)(buffer[i] << 3);
                }
                else
                {
                    buffer2[i] = (byte)(buffer[i] >> 1);
                }
            }
            MD5 md = new MD5CryptoServiceProvider();
            byte[] buffer3 = md.ComputeHash(buffer2);
            string str = Convert.ToBase64String(buffer3);
            // The 16-byte MD5 gives 24 Base64 characters ending in "=="; dropping two leaves 22
            // characters.
            return str.Substring(0, str.Length - 2).ToUpper();
        }
        public string jiqixuelie=null;
        public string duijiqima=null;
        /// <summary>
        /// Same transform as MD5Hasher, applied to the argument, so AuthorizationKey(x) equals
        /// MD5Hasher with HashText set to x.
        /// </summary>
        public string AuthorizationKey(string hasher)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(hasher);
            byte[] buffer2 = new byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                if ((i % 3) == 1)
                {
                    buffer2[i] = (byte)(buffer[i] << 3);
                }
                else
                {
                    buffer2[i] = (byte)(buffer[i] >> 1);
                }
            }
            MD5 md = new MD5CryptoServiceProvider();
            byte[] buffer3 = md.ComputeHash(buffer2);
            string str = Convert.ToBase64String(buffer3);
            return str.Substring(0, str.Length - 2).ToUpper();
        }
        /// <summary>
        /// 给出一个布尔类型的值，代表机器的注册码与计算出的注册码是否相同
        /// 相同则为真，不同为假
        /// </summary>
        /// <returns>如果机器码与注册表中对应值相同则为真，不同则为假</returns>
        public bool CompareAuthorizationKey()
        {
            // An absent registry value comes back as "", which can never equal the 22-character
            // key, so the check fails.
            string str = GetRegistryValue();
            
            // Hashes the CPU id, which is then hashed a second time by AuthorizationKey.
            string driveID = hashGetDriveID();
            if (str.Equals(this.AuthorizationKey(driveID)))
            {
                checkCount = false;
                return true;
            }
            else
            {
                checkCount = true;
                return false;
            }
        }
        /// <summary>
        /// 获取Cup核心识别ID码
        /// </summary>
        public string GetCpuID()
        {
            System.Management.ManagementClass mc =new System.Management.ManagementClass("Win32_Processor"); 
            System.Management.ManagementObjectCollection moc=mc.GetInstances();
            string id=null;
             
            // Keeps the first processor's ProcessorId. With no instances, id stays null.
            foreach(System.Management.ManagementObject mo in moc)
            {
                id =mo.Properties["ProcessorId"].Value.ToString ();
                break;
            }
            return id;
        }

        //获取硬盘型号 wmic diskdrive get model
        public string GetDriveID()
        {
            string id = "";
            System.Management.ManagementClass mc =new System.Management.ManagementClass("Win32_DiskDrive"); 
            System.Management.ManagementObjectCollection moc=mc.GetInstances();
            
            // Overwrites id on each pass, so the model of the last enumerated drive wins; "" is
            // returned if there are none.
            foreach(System.Management.ManagementObject mo in moc)
            {
                id = (string)mo.Properties["Model"].Value;
            }
            return id;
        }
        //计算生成机器码
        public string strJia()
        {
            string cpuid = "";
            cpuid = GetCpuID();
           return cpuid;
        }
        //计算机器码的哈希值
        public string hashGetDriveID()
        { 
            // A separate Hasher is used, so this instance's HashText is left untouched.
            Hasher myhasher = new Hasher();
            myhasher.HashText = myhasher.strJia();
            string HashGetDriveID = myhasher.MD5Hasher();
            
            return HashGetDriveID;
        }
        /// <summary>
        /// 写入注册序列号
        /// </summary>
        public void SetRegistryValue(string value)
        {
            // Opens HKCU\Software for writing. CreateSubKey opens Obnovo if it exists or creates
            // it.
            Microsoft.Win32.RegistryKey lmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey swKey = lmKey.CreateSubKey("Obnovo");
            swKey.SetValue("UltraCheque", value);
        }
        /// <summary>
        /// 获取软件注册序列号
        /// </summary>
        public string GetRegistryValue()
        {
            
            try
            {
                Microsoft.Win32.RegistryKey swKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnovo", true);
                if (swKey!=null)
                {
                    // A missing value makes GetValue return null. ToString then throws, and the
                    // catch turns that into "".
                    return swKey.GetValue("UltraCheque").ToString();
                }
                return "";
            }
            catch
            {
                return "";
            }
            
        }

        /// <summary>
        /// Same pattern as SetRegistryValue, for the User value.
        /// </summary>
        public void SetUserValue(string value)
        {
            Microsoft.Win32.RegistryKey lmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey swKey = lmKey.CreateSubKey("Obnovo");
            swKey.SetValue("User", value);
        }

        /// <summary>
        /// Returns "" when the key or the User value is absent.
        /// </summary>
        public string GetUserValue()
        {
            
            try
            {
                Microsoft.Win32.RegistryKey swKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnovo", true);
                if (swKey!=null)
                {
                    return swKey.GetValue("User").ToString();
                }
                return "";
            }
            catch
            {
                return "";
            }
            
        }

        /// <summary>
        /// Writes the Company value under HKCU\Software\Obnovo.
        /// </summary>
        public void SetCompanyValue(string value)
        {
            Microsoft.Win32.RegistryKey lmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey swKey = lmKey.CreateSubKey("Obnovo");
            swKey.SetValue("Company", value);
        }

        /// <summary>
        /// Returns "" when the key or the Company value is absent.
        /// </summary>
        public string GetCompanyValue()
        {
            
            try
            {
                Microsoft.Win32.RegistryKey swKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnovo", true);
                if (swKey!=null)
                {
                    return swKey.GetValue("Company").ToString();
                }
                return "";
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Writes the Email value under HKCU\Software\Obnovo.
        /// </summary>
        public void SetEmailValue(string value)
        {
            Microsoft.Win32.RegistryKey lmKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software", true);
            Microsoft.Win32.RegistryKey swKey = lmKey.CreateSubKey("Obnovo");
            swKey.SetValue("Email", value);
        }

        /// <summary>
        /// Returns "" when the key or the Email value is absent.
        /// </summary>
        public string GetEmailValue()
        {
            
            try
            {
                Microsoft.Win32.RegistryKey swKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Obnovo", true);
                if (swKey!=null)
                {
                    return swKey.GetValue("Email").ToString();
                }
                return "";
            }
            catch
            {
                return "";
            }
        }
    }
}
