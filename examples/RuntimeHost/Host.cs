// Example host: does the IxleRen Runtime's part for the components of 019 and 026 and the WCF
// services of 029. It reads a settings file, creates a component the way the component mappers of
// 020 describe it, hands it its process manager, loads it, runs a job method until the component
// reports that nothing is left to do, and disposes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using IxleRen.Runtime;
using IxleRen.Runtime.Foundation;
using IxleRen.Runtime.Types;
using IxleRen.Runtime.WCF;
using IxleRen.Security.Types;

namespace RuntimeHost
{
    public class Host : IRuntime, IProcessManager, IProcess
    {
        private readonly XElement myRoot;
        private readonly SettingsRepositoryService myRepository;
        private readonly MonalisaPoolManager myPools = new MonalisaPoolManager();
        private readonly Dictionary<object, string> myComponentNames = new Dictionary<object, string>();
        // The job methods that take where to look (a folder, a select, a count) and claim one item a call.
        private static readonly string[] ClaimingMethods = { "SearchAndImportProcessFile", "DeleteStack", "DeleteProcessRecords" };

        public Host(string settingsFile)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(settingsFile));
            myRoot = XDocument.Load(settingsFile).Root;
            myRepository = new SettingsRepositoryService(myRoot, folder);
            RepositoryReference = new RepositoryReference(myRepository.SystemOId, myRepository.SystemOId, RepositoryReferenceType.OdinSystem);
            Thread.CurrentPrincipal = new CalvetroPrincipal(new CalvetroUserInfo((string)myRoot.Attribute("user") ?? Environment.UserName));
            // Paths in the settings and in the components' values are taken from the settings' folder.
            Environment.CurrentDirectory = folder;
        }

        #region IRuntime, IProcessManager, IProcess
        public IRepositoryService RepositoryService
        {
            get { return myRepository; }
        }

        public IRuntime Runtime
        {
            get { return this; }
        }

        public RepositoryReference RepositoryReference { get; private set; }

        public IProcess Process
        {
            get { return this; }
        }

        public IMonalisaPoolManager Poolmanager
        {
            get { return myPools; }
        }

        public string SystemOId
        {
            get { return myRepository.SystemOId; }
        }

        public string ProcessId { get; } = Guid.NewGuid().ToString("B").ToUpperInvariant();

        public IComponentWrapper GetComponentWrapper(object component)
        {
            string name;
            return new ComponentWrapper(myComponentNames.TryGetValue(component, out name) ? name : component.GetType().Name);
        }

        private class ComponentWrapper : IComponentWrapper
        {
            public ComponentWrapper(string objectName)
            {
                ObjectName = objectName;
            }

            public string ObjectName { get; private set; }
        }
        #endregion

        /// <summary>
        /// Creates the component of that name from its "component" element: the mapper whose
        /// simple name is the element's type gives the assembly and class; the constructor that
        /// takes the most values is called, each parameter getting the "param" of its name (a
        /// parameter without one gets its default). Then the component is attached and loaded.
        /// </summary>
        public IxleRenRuntimeHostObject CreateComponent(string componentName)
        {
            XElement element = myRoot.Elements("component").FirstOrDefault(c => string.Equals((string)c.Attribute("name"), componentName, StringComparison.OrdinalIgnoreCase));
            if (element == null)
            {
                throw new ArgumentException("The settings define no component '" + componentName + "'.");
            }
            AbstractMapper mapper = FindMapper((string)element.Attribute("type"));
            Type type = mapper.GetClassType();
            if (type == null)
            {
                throw new InvalidOperationException(string.Format("The class {0} is not in {1}.", mapper.FullClassName, mapper.AssemblyName));
            }
            Dictionary<string, XElement> values = element.Elements("param").ToDictionary(p => ((string)p.Attribute("name")).ToLowerInvariant());
            // A mapper with property descriptors names the constructor's values in their order.
            string[] aliases = mapper.PropertyCollection == null ? new string[0]
                : mapper.PropertyCollection.Cast<PropertyDescriptor>().Select(d => d is IxleRenPropertyDescriptor ? ((IxleRenPropertyDescriptor)d).Alias : d.Name).ToArray();
            // The constructor that takes the mapper's values (when it describes them), else the one
            // that takes the most.
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => mapper.PropertyCollection != null && c.GetParameters().Length == aliases.Length).ThenByDescending(c => c.GetParameters().Length).First();
            ParameterInfo[] parameters = constructor.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                XElement value;
                if (!values.TryGetValue(parameters[i].Name.ToLowerInvariant(), out value)
                    && !(i < aliases.Length && values.TryGetValue(aliases[i].ToLowerInvariant(), out value)))
                {
                    arguments[i] = parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null;
                    continue;
                }
                arguments[i] = ConvertValue(value, parameters[i].ParameterType);
            }
            IxleRenRuntimeHostObject component = (IxleRenRuntimeHostObject)constructor.Invoke(arguments);
            myComponentNames[component] = componentName;
            component.Attach(this);
            return component;
        }

        private static AbstractMapper FindMapper(string simpleName)
        {
            foreach (Type type in typeof(AbstractComponentMapper).Assembly.GetTypes())
            {
                if (typeof(AbstractComponentMapper).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    AbstractMapper mapper = (AbstractMapper)Activator.CreateInstance(type);
                    if (string.Equals(mapper.SimpleName, simpleName, StringComparison.OrdinalIgnoreCase))
                    {
                        return mapper;
                    }
                }
            }
            throw new ArgumentException("No component mapper has the simple name '" + simpleName + "'.");
        }

        /// <summary>
        /// A "ref" names an item of the settings; a "value" is converted to the parameter's type.
        /// </summary>
        private object ConvertValue(XElement param, Type type)
        {
            string reference = (string)param.Attribute("ref");
            if (reference != null)
            {
                return myRepository.ReferenceTo(myRepository.Find(reference));
            }
            string value = (string)param.Attribute("value") ?? param.Value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                return Enum.Parse(target, value, true);
            }
            return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Runs the job method of a component until it reports that nothing is left to do, and
        /// returns what each call returned. A component with stacks (GetNextStack, Start, End)
        /// takes the stacks one by one: the method then runs between Start and End, once per
        /// envelope when it takes an envelope, once per job when it takes a job, once when it takes
        /// nothing; "-" runs no method. A job method that claims its work item by item (one without
        /// parameters, or one of ClaimingMethods) runs again while it reports a claim: a text, flag
        /// or count other than "", false or 0. Any other method is a single call: it runs once.
        /// </summary>
        public List<string> RunJob(IxleRenRuntimeHostObject component, string methodName, params string[] args)
        {
            List<string> results = new List<string>();
            string error = string.Empty;
            try
            {
                Type type = component.GetType();
                MethodInfo getNextStack = type.GetMethod("GetNextStack", Type.EmptyTypes);
                MethodInfo start = type.GetMethod("Start", new[] { typeof(string) });
                MethodInfo end = type.GetMethod("End", Type.EmptyTypes);
                // A job method without parameters (019's Run, ConvertStack, DistributeStack) claims
                // its stack itself.
                if (getNextStack != null && start != null && end != null
                    && (methodName == "-" || FindMethod(type, methodName, -1).GetParameters().Length > 0))
                {
                    string stackId;
                    while (!string.IsNullOrEmpty(stackId = (string)getNextStack.Invoke(component, null)))
                    {
                        start.Invoke(component, new object[] { stackId });
                        if (methodName != "-")
                        {
                            RunStackMethod(component, methodName);
                        }
                        end.Invoke(component, null);
                        results.Add(stackId);
                    }
                    return results;
                }
                MethodInfo method = FindMethod(type, methodName, args.Length);
                object[] arguments = method.GetParameters().Select((p, i) => ConvertArgument(args[i], p.ParameterType)).ToArray();
                bool claims = (arguments.Length == 0 || ClaimingMethods.Contains(methodName))
                    && new[] { typeof(string), typeof(bool), typeof(int) }.Contains(method.ReturnType);
                while (true)
                {
                    object result = method.Invoke(component, arguments);
                    if (method.ReturnType == typeof(void))
                    {
                        return results;
                    }
                    if (result == null || (claims && (result.Equals(string.Empty) || result.Equals(false) || result.Equals(0))))
                    {
                        return results;
                    }
                    results.Add(System.Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture));
                    if (!claims)
                    {
                        return results;
                    }
                }
            }
            catch (TargetInvocationException e)
            {
                error = e.InnerException.Message;
                throw e.InnerException;
            }
            finally
            {
                component.ProcessRunComplete(myComponentNames[component], new ProcessInfo { ProcessErrorMessage = error });
            }
        }

        /// <summary>
        /// Calls a method of the component once with the given arguments; returns what it returned
        /// (null for nothing).
        /// </summary>
        public string Call(IxleRenRuntimeHostObject component, string methodName, params string[] args)
        {
            MethodInfo method = FindMethod(component.GetType(), methodName, args.Length);
            try
            {
                object result = method.Invoke(component, method.GetParameters().Select((p, i) => ConvertArgument(args[i], p.ParameterType)).ToArray());
                return result == null ? null : System.Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static void RunStackMethod(object component, string methodName)
        {
            Type type = component.GetType();
            MethodInfo method = FindMethod(type, methodName, -1);
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                method.Invoke(component, null);
                return;
            }
            string kind = parameters[parameters.Length - 1].Name.ToLowerInvariant();
            if (kind.Contains("envelope"))
            {
                foreach (object envelope in Rows(component, "GetEnvelopeEnumerator"))
                {
                    method.Invoke(component, new[] { envelope });
                }
            }
            else if (kind.Contains("document"))
            {
                foreach (object document in Rows(component, "GetDocumentEnumerator"))
                {
                    method.Invoke(component, new[] { document });
                }
            }
            else if (type.GetMethod("GetPrinterEnumerator", Type.EmptyTypes) != null)
            {
                // A print stack takes its jobs printer by printer.
                foreach (object printer in Rows(component, "GetPrinterEnumerator"))
                {
                    foreach (object job in Rows(component, "GetPrintJobEnumerator", printer))
                    {
                        method.Invoke(component, new[] { job });
                    }
                }
            }
            else if (type.GetProperty("HasEnvelopes") != null && (bool)type.GetProperty("HasEnvelopes").GetValue(component, null))
            {
                // Jobs of a stack with envelopes are reached through their envelopes.
                foreach (object envelope in Rows(component, "GetEnvelopeEnumerator"))
                {
                    foreach (object job in Rows(component, "GetJobEnumerator", envelope))
                    {
                        method.Invoke(component, parameters.Length == 2 ? new[] { envelope, job } : new[] { job });
                    }
                }
            }
            else
            {
                foreach (object job in Rows(component, "GetJobEnumerator"))
                {
                    method.Invoke(component, new[] { job });
                }
            }
        }

        /// <summary>
        /// The rows of an enumerator method of the component, read out before they are used.
        /// </summary>
        private static List<object> Rows(object component, string enumeratorName, params object[] args)
        {
            MethodInfo method = component.GetType().GetMethods().First(m => m.Name == enumeratorName && m.GetParameters().Length == args.Length);
            IEnumerator rows = (IEnumerator)method.Invoke(component, args);
            List<object> items = new List<object>();
            while (rows.MoveNext())
            {
                items.Add(rows.Current);
            }
            return items;
        }

        private static MethodInfo FindMethod(Type type, string methodName, int argumentCount)
        {
            MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == methodName && (argumentCount < 0 || m.GetParameters().Length == argumentCount))
                .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            if (method == null)
            {
                throw new ArgumentException(string.Format("{0} has no public method {1}{2}.", type.Name, methodName,
                    argumentCount < 0 ? string.Empty : " taking " + argumentCount + " argument(s)"));
            }
            return method;
        }

        private object ConvertArgument(string value, Type type)
        {
            if (type == typeof(RepositoryReference))
            {
                return myRepository.ReferenceTo(myRepository.Find(value));
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            return target.IsEnum ? Enum.Parse(target, value, true) : System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Starts the WCF services the settings name ("service" elements with the type name).
        /// </summary>
        public List<AbstractWcfService> StartServices()
        {
            List<AbstractWcfService> services = new List<AbstractWcfService>();
            foreach (XElement element in myRoot.Elements("service"))
            {
                string typeName = (string)element.Attribute("type");
                Type type = Type.GetType(typeName, true);
                AbstractWcfService service = (AbstractWcfService)Activator.CreateInstance(type);
                service.StartService(this);
                services.Add(service);
            }
            return services;
        }
    }
}
