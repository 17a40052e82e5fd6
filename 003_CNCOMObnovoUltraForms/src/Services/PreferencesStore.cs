using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CN.COM.Obnovo.UltraForms.Services
{
    /// <summary>
    /// Named values of one type's preferences, written to their file at each change so that they
    /// are there at the next run.
    /// </summary>
    public class PreferencesStore
    {
        private string _fileName;
        private Hashtable _values;

        public PreferencesStore(string fileName)
        {
            _fileName = fileName;
            _values = new Hashtable();
            if (File.Exists(fileName))
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    _values = (Hashtable)new BinaryFormatter().Deserialize(stream);
                }
            }
        }

        public object GetValue(string name)
        {
            return _values[name];
        }

        public void SetValue(string name, object value)
        {
            _values[name] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
            using (FileStream stream = File.Create(_fileName))
            {
                new BinaryFormatter().Serialize(stream, _values);
            }
        }
    }
}
