using System;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Threading;

using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.DataBase;

namespace CN.COM.Obnovo.UltraCheque.Resources
{
	public class UltraResource : IResourcesService
	{
		private string _currentUICultureName;

		
		
		
		#region IResourcesService Members

		/// <summary>
		/// Initializes a new instance of the UltraCheque.Resources.UltraResource class.
		/// </summary>
		public UltraResource()
		{
			
		}

		/// <summary>
		/// The OnLanaguageChanged event is fired when someone attempts to change
		/// the current language being used.
		/// </summary>
		public event EventHandler OnLanaguageChanged;

		/// <summary>
		/// Sets the language to the specified string.
		/// </summary>
		/// <param name="name">Language to set.</param>
		public void SetLanguage(string name)
		{
			// An unknown culture name throws here, before the field is set or the event fires.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
			_currentUICultureName = name;

			if (OnLanaguageChanged != null)
				OnLanaguageChanged(this, new EventArgs());
		}

		public string GetString(string name)
		{
			// No culture is passed, so the lookup follows the thread's CurrentUICulture as set by
			// SetLanguage.
			return MyResources.ResourceManager.GetString(name);
		}

		public string GetStringFormat(string name, params object[] strParams)
		{
			
			// If the key is missing, string.Format receives null and throws ArgumentNullException.
			return string.Format(MyResources.ResourceManager.GetString(name),strParams);
		}

		#endregion

		public string GetCompanyName()
		{
			// Only the exact names "zh-CHS" and "zh-CHT" select a Chinese name. Every other
			// culture, including other Chinese culture names, gets CompanyName.
			string nowCulture = Thread.CurrentThread.CurrentUICulture.Name;
			if (nowCulture.Equals("zh-CHS"))
			{
				return AppProvider.System.CurrentCompany.ChineseName;
			}
			else if(nowCulture.Equals("zh-CHT"))
			{
				return AppProvider.System.CurrentCompany.ChineseNameT;
			}
			else
			{
				return AppProvider.System.CurrentCompany.CompanyName;
			}
			
		}

		public string GetSystemCulture()
		{
			string nowCulture = Thread.CurrentThread.CurrentUICulture.Name;
			return nowCulture;
		}
    }
}
