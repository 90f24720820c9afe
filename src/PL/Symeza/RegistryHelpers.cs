/*
 * Stores string settings in the current user's registry hive under a configurable base path.
 * RegistryHelpers passes each call straight to RegistrySettings, which builds every path as
 * BaseKey plus either the fixed subkey Settings or a caller-given subkey name. No separator is
 * added, so BaseKey needs its trailing backslash. Writes and deletes show failures in a WPF
 * message box. Reads swallow failures and fall back to a default or an empty list, optionally
 * writing the default back.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Reflection;

namespace PL.Symeza
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public class RegistryHelpers
    {
        /// <summary>
        /// This reads and writes the shared static field, so a change redirects every later call
        /// from any caller.
        /// </summary>
        public static string baseKey
        {
            get => RegistrySettings.BaseKey;
            set => RegistrySettings.BaseKey = value;
        }

        public static List<string> GetListOfStringValues(string subkeyname)
        {
            return RegistrySettings.ReadAllValues(subkeyname);
        }

        public static void RemoveSettings(string subkeyname, string parametr)
        {
            RegistrySettings.DeleteValue(subkeyname, parametr);
        }

        public static string RestoreSettings(string parametr, string defaultvalue, bool create)
        {
            return RegistrySettings.ReadValue(parametr, defaultvalue, create);
        }

        public static string RestoreSettings(string subkeyname, string parametr, string defaultvalue, bool create)
        {
            return RegistrySettings.ReadValueFromSubKey(subkeyname, parametr, defaultvalue, create);
        }

        public static void SaveSettings(string parametr, string value)
        {
            RegistrySettings.WriteValue(parametr, value);
        }

        public static void SaveSettings(string subkeyname, string parametr, string value)
        {
            RegistrySettings.WriteValueInSubKey(subkeyname, parametr, value);
        }
    }
}

internal sealed class RegistrySettings
{
    public static string BaseKey;

    static RegistrySettings()
    {
        // The static constructor sets this default before the first use of the class.
        RegistrySettings.BaseKey = "Software\\SYMEZA\\Demo\\";
    }

    public static void WriteValue(string name, string value)
    {
        try
        {
            // CreateSubKey opens the key or creates it with any missing parents, so the first
            // write builds the path.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegistrySettings.BaseKey + "Settings");
            registryKey.SetValue(name, value);
            registryKey.Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    public static string ReadValue(string name, string defaultValue, bool create)
    {
        string result = string.Empty;
        try
        {
            // If the key is missing, OpenSubKey returns null, which throws here and is swallowed
            // below. If the value is missing, GetValue returns null, which converts to empty.
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistrySettings.BaseKey + "Settings");
            result = Convert.ToString(registryKey.GetValue(name));
            registryKey.Close();
        }
        catch (Exception)
        {
        }
        // An empty stored string is treated like a missing one. For example, if "" is stored and
        // create is true, the default is written over it and returned.
        if (result == string.Empty)
        {
            if (create)
            {
                WriteValue(name, defaultValue);
            }
            result = defaultValue;
        }
        return result;
    }

    public static void WriteValueInSubKey(string subKeyName, string name, string value)
    {
        try
        {
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegistrySettings.BaseKey + subKeyName);
            // When CreateSubKey yields null, the value is silently not written.
            if (registryKey != null)
            {
                registryKey.SetValue(name, value);
                registryKey.Close();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    public static string ReadValueFromSubKey(string subKeyName, string name, string defaultValue, bool create)
    {
        string result = string.Empty;
        try
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistrySettings.BaseKey + subKeyName);
            if (registryKey != null)
            {
                object value = registryKey.GetValue(name);
                registryKey.Close();
                // Unlike ReadValue, an existing empty string is returned as it is. Only a missing
                // key, a missing value or a thrown error falls back to the default.
                if (value != null)
                {
                    return value.ToString();
                }
            }
        }
        catch (Exception)
        {
        }
        if (create)
        {
            // A failed write-back shows a message box, but the default is still returned.
            WriteValueInSubKey(subKeyName, name, defaultValue);
        }
        return defaultValue;
    }

    public static void DeleteValue(string subKeyName, string name)
    {
        try
        {
            // CreateSubKey is used here, so deleting from a missing subkey creates an empty key.
            // The false argument makes a missing value a no-op.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(RegistrySettings.BaseKey + subKeyName);
            registryKey.DeleteValue(name, false);
            registryKey.Close();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    public static List<string> ReadAllValues(string subKeyName)
    {
        List<string> list = new List<string>();
        try
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(RegistrySettings.BaseKey + subKeyName);
            // A missing subkey makes registryKey null, which throws here and leaves the list
            // empty. A set unnamed default value appears with an empty name, giving an entry that
            // starts with =.
            foreach (string current in registryKey.GetValueNames())
            {
                // Nothing is escaped, so an = inside a name makes the first = an unreliable
                // separator.
                string item = current + "=" + Convert.ToString(registryKey.GetValue(current));
                list.Add(item);
            }
            registryKey.Close();
        }
        catch (Exception)
        {
        }
        return list;
    }
}
