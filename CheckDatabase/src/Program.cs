/*
 * Command-line entry point that picks a check from the first argument, parses "/name=value"
 * options and "/flag" switches into a shared dictionary, and runs the matching DatabaseConnection
 * check. The outcome becomes the exit code: 0 on success, 1 on an exception, and 3 or the
 * connection's error code on a failed check. Usage prints help and ends the process with 2 on any
 * invalid input. The static cmd field, set in Main before parsing, decides which help text Usage
 * prints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CheckDatabase
{
    class Program
    {
        /// <summary>
        /// These values are returned as the process exit code. NotEnoughTableSpace arrives as
        /// DatabaseConnection.ErrorCode 4 rather than through this enum.
        /// </summary>
        public enum CheckDatabaseResult
        {
            OK = 0,
            Exception = 1,
            InvalidUsage = 2,
            NotOk = 3,
            NotEnoughTableSpace = 4,
        }

        /// <summary>
        /// Null until Main recognizes the command; Usage reads it to choose its help text.
        /// </summary>
        private static string cmd = null;
        /// <summary>
        /// Maps lowercase option names to values. Flags are stored with a null value, so presence,
        /// not value, marks them.
        /// </summary>
        private static Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// Walks every argument, including the command itself, which is why Main lists the command
        /// among the flags. Only the first '=' splits name from value, so
        /// "/connectionstring=Server=x;Uid=y" yields the value "Server=x;Uid=y". Names are
        /// lowercased and values kept as given. Usage, which exits, handles: an argument without a
        /// leading '/', "/?" or "/help", a repeated name, an option without a value, a flag with a
        /// value, or an unknown name.
        /// </summary>
        private static void ParseParameters(string[] options, string[] flags, string[] args)
        {
            foreach (var arg in args)
            {
                if (arg.StartsWith("/"))
                {
                    var splitArg = arg.Split(new char[] { '=' }, 2);
                    // Substring(1) drops the slash; a bare "/" gives an empty name, which falls
                    // through to the unknown-parameter branch.
                    var option = splitArg[0].Substring(1).ToLowerInvariant();
                    var value = splitArg.Length == 1 ? null : splitArg[1];

                    if (option == "?" || option == "help")
                    {
                        Usage();
                    }
                    else if (parameters.ContainsKey(option))
                    {
                        Console.Error.WriteLine("Parameter {0} is specified twice (conflicting value is '{1}').", option, arg);
                        Usage();
                    }
                    else if (options.Contains(option))
                    {
                        if (value == null)
                        {
                            Console.Error.WriteLine("Parameter {0} requires to have a value. Use '/{0}=...'.", option, option);
                            Usage();
                        }
                        parameters.Add(option, value);
                    }
                    else if (flags.Contains(option))
                    {
                        if (value != null)
                        {
                            Console.Error.WriteLine("Parameter {0} is a flag and cannot have a value. Use '/{0}'.", option, option);
                            Usage();
                        }
                        parameters.Add(option, value);
                    }
                    else
                    {
                        Console.Error.WriteLine("Unknown parameter {0} in {1}.", option, arg);
                        Usage();
                    }
                }
                else
                {
                    Usage();
                }
            }
        }

        /// <summary>
        /// Usage exits when the value is missing or whitespace, so any value returned is non-empty.
        /// </summary>
        private static string RequiredString(string option)
        {
            string value;
            if (!parameters.TryGetValue(option, out value) || String.IsNullOrWhiteSpace(value))
            {
                Console.Error.WriteLine("Parameter '/{0}=...' is required and should have a non-empty value.", option);
                Usage();
            }
            return value;
        }

        private static bool OptionalFlag(string option)
        {
            return parameters.ContainsKey(option);
        }

        /// <summary>
        /// Validates the options, derives the flavor and maps the check result to an exit code.
        /// "/runtime" and "/repository" only matter together with "/outputmanagement"; without it
        /// they are ignored and the default flavor is used.
        /// </summary>
        private static int CheckDatabase(string cmd)
        {
            string databaseType = RequiredString("databasetype");
            string connectionString = RequiredString("connectionstring");
            var outputManagement = OptionalFlag("outputmanagement");
            var runtime = OptionalFlag("runtime");
            var repository = OptionalFlag("repository");

            var flavor = CheckDatabaseFlavor.Default;
            if (outputManagement)
            {
                // Equal values mean that both flags or neither were given; exactly one must be
                // set.
                if (runtime == repository)
                {
                    Console.Error.WriteLine("Specify either '/runtime' or '/repository' when checking '/outputmanagement'.");
                    Usage();
                }
                flavor = runtime ? CheckDatabaseFlavor.OutputManagementRuntime : CheckDatabaseFlavor.OutputManagementRepository;
            }

            try
            {
                var SQLCon = new DatabaseConnection(connectionString, databaseType);
                if (SQLCon.KnownDatabaseType() == false)
                {
                    Console.Error.WriteLine("Unknown database type '{0}'.", databaseType);
                    return (int)CheckDatabaseResult.InvalidUsage;
                }

                bool success = false;
                switch (cmd)
                {
                    case "permissions":
                        success = SQLCon.CheckPermisions(flavor);
                        break;
                    case "schema":
                        success = SQLCon.CheckShema();
                        break;
                    default:
                        Console.Error.WriteLine("Unknown command '{0}'.", cmd);
                        break;
                }
                // Success gives 0. A failure gives the connection's ErrorCode when it is set, 4
                // for tablespace, and 3 otherwise.
                return success ? (int)CheckDatabaseResult.OK : ((SQLCon.ErrorCode == 0) ? (int)CheckDatabaseResult.NotOk : SQLCon.ErrorCode);
            }
            catch (Exception ex)
            {
                // Walks the InnerException chain, so the wrapping "Error while connecting to ...
                // database" message is followed by the underlying provider error.
                Console.Error.WriteLine("Checking Database failed:");
                Exception exc = ex;
                do
                {
                    Console.Error.WriteLine(exc.Message);
                    exc = exc.InnerException;
                }
                while (exc != null);
                return (int)CheckDatabaseResult.Exception;
            }
        }

        /// <summary>
        /// Dispatches on the first argument, case-insensitively. cmd is set before ParseParameters
        /// so that a usage error during parsing prints the help for that command. The schema
        /// command accepts none of the Output Management flags, so it always runs with the default
        /// flavor.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Usage();
                // Usage exits
            }

            switch (args[0].ToLowerInvariant())
            {
                case "/permissions":
                    cmd = "permissions";
                    var permissionsOptions = new string[] { "databasetype", "connectionstring", "serverpermissions" };
                    ParseParameters(permissionsOptions, new[] { cmd, "outputmanagement", "runtime", "repository" }, args);
                    return CheckDatabase(cmd);
                case "/schema":
                    cmd = "schema";
                    var schemaOptions = new string[] { "databasetype", "connectionstring" };
                    ParseParameters(schemaOptions, new[] { cmd }, args);
                    return CheckDatabase(cmd);
            }

            Console.Error.WriteLine("Unknown parameter '{0}'.", args[0]);
            Usage();
            return 0;
        }

        /// <summary>
        /// Prints command help when cmd names a known command, and otherwise general help; an
        /// unrecognized cmd is reset to null to fall into the general text. It always ends the
        /// process with exit code 2, so no caller continues past it.
        /// </summary>
        private static void Usage()
        {
            Console.Error.WriteLine();
            if (cmd != null)
            {
                switch(cmd.ToLowerInvariant())
                {
                    case "permissions":
                        Console.Error.WriteLine("Usage: CheckDatabase /permissions /databasetype=<databasetype> /connectionstring=<connectionstring>");
                        Console.Error.WriteLine("                     [/outputmanagement (/runtime|/repository)]");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where");
                        Console.Error.WriteLine("  <datbasetype>       : Either oracle or sqlserver");
                        Console.Error.WriteLine("  <connectionstring>  : A connectionstring to connect to the database.");
                        Console.Error.WriteLine("                        This connectionstring should include user and password.");

                        break;
                    case "schema":
                        Console.Error.WriteLine("Usage: CheckDatabase /schema /databasetype=<databasetype> /connectionstring=<connectionstring>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where");
                        Console.Error.WriteLine("  <datbasetype>       : Either oracle or sqlserver");
                        Console.Error.WriteLine("  <connectionstring>  : A connectionstring to connect to the database.");
                        Console.Error.WriteLine("                        This connectionstring should include user and password.");
                        break;
                    default:
                        cmd = null;
                        break;
                }
            }

            if (cmd == null)
            {
                Console.Error.WriteLine("Usage: CheckDatabase <command> <options>");
                Console.Error.WriteLine();
                Console.Error.WriteLine("Where <command> is one of:");
                Console.Error.WriteLine("  /permissions : Check if the user has sufficient permissions");
                Console.Error.WriteLine("  /schema      : Check if the user had the correct default schema.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /?      : Shows this information");
                Console.Error.WriteLine();
                Console.Error.WriteLine("Use CheckDatabase <command> /? for more information.");
            }

            Environment.Exit((int)CheckDatabaseResult.InvalidUsage);
        }
    }
}
