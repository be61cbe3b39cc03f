using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace IxleRen.Common.Utils
{
  /// <summary>
  /// Method to work with cultures.
  /// </summary>
  public static class Culture
  {

    #region Public Methods

    /// <summary>
    /// Gets the file path based on the current UI culture
    /// </summary>
    /// <param name="tracer">TraceSource to indicate the search for the files in the current culture.</param>
    /// <returns>The path in the current UI culture where the file must resid.</returns>
    /// <remarks>
    /// Supports culture in the form language-Country.
    /// In any case it allows to use a Language-Neutral file in the CurrentUI-Culture.
    /// </remarks>
    public static string ActiveLocaleStoragePath(TraceSource tracer)
    {
      return Culture.ActiveLocaleStoragePath(tracer, String.Empty);
    }

    /// <summary>
    /// Gets the absolute file path where the file, e.g. Help.chm, can be found using the running culture.
    /// </summary>
    /// <param name="tracer">TraceSource to indicate the search for the files in the current culture.</param>
    /// <param name="fileName">File to be found, e.g. Help.chm</param>
    /// <returns>The absolute path in the currents culture where the file must reside.</returns>
    /// <remarks>
    /// Supports culture in the form language-Country.
    /// In any case it allows to use a Language-Neutral file in the CurrentUI-Culture.
    /// </remarks>
    public static string ActiveLocaleStoragePath(TraceSource tracer, string fileName)
    {
      // get the current running directory.            
      string currentAssemblyPath = Assembly.GetExecutingAssembly().Location;
      // Location is empty for assemblies not loaded from a file path. CodeBase is a file URI whose
      // path is escaped, so UnescapeDataString turns "%20" back into spaces.
      if (String.IsNullOrEmpty(currentAssemblyPath))
      {
        // get the current assembly as in the project output.
        currentAssemblyPath = Assembly.GetExecutingAssembly()
                                      .CodeBase;
        UriBuilder asseblyDirectory = new UriBuilder(currentAssemblyPath);
        currentAssemblyPath = Uri.UnescapeDataString(asseblyDirectory.Path);
      }

      string executingAssemblyPath = Path.GetDirectoryName(currentAssemblyPath);

      // get the current culture
      CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
      // Search order is the full culture name first, for example "de-CH", and then the neutral
      // language "de" only if the first attempt fails.
      bool isPathFound = false;

      // look for directory referring to the fully qualified name
      tracer.TraceEvent(TraceEventType.Verbose, (int) TraceEvents.Util, SR.CurrentUICulture(currentCulture.Name));
      string localizedDirectory = Path.Combine(executingAssemblyPath, currentCulture.Name);
      tracer.TraceEvent(TraceEventType.Verbose, (int) TraceEvents.Util, SR.SearchPath(localizedDirectory));

      if (Directory.Exists(localizedDirectory))
      {
        // found the help directory.
        isPathFound = true;
        // With a file name, an existing directory is not enough: the file must exist there, and
        // the result becomes the file's path instead of the directory.
        if (!String.IsNullOrEmpty(fileName))
        {
          string localizedFileName = Path.Combine(localizedDirectory, fileName);
          isPathFound = File.Exists(localizedFileName);
          if (isPathFound)
          {
            localizedDirectory = localizedFileName;
          }
          else
          {
            tracer.TraceEvent(TraceEventType.Verbose, (int)TraceEvents.Util, SR.HelpNotFound(localizedFileName));
          }
        }
      }
      else
      {
        tracer.TraceEvent(TraceEventType.Verbose, (int) TraceEvents.Util, SR.HelpPathNotFound(localizedDirectory));
      }

      // if it couldn't locate the localized directory...
      if (!isPathFound)
      {
        // look for the help directory referring to the language
        int separatorIndex = currentCulture.Name.IndexOf('-');
        localizedDirectory =
          Path.Combine(executingAssemblyPath,
                       separatorIndex < 0 ? currentCulture.Name : currentCulture.Name.Substring(0, separatorIndex));
        tracer.TraceEvent(TraceEventType.Verbose, (int) TraceEvents.Util, SR.SearchPath(localizedDirectory));

        if (Directory.Exists(localizedDirectory))
        {
          // found the help directory.
          isPathFound = true;
          if (!String.IsNullOrEmpty(fileName))
          {
            string localizedFileName = Path.Combine(localizedDirectory, fileName);
            isPathFound = File.Exists(localizedFileName);
            if (isPathFound)
            {
              localizedDirectory = localizedFileName;
            }
            else
            {
              tracer.TraceEvent(TraceEventType.Verbose, (int)TraceEvents.Util, SR.HelpNotFound(localizedFileName));
            }
          }
        }
        else
        {
          tracer.TraceEvent(TraceEventType.Verbose, (int) TraceEvents.Util, SR.HelpPathNotFound(localizedDirectory));
        }
      }

      // Returns an empty string when nothing is found, never null. A null tracer throws
      // NullReferenceException.
      return isPathFound ? localizedDirectory : String.Empty;
    }

    /// <summary>
    /// Gets the current culture list separator.
    /// </summary>
    public static string ListSeparator
    {
      get
      {
        // This reads CurrentCulture, not the CurrentUICulture used for the path search above.
        return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
      }
    }

    #endregion

  }
}
