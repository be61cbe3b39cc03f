// Example host of the IxleRen Runtime's components and services (see Host.cs).
//   RuntimeHost <settings.xml> run <component> <method> [arguments...]
//   RuntimeHost <settings.xml> serve
using System;
using IxleRen.Runtime;
using IxleRen.Runtime.WCF;

namespace RuntimeHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || (args[1] == "run" && args.Length < 4) || (args[1] != "run" && args[1] != "serve"))
            {
                Console.Error.WriteLine("usage: RuntimeHost <settings.xml> run <component> <method> [arguments...]");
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
                    Console.ReadLine();
                    foreach (AbstractWcfService service in services)
                    {
                        service.StopService();
                        service.Dispose();
                    }
                    return 0;
                }
                string[] arguments = new string[args.Length - 4];
                Array.Copy(args, 4, arguments, 0, arguments.Length);
                using (IxleRenRuntimeHostObject component = host.CreateComponent(args[2]))
                {
                    foreach (string result in host.RunJob(component, args[3], arguments))
                    {
                        Console.WriteLine(result);
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("error: " + e.Message);
                return 1;
            }
        }
    }
}
