using System.Configuration;
using System.IO;
using System.Web;

namespace IxleRen.Common.Utils
{
  public static class ConfigurationUtils
  {    
    #region Public Methods 

    /// <summary>
    /// Finds the web or executable application configuration path.
    /// </summary>
    /// <remarks>
    /// First checks to see if an <see cref="HttpContext"/> is available, if so returns the web configuration path.
    /// Otherwise returns the executable configuration path.
    /// </remarks>
    public static string ApplicationConfigurationPath
    {
      get
      {
        string appConfigurationPath;
        // MapPath(null) resolves against the current request, so a web result follows the
        // request's virtual directory.
        if (HttpContext.Current != null)
        {
          // Web application
          appConfigurationPath = HttpContext.Current.Server.MapPath(null);
        }
        else
        {
          // Executable application
          appConfigurationPath =
            Path.GetDirectoryName(
              ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);
        }
        return appConfigurationPath;
      }
    }

    #endregion
  }
}
