using System;
using System.IO;
using System.Linq;
using IniParser;
using IniParser.Model;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Keeps the toast show records in Notification.ini under the app's folder, one section a
    /// toast id.
    /// </summary>
    public class ClientConfigManager
    {
        private static readonly ClientConfigManager _instance = new ClientConfigManager();

        private readonly object _lock = new object();

        private readonly FileIniDataParser _parser = new FileIniDataParser();

        private readonly string _notificationFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Evritra", "Notification.ini");

        public static ClientConfigManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Returns the key's value, or defaultValue when the section or key is missing. A null
        /// section returns every section name, each followed by '\0'.
        /// </summary>
        public string ReadNotification(string section, string key, string defaultValue)
        {
            lock (_lock)
            {
                IniData data = Load();
                if (section == null)
                {
                    return string.Concat(data.Sections.Select(s => s.SectionName + "\0"));
                }
                if (data.Sections.ContainsSection(section) && data[section].ContainsKey(key))
                {
                    return data[section][key];
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// Sets the value, adding the section if needed; a null value deletes the key and a null
        /// key deletes the section.
        /// </summary>
        public void WriteNotification(string section, string key, string value)
        {
            lock (_lock)
            {
                IniData data = Load();
                if (key == null)
                {
                    data.Sections.RemoveSection(section);
                }
                else if (value == null)
                {
                    if (data.Sections.ContainsSection(section))
                    {
                        data[section].RemoveKey(key);
                    }
                }
                else
                {
                    data.Sections.AddSection(section);
                    data[section][key] = value;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_notificationFile));
                _parser.WriteFile(_notificationFile, data);
            }
        }

        public bool SectionExists(string section)
        {
            lock (_lock)
            {
                return Load().Sections.ContainsSection(section);
            }
        }

        private IniData Load()
        {
            return File.Exists(_notificationFile) ? _parser.ReadFile(_notificationFile) : new IniData();
        }
    }
}
