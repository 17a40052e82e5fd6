using System;

namespace CN.COM.Obnovo.UltraForms.Application
{
    /// <summary>
    /// The program's texts in the current language.
    /// </summary>
    public interface IResourcesService
    {
        event EventHandler OnLanaguageChanged;

        void SetLanguage(string name);

        string GetString(string name);

        string GetStringFormat(string name, params object[] strParams);

        string GetCompanyName();

        string GetSystemCulture();
    }
}
