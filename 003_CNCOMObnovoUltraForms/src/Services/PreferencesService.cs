using System;
using System.Collections.Generic;
using System.IO;

namespace CN.COM.Obnovo.UltraForms.Services
{
    /// <summary>
    /// Keeps one PreferencesStore per type, in a file named after the type under the user's
    /// application data folder.
    /// </summary>
    public class PreferencesService : IPreferencesService
    {
        private string _folder;
        private Dictionary<Type, PreferencesStore> _stores = new Dictionary<Type, PreferencesStore>();

        public PreferencesService(string folder)
        {
            _folder = folder;
        }

        public PreferencesStore GetPreferencesStore(Type type)
        {
            if (!_stores.ContainsKey(type))
                _stores[type] = new PreferencesStore(Path.Combine(_folder, type.FullName + ".dat"));
            return _stores[type];
        }
    }
}
