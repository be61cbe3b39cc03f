using System;
using System.Windows.Forms;
using Microsoft.Win32;

/// <summary>
/// A wrapper class for the windows registry.
/// 
/// Attempts to mimic the simply inteface available when 
/// using Win.Ini.
/// </summary>
internal static class RegistrySettings
{
    /// <summary>
    /// Where in the registry to start storing the settings.
    /// </summary>
    private const string REPOSITORYBASEKEY = @"Software\Dorvivio\ITP/MDK Repository";

    /// <summary>
    /// Read a value from the registry, returning null if it is not there.
    /// </summary>
    public static string Read(string name)
    {
        return Read(name, null);
    }

    /// <summary>
    /// Read a value from the registry.
    /// </summary>
    /// <param name="name">Name of the setting to read.</param>
    /// <param name="defaultValue">Value to return if the setting is not in the registry.</param>
    /// <returns>The setting, or the default, whichever it's appropriate to return.</returns>
    public static string Read(string name, string defaultValue)
    {
        try
        {
            RegistryKey registry = Registry.CurrentUser.OpenSubKey(REPOSITORYBASEKEY);
            if (registry != null)
            {
                // GetValue returns the default when the name is missing, and a stored value that
                // is not a string fails the cast and also ends in the default.
                object value = registry.GetValue(name, defaultValue);
                registry.Close();
                string result = value as string;
                if (result != null)
                {
                    return result;
                }
            }
        }
        catch (Exception)
        {
            // Don't do anything, we want the default value returned.
        }
        // Reached when the key is absent, the value is not a string, or reading throws.
        return defaultValue;
    }

    /// <summary>
    /// Write a value to the registry.
    /// </summary>
    public static void Write(string name, string value)
    {
        try
        {
            RegistryKey registry = Registry.CurrentUser.CreateSubKey(REPOSITORYBASEKEY);

            if (registry != null)
            {
                registry.SetValue(name, value);
                registry.Close();
            }
        }
        catch (Exception)
        {
            // Don't do anything, a failed write is ignored.
        }
    }
    /// <summary>
    /// Reads a flag: any stored value other than "false", in any letter case, counts as true, so
    /// "0" or "no" read as true.
    /// </summary>
    public static bool Read(string name, bool defaultValue)
    {
        try
        {
            RegistryKey registry = Registry.CurrentUser.OpenSubKey(REPOSITORYBASEKEY);
            if (registry != null)
            {
                object value = registry.GetValue(name, defaultValue);
                registry.Close();
                // A missing name yields the boolean default, whose text "True" or "False" goes
                // through the same comparison.
                return value.ToString().ToLower() != "false";
            }
        }
        catch (Exception)
        {
            // Don't do anything, we want the default value returned.
        }
        return defaultValue;
    }

    /// <summary>
    /// Write a value to the registry.
    /// </summary>
    public static void Write(string name, bool value)
    {
        try
        {
            RegistryKey registry = Registry.CurrentUser.CreateSubKey(REPOSITORYBASEKEY);

            if (registry != null)
            {
                // A bool is stored as the text "True" or "False", which the bool Read compares
                // ignoring case.
                registry.SetValue(name, value);
                registry.Close();
            }
        }
        catch (Exception)
        {
            // Don't do anything, a failed write is ignored.
        }
    }

}
