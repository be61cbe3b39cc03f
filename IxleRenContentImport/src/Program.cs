/*
 * Imports an exported content folder into the repository from the command line. Main parses
 * /directory plus either /alias (a full import, which creates every system listed in the root
 * content.xml) or /system (a single-system import into a system that already exists). In both
 * modes the export files are copied into new GUID-named transfer directories, and
 * TransferFileImporter imports the objects from them. A full import also saves an optional layout
 * and imports each system's properties through TransferJobManager. Each transfer directory created
 * is recorded so the finally block can delete it, and the first failing step returns its ExitCode
 * at once.
 */
namespace IxleRen.ContentImport
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using IxleRen.Common.SystemFramework;
    using IxleRen.Repository.BusinessFacade;
    using IxleRen.Repository.Types;
    using IxleRen.Common.Types;
    using IxleRen.Common.Utils;
    using IxleRen.Security.Types;

    public class Program
    {
        /// <summary>
        /// Shared by Main and by the TransferFileImporter built below, so both write their messages
        /// to the same "import" source.
        /// </summary>
        private static readonly ITraceSource Trace = new IxleRenTraceSource("import");

        /// <summary>
        /// Name of the content file that must exist at the import root, and also in each system's
        /// subfolder during a full import.
        /// </summary>
        private const string ContentXmlFileName = "content.xml";
        /// <summary>
        /// Optional layout file at the import root; it is read only during a full import.
        /// </summary>
        private const string LayoutXmlFileName = "layout.xml";

        /// <summary>
        /// Main program entry point.
        /// </summary>
        /// <param name="args">See usage string below.</param>
        /// <returns>0 for success, other for failure.</returns>
        public static int Main(string[] args)
        {
            // To avoid compile warnings, properly initialize variables before use. This is the correct way.
            // ReSharper disable once RedundantAssignment
            long systemOId = default(long);
            // Declared outside the try so that the finally block can reach it on every exit path,
            // including returns from inside the try and caught exceptions.
            var directoriesToDelete = new List<string>();

            // Argument errors are caught separately below; any other exception that escapes a step
            // lands in the outer catch and becomes UnknownError.
            try
            {
                #region Parse command line arguments.
                string aliasName = null;
                string sourceRigelSystem = null;
                // This default is always overwritten, because the alias/system check below
                // guarantees that exactly one of the two branches runs.
                var importType = ImportType.Full;
                var replace = false;
                // Left unassigned here; definite assignment still holds because the only path that
                // skips the assignment is the catch, which returns.
                string directory;

                try
                {
                    // The parsed arguments are looked up by name, without the leading slash, as
                    // the checks below show.
                    var parameters = CommandLineArguments.Parse(args);

                    if (!parameters.ContainsKey("directory"))
                    {
                        throw new ArgumentException("Required parameter '/directory=<dir>' was not given.");
                    }

                    // Comparing the two ContainsKey results rejects both cases at once: both given
                    // gives true == true, and neither given gives false == false, so each throws.
                    if (parameters.ContainsKey("alias") == parameters.ContainsKey("system"))
                    {
                        throw new ArgumentException("Specify either '/alias=<alias>' for a full import, or '/system=<system>' for a single-system import.");
                    }

                    // /replace only affects existing systems that are recreated in full mode, so
                    // on its own or with /system it is rejected.
                    if (parameters.ContainsKey("replace") && !parameters.ContainsKey("alias"))
                    {
                        throw new ArgumentException("The /replace flag is only valid in combination with /alias=.");
                    }

                    // The patterns are anchored with ^ and $, so each one matches only a whole
                    // argument name and not a prefix or suffix.
                    CommandLineArguments.CheckKnownArguments(
                        parameters, 
                        new[] { @"^directory$", @"^alias$", @"^system$", @"^replace$" });

                    directory = parameters["directory"];
                    replace = parameters.ContainsKey("replace");

                    if (parameters.ContainsKey("alias"))
                    {
                        aliasName = parameters["alias"];
                        importType = ImportType.Full;
                    }
                    else if (parameters.ContainsKey("system"))
                    {
                        // Lowercased before it is checked against
                        // RepConfigService.ExistingSystemOId and passed to the importer; the alias
                        // value is used exactly as given.
                        sourceRigelSystem = parameters["system"].ToLower();
                        importType = ImportType.Single;
                    }
                }
                catch (ArgumentException ex)
                {
                    // Every ArgumentException thrown in the block above is reported with its
                    // message and the usage line, then ends with exit code 2.
                    Trace.TraceEvent(
                        TraceEventType.Error,
                        0,
                        "Parameter error: {0}", ex.Message);
                    Trace.TraceEvent(
                        TraceEventType.Error,
                        0,
                        "Usage: <exe> /directory=<dir> (/alias=<alias> [/replace]|/system=<system>)");
                    return (int)ExitCode.ArgumentError;
                }
                #endregion

                #region Look for the import directory.
                var fakeUser = FakeUser.Create();

                var systemManager = new SystemManager(fakeUser);
                var transferJobManager = new TransferJobManager(fakeUser);
                // The importer wraps both managers and the shared trace source; both import modes
                // use it for the object import.
                var transferFileImporter = new TransferFileImporter(
                    transferJobManager,
                    systemManager,
                    Trace);

                // No transfer directory exists yet at this point, so returning early leaves
                // nothing for the cleanup to delete.
                if (!Directory.Exists(directory))
                {
                    Trace.TraceEvent(
                        TraceEventType.Error,
                        0,
                        "Import directory '{0}' does not exist.", directory);
                    return (int)ExitCode.FileError;
                }

                // A directory with no files and no subfolders counts as success (0), not as an
                // error.
                if (!Directory.GetFileSystemEntries(directory).Any())
                {
                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Import directory '{0}' is empty; nothing to do.",
                        directory);
                    return (int)ExitCode.Success;
                }

                string contentXmlPath;
                {
                    contentXmlPath = Path.Combine(directory, ContentXmlFileName);

                    // Both modes need the root content.xml; a full import also reads its system
                    // list from this file.
                    if (!File.Exists(contentXmlPath))
                    {
                        Trace.TraceEvent(
                            TraceEventType.Error,
                            0,
                            "No content file could be found at '{0}'; folder does not appear to be an export.",
                            contentXmlPath);
                        return (int)ExitCode.FileError;
                    }
                }
                #endregion

                // A full import runs these steps in order: read the system list, build folders,
                // copy files, create systems, save the layout, import objects, and then import
                // properties.
                if (importType == ImportType.Full)
                {
                    // Find out which systems we are meant to import.
                    Dictionary<string, string> destinationSystemNames;
                    {
                        // Filled by GetSystemList below with the OIds of systems that are reported
                        // as bad.
                        string[] badSystemOIds;
                        // The file is read as UTF-8 and parsed; the using block disposes the
                        // content as soon as the dictionary has been built from it.
                        using (var content = new ExportContent(File.ReadAllText(contentXmlPath, Encoding.UTF8)))
                        {
                            // Keys are the system OIds, which name both the source subfolders and
                            // the systems to create; values are the display names. A duplicate OId
                            // makes ToDictionary throw ArgumentException, which the outer catch
                            // reports as UnknownError.
                            destinationSystemNames = content.ToDictionary(info => info.OId, info => info.Name);
                        }

                        Trace.TraceEvent(
                            TraceEventType.Information,
                            (int)ExitCode.Success,
                            "Found {0} systems: {1}",
                            destinationSystemNames.Count,
                            string.Join(", ", destinationSystemNames.Keys));

                        // Abort if there are no systems to import.
                        if (destinationSystemNames.Count == 0)
                        {
                            // An export with no systems ends before any folder is created.
                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "No systems to import; nothing to do.");
                            return (int)ExitCode.Success;
                        }

                        // Start assembling import folders.
                        {
                            // New random folder name for the workspace.
                            var workspaceFolderOId = Guid.NewGuid().ToString();

                            // New random folder names for the systems, to avoid collisions.
                            var systemFolderOIds = destinationSystemNames.Keys.ToDictionary(
                                oid => oid,
                                oid => Guid.NewGuid().ToString());

                            // Each system gets its own fresh GUID folder, and one more GUID is
                            // reserved for the workspace, so repeated runs never reuse a folder
                            // name.
                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "Creating import directories...");

                            // Create all folders.
                            var folderPaths = new Dictionary<string, string>();
                            // One folder per system plus one for the workspace: with two systems,
                            // three folders are created. folderPaths is keyed by GUID, not by
                            // system OId.
                            foreach (var folderOId in systemFolderOIds.Values.Concat(new[] { workspaceFolderOId }))
                            {
                                // Transfer folder names need to be converted.
                                var destination = RepConfigService.CreateTransferDirectoryPath(folderOId);

                                // Ensure that target paths do not exist yet.
                                if (Directory.Exists(destination))
                                {
                                    // Folders created earlier in this loop are already in
                                    // directoriesToDelete and are removed by the cleanup, but the
                                    // folder that collided is never added, so it is left in place.
                                    Trace.TraceEvent(
                                        TraceEventType.Error,
                                        0,
                                        "Destination folder '{0}' in the RWS-work directory already exists.",
                                        folderOId);
                                    return (int)ExitCode.FileError;
                                }

                                // Create the directory.
                                Directory.CreateDirectory(destination);
                                // Because the key is the GUID, a system's path is found in two
                                // steps: system OId to GUID through systemFolderOIds, then GUID to
                                // path through folderPaths.
                                folderPaths.Add(folderOId, destination);

                                // Add directory to the list of folders to delete when we're done.
                                directoriesToDelete.Add(destination);
                            }

                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "Copying system data files...");

                            // Copy workspace data.
                            CopyDirectoryShallow(directory, folderPaths[workspaceFolderOId]);

                            // Copy data for each of the systems.
                            foreach (var sourceSystemOId in destinationSystemNames.Keys)
                            {
                                // Each system's files come from a subfolder named after its OId.
                                // The workspace copy above takes only the root files, so it never
                                // picks up these subfolders.
                                var sourceFolder = Path.Combine(directory, sourceSystemOId);

                                // Systems without a content file make the import invalid.
                                if (!File.Exists(Path.Combine(sourceFolder, ContentXmlFileName)))
                                {
                                    // This check runs before any system is created in the
                                    // repository, so a missing content.xml in a subfolder aborts
                                    // with only file copies to clean up.
                                    Trace.TraceEvent(
                                        TraceEventType.Error,
                                        0,
                                        "Invalid import for system '{0}', as it has no data or content files.",
                                        sourceSystemOId);
                                    return (int)ExitCode.FileError;
                                }

                                Trace.TraceEvent(
                                    TraceEventType.Information,
                                    (int)ExitCode.Success,
                                    "Copying data files for system '{0}'...",
                                    sourceSystemOId);

                                // Only the files at the top of the system subfolder are copied;
                                // nested folders are ignored.
                                CopyDirectoryShallow(sourceFolder, folderPaths[systemFolderOIds[sourceSystemOId]]);
                            }

                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "All import directories created.");

                            // Create systems.
                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "Creating empty systems...");

                            // Find existing systems to avoid collisions.
                            var oldExistingSystemOIds = systemManager.GetSystemList(out badSystemOIds)
                                .Where(x => !badSystemOIds.Contains(x.ObjectId))
                                .Select(x => x.ObjectId)
                                .ToArray();

                            // The list of existing systems is read once, before this loop, and
                            // excludes OIds reported as bad; systems are processed in the
                            // dictionary's enumeration order.
                            foreach (var destinationSystemName in destinationSystemNames)
                            {
                                Trace.TraceEvent(
                                    TraceEventType.Information,
                                    (int)ExitCode.Success,
                                    "Creating empty system '{0}'...",
                                    destinationSystemName.Key);

                                // If we are replacing existing systems with the same name, clean/delete them first.
                                if (replace && oldExistingSystemOIds.Contains(destinationSystemName.Key))
                                {
                                    // The existing system is cleaned first and then deleted, so
                                    // the new empty system can take over the same OId.
                                    systemManager.CleanSystem(destinationSystemName.Key, true);
                                    systemManager.DeleteSystem(destinationSystemName.Key, true);
                                }

                                // The new system keeps the OId and name from the export and is
                                // placed under the given alias; the returned id is needed to
                                // address it in the update below.
                                var systemId = systemManager.CreateEmptySystem(
                                    aliasName,
                                    destinationSystemName.Value,
                                    destinationSystemName.Key);

                                // The update targets the system that was just created, by both its
                                // OId and its returned id.
                                var updateActions = new RepositoryUpdateActionCollection(
                                    destinationSystemName.Key,
                                    systemId,
                                    IxleRenObjectType.System);
                                // The importworkversions attribute is set to true on each new
                                // system before any objects are imported into it below.
                                updateActions.Actions.Add(
                                    new RepositoryAttributeChangeAction(
                                        "importworkversions",
                                        true));
                                systemManager.UpdateSystem(updateActions);
                            }

                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "All empty systems created.");

                            // Import system administration layout XML
                            {
                                var layoutPath = Path.Combine(directory, LayoutXmlFileName);
                                // The layout is optional and is saved only once, after all systems
                                // exist and before their objects are imported.
                                if (File.Exists(layoutPath))
                                {
                                    Trace.TraceEvent(
                                        TraceEventType.Information,
                                        (int)ExitCode.Success,
                                        "Importing system administration layout from '{0}'...", layoutPath);
                                    // The whole layout file is passed to SaveLayout as one UTF-8
                                    // string.
                                    systemManager.SaveLayout(File.ReadAllText(layoutPath, Encoding.UTF8));
                                    Trace.TraceEvent(
                                        TraceEventType.Information,
                                        (int)ExitCode.Success,
                                        "System administration layout imported.");
                                }
                            }

                            // Import the objects.
                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "Importing objects...");

                            // Objects are imported system by system. The first system that reports
                            // errors stops the run, and this code does nothing to undo the systems
                            // already imported before it.
                            foreach (var destinationSystemRigelId in destinationSystemNames.Keys)
                            {
                                Trace.TraceEvent(
                                    TraceEventType.Information,
                                    (int)ExitCode.Success,
                                    "Importing objects for system '{0}'...",
                                    destinationSystemRigelId);

                                // The importer is given the GUID folder name, the same value that
                                // was passed to CreateTransferDirectoryPath, not the full path.
                                var transferFileDirectory = systemFolderOIds[destinationSystemRigelId];
                                var errors = transferFileImporter.Import(
                                    transferFileDirectory,
                                    destinationSystemRigelId, 
                                    false);
                                // Any nonzero error count is treated as failure and ends the run
                                // with exit code 4.
                                if (errors > 0)
                                {
                                    Trace.TraceEvent(
                                        TraceEventType.Error,
                                        0,
                                        "Importing objects for system '{0}' failed with {1} errors.",
                                        destinationSystemRigelId,
                                        errors);
                                    return (int)ExitCode.TransferError;
                                }
                            }

                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "All objects imported.");

                            // Import the system properties.
                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "Importing system properties...");

                            // Property import reads from the workspace folder, which holds the
                            // root export files, for every system, rather than from each system's
                            // own folder.
                            foreach (var destinationSystemRigelId in destinationSystemNames.Keys)
                            {
                                Trace.TraceEvent(
                                    TraceEventType.Information,
                                    (int)ExitCode.Success,
                                    "Importing properties for system '{0}'...",
                                    destinationSystemRigelId);

                                // StartImport supplies systemOId through the out parameter; the
                                // calls below and FinishTransfer use it to refer to this transfer.
                                transferJobManager.StartImport(
                                    workspaceFolderOId,
                                    destinationSystemRigelId,
                                    out systemOId);
                                // The system's OId is passed twice: once as the target system and
                                // once as the item whose dependencies are imported.
                                var result = transferJobManager.ImportItemDependencies(
                                    workspaceFolderOId,
                                    destinationSystemRigelId,
                                    systemOId,
                                    destinationSystemRigelId);
                                // Custom attributes are imported only when the dependency step
                                // says the item should be processed. Their error message replaces
                                // the one on result, so it is the message logged below.
                                if (result.ProcessItem)
                                {
                                    var progress = transferJobManager.ImportCustomAttributes(
                                        workspaceFolderOId,
                                        destinationSystemRigelId,
                                        systemOId,
                                        destinationSystemRigelId,
                                        false);
                                    result.ErrorMessage = progress.ErrorMessage;
                                }

                                // FinishTransfer is called on both success and error, so the
                                // transfer is always closed with a final state before any early
                                // return.
                                var transferState = result.HasError ? RepositoryTransferState.Error : RepositoryTransferState.Completed;
                                transferJobManager.FinishTransfer(systemOId, destinationSystemRigelId, transferState);

                                if (transferState == RepositoryTransferState.Error)
                                {
                                    Trace.TraceEvent(
                                        TraceEventType.Error,
                                        0,
                                        "Importing properties for system '{0}' failed: {1}",
                                        destinationSystemRigelId,
                                        result.ErrorMessage);
                                    return (int)ExitCode.TransferError;
                                }
                            }

                            Trace.TraceEvent(
                                TraceEventType.Information,
                                (int)ExitCode.Success,
                                "All system properties imported.");
                        }
                    }
                }
                else
                {
                    // In single mode the target system must already exist; this check runs before
                    // any folder is created, and an unknown system returns TransferError, not
                    // FileError.
                    if (!RepConfigService.ExistingSystemOId.Contains(sourceRigelSystem))
                    {
                        Trace.TraceEvent(
                            TraceEventType.Error,
                            0,
                            "Could not find target system '{0}'.",
                            sourceRigelSystem);
                        return (int)ExitCode.TransferError;
                    }

                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Creating import directory...");

                    // Generate transfer ID folder
                    var transferFolder = Guid.NewGuid().ToString();
                    // new transfer path
                    var destinationPath = RepConfigService.CreateTransferDirectoryPath(transferFolder);

                    // Ensure that folder do not exist
                    if (Directory.Exists(destinationPath))
                    {
                        // The folder that collided is not added to directoriesToDelete, so the
                        // cleanup leaves it alone.
                        Trace.TraceEvent(
                            TraceEventType.Error,
                            0,
                            "Destination folder '{0}' in the RWS-work directory already exists.",
                            transferFolder);
                        return (int)ExitCode.FileError;
                    }

                    // The folder is recorded for deletion right after it is created, so a failed
                    // copy or import still gets cleaned up.
                    Directory.CreateDirectory(destinationPath);
                    // Add directory to the list of folders to delete when we're done.
                    directoriesToDelete.Add(destinationPath);

                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Import directory '{0}' created.",
                        destinationPath);

                    // Copy all content files into new directory
                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Copying the data files into the import folder...");

                    // Only the root files of the import directory are copied, including
                    // content.xml; subfolders are not.
                    CopyDirectoryShallow(directory, destinationPath);

                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Data files copied.");

                    // Import the objects.
                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "Importing objects for system '{0}'...",
                        sourceRigelSystem);

                    // Single mode only imports objects: it creates no systems, saves no layout and
                    // imports no properties.
                    var errors = transferFileImporter.Import(transferFolder, sourceRigelSystem, false);
                    if (errors > 0)
                    {
                        Trace.TraceEvent(
                            TraceEventType.Error,
                            0,
                            "Importing objects for system '{0}' failed with {1} errors.",
                            sourceRigelSystem,
                            errors);
                        return (int)ExitCode.TransferError;
                    }

                    Trace.TraceEvent(
                        TraceEventType.Information,
                        (int)ExitCode.Success,
                        "All objects imported.");
                    
                }
            }
            catch (Exception ex)
            {
                // AggregateMessages flattens the exception's messages into one string; the finally
                // block still runs after this return.
                Trace.TraceEvent(
                    TraceEventType.Error,
                    0,
                    "An unknown error occurred: {0}", ex.AggregateMessages());
                return (int)ExitCode.UnknownError;
            }
            finally
            {
                // Cleanup.
                try
                {
                    // Each recorded folder is deleted recursively. The try wraps the whole loop,
                    // so the first failed delete skips every remaining folder, and that failure
                    // never changes the exit code.
                    foreach (var directory in directoriesToDelete)
                    {
                        Directory.Delete(directory, true);
                    }
                }
                catch (Exception)
                {
                    // Ignore.
                }
            }

            // Reached only after every step of the chosen mode has succeeded.
            return (int)ExitCode.Success;
        }

        /// <summary>
        /// Copies all the files from a directory to a new destination directory.
        /// </summary>
        /// <param name="source">Source directory to search for files from.</param>
        /// <param name="destination">Destination directory to copy files to.</param>
        public static void CopyDirectoryShallow(string source, string destination)
        {
            // Note: We only look for files in the root directory, as subfolders are not used in the ContentXml structure.
            foreach (var filepath in Directory.GetFiles(source))
            {
                // Derive filename from source path
                var fileName = Path.GetFileName(filepath);

                // Combine destination path with filename to create new path
                var destFileName = Path.Combine(destination, fileName ?? string.Empty);

                // Copy file to destination
                File.Copy(filepath, destFileName);
            }
        }

        /// <summary>
        /// Chosen from the arguments: /alias selects Full and /system selects Single.
        /// </summary>
        private enum ImportType
        {
            Full, // Full import
            Single, // Single-system import
        }

        /// <summary>
        /// Main returns these values as the process exit code, and any nonzero value means failure.
        /// </summary>
        private enum ExitCode
        {
            /// <summary>
            /// Also returned for an empty import directory and for an export that lists no systems.
            /// </summary>
            Success = 0,
            /// <summary>
            /// Returned for any exception that reaches the outer catch, such as duplicate system
            /// OIds in content.xml.
            /// </summary>
            UnknownError = 1,
            /// <summary>
            /// Returned only when argument validation throws ArgumentException.
            /// </summary>
            ArgumentError = 2,
            /// <summary>
            /// Covers a missing import directory, a missing content.xml, and a transfer folder that
            /// already exists.
            /// </summary>
            FileError = 3,
            /// <summary>
            /// Covers object import errors, failed property imports, and an unknown target system
            /// in single mode.
            /// </summary>
            TransferError = 4
        }
    }
}
