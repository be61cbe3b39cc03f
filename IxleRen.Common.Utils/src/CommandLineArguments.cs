using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxleRen.Common.Utils
{
  /// <summary>
  /// Reads command-line arguments of the form /param = value or -param value 
  /// </summary>
  public class CommandLineArguments
  {
    #region Private Members

    /// <summary>
    /// StringDictionary stores keys in lower case, so lookups through the indexer ignore case.
    /// </summary>
    private StringDictionary fParameters;

    #endregion

    #region Private Methods

    /// <summary>
    /// Private constructor forces to use Create static method
    /// </summary>
    private CommandLineArguments()
    {
      fParameters = new StringDictionary();
    }    

    #endregion

    #region Public Methods

    /// <summary>
    /// Creates the CommandLineArguments map for the given arguments.    
    /// </summary>
    /// <param name="args">String array of arguments that will be parsed by this instance.</param>
    public static CommandLineArguments Create(string[] args)
    {
      if (args == null)
      {
        throw new ArgumentNullException("args");
      }

      CommandLineArguments arguments = new CommandLineArguments();

      Regex spliter = new Regex(@"^-{1,2}|^/|=|:",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);
      // Strips one optional quote at each end: "'abc'" becomes abc.
      Regex remover = new Regex(@"^['""]?(.*?)['""]?$",
          RegexOptions.IgnoreCase | RegexOptions.Compiled);

      string[] parts;
      string parameter = null;

      // Valid parameters forms:
      //
      // /param=value
      // -param value
      //
      foreach (string txt in args)
      {
        // Look for new parameters (param=value or /param or -param value)
        parts = spliter.Split(txt, 3);

        // The part count decides the token kind: 1 is a value, 2 is a key alone, 3 is a key with
        // an inline value.
        switch (parts.Length)
        {
          // Found a value (for the last parameter found (value))
          case 1:
            if (parameter != null)
            {
              // The first value for a key wins, and later duplicates are dropped without error.
              if (!arguments.fParameters.ContainsKey(parameter))
              {
                parts[0] =
                    remover.Replace(parts[0], "$1");

                arguments.fParameters.Add(parameter, parts[0]);
              }

              parameter = null;
            }
            break;

          // Found a parameter (for the one found on last iteration (param=value) or  (/param or -param value))
          case 2:
            // the last parameter is still waiting, with no value, set it to true.
            if (parameter != null)
            {
              if (!arguments.fParameters.ContainsKey(parameter))
              {
                arguments.fParameters.Add(parameter, "true");
              }
            }

            // The key is held until the next token shows whether it has a separate value.
            parameter = parts[1];
            break;

          // Found a parameter with a value (param=value)
          case 3:
            // the last parameter is still waiting, with no value, set it to true.
            if (parameter != null)
            {
              if (!arguments.fParameters.ContainsKey(parameter))
              {
                arguments.fParameters.Add(parameter, "true");
              }
            }

            parameter = parts[1];

            // Remove possible enclosing characters (",')
            if (!arguments.fParameters.ContainsKey(parameter))
            {
              parts[2] =
                  remover.Replace(parts[2], "$1");

              arguments.fParameters.Add(parameter, parts[2]);
            }

            parameter = null;

            break;
        }
      }

      // In case a parameter is still waiting
      if (parameter != null)
      {
        if (!arguments.fParameters.ContainsKey(parameter))
        {
          arguments.fParameters.Add(parameter, "true");
        }
      }

      return arguments;
    }

    /// <summary>
    /// Returns the command-line argument for the specified parameter Key.
    /// Returns <c>null</c> if parameter does not exist.
    /// </summary>
    /// <param name="param">Name of parameter (Key) to find and return</param>
    public string this[string param]
    {
      get
      {
        // A missing key returns null rather than throwing.
        return fParameters[param];
      }
    }

    /// <summary>
    /// Parses the specified arguments with the following rules:
    /// argument = 1*( key | keyvalue )
    /// key      = ("/" | "-") 1*keychar
    /// keychar  = [a-Z0-9]
    /// keyvalue = key "=" value
    /// value    = 1*<any character>
    /// The above also means:
    /// * an argument must have a leading slash or dash
    /// * an argument must at least have one key character after the leading slash or dash
    /// * a key-value pair must at least have one key character between the leading slash or dash and the equals
    ///
    /// Keys are <b>not</b> case-sensitive.
    /// </summary>
    /// <param name="args">The arguments.</param>
    /// <returns>
    /// A dictionary of keys and values. key-only arguments will have a <see langword="null" /> value.
    /// </returns>
    public static Dictionary<string, string> Parse(string[] args)
    {
      // Keys compare with invariant culture and ignore case, so "/A" and "/a" count as duplicates
      // and throw.
      Dictionary<string, string> arguments =
        new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

      foreach (string kvpair in args)
      {
        string key, value = null;

        // A null element, or a null array, throws NullReferenceException before any validation
        // message.
        if (!kvpair.StartsWith("/") && !kvpair.StartsWith("-"))
        {
          throw new ArgumentException
          (
            String.Format("Argument '{0}' does not start with a forward slash '/' or dash '-'.", kvpair)
          );
        }

        if (kvpair.Length < 2)
        {
          throw new ArgumentException
          (
            String.Format("Argument '{0}' is too short to have a key.", kvpair)
          );
        }

        int equalIndex = kvpair.IndexOf('=');
        if (equalIndex < 0)
        {
          // this is a key-only argument
          key = kvpair.Substring(1);
        }
        else
        {
          // this is a key-value argument
          key = kvpair.Substring(1, equalIndex - 1);

          // This catches "/=x", whose key is empty.
          if (String.IsNullOrEmpty(key))
          {
            throw new ArgumentException
            (
              String.Format("Argument '{0}' does not contain a key.", kvpair)
            );
          }

          // "/out=" stores an empty string, unlike the key-only "/out", which stores null.
          value = equalIndex < kvpair.Length - 1 ? kvpair.Substring(equalIndex + 1) : String.Empty;
        }

        if (arguments.ContainsKey(key))
        {
          throw new ArgumentException
          (
            String.Format("Argument '{0}' has a duplicate key '{1}'.", kvpair, key)
          );
        }

        arguments.Add(key, value);
      }

      return arguments;
    }

    /// <summary>
    /// Checks if the specified key is set to a valid boolean.
    /// If the key is present but has no value, then that means it is true.
    /// </summary>
    /// <param name="arguments">The dictionary of arguments.</param>
    /// <param name="key">The key to check.</param>
    /// <exception cref="ArgumentException">Thrown when the value for the specified key is not one of the valid boolean options.</exception>
    public static bool GetBool(IReadOnlyDictionary<string, string> arguments, string key)
    {
      if (!arguments.ContainsKey(key))
      {
        return false;
      }

      // A key-only argument was stored with a null value, which is the case treated as true below.
      string stringValue = arguments[key];
      if (stringValue == null)
      {
        // just the presence of the argument makes this true
        return true;
      }

      // An empty value from "/v=" is not null, so it falls to default and throws. ToLower uses the
      // current culture.
      switch (stringValue.ToLower())
      {
        case "y":
        case "true":
        case "1":
          return true;
        case "n":
        case "false":
        case "0":
          return false;
        default:
          // we can't even parse this into a valid boolean value, which we need!!!
          throw new ArgumentException
          (
            String.Format("Value for key '{0}' is not a valid boolean; "
              + "either omit the value, or specify '1', 'true' or 'y' for true, '0', 'false' or 'n' for false.", key)
          );
      }
    }

    /// <summary>
    /// Checks arguments for unknown keys based on a set of known string keys.
    /// </summary>
    /// <param name="arguments">The arguments to check.</param>
    /// <param name="known">The keys (regex patterns) that are known - these are not mandatory to be present.</param>
    public static void CheckKnownArguments(IReadOnlyDictionary<string, string> arguments, params string[] known)
    {
      // Patterns are not anchored, so a pattern "out" also accepts the key "layout". Use ^...$ for
      // an exact key. With no patterns, every key is unknown.
      var unknownKeys = arguments.Keys
        .Where(arg => !known
          .Any(reg => Regex.Match(arg, reg, RegexOptions.IgnoreCase).Success))
        .ToArray();

      if (unknownKeys.Length > 0)
      {
        throw new ArgumentException(String.Format("Unknown parameter(s): {0}", String.Join(", ", unknownKeys)));
      }
    }

    #endregion
  }
}
