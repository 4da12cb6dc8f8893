/*
 * Stands in for the RentaBex logging helper GalterixLogger (RentaBex.Common.Plugin.Utils). Each call
 * writes one line through UnityEngine.Debug, prefixed with the module name; Debug also lists the
 * data table sorted by key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace RentaBex.Common.Plugin.Utils
{
    public static class GalterixLogger
    {
        public static void Debug(string module, string message, Hashtable data)
        {
            var line = new StringBuilder();
            line.Append('[').Append(module).Append("] ").Append(message);
            if (data != null)
            {
                var keys = new List<string>();
                foreach (object key in data.Keys)
                    keys.Add(key.ToString());
                keys.Sort(System.StringComparer.Ordinal);
                foreach (string key in keys)
                    line.Append(' ').Append(key).Append('=').Append(data[key]);
            }
            UnityEngine.Debug.Log(line.ToString());
        }

        public static void Info(string module, string message)
        {
            UnityEngine.Debug.Log("[" + module + "] " + message);
        }

        public static void Warning(string module, string message)
        {
            UnityEngine.Debug.LogWarning("[" + module + "] " + message);
        }
    }
}
