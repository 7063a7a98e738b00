/*
 * Static pass-through to ClientConfigManager's notification store, where each toast Id names a
 * section holding keys such as LastShowDate. Read, Write and SectionExists forward directly.
 * Deleting is done by writing null as the value, or null as both key and value for a whole
 * section. CleanUpConfig deletes every stored section whose name is not in the given Id list.
 */
using Evritra.Voice.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evritra.Voice.Notification
{
    internal class ToastConfigure
    {
        public static void CleanUpConfig(List<string> toastIds)
        {
            try
            {
                Logger.Instance.Info("ToastConfigure", "CleanUpConfig", "begin");
                List<string> sections = new List<string>();
                // Reading with a null section and key returns one string that the loop below
                // splits on '\0' characters. For example, "A\0B\0" yields A and B, and any text
                // after the last '\0' is not collected.
                string contentRead = ClientConfigManager.Instance.ReadNotification(null, null, null);
                if (!String.IsNullOrEmpty(contentRead))
                {
                    int lastIndex = 0;
                    for (int i = 0; i < contentRead.Length; i++)
                    {
                        //char \0, null
                        if (contentRead[i] == 0)
                        {
                            sections.Add(contentRead.Substring(lastIndex, i - lastIndex));
                            lastIndex = i+1;
                        }
                    }
                    
                    foreach (var section in sections)
                    {
                        // An empty toastIds deletes every section, and a null one throws and is
                        // only logged.
                        if (!toastIds.Contains(section))
                        {
                            DeleteSection(section);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("ToastConfigure", "CleanUpConfig", "Failed for {0}", ex.Message);
            }
        }
        public static string Read(string section, string Key)
        {
            return ClientConfigManager.Instance.ReadNotification(section, Key, null);
        }

        public static void Write(string section, string Key, string Value)
        {
            ClientConfigManager.Instance.WriteNotification(section, Key, Value);
        }

        /// <summary>
        /// The Value argument is ignored, and null is written instead.
        /// </summary>
        public static void DeleteKey(string section, string Key, string Value)
        {
            //Value is always null.
            ClientConfigManager.Instance.WriteNotification(section, Key, null);
        }

        public static void DeleteSection(string section=null)
        {
            //Key and value is null.
            ClientConfigManager.Instance.WriteNotification(section, null, null);
        }

        public static bool SectionExists(string section)
        {
            return ClientConfigManager.Instance.SectionExists(section);
        }

    }
}
