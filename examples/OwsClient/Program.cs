// A client of the Odin control web service (029) through 028's OWSServiceClient: calls one
// operation of IOWSService on a client endpoint of App.config and prints what comes back.
using System;
using System.Globalization;
using System.Reflection;
using System.Threading;
using IxleRen.Common.Types;
using IxleRen.OWS;
using IxleRen.Security.Types;

namespace OwsClient {
    internal static class Program {
        private const string Usage =
            "usage: OwsClient.exe [--endpoint <name>] <operation> [<argument>...]\n" +
            "  <operation> is an operation of IOWSService (Ping, CheckInstallation, SuspendProcess, ...);\n" +
            "  the arguments are its in parameters in order (systemOId dbAlias userId ...; a user by its id), out parameters left out.\n" +
            "  Prints the return value, then each out parameter as <name>=<value>.\n" +
            "  --endpoint names the client endpoint of OwsClient.exe.config (default OWSBasic).\n" +
            "The call is made as the account that runs it (FakeUser), which the proxy hands on through SetClientUser.";

        private static int Main(string[] args) {
            var endpoint = "OWSBasic";
            var first = 0;
            // --endpoint is recognized only as the first argument and needs a following value:
            // "--endpoint X Ping" uses endpoint X and takes the operation from index 2.
            if (args.Length > 1 && args[0] == "--endpoint") {
                endpoint = args[1];
                first = 2;
            }
            // The operation is looked up by its exact, case-sensitive method name; an unknown name
            // gives null and the usage text.
            var operation = args.Length > first ? typeof(IOWSService).GetMethod(args[first]) : null;
            if (operation == null) {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            var parameters = operation.GetParameters();
            // values lines up with parameters by index; out slots stay null until Invoke writes
            // the results into them.
            var values = new object[parameters.Length];
            var next = first + 1;
            for (var i = 0; i < parameters.Length; i++) {
                // Out parameters use up no command-line argument, so the arguments map only to in
                // parameters, in order.
                if (parameters[i].IsOut) {
                    continue;
                }
                if (next >= args.Length) {
                    Console.Error.WriteLine("missing argument <{0}>", parameters[i].Name);
                    return 2;
                }
                // A user parameter is built from its id; other values are converted with the
                // invariant culture, so "1.5" means the same on every machine, and a failed
                // conversion throws.
                values[i] = parameters[i].ParameterType == typeof(CalvetroUserInfo) ? new CalvetroUserInfo(args[next++])
                    : Convert.ChangeType(args[next++], parameters[i].ParameterType, CultureInfo.InvariantCulture);
            }

            // The principal is set before the client is created and the call is made, so the proxy
            // can hand on this user.
            Thread.CurrentPrincipal = new CalvetroPrincipal(FakeUser.Create());
            using (var client = new OWSServiceClient(endpoint)) {
                object returned;
                try {
                    // Invoke wraps an exception from the operation in TargetInvocationException;
                    // only the inner message is printed, and the exit code is 1.
                    returned = operation.Invoke(client, values);
                } catch (TargetInvocationException e) {
                    Console.Error.WriteLine(e.InnerException.Message);
                    return 1;
                }
                // A void operation returns null, which prints an empty line.
                Console.WriteLine(returned);
                for (var i = 0; i < parameters.Length; i++) {
                    if (parameters[i].IsOut) {
                        Console.WriteLine("{0}={1}", parameters[i].Name, values[i]);
                    }
                }
            }
            return 0;
        }
    }
}
