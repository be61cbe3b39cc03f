/*
 * Parses a stored request file and returns its correspondences in one static call, without
 * claiming, database updates or error marking. The request-type element decides the path:
 * application requests run every event through the plugin ApplicationStep, correspondence requests
 * return their own list, and import requests return their single correspondence. Failures
 * propagate as the exceptions raised, without being wrapped in ComponentException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public static class RegistrationDeprecated
    {
        /// <summary>
        /// Returns the parsed request and, through the out parameter, its correspondences, which
        /// the caller must store. For application requests the plugin configuration is checked
        /// before the request is built, and an empty result only logs warning 20.
        /// </summary>
        public static Request Process(long requestId, CcmContext context, string componentTraceDirectory, out IReadOnlyList<RegisteredCorrespondence> correspondences)
        {
            string requestFile = Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.RequestFile(requestId));

            if (!File.Exists(requestFile)) {
                throw new CcmException("Request file '{0}' not found.", requestFile);
            }

            XElement doc = XmlUtilExtensions.Load(requestFile);

            switch (doc.Choice<RequestType>(CcmNamespaces.Ccm)) {
                case RequestType.Application: {
                        if (context.Config.Plugin == null || context.Config.Plugin.ApplicationStep == null) {
                            throw new Exception("An ApplicationRequest was submitted, but there is no Application Configuration set.");
                        }

                        ApplicationRequest result = ApplicationRequest.Create(doc, requestId, context);

                        ApplicationWorkObject workObject = new ApplicationWorkObject();
                        string traceFolder = GetAndCreateTraceDirectory(componentTraceDirectory, requestId, context);

                        // ToList enumerates each event's elements before the next event replaces
                        // workObject.Xml. This order matters because all events share one work
                        // object. Results are concatenated in event order.
                        correspondences = result.ApplicationEvents.SelectMany(pack => ApplyApplicationStep(pack, workObject, requestId, context, traceFolder)).ToList();

                        if (correspondences.Count == 0) {
                            context.Logger.TraceEvent(TraceEventType.Warning, 20, "ApplicationStep Request with reference '{0}' and ID {1} resulted in zero correspondences, and will not be processed further.", result.Reference, requestId);
                        }

                        return result;
                    }
                case RequestType.Correspondence: {
                        CorrespondenceRequest result = CorrespondenceRequest.Create(doc, requestId, context);

                        correspondences = result.Correspondences;

                        return result;
                    }
                case RequestType.Import: {
                        ImportRequest result = ImportRequest.Create(doc, requestId, context);

                        correspondences = new List<RegisteredCorrespondence> { result.Correspondence };

                        return result;
                    }
                default:
                    throw new Exception("Internal error. Unreachable code reached.");
            }
        }

        private static IEnumerable<RegisteredCorrespondence> ApplyApplicationStep(XElement pack, ApplicationWorkObject workObject, long requestId, CcmContext context, string traceFolder)
        {
            workObject.Xml = pack;

            return context.Config.Plugin.ApplicationStep.Apply(workObject, context, traceFolder).Select(el => RegisteredUncomposedCorrespondence.Create(el, requestId, context, RequestType.Application));
        }

        /// <summary>
        /// The folder is Registration-ApplicationRequest-{id} under the given root. An empty root
        /// disables tracing, and a creation failure only logs a warning; null is returned in both
        /// cases.
        /// </summary>
        private static string GetAndCreateTraceDirectory(string traceRootDirectory, long requestId, CcmContext context)
        {
            try {
                string result = string.IsNullOrEmpty(traceRootDirectory) ? null : Path.Combine(traceRootDirectory, string.Format("Registration-ApplicationRequest-{0}", requestId));

                if (result != null) {
                    Directory.CreateDirectory(result);
                }

                return result;
            } catch (Exception ex) {
                context.Logger.TraceEvent(TraceEventType.Warning, 0, "An error occurred whilst initializing trace mode for registration of request with ID {0}: {1}", requestId, ex.CreateErrorMessage());

                return null;
            }
        }
    }
}
