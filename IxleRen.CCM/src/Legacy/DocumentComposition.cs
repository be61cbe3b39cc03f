/*
 * Runs one legacy request end to end. It parses the request XML, composes the CCM document pack,
 * then unpacks it and filters optional documents. It adds an HTML cover letter when an email
 * target needs one, then distributes the pack to the destination directory. A fresh GUID names the
 * pack and its folder under both the work and destination directories. Each stage runs in its own
 * try block and wraps any failure in a stage-specific LegacyException, so the caller can tell
 * which step failed. The work folder is deleted only after distribution succeeds, so it stays on
 * disk whenever a stage throws.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;

namespace IxleRen.CCM.Legacy
{
    /// <summary>
    /// A CCM component that transforms a legacy request XML document into a pack for Odin.
    /// This component will parse the request XML and produce a pack accordingly.
    /// </summary>
    public class DocumentComposition : ComponentWithContext, IDocumentComposition
    {
        /// <summary>
        /// Both directories are stored unresolved and go through ResolveDirectory at each use.
        /// </summary>
        public string WorkDirectory { get; set; }

        public string DestinationDirectory { get; set; }

        public DocumentComposition(string workDirectory, string destinationDirectory)
            : base(true)
        {
            WorkDirectory = workDirectory;
            DestinationDirectory = destinationDirectory;
        }

        protected override void LoadPrivate()
        {
        }

        protected override void CleanupPrivate(bool disposing)
        {
        }

        public void ProcessRequest(string requestXml)
        {
            string packName = Guid.NewGuid().ToString(); // also folder name, also pack name in Odin
            Context.Logger.TraceInformation("Starting new document composition request '{0}'.", packName);

            // Parse request into an object model
            LegacyRequest req;
            try
            {
                // Any exception from the LegacyRequest constructor, or from reading its
                // CorrespondencePack for the log line, surfaces as LegacyException.InvalidRequest.
                req = new LegacyRequest(requestXml);

                Context.Logger.TraceInformation("Parsed request '{0}' with correspondence pack '{1}'.", req.Reference,
                                                req.CorrespondencePack.Reference);
            }
            catch (Exception e)
            {
                throw LegacyException.InvalidRequest(e);
            }

            // Compose receives this folder, and the resulting zip is later extracted into the same
            // folder.
            string workFolder = Path.Combine(ResolveDirectory(WorkDirectory), packName);
            // Call into CCM to compose the request into a CCM document pack
            string packPath;
            try
            {
                var template = new DocumentPackTemplate(req.CorrespondencePack.ProjectName,
                                                        req.CorrespondencePack.DocumentPack);


                // Only the DataBackbone's child elements are passed, not the wrapping element
                // itself.
                packPath = Context.CcmCore.Compose(template, req.CorrespondencePack.DataBackbone.Elements().ToList(), workFolder, packName,
                                                   null);
                Context.Logger.TraceInformation("Composed document pack template '{0}' from project '{1}' into '{2}'.", template.Name,
                    template.Project, packPath);
            }
            catch (Exception e)
            {
                throw LegacyException.CompositionFailure(e, req.CorrespondencePack);
            }

            // Extract, wrap in document pack and convert output
            DocumentPack documentPack;
            try
            {
                // ExtractToDirectory throws if an entry would overwrite an existing file in the
                // folder; that surfaces as ProcessCompositionOutputFailure.
                ZipFile.ExtractToDirectory(packPath, workFolder);
                documentPack = DocumentPack.Create(workFolder, Context);
                // Receives the request's OptionalDocuments set, which is empty when the request
                // lists none.
                documentPack.FilterOptionals(req.CorrespondencePack.OptionalDocuments);

                Context.Logger.TraceInformation("Successfully parsed composed document pack.");
            }
            catch (Exception e)
            {
                throw LegacyException.ProcessCompositionOutputFailure(e, workFolder);
            }

            // If needed, convert cover letter to output channel
            try
            {
                // This channel test is an exact, case-sensitive comparison, so a target whose
                // Channel is email or EMAIL does not enter this block.
                if (req.CorrespondencePack.OutputTargets.Any(t => t.Channel == "Email"))
                {
                    Alternative xml = null;
                    Alternative html = null;

                    // Only the default document of the first slot is inspected; the first Html and
                    // the first DorvivioDocXml alternatives found are kept.
                    foreach (Alternative a in documentPack.Slots[0].DefaultDocument.Alternatives)
                    {
                        if (html == null && a.Format == DocumentFormat.Html)
                        {
                            html = a;
                        }

                        if (xml == null && a.Format == DocumentFormat.DorvivioDocXml)
                        {
                            xml = a;
                        }
                    }

                    // HTML is generated only when none exists and an XML alternative is there to
                    // transform; otherwise the pack continues unchanged.
                    if (html == null && xml != null)
                    {
                        var resourceFolder = Path.Combine(workFolder, "Resources");

                        string xslt;
                        string css;

                        // Brand may be null here when the request had none; xslt and css come back
                        // as out values and feed CreateHtmlAlternative together with the pack
                        // name.
                        Context.CcmCore.DownloadXsltAndCssResources(req.CorrespondencePack.ProjectName, "Email",
                                                                    req.CorrespondencePack.Brand,
                                                                    resourceFolder, out xslt, out css);

                        Context.Logger.TraceInformation("Retrieved 'Email.xslt' and '{0}.css' from repository project '{1}'.",
                                                        req.CorrespondencePack.Brand, req.CorrespondencePack.ProjectName);

                        html = xml.CreateHtmlAlternative(req.CorrespondencePack.DocumentPack, xslt, css);
                        documentPack.Slots[0].DefaultDocument.AddAlternative(html);

                        Context.Logger.TraceInformation("Created HTML version of cover letter by applying xslt to _xml alternative.");
                    }
                }
            }
            catch (Exception e)
            {
                throw LegacyException.HtmlCreationFailure(e, req.CorrespondencePack);
            }

            var destinationFolder = Path.Combine(ResolveDirectory(DestinationDirectory), packName);

            try
            {
                // Distribute receives the resolved destination root, not destinationFolder;
                // destinationFolder is only used for logging and for the failure exception.
                req.Distribute(documentPack, packName, ResolveDirectory(DestinationDirectory));

                Context.Logger.TraceInformation("Distributed pack into Odin in folder '{0}'.", destinationFolder);

                // Deleting recursively removes the extracted composition output and any downloaded
                // Resources; an error here is still reported as a DistributionFailure, although
                // distribution already returned.
                string p = Path.Combine(ResolveDirectory(WorkDirectory), packName);

                if (Directory.Exists(p))
                {
                    Directory.Delete(p, true);
                }
            }
            catch (Exception e)
            {
                throw LegacyException.DistributionFailure(e, destinationFolder, req.CorrespondencePack);
            }
        }
    }
}
