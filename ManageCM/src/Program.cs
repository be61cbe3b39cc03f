/*
 * Implements a command-line tool that takes a slash-prefixed command and its /name=value options,
 * checks them, and hands the work to a CMInstance object or, for configuration reload, to plain
 * web requests. Main picks the command from the first argument, stores its lowercase name in cmd,
 * and lets ParseParameters fill the shared parameters dictionary against per-command lists of
 * allowed options and flags. Each Perform method reads its values through the Required and
 * Optional helpers, applies rules that span several parameters, opens a CMInstance in a using
 * block and calls one method on it. A broken rule ends the process through Usage with exit code 2,
 * an exception thrown by the work is printed and becomes exit code 1, and success returns 0.
 */
using System;
using System.Linq;
using System.Configuration;
using System.Net;
using System.Net.Security;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;

namespace ManageCM
{
    /// <summary>
    /// Keeps all state in static fields because one process runs one command. Main sets cmd,
    /// ParseParameters fills parameters, and the chosen Perform method reads parameters until Main
    /// returns its result as the exit code.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Lowercase command name without the leading slash, e.g. 'registerinstance' for
        /// '/RegisterInstance'. Main sets it before parsing, so any error found while parsing or
        /// validating prints the help for that command. Null selects the general command list in
        /// Usage.
        /// </summary>
        static string cmd = null;
        /// <summary>
        /// Parsed arguments keyed by lowercase name without the slash. Options store the text after
        /// the first '=' and flags store null, so a flag is read with ContainsKey and never by its
        /// value. The command itself also lands here as a flag key, because ParseParameters walks
        /// args[0] too.
        /// </summary>
        static Dictionary<string, string> parameters = new Dictionary<string, string>();
        /// <summary>
        /// Matches one or more ASCII letters or digits and nothing else, anchored at both ends:
        /// 'Acme01' matches, while 'Acme-01', 'Acme Ltd' and an empty string do not. Used to check
        /// new partner IDs and new customer IDs.
        /// </summary>
        static Regex nameRegex = new Regex("^[A-Za-z0-9]+$");

#region "Parameter parsing"

        /// <summary>
        /// Prints help to standard error and always ends the process with exit code 2, so no caller
        /// continues past a call to it. With a recognised cmd it prints that command's syntax;
        /// otherwise it prints the general list of commands.
        /// </summary>
        static void Usage()
        {
            Console.Error.WriteLine();
            // cmd is null when Main got no arguments or an unknown command; in that case only the
            // general list below is printed.
            if (cmd != null)
            {
                // Main sets cmd in lowercase already; lowering it again keeps the match
                // independent of how cmd was assigned.
                switch (cmd.ToLowerInvariant())
                {
                    // RegisterInstance and RemoveInstance are the only commands whose /instance
                    // accepts an a-b range. Their Perform methods keep the value as a string and
                    // check it with validateInstanceRange, while every other command parses
                    // /instance as a single integer.
                    case "registerinstance":
                        Console.Error.WriteLine("Usage: ManageCM /RegisterInstance");
                        Console.Error.WriteLine("    /host=<host> /instance=<inst> [/update [/force]]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99) or a range (a-b).");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /update  : Update an active instance.");
                        Console.Error.WriteLine("  /force   : Force the update, even if conflicts are detected.");
                        break;

                    // For this command /force is passed straight to RemoveCoreInstance;
                    // PerformRemoveInstance does not require /update alongside it, unlike
                    // RegisterInstance.
                    case "removeinstance":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveInstance");
                        Console.Error.WriteLine("    /host=<host> /instance=<inst> [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99) or a range (a-b).");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Remove reserved/rollback instances.");
                        break;

                    // Main also accepts an /outputlist flag for this command and passes it on to
                    // ListCoreInstance together with /available.
                    case "listinstance":
                        Console.Error.WriteLine("Usage: ManageCM /ListInstance");
                        Console.Error.WriteLine("    [/host=<host> [/instance=<inst>]] [/available]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  host       : Server hosting the CCM Core instance. If omitted all registered");
                        Console.Error.WriteLine("               instances are listed.");
                        Console.Error.WriteLine("  inst       : Instance number (1-99). If omitted all instances on the server");
                        Console.Error.WriteLine("               are listed.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /available : Only list available instances.");
                        break;

                    // PerformActivateInstance requires all of partner, customer, host and a single
                    // instance number from 1 to 99; /online is read as a flag.
                    case "activateinstance":
                        Console.Error.WriteLine("Usage: ManageCM /ActivateInstance");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> /host=<host> /instance=<inst>");
                        Console.Error.WriteLine("    [/online]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99).");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /online  : (Legacy) Configure the instance for ComposerUI for J2EE.");
                        break;

                    // PerformRollBackInstance needs only partner and customer; it reads no host or
                    // instance.
                    case "rollbackinstance":
                        Console.Error.WriteLine("Usage: ManageCM /RollBackInstance");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Discard a pending association that has not been activated.");
                        break;

                    // PerformAssociateInstance reads /force, /activate and /online as three
                    // separate flags and passes all of them to AssociateCoreInstance.
                    case "associateinstance":
                        Console.Error.WriteLine("Usage: ManageCM /AssociateInstance");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> /host=<host> /instance=<inst>");
                        Console.Error.WriteLine("    [/activate [/online]] [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99).");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /activate: Activate the Instance when the association was established");
                        Console.Error.WriteLine("             successfully.");
                        Console.Error.WriteLine("  /force   : Ignore the previous association that has not been activated.");
                        Console.Error.WriteLine("  /online  : (Legacy) Configure the instance for ComposerUI for J2EE.");
                        break;

                    // At least one of /site or /page must be given; PerformChangeInstance checks
                    // this after parsing and passes null for the one that is absent.
                    case "changeinstance":
                        Console.Error.WriteLine("Usage: ManageCM /ChangeInstance");
                        Console.Error.WriteLine("    /host=<host> /instance=<inst> [/site=<site>] [/page=<page>]");
                        Console.Error.WriteLine("    [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99).");
                        Console.Error.WriteLine("  site     : Online webapplication.");
                        Console.Error.WriteLine("  page     : Online webpage.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Make changes on an active instance.");
                        break;

                    // Main lists export and import as options for this command, so they must carry
                    // a value such as '/export=Y'; OptionalBool also accepts True and False in any
                    // letter case.
                    case "createcontract":
                        Console.Error.WriteLine("Usage: ManageCM /CreateContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer>");
                        Console.Error.WriteLine("    [/redirecturl=<url>] [/export=<flag>] [/import=<flag>]");
                        Console.Error.WriteLine("    [/outputmanagementhotfolder=<folder>]");
                        Console.Error.WriteLine("    [/toolboxpath=<folder>]");
                        Console.Error.WriteLine("    [/name=<type> /version=<version> [/host=<host> /instance=<inst>]]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  url      : Redirect URL.");
                        Console.Error.WriteLine("  folder   : The hot folder for CCM output management.");
                        Console.Error.WriteLine("  flag     : Y to enable the feature, N to disable it.");
                        Console.Error.WriteLine("  name     : Contract Type Name for the initial filling of the Contract.");
                        Console.Error.WriteLine("  version  : Contract Type Version for the initial filling of the Contract.");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  inst     : Instance number (1-99).");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        break;

                    case "listcontract":
                        Console.Error.WriteLine("Usage: ManageCM /ListContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer>");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        break;

                    // PerformChangeContract needs at least one of redirecturl,
                    // outputmanagementhotfolder, export, import or toolboxpath; /force on its own
                    // does not count as a change.
                    case "changecontract":
                        Console.Error.WriteLine("Usage: ManageCM /ChangeContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer>");
                        Console.Error.WriteLine("    [/redirecturl=<url>] [/export=<flag>] [/import=<flag>] [/force]");
                        Console.Error.WriteLine("    [/outputmanagementhotfolder=<folder>]");
                        Console.Error.WriteLine("    [/toolboxpath=<folder>]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  url      : Redirect URL.");
                        Console.Error.WriteLine("  folder   : The hot folder for CCM output management.");
                        Console.Error.WriteLine("  flag     : Y to enable the feature, N to disable it.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Change an active contract.");
                        break;

                    case "removecontract":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Delete an active contract.");
                        break;

                    case "removeinstanceassociation":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveInstanceAssociation");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Remove association from an active contract.");
                        break;

                    // For both AddContractTypeToContract and RemoveContractTypeFromContract the
                    // /version value must parse as an integer through RequiredInt.
                    case "addcontracttypetocontract":
                        Console.Error.WriteLine("Usage: ManageCM /AddContractTypeToContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> /name=<name> /version=<version>");
                        Console.Error.WriteLine("    [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  name     : Name of the Contract Type.");
                        Console.Error.WriteLine("  version  : Version of the Contract Type.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Ignore the previous instance when validating availability (breaks");
                        Console.Error.WriteLine("             rollback capability).");
                        break;

                    case "removecontracttypefromcontract":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveContractTypeFromContract");
                        Console.Error.WriteLine("    /partner=<partner> /customer=<customer> /name=<name> /version=<version>");
                        Console.Error.WriteLine("    [/force]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  name     : Name of the Contract Type.");
                        Console.Error.WriteLine("  version  : Version of the Contract Type.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /force   : Remove the Contract Type from an active contract.");
                        break;

                    // PerformCreatePartner also requires the partner ID to match nameRegex, i.e.
                    // letters and digits only.
                    case "createpartner":
                        Console.Error.WriteLine("Usage: ManageCM /CreatePartner");
                        Console.Error.WriteLine("    /partner=<partner>");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        break;

                    case "removepartner":
                        Console.Error.WriteLine("Usage: ManageCM /RemovePartner");
                        Console.Error.WriteLine("    /partner=<partner>");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        break;

                    case "listpartner":
                        Console.Error.WriteLine("Usage: ManageCM /ListPartner");
                        Console.Error.WriteLine("    [/partner=<partner>]");
                        Console.Error.WriteLine("    [/database=<database>] [/prefix=<prefix>]");
                        Console.Error.WriteLine("    /user=<user> /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        break;

                    // For AddInterface and AddContractType Main also accepts an
                    // /ignorepredefinedprefixes flag, which is passed through unchanged.
                    case "addinterface":
                        Console.Error.WriteLine("Usage: ManageCM /AddInterface");
                        Console.Error.WriteLine("   /definition=<definition> [/database=<database>]");
                        Console.Error.WriteLine("   [/prefix=<prefix>] /user=<user> /password=<password>");
                        Console.Error.WriteLine("   [/update [/force]]");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  definition : XML file containing interface definitions.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /update    : Update existing interfaces.");
                        Console.Error.WriteLine("  /force     : Force the update, even if conflicts are detected.");
                        break;

                    case "addcontracttype":
                        Console.Error.WriteLine("Usage: ManageCM /AddContractType");
                        Console.Error.WriteLine("   /definition=<definition> [/database=<database>]");
                        Console.Error.WriteLine("   [/prefix=<prefix>] /user=<user> /password=<password>");
                        Console.Error.WriteLine("   [/update [/force]]");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  definition : XML file containing contract type definitions.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /update    : Update existing contract types.");
                        Console.Error.WriteLine("  /force     : Force the update, even if conflicts are detected.");
                        break;

                    // The parentheses mean exactly one form: /definition alone, or /name together
                    // with /version. PerformRemoveInterface and PerformRemoveContractType reject a
                    // mix of both forms and a name without a version or the reverse.
                    case "removeinterface":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveInterface");
                        Console.Error.WriteLine("   (/definition=<definition> | /name=<name> /version=<version>) ");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  definition : XML file containing interface definitions");
                        Console.Error.WriteLine("  name       : Interface name.");
                        Console.Error.WriteLine("  version    : Interface version.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        break;

                    case "removecontracttype":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveContractType");
                        Console.Error.WriteLine("   (/definition=<definition> | /name=<name> /version=<version>) ");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  definition : XML file containing contract type definitions");
                        Console.Error.WriteLine("  name       : Contract type name.");
                        Console.Error.WriteLine("  version    : Contract type version.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        break;

                    // Name and version go together or not at all; PerformListInterface and
                    // PerformListContractType enforce this with an XOR test.
                    case "listinterface":
                        Console.Error.WriteLine("Usage: ManageCM /ListInterface");
                        Console.Error.WriteLine("   [/name=<name> /version=<version>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  name       : Interface name.");
                        Console.Error.WriteLine("  version    : Interface version.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        break;

                    case "listcontracttype":
                        Console.Error.WriteLine("Usage: ManageCM /ListContractType");
                        Console.Error.WriteLine("   [/name=<name> /version=<version>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  name       : Contract Type name.");
                        Console.Error.WriteLine("  version    : Contract Type version.");
                        Console.Error.WriteLine("  database   : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix     : Database prefix.");
                        Console.Error.WriteLine("  user       : SQL Server userprofile.");
                        Console.Error.WriteLine("  password   : SQL Server password.");
                        break;

                    // At most one filter category may be given. PerformExport then checks which
                    // filter options go with the chosen category, that /customer comes with
                    // /partner, and that /version comes with /name.
                    case "exportdatabase":
                        Console.Error.WriteLine("Usage: ManageCM /ExportDatabase");
                        Console.Error.WriteLine("   /file=<file> [<filter>] [/state] [/cmversion=<cmver>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("The export can filtered with the following parameters:");
                        Console.Error.WriteLine("- /contracts [/partner=<partner> [/customer=<customer>]]");
                        Console.Error.WriteLine("- /contracttypes [/name=<name> [/version=<version>]]");
                        Console.Error.WriteLine("- /interfaces [/name=<name> [/version=<version>]]");
                        Console.Error.WriteLine("- /instances [/host=<host>]");
                        Console.Error.WriteLine("- /applications");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  file     : Exported XML file.");
                        Console.Error.WriteLine("  partner  : Partner ID.");
                        Console.Error.WriteLine("  customer : Customer ID.");
                        Console.Error.WriteLine("  name     : Name.");
                        Console.Error.WriteLine("  version  : Version.");
                        Console.Error.WriteLine("  cmver    : Contract Manager version which to export.");
                        Console.Error.WriteLine("  host     : Server hosting the CCM Core instance.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /state   : Include Instance associations in the export.");
                        break;

                    // Main also accepts an /upgrade flag for import, passed to ImportDatabase
                    // together with /update and /offline.
                    case "importdatabase":
                        Console.Error.WriteLine("Usage: ManageCM /ImportDatabase");
                        Console.Error.WriteLine("   /file=<file> [/update] [/offline]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  file     : XML file to import.");
                        Console.Error.WriteLine("  database : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix   : Database prefix.");
                        Console.Error.WriteLine("  user     : SQL Server userprofile.");
                        Console.Error.WriteLine("  password : SQL Server password.");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("  /update  : Update existing objects.");
                        Console.Error.WriteLine("  /offline : Ignore offline Instances.");
                        break;

                    // Takes no options: the URLs to call come from the ReloadURLs application
                    // setting.
                    case "reloadconfiguration":
                        Console.Error.WriteLine("Usage: ManageCM /ReloadConfiguration");
                        break;

                    case "listapplications":
                        Console.Error.WriteLine("Usage: ManageCM /ListApplications");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    // Every Perform method that reads /application lowercases it after trimming,
                    // so 'MyApp' and 'myapp' reach CMInstance as the same string.
                    case "addapplication":
                        Console.Error.WriteLine("Usage: ManageCM /AddApplication");
                        Console.Error.WriteLine("   /application=<application>");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the new application.");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    case "getnewkeyforapplication":
                        Console.Error.WriteLine("Usage: ManageCM /GetNewKeyForApplication");
                        Console.Error.WriteLine("   /application=<application>");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the application to get a new key for.");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    case "removeapplication":
                        Console.Error.WriteLine("Usage: ManageCM /RemoveApplication");
                        Console.Error.WriteLine("   /application=<application>");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the application to remove.");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    // Like /ReloadConfiguration, this command takes no database or credential
                    // options; PerformSetResource calls the static CMInstance.SetResource with the
                    // folder or null.
                    case "setsharedresource":
                        Console.Error.WriteLine("Usage: ManageCM /SetSharedResource");
                        Console.Error.WriteLine("   [/folder=<location>]");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  location    : New SharedResource folder.");
                        break;

                    case "listprivilegesforapplication":
                        Console.Error.WriteLine("Usage: ManageCM /ListPrivilegesForApplication");
                        Console.Error.WriteLine("   /application=<application>");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the application to list the privileges for.");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    // The dependencies in this text are enforced by makePrivilegeFromParams: an
                    // interface name needs its version and a contract type name, a contract type
                    // name needs its version and a customer, and partner is always required.
                    case "addprivilegeforapplication":
                        Console.Error.WriteLine("Usage: ManageCM /AddPrivilegeForApplication");
                        Console.Error.WriteLine("   /application=<application> /partner=<partner>");
                        Console.Error.WriteLine("   [/customer=<customer>]");
                        Console.Error.WriteLine("   [/contracttypename=<contracttypename>]");
                        Console.Error.WriteLine("   [/contracttypeversion=<contracttypeversion>]");
                        Console.Error.WriteLine("   [/interfacename=<interfacename>]");
                        Console.Error.WriteLine("   [/interfaceversion=<interfaceversion>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the application to add the privilege for.");
                        Console.Error.WriteLine("  partner     : Add the privilege to use calls for this partner");
                        Console.Error.WriteLine("  customer    : Add the privilege for this customer (combined with /partner).");
                        Console.Error.WriteLine("  contracttypename");
                        Console.Error.WriteLine("              : Add the privilege for this contracttype name (requires contract");
                        Console.Error.WriteLine("                type version, combined with /partner and /customer).");
                        Console.Error.WriteLine("  contracttypeversion");
                        Console.Error.WriteLine("              : Add the privilege for this contracttype version (requires");
                        Console.Error.WriteLine("                contract type name, combined with /partner and /customer).");
                        Console.Error.WriteLine("  interfacename");
                        Console.Error.WriteLine("              : Add the privilege for this interface name (requires interface");
                        Console.Error.WriteLine("                version, combined with /partner, /customer, /contracttypename");
                        Console.Error.WriteLine("                and /contracttypeversion).");
                        Console.Error.WriteLine("  interfaceversion");
                        Console.Error.WriteLine("              : Add the privilege for this interface version (requires");
                        Console.Error.WriteLine("                interface name, combined with /partner, /customer,");
                        Console.Error.WriteLine("                /contracttypename and /contracttypeversion).");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    // /mode falls back to 'append' when omitted or empty and must otherwise be
                    // exactly 'append' or 'replace' in lowercase.
                    case "setprivileges":
                        Console.Error.WriteLine("Usage: ManageCM /SetPrivileges");
                        Console.Error.WriteLine("   /privilegexml=<file> [/mode=<mode>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  privilegexml : Path to a privilege XML file");
                        Console.Error.WriteLine("  mode         : The mode for saving the privileges. Either 'append' or 'replace'.");
                        Console.Error.WriteLine("  database     : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix       : Database prefix.");
                        Console.Error.WriteLine("  user         : SQL Server userprofile.");
                        Console.Error.WriteLine("  password     : SQL Server password.");
                        break;

                    case "getprivileges":
                        Console.Error.WriteLine("Usage: ManageCM /GetPrivileges");
                        Console.Error.WriteLine("   /privilegexml=<file>");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  privilegexml : Exported privilege xml file.");
                        Console.Error.WriteLine("  database     : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix       : Database prefix.");
                        Console.Error.WriteLine("  user         : SQL Server userprofile.");
                        Console.Error.WriteLine("  password     : SQL Server password.");
                        break;

                    case "removeprivilegeforapplication":
                        Console.Error.WriteLine("Usage: ManageCM /RemovePrivilegeForApplication");
                        Console.Error.WriteLine("   /application=<application> /partner=<partner>");
                        Console.Error.WriteLine("   [/customer=<customer>]");
                        Console.Error.WriteLine("   [/contracttypename=<contracttypename>]");
                        Console.Error.WriteLine("   [/contracttypeversion=<contracttypeversion>]");
                        Console.Error.WriteLine("   [/interfacename=<interfacename>]");
                        Console.Error.WriteLine("   [/interfaceversion=<interfaceversion>]");
                        Console.Error.WriteLine("   [/database=<database>] [/prefix=<prefix>] /user=<user>");
                        Console.Error.WriteLine("   /password=<password>");
                        Console.Error.WriteLine();
                        Console.Error.WriteLine("Where:");
                        Console.Error.WriteLine("  application : Name for the application to remove the privilege for.");
                        Console.Error.WriteLine("  partner     : Remove the privilege to use calls for this partner");
                        Console.Error.WriteLine("  customer    : Remove the privilege for this customer (combined with");
                        Console.Error.WriteLine("                /partner).");
                        Console.Error.WriteLine("  contracttypename");
                        Console.Error.WriteLine("              : Remove the privilege for this contracttype name (requires:");
                        Console.Error.WriteLine("                contract type version, combined with /partner and /customer).");
                        Console.Error.WriteLine("  contracttypeversion");
                        Console.Error.WriteLine("              : Remove the privilege for this contracttype version (requires");
                        Console.Error.WriteLine("                contract type name, combined with /partner and /customer).");
                        Console.Error.WriteLine("  interfacename");
                        Console.Error.WriteLine("              : Remove the privilege for this interface name (requires");
                        Console.Error.WriteLine("                interface version, combined with /partner, /customer,");
                        Console.Error.WriteLine("                /contracttypename and /contracttypeversion).");
                        Console.Error.WriteLine("  interfaceversion");
                        Console.Error.WriteLine("              : Remove the privilege for this interface version (requires");
                        Console.Error.WriteLine("                interface name, combined with /partner, /customer,");
                        Console.Error.WriteLine("                /contracttypename and /contracttypeversion).");
                        Console.Error.WriteLine("  database    : SQL Server instance hosting the Contract Manager database.");
                        Console.Error.WriteLine("  prefix      : Database prefix.");
                        Console.Error.WriteLine("  user        : SQL Server userprofile.");
                        Console.Error.WriteLine("  password    : SQL Server password.");
                        break;

                    // Commands without a case above, including /TestPartner and /TestContract
                    // which Main does handle, reset cmd here so the general list is printed
                    // instead of nothing.
                    default:
                        cmd = null;
                        break;
                }
            }
            // Reached with cmd null either from the start or from the default case just above.
            if (cmd == null)
            {
                Console.Error.WriteLine("Usage: ManageCM <command> <options>");
                Console.Error.WriteLine();
                Console.Error.WriteLine("Where <command> is one of:");
                Console.Error.WriteLine("  /CreateContract     : Creates a Contract.");
                Console.Error.WriteLine("  /ListContract       : Shows the configuration of a Contract.");
                Console.Error.WriteLine("  /ChangeContract     : Changes attributes on a Contract.");
                Console.Error.WriteLine("  /RemoveContract     : Removes a Contract.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /AddContractTypeToContract");
                Console.Error.WriteLine("                      : Adds a Contract Type to a Contract.");
                Console.Error.WriteLine("  /RemoveContractTypeFromContract");
                Console.Error.WriteLine("                      : Removes a Contract Type from a Contract.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /AssociateInstance  : Associate a CCM Core instance with a Contract.");
                Console.Error.WriteLine("  /ActivateInstance   : Activates an associated CCM Core instance.");
                Console.Error.WriteLine("  /RollBackInstance   : Resets a Contract back to the previous CCM Core");
                Console.Error.WriteLine("                        instance.");
                Console.Error.WriteLine("  /RemoveInstanceAssociation");
                Console.Error.WriteLine("                      : Removes the CCM Core instance association");
                Console.Error.WriteLine("                        from a Contract");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /RegisterInstance   : Registers a CCM Core instance.");
                Console.Error.WriteLine("  /ListInstance       : Shows the configuration of a CCM Core instance.");
                Console.Error.WriteLine("  /ChangeInstance     : Changes attributes of a CCM Core instance.");
                Console.Error.WriteLine("  /RemoveInstance     : Removes a CCM Core instance.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /CreatePartner      : Create a new Partner.");
                Console.Error.WriteLine("  /ListPartner        : List a Partner and its Customers.");
                Console.Error.WriteLine("  /RemovePartner      : Remove a Partner.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /AddInterface       : Add Interfaces.");
                Console.Error.WriteLine("  /AddContractType    : Add Contract Types.");
                Console.Error.WriteLine("  /RemoveInterface    : Remove Interfaces.");
                Console.Error.WriteLine("  /RemoveContractType : Remove Contract Types.");
                Console.Error.WriteLine("  /ListInterface      : List Interfaces.");
                Console.Error.WriteLine("  /ListContractType   : List Contract Types.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /ExportDatabase     : Exports definitions to a file.");
                Console.Error.WriteLine("  /ImportDatabase     : Imports definitions from a file.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /ReloadConfiguration");
                Console.Error.WriteLine("                      : Applies any changes made.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /ListApplications   : List all trusted applications.");
                Console.Error.WriteLine("  /AddApplication     : Add a trusted application.");
                Console.Error.WriteLine("  /GetNewKeyForApplication");
                Console.Error.WriteLine("                      : Get a new key for a trusted application.");
                Console.Error.WriteLine("  /RemoveApplication  : Remove a trusted application.");
                Console.Error.WriteLine("  /SetSharedResource  : Lists or sets the SharedResource folder for the");
                Console.Error.WriteLine("                        installation.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /ListPrivilegesForApplication");
                Console.Error.WriteLine("                      : List all privileges for an application.");
                Console.Error.WriteLine("  /AddPrivilegeForApplication");
                Console.Error.WriteLine("                      : Adds a privilege for an application.");
                Console.Error.WriteLine("  /GetPrivileges");
                Console.Error.WriteLine("                      : Export the privileges. This lists which actions all");
                Console.Error.WriteLine("                        applications can perform.");
                Console.Error.WriteLine("  /SetPrivileges");
                Console.Error.WriteLine("                      : Set the privileges. This defines which actions the");
                Console.Error.WriteLine("                        application can perform.");
                Console.Error.WriteLine("  /RemovePrivilegeForApplication");
                Console.Error.WriteLine("                      : Removes a privilege for an application.");
                Console.Error.WriteLine();
                Console.Error.WriteLine("  /?                  : Shows this information");
                Console.Error.WriteLine();
                Console.Error.WriteLine("Use ManageCM <command> /? for more information.");
            }
            // Exit code 2 marks a usage error, distinct from 1, which the Perform methods return
            // when the requested operation throws.
            Environment.Exit(2);
        }

        /// <summary>
        /// Checks every argument, including args[0] that names the command, against two lists:
        /// options must carry '=value' and flags must not. The command name therefore has to be in
        /// flags, which is why Main puts cmd first in each flag list. An unknown, duplicated,
        /// malformed or help argument ends in Usage; otherwise parameters gets one entry per
        /// argument.
        /// </summary>
        static void ParseParameters(string[] options, string[] flags, string[] args)
        {
            foreach (string param in args)
            {
                // Names are case-insensitive and values keep their case: '/HOST=Srv1' is stored as
                // host with value 'Srv1'.
                if (param.StartsWith("/"))
                {
                    // Splitting into at most two parts keeps any further '=' inside the value:
                    // '/page=a=b' gives name 'page' and value 'a=b'.
                    string[] nv = param.Split(new char[] { '=' }, 2);
                    string name = nv[0].Substring(1).ToLowerInvariant();
                    // No '=' gives null, which marks a flag. '/host=' gives an empty string, which
                    // passes here as an option value and is rejected later by RequiredString or
                    // OptionalName.
                    string value = nv.Length == 1 ? null : nv[1];
                    // '/?' or '/help' anywhere in the arguments shows the help of the command Main
                    // has already chosen, because cmd is set before parsing.
                    if (name == "?" || name == "help")
                    {
                        Usage();
                    }
                    else if (parameters.ContainsKey(name))
                    {
                        Console.Error.WriteLine("Parameter {0} is specified twice (conflicting value is '{1}').", name, param);
                        Usage();
                    }
                    else if (options.Contains(name))
                    {
                        // Rejects a value-less option such as '/host'; without this check null
                        // would be stored and RequiredString would later report the option as
                        // missing rather than malformed.
                        if (value == null)
                        {
                            Console.Error.WriteLine("Parameter {0} requires to have a value. Use '/{0}=...'.", name, name);
                            Usage();
                        }
                        parameters.Add(name, value);
                    }
                    else if (flags.Contains(name))
                    {
                        // A flag written with a value, such as '/force=yes', is rejected instead
                        // of having its value ignored.
                        if (value != null)
                        {
                            Console.Error.WriteLine("Parameter {0} is a flag and cannot have a value. Use '/{0}'.", name, name);
                            Usage();
                        }
                        parameters.Add(name, value);
                    }
                    else
                    {
                        // Anything starting with '/' that appears in neither list lands here,
                        // including options that belong to a different command.
                        Console.Error.WriteLine("Unknown parameter {0} in {1}.", name, param);
                        Usage();
                    }
                }
                else
                {
                    // Reached by bare words without a leading slash, e.g. 'ManageCM /ListPartner
                    // acme', where the value was not written as '/partner=acme'.
                    Console.Error.WriteLine("Unkown parameter {0}. Parameters should start with '/'.", param);
                    Usage();
                }
            }
        }

        /// <summary>
        /// Returns the raw, untrimmed value of a mandatory option. An absent, empty or
        /// whitespace-only value ends in Usage, so callers never receive null.
        /// </summary>
        static string RequiredString(string option)
        {
            string result;
            if (!parameters.TryGetValue(option, out result) || String.IsNullOrWhiteSpace(result))
            {
                Console.Error.WriteLine("Parameter '/{0}=...' is required and should have a non-empty value.", option);
                Usage();
            }
            return result;
        }

        /// <summary>
        /// Returns the value exactly as given, including an empty string for '/x=', or null when
        /// the option is absent; no trimming or checking happens here.
        /// </summary>
        static string OptionalString(string option)
        {
            string result;
            if (parameters.TryGetValue(option, out result))
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Parses a mandatory integer with the invariant culture and NumberStyles.Integer, which
        /// allows surrounding white space and a leading sign: '/instance= 7' gives 7,
        /// '/instance=-3' gives -3 for the caller's range check, and '/instance=7x' or a missing
        /// option ends in Usage.
        /// </summary>
        static int RequiredInt(string option)
        {
            string value;
            int result;
            if (!parameters.TryGetValue(option, out value) || !Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                Console.Error.WriteLine("Parameter '/{0}=...' is required and should have a non-empty integer value.", option);
                Usage();
                // Never reached, because Usage exits the process; it only gives the method a value
                // to return on this path.
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Absent gives null; a present value that is not an integer ends in Usage, so a null
        /// result always means the option was omitted.
        /// </summary>
        static int? OptionalInt(string option)
        {
            string value;
            if (parameters.TryGetValue(option, out value))
            {
                int result;
                if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                {
                    return result;
                }
                Console.Error.WriteLine("Parameter '/{0}=...' should have a non-empty integer value.", option);
                Usage();
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Case-insensitive yes/no parse: 'Y' or 'TRUE' give true, 'n' or 'False' give false, and
        /// anything else such as 'yes' or '1' ends in Usage. Absent gives null, which
        /// PerformChangeContract passes on so that a missing option differs from an explicit N.
        /// </summary>
        static bool? OptionalBool(string option)
        {
            string value;
            if (parameters.TryGetValue(option, out value))
            {
                value = value.ToLower();
                if (value.Equals("y") || value.Equals("n") || value.Equals("true") || value.Equals("false"))
                    return value.Equals("y") || value.Equals("true");

                Console.Error.WriteLine("Parameter '/{0}=...' should have a non-empty boolean value (Y, N, True, False).", option);
                Usage();
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Collapses the three states to two for callers that need a definite value, e.g.
        /// PerformCreateContract treating a missing /export as false.
        /// </summary>
        static bool OptionalBool(string option, bool defaultValue)
        {
            bool? val = OptionalBool(option);
            if (val.HasValue) return val.Value;
            return defaultValue;
        }

        /// <summary>
        /// Checks the /instance text of RegisterInstance and RemoveInstance and reports problems
        /// without exiting, leaving the Usage call to the caller. Accepts 'n' with 1 &lt;= n &lt;=
        /// 99, or 'a-b' with 1 &lt;= a &lt;= b &lt;= 99: '5' and '3-7' pass, while '0', '100',
        /// '7-3' and '1-2-3' fail with a message.
        /// </summary>
        static bool validateInstanceRange(string range)
        {
            String[] parts = range.Split('-');
            // A single number has no '-', so Split returns one part. A text like '-5' splits into
            // '' and '5' and goes to the range branch, where parsing '' fails.
            if (parts.Length == 1)
            {
                int num;
                if (Int32.TryParse(parts[0], out num) && num >= 1 && num <= 99)
                {
                    return true;
                }
                Console.Error.WriteLine("Invalid Instance number {0}. This must be an integral number between 1 and 99.", parts[0]);
                return false;
            }
            else if (parts.Length == 2)
            {
                int low, high;
                // Equal ends such as '4-4' are allowed and describe a single instance; the low
                // value is tested against 1 and the high value against 99, which with low <= high
                // bounds both.
                if (Int32.TryParse(parts[0], out low) && Int32.TryParse(parts[1], out high) && low >= 1 && low <= high && high <= 99)
                {
                    return true;
                }
                Console.Error.WriteLine("Invalid Instance range {0}-{1}. Both must be integral numbers between 1 and 99 and the low value must be less or equal to the high value.", parts[0], parts[1]);
                return false;
            }
            else
            {
                // Three or more parts, such as '1-5-9', are rejected outright.
                Console.Error.WriteLine("Invalid range of Instance numbers {0}: too many numbers.", range);
                return false;
            }
        }

        /// <summary>
        /// Tests presence only; flags are stored with null values, so ContainsKey is the way to
        /// read them.
        /// </summary>
        static bool OptionalFlag(string option)
        {
            return parameters.ContainsKey(option);
        }

        /// <summary>
        /// Returns the trimmed value of a mandatory name, which must have 1 to 50 characters after
        /// trimming: ' acme ' becomes 'acme', while a 51-character value ends in Usage. Partner,
        /// customer, host, application and contract type names all pass through here.
        /// </summary>
        static string RequiredName(string option)
        {
            string name = RequiredString(option).Trim();
            if (name.Length == 0 || name.Length > 50)
            {
                Console.Error.WriteLine("Parameter '/{0}=...' is required and should have less than {1} characters.", option, 50);
                Usage();
            }
            return name;
        }

        /// <summary>
        /// Applies the RequiredName length rule to an option that may be absent. Absent gives null,
        /// but a present value that trims to nothing, such as '/partner=' or '/partner= ', ends in
        /// Usage instead of counting as absent.
        /// </summary>
        static string OptionalName(string option)
        {
            string name = OptionalString(option);
            if (name != null)
            {
                name = name.Trim();
                if (name.Length == 0 || name.Length > 50)
                {
                    Console.Error.WriteLine("Parameter '/{0}=...' is required and should have less than {1} characters.", option, 50);
                    Usage();
                }
            }
            return name;
        }
#endregion

        /// <summary>
        /// Registers one instance or a range of instances on a host. /instance stays a string
        /// because it may be a range, and the raw text goes to RegisterCoreInstance once
        /// validateInstanceRange has accepted it.
        /// </summary>
        static int PerformRegisterInstance()
        {
            string host = RequiredName("host");     // (server)
            string instance = RequiredString("instance");
            if (!validateInstanceRange(instance))
                Usage();

            // Database host and prefix fall back to the DatabaseHost and DatabasePrefix
            // application settings when not given on the command line; user and password have no
            // fallback. The Perform methods below repeat this same pattern.
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool update = OptionalFlag("update");
            bool force = OptionalFlag("force");
            // /force is only accepted together with /update: '/update' and '/update /force' pass,
            // '/force' alone ends in Usage.
            if (force && !update)
            {
                Console.Error.WriteLine("/force requires also use of the /update flag.");
                Usage();
            }

            // The using block disposes the CMInstance even when the call throws. The exception is
            // reported with its message and type and turned into exit code 1; only the outermost
            // exception is printed here, whereas the definition commands further down also print
            // each InnerException.
            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RegisterCoreInstance(host, instance, update, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RegisterInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Follows PerformRegisterInstance with the same host and range checks, passing /force
        /// through without any /update requirement.
        /// </summary>
        static int PerformRemoveInstance()
        {
            string host = RequiredName("host");     // (server)
            string instance = RequiredString("instance");
            if (!validateInstanceRange(instance))
                Usage();

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemoveCoreInstance(host, instance, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Creates a contract, optionally seeded with an initial contract type and, only when that
        /// type is given, associated with an instance. Checks run in this order: mandatory names,
        /// the customer against nameRegex, the name and version pair, then the host and instance
        /// pair.
        /// </summary>
        static int PerformCreateContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string redirecturl = OptionalString("redirecturl");
            // The outputmanagementhotfolder value is held under the local name ccmexport and
            // becomes the fourth argument of CreateContract.
            string ccmexport = OptionalString("outputmanagementhotfolder");

            // Type name, version, host and instance are all optional here; the pairing rules
            // further down decide which combinations are accepted.
            string type = OptionalName("name");
            int? version = OptionalInt("version");
            // A missing /export or /import defaults to false here, unlike PerformChangeContract,
            // which keeps them nullable.
            bool export = OptionalBool("export", false);
            bool import = OptionalBool("import", false);

            string host = OptionalName("host");
            int? instance = OptionalInt("instance");

            string toolboxpath = OptionalString("toolboxpath");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            // Only the customer is checked against nameRegex here; the partner gets the length
            // check of RequiredName only.
            if (!nameRegex.Match(customer).Success)
            {
                Console.Error.WriteLine("The value '{0}' for the customer is not alpha numerical", customer);
                Usage();
            }
            // Trace: '/name=Std /version=2' passes; '/name=Std' alone fails the pair test;
            // '/name=Std /version=0' fails the lower bound. A comparison with a null int? is
            // false, so a missing version never trips that bound on its own.
            if (type != null || version != null)
            {
                if (type == null || version == null)
                {
                    Console.Error.WriteLine("/CreateContract requires that if an initial Contract Type is configured, both the '/name=...' and '/version=...' parameters must be used.");
                    Usage();
                }
                if (version < 1 && version != null)
                {
                    Console.Error.WriteLine("The Contract Type Version must be 1 or later (/version={0}).", version);
                    Usage();
                }
                // Host and instance must also come as a pair: '/host=srv /instance=5' passes,
                // '/host=srv' alone fails the pair test, and '/instance=120' fails the 1 to 99
                // bound.
                if (host != null || instance != null)
                {
                    if (host == null || instance == null)
                    {
                        Console.Error.WriteLine("/CreateContract requires that if an Instance must be associated, both the '/host=...' and '/instance=...' parameters must be used.");
                        Usage();
                    }
                    if (instance < 1 || instance > 99 && instance != null)
                    {
                        Console.Error.WriteLine("The instance number (/instance={0}) must be between 1 and 99.", instance);
                        Usage();
                    }
                }
            }
            else if (host != null || instance != null)
            {
                Console.Error.WriteLine("/CreateContract requires an initial Contract Type to be able to associate the Contract with an Instance using the '/host=...' and '/instance=...' parameters.");
                Usage();
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    // Every optional value that was not given reaches CreateContract as null, and
                    // export and import as false.
                    db.CreateContract(partner, customer, redirecturl, ccmexport, export, import, toolboxpath, type, version, host, instance);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /CreateContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Changes contract attributes. Each optional value is passed as null when absent,
        /// including export and import, which stay bool? so that a missing option differs from
        /// '/export=N'.
        /// </summary>
        static int PerformChangeContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string redirecturl = OptionalString("redirecturl");
            string ccmexport = OptionalString("outputmanagementhotfolder");
            bool? export = OptionalBool("export");
            bool? import = OptionalBool("import");
            bool force = OptionalFlag("force");

            string toolboxpath = OptionalString("toolboxpath");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            // Trace: '/ChangeContract /partner=p /customer=c /force' plus credentials stops here,
            // since /force is not one of the five change values; adding '/import=Y' lets it
            // through.
            if (redirecturl == null && export == null && import == null && ccmexport == null && toolboxpath == null)
            {
                Console.Error.WriteLine("/ChangeContract requires at least one parameter to indicate change.");
                Usage();
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ChangeContract(partner, customer, redirecturl, ccmexport, export, import, toolboxpath, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ChangeContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Shows one contract, identified by the trimmed partner and customer IDs; no other options
        /// are read.
        /// </summary>
        static int PerformListContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ListContract(partner, customer);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ListContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes the contract identified by partner and customer, with /force passed through to
        /// RemoveContract.
        /// </summary>
        static int PerformRemoveContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemoveContract(partner, customer, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes the instance association of one contract; /force is passed through to
        /// RemoveInstanceAssociation.
        /// </summary>
        static int PerformRemoveInstanceAssociation()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemoveInstanceAssociation(partner, customer, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveInstanceAssociation failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Lists instances in one of three scopes: all registered ones, all on one host, or a
        /// single instance of one host. Here /instance is one number, not a range, and it requires
        /// /host.
        /// </summary>
        static int PerformListInstance()
        {
            string host = OptionalName("host");     // (server)
            int? instance = OptionalInt("instance");    // null means 'all'
            // The range is checked only when /instance is given; null means every instance of the
            // host, or of every host when /host is absent as well.
            if (instance != null && (instance < 1 || instance > 99))
            {
                Console.Error.WriteLine("The instance number (/instance={0}) must be between 1 and 99.", instance);
                Usage();
            }
            // Both flags are passed on to ListCoreInstance as given.
            bool available = OptionalFlag("available");
            bool outputlist = OptionalFlag("outputlist");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            // An instance number without a host has no meaning, so '/instance=3' alone ends in
            // Usage.
            if (instance != null && host == null)
            {
                Console.Error.WriteLine("The '/instance={0}' option requires the '/host=...' option as well.", instance);
                Usage();
            }
            if (available && host != null && instance != null)
                Console.Error.WriteLine("The '/available' flag cannot be combined with both '/host={0}' and '/instance={1}'.", host, instance);

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ListCoreInstance(host, instance, available, outputlist);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ListInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Changes the site and/or page of one instance. RequiredInt only returns parsed integers,
        /// so the range check here only has to reject values such as 0 or 100.
        /// </summary>
        static int PerformChangeInstance()
        {
            string host = RequiredName("host");     // (server)
            int instance = RequiredInt("instance");
            if (instance < 1 || instance > 99)
            {
                Console.Error.WriteLine("The instance number (/instance={0}) must be between 1 and 99.", instance);
                Usage();
            }

            string site = OptionalString("site");
            string page = OptionalString("page");
            bool force = OptionalFlag("force");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            // Either or both may be given; the one that is absent is passed as null to
            // ChangeCoreInstance.
            if (site == null && page == null)
            {
                Console.Error.WriteLine("At least one of '/site=...' or '/page=...' is required to make a change.");
                Usage();
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ChangeCoreInstance(host, instance, site, page, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ChangeInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Activates the association of a contract with one instance. Partner, customer, host and
        /// instance are all mandatory, and /online is passed as a flag.
        /// </summary>
        static int PerformActivateInstance()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");
            bool online = OptionalFlag("online");

            string host = RequiredName("host");     // (server)
            int instance = RequiredInt("instance");
            if (instance < 1 || instance > 99)
            {
                Console.Error.WriteLine("The instance number (/instance={0}) must be between 1 and 99.", instance);
                Usage();
            }

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ActivateCoreInstance(partner, customer, online, host, instance);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ActivateInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Associates a contract with one instance, identified by host and a single number from 1
        /// to 99, passing /force, /activate and /online to AssociateCoreInstance.
        /// </summary>
        static int PerformAssociateInstance()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string host = RequiredName("host");     // (server)
            int instance = RequiredInt("instance");
            if (instance < 1 || instance > 99)
            {
                Console.Error.WriteLine("The instance number (/instance={0}) must be between 1 and 99.", instance);
                Usage();
            }

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");
            bool online = OptionalFlag("online");
            bool activate = OptionalFlag("activate");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.AssociateCoreInstance(partner, customer, host, instance, force, activate, online);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /AssociateInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Rolls a contract back using only its partner and customer IDs; /force is passed through
        /// to RollBackCoreInstance.
        /// </summary>
        static int PerformRollBackInstance()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");
            bool online = OptionalFlag("online");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RollBackCoreInstance(partner, customer, online, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RollBackInstance failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Adds a contract type to a contract through ExtendContract. The type name is trimmed and
        /// length-checked, and the version must parse as an integer; this method applies no lower
        /// bound to it.
        /// </summary>
        static int PerformAddContractTypeToContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");
            string type = RequiredName("name");
            int version = RequiredInt("version");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ExtendContract(partner, customer, type, version, force, false);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /AddContractTypeToContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Creates a partner whose ID must pass both the 50-character check and nameRegex: 'Acme'
        /// passes, 'Acme Ltd' fails on the space.
        /// </summary>
        static int PerformCreatePartner()
        {
            string partner = RequiredName("partner");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            if (!nameRegex.Match(partner).Success)
            {
                Console.Error.WriteLine("The value '{0}' is not alpha numerical", partner);
                Usage();
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.CreatePartner(partner, false);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /CreatePartner failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes a partner by ID; unlike the contract commands this one accepts no /force flag.
        /// </summary>
        static int PerformRemovePartner()
        {
            string partner = RequiredName("partner");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemovePartner(partner);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemovePartner failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Without /partner, null is passed to ListPartner; an empty '/partner=' ends in Usage
        /// through OptionalName.
        /// </summary>
        static int PerformListPartner()
        {
            string partner = OptionalName("partner");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ListPartner(partner);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ListPartner failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes a contract type from a contract through LimitContract, with the same parameter
        /// rules as PerformAddContractTypeToContract.
        /// </summary>
        static int PerformRemoveContractTypeFromContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");
            string type = RequiredName("name");
            int version = RequiredInt("version");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool force = OptionalFlag("force");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.LimitContract(partner, customer, type, version, force);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveContractTypeFromContract failed: {0} ({1})", ex.Message, ex.GetType());
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Loads interface definitions from the file named by /definition. The path is neither
        /// trimmed nor checked here; reading it is left to AddInterface. Unlike RegisterInstance,
        /// /force here does not require /update.
        /// </summary>
        static int PerformAddInterface()
        {
            string definitions = RequiredString("definition");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool update = OptionalFlag("update");
            bool force = OptionalFlag("force");
            bool ignorepredefinedprefixes = OptionalFlag("ignorepredefinedprefixes");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.AddInterface(definitions, update, force, ignorepredefinedprefixes);
                }
            }
            catch (Exception ex)
            {
                // Prints a header line, then the outer exception and each InnerException beneath
                // it, one line per level, so a cause wrapped inside another exception is still
                // shown.
                Console.Error.WriteLine("ManageCM /AddInterface failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Same flow as PerformAddInterface, for contract type definitions.
        /// </summary>
        static int PerformAddContractType()
        {
            string definitions = RequiredString("definition");

            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool update = OptionalFlag("update");
            bool force = OptionalFlag("force");
            bool ignorepredefinedprefixes = OptionalFlag("ignorepredefinedprefixes");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.AddContractType(definitions, update, force, ignorepredefinedprefixes);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /AddContractType failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Removes interfaces either by definition file or by name and version; the unused form is
        /// passed as null.
        /// </summary>
        static int PerformRemoveInterface()
        {
            string definitions = OptionalString("definition");
            string name = OptionalName("name");
            int? version = OptionalInt("version");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");
            OptionalFlag("update");
            OptionalFlag("force");
            // /removefromcontracttypes is passed to RemoveInterface as a plain flag.
            bool removefromcontracttypes = OptionalFlag("removefromcontracttypes");

            // Exactly one form must be used. Trace: '/definition=f.xml' alone passes;
            // '/definition=f.xml /name=A' fails the first half; '/name=A' without /version fails
            // the second half; '/name=A /version=2' passes. An empty '/definition=' counts as
            // absent.
            if ((!String.IsNullOrEmpty(definitions) && (!String.IsNullOrEmpty(name) || version != null)) || (String.IsNullOrEmpty(definitions) && (String.IsNullOrEmpty(name) || version == null)))
            {
                Console.Error.WriteLine("Specify either /definition or /name and /version");
                Usage();
                // Not reached, since Usage exits the process with the same code 2.
                return 2;
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemoveInterface(definitions, name, version, removefromcontracttypes);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveInterface failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;

        }

        /// <summary>
        /// Removes contract types by definition file or by name and version, following
        /// PerformRemoveInterface; /removefromcontracts is passed as a flag.
        /// </summary>
        static int PerformRemoveContractType()
        {
            string definitions = OptionalString("definition");
            string name = OptionalName("name");
            int? version = OptionalInt("version");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");
            OptionalFlag("update");
            OptionalFlag("force");
            bool removefromcontracts = OptionalFlag("removefromcontracts");

            if ((!String.IsNullOrEmpty(definitions) && (!String.IsNullOrEmpty(name) || version != null)) || (String.IsNullOrEmpty(definitions) && (String.IsNullOrEmpty(name) || version == null)))
            {
                Console.Error.WriteLine("Specify either /definition or /name and /version");
                Usage();
                return 2;
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.RemoveContractType(definitions, name, version, removefromcontracts);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /RemoveContractType failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Lists every interface when neither name nor version is given, or one interface when both
        /// are.
        /// </summary>
        static int PerformListInterface()
        {
            string name = OptionalName("name");
            int? version = OptionalInt("version");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            // XOR is true when exactly one side is set: '/name=A' alone or '/version=2' alone ends
            // in Usage, while both or neither pass. != binds tighter than ^, so the test reads as
            // (name given) ^ (version given).
            if (!String.IsNullOrEmpty(name) ^ version != null)
            {
                Console.Error.WriteLine("Specify both /name and /version, or neither");
                Usage();
                return 2;
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ListInterface(name, version);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ListInterface failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;

        }

        /// <summary>
        /// Same rules as PerformListInterface, applied to contract types.
        /// </summary>
        static int PerformListContractType()
        {
            string name = OptionalName("name");
            int? version = OptionalInt("version");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            if (!String.IsNullOrEmpty(name) ^ version != null)
            {
                Console.Error.WriteLine("Specify both /name and /version, or neither");
                Usage();
                return 2;
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ListContractType(name, version);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ListContractType failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;

        }


        /// <summary>
        /// Exports to an XML file with an optional scope. Five category flags select what is
        /// exported, and the filter options are checked against the chosen category before any
        /// database access.
        /// </summary>
        static int PerformExport()
        {
            string file = RequiredString("file");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool contracts = OptionalFlag("contracts");
            bool ctypes = OptionalFlag("contracttypes");
            bool interfaces = OptionalFlag("interfaces");
            bool instances = OptionalFlag("instances");
            bool applications = OptionalFlag("applications");

            // Filters are read once for all categories; which of them may be combined with which
            // category is decided below.
            string partner = OptionalName("partner");
            string customer = OptionalName("customer");
            string name = OptionalName("name");
            int? version = OptionalInt("version");
            string host = OptionalName("host");

            string cmver = OptionalString("cmversion");
            // Assigns the static CMInstance.version before the CMInstance below is created, so the
            // value is in place for the whole export and stays set for the rest of the process.
            if (cmver != null)
                CMInstance.version = cmver;

            bool state = OptionalFlag("state");

            // Counts the category flags: '/contracts /interfaces' gives 2 and ends in Usage, while
            // zero or one is accepted.
            if ((contracts ? 1 : 0) + (ctypes ? 1 : 0) + (interfaces ? 1 : 0) + (instances ? 1 : 0) + (applications ? 1 : 0) > 1)
            {
                Console.Error.WriteLine("Only one of /Contracts, /ContractTypes, /Interfaces, /Instances or /Applications can be specified.");
                Usage();
            }
            // Per category, filters that belong to another category are rejected: contracts take
            // partner and customer, contract types and interfaces take name and version, instances
            // take host.
            if (contracts)
            {
                if (name != null || version != null || host != null)
                {
                    Console.Error.WriteLine("/Contracts cannot be combined with '/Name=...', '/Version=...' or '/Host=...'.");
                    Usage();
                }
            }
            else if (ctypes || interfaces)
            {
                if (partner != null || customer != null || host != null)
                {
                    Console.Error.WriteLine("/ContractTypes and /Interfaces cannot be combined with '/Partner=...', '/Customer=...' or '/Host=...'.");
                    Usage();
                }
            }
            else if (instances)
            {
                if (name != null || version != null || partner != null || customer != null)
                {
                    Console.Error.WriteLine("/Instances cannot be combined with '/Partner=...', '/Customer=...', '/Name=...' or '/Version=...'.");
                    Usage();
                }
            }
            // Hierarchy checks that apply whatever the category: a customer only narrows a
            // partner, and a version only narrows a name.
            if (customer != null && partner == null)
            {
                Console.Error.WriteLine("Use of '/Customer=...' also requires '/Partner=...'.");
                Usage();
            }
            else if (version != null && name == null)
            {
                Console.Error.WriteLine("Use of '/Version=...' also requires '/Name=...'.");
                Usage();
            }
            // /state may be combined with contracts, instances, applications or no category at
            // all.
            if (state)
            {
                if (ctypes || interfaces)
                {
                    Console.Error.WriteLine("/State cannot be combined with /ContractTypes or /Interfaces.");
                    Usage();
                }
            }

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ExportDatabase(file, contracts, ctypes, interfaces, instances, applications, partner, customer, name, version, state, host);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ExportDatabase failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Imports an XML file, passing the /update, /offline and /upgrade flags to ImportDatabase.
        /// </summary>
        static int PerformImport()
        {
            string file = RequiredString("file");
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");

            bool update = OptionalFlag("update");
            bool offline = OptionalFlag("offline");
            bool upgrade = OptionalFlag("upgrade");

            try
            {
                using (CMInstance db = new CMInstance(database, prefix, user, password))
                {
                    db.ImportDatabase(file, update, offline, upgrade);
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ImportDatabase failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        private static bool AcceptAllCertificate(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }

        /// <summary>
        /// Calls each URL from the ReloadURLs setting in order. A failed request is rethrown with
        /// its URL attached and ends the loop, so later URLs are not called; the success line is
        /// printed only after every URL has answered.
        /// </summary>
        static int PerformReloadConfiguration()
        {
            // The setting is split on ';' before the try block; an empty entry, such as one after
            // a trailing ';', becomes '', which new Uri rejects inside the try.
            string[] urls = ConfigurationManager.AppSettings["ReloadURLs"].Split(';');
            try
            {
                // Restrict the allowable versions to TLS 1.1 and TLS 1.2
                ServicePointManager.SecurityProtocol &= ~(SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls);      // Disable all known older versions of SSL and TLS
                ServicePointManager.SecurityProtocol |=
                              SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                foreach (string url in urls)
                {
                    // new Uri throws on text that is not an absolute URI, which ends the command
                    // through the outer catch with exit code 1.
                    Uri uri = new Uri(url);
                    if (uri.Host.Equals("localhost"))
                    {
                        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertificate);
                    }
                    Console.WriteLine("Reloading configuration on '{0}'", url);
                    try
                    {
                        // WebRequest.Create picks the request type from the URI scheme; for HTTP,
                        // GetResponse throws a WebException on an error status, which is wrapped
                        // below.
                        WebRequest request = WebRequest.Create(url);

                        WebResponse response = request.GetResponse();
                        // Only a successful answer matters, so the body is not read; closing the
                        // response frees the connection.
                        response.Close();
                    }
                    catch (Exception e)
                    {
                        // Wrapping keeps the cause as InnerException, so the outer catch prints
                        // the URL line first and the underlying error after it.
                        throw new Exception(String.Format("Failed to reload configuration on '{0}'", url), e);
                    }
                    ServicePointManager.ServerCertificateValidationCallback = null;
                }
                Console.WriteLine("Successfully reloaded configuration");
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ManageCM /ReloadConfiguration failed");
                for (Exception inner = ex; inner != null; inner = inner.InnerException)
                {
                    Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Adds an application under its trimmed, lowercased name, using credentials gathered by
        /// initializeContractManager.
        /// </summary>
        static int PerformAddApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                // initializeContractManager reads the database settings and credentials, so a
                // missing /user or /password ends in Usage from inside this try block; Usage exits
                // the process, so the catch never sees it.
                using (CMInstance db = initializeContractManager())
                {
                    db.AddApplication(application);
                }
            }
            catch (Exception ex)
            {
                // handleException prints the whole InnerException chain and yields exit code 1.
                return handleException("/addapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Asks CMInstance for a new key for the named application; the name is lowercased as in
        /// PerformAddApplication.
        /// </summary>
        static int PerformGetNewKeyForApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.GetNewKeyForApplication(application);
                }
            }
            catch (Exception ex)
            {
                return handleException("/getnewkeyforapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Removes the named application; the lowercased name must match the one used when it was
        /// added.
        /// </summary>
        static int PerformRemoveApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.RemoveApplication(application);
                }
            }
            catch (Exception ex)
            {
                return handleException("/removeapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Lists applications; apart from the connection options this command reads no parameters.
        /// </summary>
        static int PerformListApplications()
        {
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.ListApplications();
                }
            }
            catch (Exception ex)
            {
                return handleException("/listapplications", ex);
            }
            return 0;
        }

        /// <summary>
        /// Passes the /privilegexml path unchanged to GetPrivilegeXML.
        /// </summary>
        static int PerformGetPrivileges()
        {
            string file = RequiredString("privilegexml");
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.GetPrivilegeXML(file);
                }
            }
            catch (Exception ex)
            {
                return handleException("/getprivileges", ex);
            }
            return 0;
        }

        static int PerformSetPrivileges()
        {
            string file = RequiredString("privilegexml");
            string mode = OptionalString("mode");
            // Trace: no /mode or '/mode=' gives 'append'; '/mode=replace' passes; '/mode=Replace'
            // ends in Usage, since the comparison is case-sensitive.
            if (string.IsNullOrEmpty(mode))
            {
                mode = "append";
            }
            if (mode != "append" && mode != "replace")
            {
                Console.Error.WriteLine("Parameter '/mode=...' should be either 'append' or 'replace'.");
                Usage();
            }
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.SetPrivileges(file, mode);
                }
            }
            catch (Exception ex)
            {
                return handleException("/setprivilegesforapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// makePrivilegeFromParams runs inside the try, so its ArgumentException for a version
        /// without a name becomes exit code 1, while a missing mandatory part ends in Usage with
        /// exit code 2.
        /// </summary>
        static int PerformAddPrivilegeForApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                var privilege = makePrivilegeFromParams();
                using (CMInstance db = initializeContractManager())
                {
                    db.AddPrivilegeForApplication(application, privilege, false, true);
                }
            }
            catch (Exception ex)
            {
                return handleException("/addprivilegeforapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Lists the privileges of the named application, lowercased as in the other application
        /// commands.
        /// </summary>
        static int PerformListPrivilegesForApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.ListPrivileges(application);
                }
            }
            catch (Exception ex)
            {
                return handleException("/listpriviligesforapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Builds the privilege with the same rules as PerformAddPrivilegeForApplication and hands
        /// it to RemovePrivilegeFromApplication.
        /// </summary>
        static int PerformRemovePrivilegeForApplication()
        {
            string application = RequiredName("application").ToLower();
            try
            {
                Privilege privilege = makePrivilegeFromParams();
                using (CMInstance db = initializeContractManager())
                {
                    db.RemovePrivilegeFromApplication(application, privilege, false, false);
                }
            }
            catch (Exception ex)
            {
                return handleException("/removeprivilegeforapplication", ex);
            }
            return 0;
        }

        /// <summary>
        /// Reachable from Main, though Usage has no help text for it and prints the general list
        /// instead.
        /// </summary>
        static int PerformTestPartner()
        {
            string partner = RequiredName("partner");
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.TestPartner(partner);
                }
            }
            catch (Exception ex)
            {
                return handleException("/testpartner", ex);
            }
            return 0;
        }
        /// <summary>
        /// Takes partner and customer, both trimmed and length-checked, and passes them to
        /// TestContract.
        /// </summary>
        static int PerformTestContract()
        {
            string partner = RequiredName("partner");
            string customer = RequiredName("customer");
            try
            {
                using (CMInstance db = initializeContractManager())
                {
                    db.TestContract(partner, customer);
                }
            }
            catch (Exception ex)
            {
                return handleException("/testcontract", ex);
            }
            return 0;
        }

        /// <summary>
        /// Sets or queries the shared resource folder without opening a database. An absent /folder
        /// is passed as null, an empty '/folder=' ends in Usage, and the 50-character limit of
        /// OptionalName applies to the folder path too.
        /// </summary>
        static int PerformSetResource()
        {
            string resource = OptionalName("folder");
            try
            {
                CMInstance.SetResource(resource);
            }
            catch (Exception ex)
            {
                return handleException("/setsharedresource", ex);
            }
            return 0;
        }

        /// <summary>
        /// Builds a Privilege from the most specific level down: interface, then contract type,
        /// then customer, then partner, each narrower level making the next broader one mandatory.
        /// Example: '/partner=p /customer=c /contracttypename=T /contracttypeversion=1' gives
        /// Privilege(p, c, T, '1', null, null); adding '/interfacename=I' without
        /// '/interfaceversion' ends in Usage.
        /// </summary>
        private static Privilege makePrivilegeFromParams()
        {
            string ifacename = OptionalString("interfacename");
            string ifacevers = null;
            if (!string.IsNullOrEmpty(ifacename))
            {
                ifacevers = RequiredString("interfaceversion");
            }
            else
            {
                // A version given without its name is raised as an exception instead of a Usage
                // call, so it reaches the caller's handleException and exit code 1.
                if (!string.IsNullOrEmpty(OptionalString("interfaceversion")))
                    throw new ArgumentException("Invalid privilege. The interface version has to be specified when specifying a Interface name.");
            }
            // With an interface the contract type name is mandatory and trimmed by RequiredName;
            // without one it is read raw by OptionalString and may be absent.
            string ctypename = (!string.IsNullOrEmpty(ifacename) ? RequiredName("contracttypename") : OptionalString("contracttypename"));
            string ctypevers = null;
            // Versions stay strings here; they are only required to be non-blank, not numeric.
            if (!string.IsNullOrEmpty(ctypename))
            {
                ctypevers = RequiredString("contracttypeversion");
            }
            else
            {
                if (!string.IsNullOrEmpty(OptionalString("contracttypeversion")))
                    throw new ArgumentException("Invalid privilege. The contracttype version has to be specified when specifying a contractType name.");
            }
            // A contract type makes the customer mandatory; otherwise the customer is optional
            // but, when present, must have 1 to 50 characters after trimming.
            string customer = (!string.IsNullOrEmpty(ctypename) ? RequiredName("customer") : OptionalName("customer"));
            // Partner is read last and always required, so its absence is reported only after the
            // narrower levels have passed their checks.
            string partner = RequiredName("partner");

            return new Privilege(partner, customer, ctypename, ctypevers, ifacename, ifacevers);
        }

        /// <summary>
        /// Gathers the connection settings as the earlier Perform methods do inline, with
        /// DatabaseHost and DatabasePrefix as defaults. The caller owns the returned CMInstance and
        /// disposes it in its using block.
        /// </summary>
        private static CMInstance initializeContractManager()
        {
            string database = OptionalString("database") ?? ConfigurationManager.AppSettings["DatabaseHost"];
            string prefix = OptionalString("prefix") ?? ConfigurationManager.AppSettings["DatabasePrefix"];
            string user = RequiredString("user");
            string password = RequiredString("password");
            return new CMInstance(database, prefix, user, password);
        }

        /// <summary>
        /// Prints 'ManageCM &lt;callname&gt; failed' followed by one 'message (type)' line per
        /// exception in the InnerException chain, outermost first, and returns exit code 1 for the
        /// caller to pass back to Main.
        /// </summary>
        static int handleException(string callname, Exception ex)
        {
            Console.Error.WriteLine("ManageCM " + callname + " failed");
            for (Exception inner = ex; inner != null; inner = inner.InnerException)
            {
                Console.Error.WriteLine("{0} ({1})", inner.Message, inner.GetType());
            }
            return 1;
        }

        /// <summary>
        /// Entry point and dispatcher. The first argument selects the command case-insensitively;
        /// each case sets cmd, parses all arguments against that command's option and flag lists,
        /// and returns the Perform method's result as the exit code.
        /// </summary>
        static int Main(string[] args)
        {
            // Usage exits the process, so args[0] below is never read on an empty array.
            if (args.Length < 1)
            {
                Usage();
            }
            // '/RegisterInstance', '/registerinstance' and '/REGISTERINSTANCE' all reach the same
            // case.
            switch (args[0].ToLowerInvariant())
            {
#region "CCM Core instances"
                case "/registerinstance":
                    cmd = "registerinstance";
                    // cmd is listed first among the flags so that args[0], parsed like every other
                    // argument, is accepted as a value-less flag.
                    ParseParameters(new string[] { "host", "instance", "database", "prefix", "user", "password" }, new string[] { cmd, "update", "force" }, args);
                    return PerformRegisterInstance();

                case "/listinstance":
                    cmd = "listinstance";
                    ParseParameters(new string[] { "host", "instance", "database", "prefix", "user", "password" }, new string[] { cmd, "available", "outputlist" }, args);
                    return PerformListInstance();

                case "/changeinstance":
                    cmd = "changeinstance";
                    ParseParameters(new string[] { "host", "instance", "site", "page", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformChangeInstance();

                case "/activateinstance":
                    cmd = "activateinstance";
                    ParseParameters(new string[] { "partner", "customer", "host", "instance", "database", "prefix", "user", "password" }, new string[] { cmd, "online" }, args);
                    return PerformActivateInstance();

                case "/rollbackinstance":
                    cmd = "rollbackinstance";
                    ParseParameters(new string[] { "partner", "customer", "database", "app", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformRollBackInstance();

                case "/associateinstance":
                    cmd = "associateinstance";
                    ParseParameters(new string[] { "partner", "customer", "host", "instance", "database", "prefix", "user", "password" }, new string[] { cmd, "force", "activate", "online" }, args);
                    return PerformAssociateInstance();

                case "/removeinstance":
                    cmd = "removeinstance";
                    ParseParameters(new string[] { "host", "instance", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformRemoveInstance();
#endregion
#region "Contracts"
                case "/createcontract":
                    cmd = "createcontract";
                    // This command lists export and import as options, so they need a value such
                    // as '=Y' or '=N'; its flag list holds only the command itself.
                    ParseParameters(new string[] { "partner", "customer", "redirecturl", "outputmanagementhotfolder", "name", "version", "host", "instance", "toolboxpath", "database", "prefix", "user", "password", "export", "import" }, new string[] { cmd }, args);
                    return PerformCreateContract();

                case "/listcontract":
                    cmd = "listcontract";
                    ParseParameters(new string[] { "partner", "customer", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformListContract();

                case "/changecontract":
                    cmd = "changecontract";
                    ParseParameters(new string[] { "partner", "customer", "redirecturl", "outputmanagementhotfolder", "export", "import", "toolboxpath", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformChangeContract();

                case "/removecontract":
                    cmd = "removecontract";
                    ParseParameters(new string[] { "partner", "customer", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformRemoveContract();

                case "/removeinstanceassociation":
                    cmd = "removeinstanceassociation";
                    ParseParameters(new string[] { "partner", "customer", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformRemoveInstanceAssociation();

                case "/addcontracttypetocontract":
                    cmd = "addcontracttypetocontract";
                    ParseParameters(new string[] { "partner", "customer", "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformAddContractTypeToContract();

                case "/removecontracttypefromcontract":
                    cmd = "removecontracttypefromcontract";
                    ParseParameters(new string[] { "partner", "customer", "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd, "force" }, args);
                    return PerformRemoveContractTypeFromContract();

                case "/createpartner":
                    cmd = "createpartner";
                    ParseParameters(new string[] { "partner", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformCreatePartner();

                case "/listpartner":
                    cmd = "listpartner";
                    ParseParameters(new string[] { "partner", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformListPartner();

                case "/removepartner":
                    cmd = "removepartner";
                    ParseParameters(new string[] { "partner", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformRemovePartner();
#endregion
#region "Out-of-the-box-Mappings"
                case "/addinterface":
                    cmd = "addinterface";
                    ParseParameters(new string[] { "definition", "database", "prefix", "user", "password" }, new string[] { cmd, "update", "force", "ignorepredefinedprefixes" }, args);
                    return PerformAddInterface();

                case "/addcontracttype":
                    cmd = "addcontracttype";
                    ParseParameters(new string[] { "definition", "database", "prefix", "user", "password" }, new string[] { cmd, "update", "force", "ignorepredefinedprefixes" }, args);
                    return PerformAddContractType();

                case "/removeinterface":
                    cmd = "removeinterface";
                    ParseParameters(new string[] { "definition", "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd, "removefromcontracttypes" }, args);
                    return PerformRemoveInterface();

                case "/removecontracttype":
                    cmd = "removecontracttype";
                    ParseParameters(new string[] { "definition", "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd, "removefromcontracts" }, args);
                    return PerformRemoveContractType();

                case "/listinterface":
                    cmd = "listinterface";
                    ParseParameters(new string[] { "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformListInterface();

                case "/listcontracttype":
                    cmd = "listcontracttype";
                    ParseParameters(new string[] { "name", "version", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformListContractType();
#endregion
#region "Database Export/Import"
                case "/exportdatabase":
                    cmd = "exportdatabase";
                    ParseParameters(new string[] { "file", "database", "prefix", "user", "password", "partner", "customer", "name", "version", "host", "cmversion" }, new string[] { cmd, "contracts", "contracttypes", "interfaces", "applications", "privileges", "state", "instances" }, args);
                    return PerformExport();

                case "/importdatabase":
                    cmd = "importdatabase";
                    ParseParameters(new string[] { "file", "database", "prefix", "user", "password" }, new string[] { cmd, "update", "offline", "upgrade" }, args);
                    return PerformImport();
#endregion
                case "/reloadconfiguration":
                    cmd = "reloadconfiguration";
                    // With an empty option list, any '/name=value' argument ends in Usage; only
                    // the command flag and help are accepted.
                    ParseParameters(new string[] { }, new string[] { cmd }, args);
                    return PerformReloadConfiguration();
#region "Security"
                case "/addapplication":
                    cmd = "addapplication";
                    ParseParameters(new string[] { "application", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformAddApplication();

                case "/getnewkeyforapplication":
                    cmd = "getnewkeyforapplication";
                    ParseParameters(new string[] { "application", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformGetNewKeyForApplication();

                case "/removeapplication":
                    cmd = "removeapplication";
                    ParseParameters(new string[] { "application", "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformRemoveApplication();

                case "/listapplications":
                    cmd = "listapplications";
                    ParseParameters(new string[] { "database", "prefix", "user", "password" }, new string[] { cmd }, args);
                    return PerformListApplications();


                case "/getprivileges":
                    cmd = "getprivileges";
                    string[] getprivilegesOptions = new string[] { "privilegexml", "database", "prefix", "user", "password" };
                    ParseParameters(getprivilegesOptions, new string[] { cmd }, args);
                    return PerformGetPrivileges();


                case "/setprivileges":
                    cmd = "setprivileges";
                    string[] setprivilegesOptions = new string[] { "privilegexml", "mode", "database", "prefix", "user", "password" };
                    ParseParameters(setprivilegesOptions, new string[] { cmd }, args);
                    return PerformSetPrivileges();

                case "/addprivilegeforapplication":
                    cmd = "addprivilegeforapplication";
                    // Customer, contract type and interface fields are all allowed as options
                    // here; which of them are required is decided later by
                    // makePrivilegeFromParams.
                    string[] addpriviliegeOptions = new string[] { "application", "partner", "customer", "contracttypename", "contracttypeversion", "interfacename", "interfaceversion", "database", "prefix", "user", "password" };
                    ParseParameters(addpriviliegeOptions, new string[] { cmd }, args);
                    return PerformAddPrivilegeForApplication();
                case "/listprivilegesforapplication":
                    cmd = "listprivilegesforapplication";
                    string[] listpriviliegeOptions = new string[] { "application", "database", "prefix", "user", "password" };
                    ParseParameters(listpriviliegeOptions, new string[] { cmd }, args);
                    return PerformListPrivilegesForApplication();

                case "/removeprivilegeforapplication":
                    cmd = "removeprivilegeforapplication";
                    string[] removepriviliegeOptions = new string[] { "application", "partner", "customer", "contracttypename", "contracttypeversion", "interfacename", "interfaceversion", "database", "prefix", "user", "password" };
                    ParseParameters(removepriviliegeOptions, new string[] { cmd }, args);
                    return PerformRemovePrivilegeForApplication();
#endregion
                // /TestPartner and /TestContract have no case in Usage, so '/TestPartner /?'
                // prints the general command list.
                case "/testpartner":
                    cmd = "testpartner";
                    string[] testpartnerOptions = new string[] { "partner", "database", "prefix", "user", "password" };
                    ParseParameters(testpartnerOptions, new string[] { cmd }, args);
                    return PerformTestPartner();
                case "/testcontract":
                    cmd = "testcontract";
                    string[] testcontractOptions = new string[] { "partner", "customer", "database", "prefix", "user", "password" };
                    ParseParameters(testcontractOptions, new string[] { cmd }, args);
                    return PerformTestContract();
                case "/setsharedresource":
                    cmd = "setsharedresource";
                    // Only 'folder' is allowed; database and credential options are not part of
                    // this command.
                    string[] setresourceOptions = new string[] { "folder" };
                    ParseParameters(setresourceOptions, new string[] { cmd }, args);
                    return PerformSetResource();

                // An unknown command reaches Usage with cmd still null, which prints the general
                // list and exits with code 2.
                default:
                    Usage();
                    break;
            }
            // Every case returns and the default case exits through Usage, so this line is never
            // reached.
            return 0;
        }
    }
}
