using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
namespace ManageCM
{

    /// <summary>
    /// Represents a CCM Core instance
    /// </summary>
    class CCMCoreInstance
    {
        private string myHost;
        private int myInstance;

        /// <summary>
        /// Key is script name (lower cased), value is full 
        /// value received from QueryInstanceInterfaces
        /// </summary>
        private Dictionary<string, string> myScripts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string ccmCoreInterfaces;

        /// <summary>
        /// Initial constructor; call Query after constructing for full
        /// configuration.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="instance"></param>
        public CCMCoreInstance(string host, int instance)
        {
            myHost = host;
            myInstance = instance;
        }

        /// <summary>
        /// Gets the load balancer base port for a Core instance
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static int baseLBPort(int instance)
        {
            // Reads the setting on every call, so a change to the app config is only seen after a
            // reload by ConfigurationManager.
            int baseLbPort;
            if (!Int32.TryParse(ConfigurationManager.AppSettings["BaseCorePort"], out baseLbPort))
            {
                throw new ConfigurationErrorsException("BaseCorePort application configuration setting is not a valid integer");
            }
            // CCM Core instances are multiples of two
            return baseLbPort + 1 + 2 * instance;
        }
        /// <summary>
        /// Gets the repository base port for a Core instance
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public static int baseRepPort(int instance)
        {
            int baseRepPort;
            if (!Int32.TryParse(ConfigurationManager.AppSettings["BaseDesignerPort"], out baseRepPort))
            {
                throw new ConfigurationErrorsException("BaseDesignerPort application configuration setting is not a valid integer");
            }
            // Unlike the load balancer port, repository ports are consecutive: with
            // BaseDesignerPort 8000, instance 3 maps to 8003.
            return baseRepPort + instance;
        }

        /// <summary>
        /// Queries a CCM core instance to determine its configuration
        /// </summary>
        /// <param name="offline">If true, returns false if unavailable instead of raising an exception</param>
        /// <returns>True if able to reach the instance</returns>
        public bool Query(bool offline)
        {
            var job = new Dorvivio.ALMELIX.Server.Job(myHost, System.Convert.ToString(baseLBPort(myInstance)), "RegisterInstances", "QueryInstanceInterfaces");
            // The handler has to be attached before Submit, because ccmCoreInterfaces is only
            // filled while the job runs.
            job.ExchangeData += receiveCoreData;
            job.AddCMParameter("RepositoryHost", myHost);
            job.AddCMParameter("RepositoryPort", System.Convert.ToString(baseRepPort(myInstance)));

            try
            {
                job.Submit();
            }
            catch
            {
                // Any failure of Submit counts as unreachable here, not only network errors.
                if (offline) return false;
                throw;
            }

            // construct scripts easy access dictionary. Classic VB-style parsing is ok here
            // because script id's and names are usually (depending on your company's standards)
            // predictable and do not have crazy embedded delimiters
            if (!String.IsNullOrEmpty(ccmCoreInterfaces))
            {
                string[] strings;
                string[] tstrings;
                // scripts are comma delimited 
                strings = ccmCoreInterfaces.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string st in strings)
                {
                    tstrings = st.Split(new string[] { ":" }, StringSplitOptions.None);
                    // A repeated script ID overwrites the earlier entry, so the last occurrence
                    // wins; the whole colon list is kept so Supports can read the parameters
                    // later.
                    myScripts[tstrings[0].ToLowerInvariant()] = st;
                }
            }
            // Set only after a successful Submit; when Query returns false or throws, validationId
            // keeps its earlier value.
            myValidationId = job.ValidationId;
            return true;
        }

        /// <summary>
        /// Determines whether a core instance supports the specified CallMapper interface
        /// </summary>
        /// <param name="cmInterface"></param>
        /// <param name="internalInterface">If true, only the number of parameters is compared, not their names</param>
        /// <param name="incompatibility"></param>
        /// <returns></returns>
        public bool Supports(Interface cmInterface, bool internalInterface, out string incompatibility)
        {
            string incompat = String.Empty;
            bool isCompat;
            // Lowercased to match the keys written by Query, although the dictionary already
            // ignores case.
            var script = cmInterface.CoreScript.ToLowerInvariant();
            if (myScripts.ContainsKey(script))
            {
                // Skip(1) drops the script ID, leaving only the parameter names in the order the
                // core reports them.
                var parameters = myScripts[script].Split(new string[] { ":" }, StringSplitOptions.None).Skip(1);
                // RedirectUrl is left out of the core list, so it is never counted or name-checked
                // against the interface.
                var coreParameters = parameters.Where(param => !param.Equals("RedirectUrl", StringComparison.OrdinalIgnoreCase)).ToArray();

                // Only parameters with an ItpServerParamRank take part, ordered by rank, so
                // position i here lines up with core parameter i.
                var cmParameters = cmInterface.Parameters
                    .Where(param => param.ItpServerParamRank != null)
                    .OrderBy(param => param.ItpServerParamRank)
                    .Select(param => param.Name)
                    .ToArray();

                // With counts equal, names are compared only for non-internal interfaces; an
                // internal one passes on the count alone.
                if (coreParameters.Length != cmParameters.Length)
                {
                    incompat = String.Format("Parameter mismatch; CCM Core reports {0} parameters, but the interface has {1}",
                        coreParameters.Length, cmParameters.Length);
                    isCompat = false;
                }
                else if (!internalInterface)
                {
                    var mismatches = new List<string>();
                    for (var i = 0; i < coreParameters.Length; i++)
                    {
                        if (!coreParameters[i].Equals(cmParameters[i], StringComparison.OrdinalIgnoreCase))
                        {
                            // The number in the message is 1-based, so index 0 is reported as #1.
                            mismatches.Add(String.Format("Core parameter #{0}: '{1}' does not match Interface parameter '{2}'", i + 1, coreParameters[i], cmParameters[i]));
                        }
                    }
                    if (mismatches.Count > 0)
                    {
                        incompat = String.Format("Parameter name mismatch. {0}", String.Join("; ", mismatches));
                        isCompat = false;
                    }
                    else
                    {
                        isCompat = true;
                    }
                }
                else
                {
                    isCompat = true;
                }
            }
            else
            {
                incompat = "Not available on CCM Core";
                isCompat = false;
            }
            incompatibility = incompat;
            return isCompat;
        }

        /// <summary>
        /// Validation ID assigned by the repository (may be used to retrieve future messages)
        /// </summary>
        public string validationId
        {
            get { return myValidationId; }
        }
        string myValidationId;

        private string receiveCoreData(string key, string value)
        {
            // The received value is a comma-delimited list of scripts.
            // Each script alert is a colon delimited list. First field is script ID.
            if (key == "Interfaces")
            {
                ccmCoreInterfaces = value;
            }
            // The return value is sent back as the reply to the exchange, so every key gets an
            // empty answer.
            return "";
        }
    }

}
