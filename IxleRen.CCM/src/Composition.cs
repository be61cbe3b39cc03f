/*
 * Static helpers that run the core composer in a scratch work folder and move the resulting
 * document pack to the requested path. Another helper unzips a document pack, then parses it and
 * checks its documents. Both start by deleting and recreating their target folder, so any earlier
 * content there is lost.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using Newtonsoft.Json.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public static class Composition
    {

        // creates doc from template and data back bone
        public static void Compose(string packFile, string jobId, DocumentPackTemplate template, IReadOnlyList<XElement> databackbone, string importDocumentsFile, CcmContext context)
        {
            // Example: "out/pack.zip" composes in "out/pack.zip-work".
            string workFolder = packFile + "-work";
            ForceCreateNewDirectory(workFolder);

            try
            {
                string documentPack = context.CcmCore.Compose(template, databackbone, workFolder, jobId, importDocumentsFile);

                if (File.Exists(packFile))
                {
                    // The old pack's attributes, such as read-only, are cleared so that Delete
                    // succeeds. The target must be gone before File.Move, which does not
                    // overwrite.
                    File.SetAttributes(packFile, FileAttributes.Normal);
                    File.Delete(packFile);
                }

                File.Move(documentPack, packFile);
            }
            finally
            {
                // In debug mode the work folder is kept. A failed delete only logs a warning, so
                // it does not hide the result or exception of the composition.
                if (!context.Debug)
                {
                    try
                    {
                        Directory.Delete(workFolder, true);
                    }
                    catch(Exception ex)
                    {
                        context.Logger.TraceEvent(TraceEventType.Warning, 10, "Unable to remove composition work folder '{0}' due to: {1}. Please remove folder manually.", workFolder, ex.Message);
                    }
                }
            }
        }

        public static DocumentPack ExtractAndParseDocumentPack(string documentPackZip, string destinationFolder, CorrespondenceType correspondenceType, CcmContext context)
        {
            // Steps run in order: extract, then parse, then check the documents against the
            // correspondence type. An extraction error is wrapped in CcmException, and a null
            // parse result is reported as a parse failure.
            ForceCreateNewDirectory(destinationFolder);

            try
            {
                ZipFile.ExtractToDirectory(documentPackZip, destinationFolder);
            }
            catch (Exception ex)
            {
                throw new CcmException(ex, "Failed to extract document pack '{0}' into folder '{1}'.", documentPackZip, destinationFolder);
            }

            var pack = DocumentPack.Create(destinationFolder, context);
            if (pack == null)
            {
                throw new CcmException("Failed to parse document pack from folder '{0}'.", destinationFolder);
            }

            pack.CheckCorrespondenceTypeDocuments(correspondenceType);

            return pack;
        }

        private static void ForceCreateNewDirectory(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }

            Directory.CreateDirectory(path);
        }
    }
}
