// Example host of the IxleRen Runtime's components and services (see Host.cs).
//   RuntimeHost <settings.xml> run <component> <method> [arguments...] [+ <method> [arguments...]]...
//   RuntimeHost <settings.xml> serve
using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Runtime;
using IxleRen.Runtime.WCF;

namespace RuntimeHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The run form needs at least four arguments (settings, run, component, method); too
            // few, or a second argument other than run or serve, prints the usage text and returns
            // 2.
            if (args.Length < 2 || (args[1] == "run" && args.Length < 4) || (args[1] != "run" && args[1] != "serve"))
            {
                Console.Error.WriteLine("usage: RuntimeHost <settings.xml> run <component> <method> [arguments...] [+ <method> [arguments...]]...");
                Console.Error.WriteLine("       RuntimeHost <settings.xml> serve");
                return 2;
            }
            try
            {
                Host host = new Host(args[0]);
                if (args[1] == "serve")
                {
                    var services = host.StartServices();
                    foreach (AbstractWcfService service in services)
                    {
                        Console.WriteLine("started " + service.WcfServiceName);
                    }
                    // The services keep running until a line, or the end of input, is read from
                    // the console; then each one is stopped and disposed in the order
                    // StartServices returned them.
                    Console.ReadLine();
                    foreach (AbstractWcfService service in services)
                    {
                        service.StopService();
                        service.Dispose();
                    }
                    return 0;
                }
                using (IxleRenRuntimeHostObject component = host.CreateComponent(args[2]))
                {
                    // Without any "+", every argument after the method name goes to RunJob, and
                    // each string it yields is printed on its own line.
                    if (Array.IndexOf(args, "+") < 0)
                    {
                        foreach (string result in host.RunJob(component, args[3], args.Skip(4).ToArray()))
                        {
                            Console.WriteLine(result);
                        }
                        return 0;
                    }
                    // "+" separates calls made once each, in order, on the same component (a
                    // component that a script drives call by call).
                    var call = new List<string>();
                    // The loop runs one step past the last argument so that the final call, which
                    // has no trailing "+", is also made. For example, "s.xml run C Open a + Close"
                    // gives Call(C, "Open", ["a"]) and then Call(C, "Close", []).
                    for (int i = 3; i <= args.Length; i++)
                    {
                        if (i < args.Length && args[i] != "+")
                        {
                            call.Add(args[i]);
                            continue;
                        }
                        // Every call receives the same component object, and the first word of
                        // each group is taken as the method name.
                        string result = host.Call(component, call[0], call.Skip(1).ToArray());
                        // A call that returns null prints nothing.
                        if (result != null)
                        {
                            Console.WriteLine(result);
                        }
                        call.Clear();
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                // Any failure, whether in reading the settings, creating the component or making a
                // call, is reported by its message alone and returns 1; the using block has
                // already disposed the component by then.
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }
    }
}
