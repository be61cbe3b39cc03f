/*
 * Removes stacks, envelopes, requests, communications, correspondences and processes, together
 * with their files under the configured storage folder, once they are deleted or older than a
 * cleanup delay, and accounts some completed requests. CleanUpAndAccount runs five passes in a
 * fixed order, and each pass creates its own DBAccess from the repository alias and disposes it.
 * LoadPrivate must run first, because it sets the user, the delay and the accounter that the
 * passes read. Where files belong to a row, their files are deleted before the row, so a failed
 * file deletion keeps the row for a later run. A failure on one item is logged and rolled back. A
 * failure in a whole pass is rethrown and skips the passes after it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using IxleRen.Common.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Odin.Utils;
using IxleRen.Security.Types;

namespace IxleRen.CCM {
  /// <summary>
  /// Component responsible for cleaning up data which is no longer used past a set grace time.
  /// </summary>
  public class GarbageCollectionComponent : ComponentWithContext, IGarbageCollection {
    /// <summary>
    /// The category and the two tokens identify the exceptions raised here: a missing user in
    /// LoadPrivate and a failed request pass.
    /// </summary>
    private const string CcmGarbageCollectionCategory = "CcmGarbageCollection";
    private const string ErrorTokenMissingUser = "MissingUser";
    private const string ErrorTokenRequestCleanup = "RequestCleanup";
    /// <summary>
    /// The principal's UserId attribute, handed to every OdinStack that the stack pass loads.
    /// </summary>
    private string _user;
    /// <summary>
    /// Grace period in minutes, compared with the TotalMinutes of elapsed UTC time. With 60, an
    /// item finished 59.5 minutes ago is kept and one finished 60 minutes ago is removed. It stays
    /// 0 until LoadPrivate runs.
    /// </summary>
    private int _cleanUpDelay;
    /// <summary>
    /// Created in LoadPrivate and used only by the request pass, for accounting.
    /// </summary>
    private Accounter _accounter;
    /// <summary>
    /// Limit handed to both process queries in every batch of DeleteUnusedProcesses.
    /// </summary>
    private const int MaxNrOfProcessRecordsToDelete = 1000;

    /// <summary>
    /// Creates a new instance of <see cref="GarbageCollectionComponent"/>.
    /// </summary>
    public GarbageCollectionComponent() : base(false) { }

    /// <summary>
    /// Requires the current thread principal to be an ICalvetroPrincipal; the cleanup delay is read
    /// once here, in minutes.
    /// </summary>
    protected override void LoadPrivate() {
      // The as cast gives null both when no principal is set and when it is of another type, so
      // both cases end in the exception below.
      var userPrincipal = Thread.CurrentPrincipal as ICalvetroPrincipal;
      if (userPrincipal == null) {
        throw new IxleRenException(CcmGarbageCollectionCategory, ErrorTokenMissingUser, "Unable to determine current user.");
      }
      _user = userPrincipal.User.GetAttribute("UserId");

      // The delay comes from the system info of the process manager's repository system.
      SystemInfo systemInfo = RepositoryService.GetSystemInfo(fProcessManager.RepositoryReference.SystemOId);
      _cleanUpDelay = systemInfo.CleanUpDelay;

      // The accounter receives this component and its trace source.
      _accounter = new Accounter(this, Trace);
    }

    /// <summary>
    /// There is nothing to release here, because every pass creates and disposes its own data
    /// access object.
    /// </summary>
    protected override void CleanupPrivate(bool disposing) { }

    /// <summary>
    /// Delete finished stacks after the configured cleanup delay. Also removes associated print files.
    /// </summary>
    private void DeleteStacks() {
      Trace.TraceInformation("Starting Garbage Collection on stacks.");
      // Counts only committed stack deletions. The finally block reports it even when the pass
      // fails.
      long removeCount = 0;
      // Declared outside the try so that the finally block can dispose the stack held here when
      // the pass ends.
      OdinStack stack = null;
      DatabaseAlias databaseAlias = RepositoryService.GetDatabaseAlias(AliasReference, false);
      DBAccess localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(databaseAlias);
      try {
				Trace.TraceEvent(TraceEventType.Verbose, 10, "Starting Garbage Collection with select = {0}", DBAccess.DeletableStacksSelect);
				// Candidate stack ids. The status and age checks below decide which of them are
				// removed.
				var stackIds = localDbLayer.SelectDeletableStackIds();
        foreach (Int64 stackId in stackIds) {
          // Each stack is loaded in a short transaction of its own, committed before any file or
          // delete work.
          localDbLayer.StartTransaction();
          stack = new OdinStack(databaseAlias, stackId, _user);
          stack.Load(localDbLayer);
          localDbLayer.CommitTransaction();
          // Stays 0 for stacks that are neither Finished nor Deleted, so such a stack passes the
          // check below only when the delay is 0 or less.
          double minutes = 0;
          DateTime now = DateTime.UtcNow;
          if (stack.ItemStatus == ItemStatus.Finished) {
            // A finished stack without a finish time cannot be aged. It is skipped with a warning
            // and left in place.
            if (!stack.FinishedAt.HasValue) {
              Trace.TraceEvent(TraceEventType.Warning, 0, "Stack {0} was finished, but has no finish time.", stack.StackId);
              continue;
            }
            DateTime finished = stack.FinishedAt.Value;
            // Example: finished at 10:00 UTC and now 11:30 UTC gives 90 minutes, which reaches a
            // 60-minute delay.
            minutes = now.Subtract(finished).TotalMinutes;
            Trace.TraceEvent(TraceEventType.Verbose, 0, "Current time = {0} Finished time = {1}. Cleanup delay ({2} minutes)", now, finished, _cleanUpDelay);
          }
          // Deleted stacks are removed whatever their age. Finished ones are removed only once the
          // delay is reached.
          if (stack.ItemStatus == ItemStatus.Deleted || minutes >= _cleanUpDelay) {
            try {
              // remove files
              string filePath = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.PrintFile(stack.StackId, "unknown"));
              string dir = Path.GetDirectoryName(filePath);
              if (dir == null) {
                throw new CcmException("Unable to determine directory for file '{0}'.", filePath);
              }
              if (Directory.Exists(dir)) {
                // string.Join enumerates the lazy Where, so every matching file gets a delete
                // attempt. The names of the files that failed are collected.
                string failedToDelete = string.Join(", ", Directory.EnumerateFiles(dir, Path.GetFileNameWithoutExtension(filePath) + ".*", SearchOption.TopDirectoryOnly).Where(file => !DeleteFile(file)));
                if (!string.IsNullOrEmpty(failedToDelete)) {
                  // Throwing here skips the database delete, so the stack row stays and its files
                  // are tried again on a later run. The catch below handles it.
                  throw new CcmException("Failed to delete the following print file(s): {0}", failedToDelete);
                }
              }
              // if files are removed, remove db entry
							localDbLayer.StartTransaction();
              // The stack is locked and deleted inside the same transaction.
              stack.LockStack(localDbLayer);
							Trace.TraceEvent(TraceEventType.Verbose, 10, "delete stack with id {0}", stack.StackId);
              stack.Delete(localDbLayer, true);
              removeCount++;
              localDbLayer.CommitTransaction();
            } catch (Exception ex) {
              // A failure on one stack is logged and rolled back, and the loop moves on to the
              // next id.
              Trace.TraceEvent(TraceEventType.Information, 10, "Error while deleting Stack: {0}", ex.Message);
              localDbLayer.RollbackTransaction();
            }
          }
          else {
						Trace.TraceEvent(TraceEventType.Verbose, 0, "Delay not yet reached.");
          }
        }
      }
      catch (Exception e) {
				// A failure outside the per-stack try, such as selecting ids or loading a stack,
				// is logged, rolled back and rethrown, so the later passes of CleanUpAndAccount do
				// not run.
				Trace.TraceEvent(TraceEventType.Error, 10, "Error while deleting Stacks: {0}", Env.ConvertExceptionToXml(e));
        localDbLayer.RollbackTransaction();
        throw;
      }
      finally {
        if (localDbLayer != null) {
          localDbLayer.Dispose();
        }

        if (stack != null) {
          stack.Dispose();
        }
        // The deletion count is reported whether or not the pass succeeded.
        Trace.ForceTraceInformation("Finished Garbage Collection on stacks. Deleted {0} stacks.", removeCount);
      }
    }

    /// <summary>
    /// Delete envelopes without any remaining jobs.
    /// </summary>
    private void DeleteAbandonedEnvelopes() {
      Trace.TraceInformation("Starting Garbage Collection on envelopes.");
      long removeCount = 0;
      DatabaseAlias databaseAlias = RepositoryService.GetDatabaseAlias(AliasReference, false);
      DBAccess localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(databaseAlias);
      try {
				Trace.TraceEvent(TraceEventType.Verbose, 10, "Starting Garbage Collection with select = {0}", DBAccess.DeletableEnvelopesSelect);
				// The selection query alone decides which envelopes are abandoned.
				var enveloperIds = localDbLayer.SelectDeletableEnvelopeIds();
        foreach (Int64 envelopeId in enveloperIds) {
          try {
            // One transaction per envelope covers its processes, its jobs and the envelope row. A
            // failure rolls back all three, but job files already removed by the cleaners stay
            // removed.
            localDbLayer.StartTransaction();

            // Processes of the envelope go first, each with its jobs and job files.
            foreach (string processId in localDbLayer.SelectProcessesFromEnvelope(envelopeId)) {
              DeleteProcessRecordSelected(localDbLayer, processId);
            }
            // Then the jobs that reference the envelope directly are deleted.
            DeleteEnvelopeJobs(localDbLayer, envelopeId);
            // The envelope row is deleted last, after every job that references it.
            localDbLayer.DeleteOdinRecord("ODIN_ENVELOPE", "ODE_ID", envelopeId);
            removeCount++;
            localDbLayer.CommitTransaction();
          }
          catch (Exception ex) {
            Trace.TraceEvent(TraceEventType.Information, 10, "Error while deleting envelope: {0}", ex.Message);
            localDbLayer.RollbackTransaction();
          }
        }
      }
      catch (Exception ex) {
				// Failures outside the per-envelope try end the pass and are rethrown to
				// CleanUpAndAccount.
				Trace.TraceEvent(TraceEventType.Error, 10, "Error while deleting Envelopes: {0}", Env.ConvertExceptionToXml(ex));
        throw;
      }
      finally {
        if (localDbLayer != null) {
          localDbLayer.Dispose();
        }
        Trace.ForceTraceInformation("Finished Garbage Collection on envelopess. Deleted {0} envelopes.", removeCount);
      }
    }

    /// <summary>
    /// A request is removed only after all of its correspondences are removed, and a correspondence
    /// only after all of its communications are removed. Whatever is not yet removable blocks its
    /// parents until a later run.
    /// </summary>
    private void DeleteFinishedRequests() {
      Trace.TraceInformation("Starting Garbage Collection on requests.");
      long removeCount = 0;
      DatabaseAlias databaseAlias = RepositoryService.GetDatabaseAlias(AliasReference, false);
      DBAccess localDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(databaseAlias);
      try {
        // The connection is checked before the selection and the loops that follow.
        localDbLayer.CheckConnection();
        var requests = localDbLayer.SelectDeletableRequests();
        foreach (var request in requests) {
          // Turns false once any correspondence of this request survives. The request row and its
          // files are then kept.
          bool requestFinished = true;
          var correspondences = localDbLayer.BomGetReferencingRecordIds<DbRegisteredCorrespondance, DbRequest>(request.Id);
          foreach (var correspondenceId in correspondences) {
            // Turns false as soon as any communication of this correspondence is kept or fails to
            // delete.
            bool garbageCollectionPossible = true;
            var printCommunications = localDbLayer.BomGetReferencingRecords<DbPrintCommunication, DbRegisteredCorrespondance>(correspondenceId);
            var eCommunications = localDbLayer.BomGetReferencingRecords<DbElectronicCommunication, DbRegisteredCorrespondance>(correspondenceId);
            // Print and electronic communications are handled through their common DbCommunication
            // type. Only the record deletion below depends on the concrete type.
            var communications = printCommunications.Concat<DbCommunication>(eCommunications);
            foreach (DbCommunication communication in communications) {
              // A communication with neither a finish nor an abandon time cannot be aged, even
              // when its status is Deleted. It is skipped and blocks its correspondence.
              if (communication.FinishAt == null) {
                if (communication.AbandonedAt == null) {
                  Trace.TraceEvent(TraceEventType.Warning, 0, "Print Communication {0} was finished, but has no finish or abandon time.", communication.Id);
                  garbageCollectionPossible = false;
                  continue;
                }
              }
              DateTime now = DateTime.UtcNow;
              DateTime finished = now;
              bool readyForDeletion;
              // Deleted communications skip the age check. Otherwise FinishAt is used, or the
              // abandon time of an abandoned but unfinished communication.
              if (communication.ItemStatus == ItemStatus.Deleted) {
                readyForDeletion = true;
              }
              else {
                // Example: FinishAt null and AbandonedAt 08:00 means the age counts from 08:00.
                // When both are set, FinishAt wins.
                finished = (communication.FinishAt ?? communication.AbandonedAt).Value;
                readyForDeletion = now.Subtract(finished).TotalMinutes >= _cleanUpDelay;
              }
              if (readyForDeletion) {
                //remove files, depending on type
                bool deletionSuccess = DeleteCommunicationFiles(communication.RegCorrespondenceId, communication.Id, communication.Label);
                // When a file fails, the record deletion below still runs, but it keeps the
                // communication row.
                if (!deletionSuccess) {
                  garbageCollectionPossible = false;
                }

                try {
                  // One transaction per communication, so one failure does not undo the others.
                  localDbLayer.StartTransaction();
                  if (communication is DbPrintCommunication) {
                    DeleteDbPrintCommunicationRecords(deletionSuccess, communication.Id, localDbLayer);
                  }
                  else {
                    DeleteDbECommunicationRecords(deletionSuccess, communication.Id, localDbLayer);
                  }

                  localDbLayer.CommitTransaction();
                }
                catch (Exception ex) {
                  // A database failure is rolled back, and the correspondence and request stay for
                  // a later run. Files deleted just before this stay deleted.
                  Trace.TraceEvent(TraceEventType.Error, 10, "Error while deleting communication with ID {0}: {1}", communication.Id, Env.ConvertExceptionToXml(ex));
                  garbageCollectionPossible = false;
                  localDbLayer.RollbackTransaction();
                }
              }
              else {
                //will not be deleted is it is not ready
                garbageCollectionPossible = false;  
                Trace.TraceEvent(TraceEventType.Verbose, 0, "Current time = {0} Finished time = {1}. Cleanup delay ({2} minutes) not yet reached for communication with ID {3}.", now, finished, _cleanUpDelay, communication.Id);
              }
            }

            // Only when every communication was removed are the correspondence files deleted. The
            // correspondence row is removed only if those files are all gone.
            if (garbageCollectionPossible) {
              var deletionSuccess = DeleteCorrespondenceFiles(correspondenceId, request.Id);
              if (deletionSuccess) {
                localDbLayer.BomDeleteRecord<DbRegisteredCorrespondance>(correspondenceId);
              }
              else {
                requestFinished = false;
              }
            }
            else {
              requestFinished = false;
            }
          }
          
          // The && short-circuits, so request files are attempted only once every correspondence
          // is gone. The row is deleted only when those files are gone too.
          if (requestFinished && DeleteRequestFiles(request.Id)) {
            localDbLayer.BomDeleteRecord<DbRequest>(request.Id);
            // Accounting happens only for requests that are Deleted or have abandoned
            // communications or correspondences. Other completed requests are removed without
            // accounting here.
            if (request.ItemStatus == ItemStatus.Deleted || request.AbandonedCommunications > 0 || request.AbandonedCorrespondences > 0) {
              Trace.TraceInformation(string.Format("Accounting the completion of request with id {0} (with abandoned items).", request.Id));
              _accounter.AccountRequestCompletion(request);
            }
            removeCount++;
          }
        }

        Trace.ForceTraceInformation(string.Format("Finished Garbage Collection on Requests. Cleaned up {0} requests.",removeCount));
      }
      catch (Exception exception) {
        // Any failure in the pass is wrapped with the RequestCleanup token, traced, marked handled
        // and thrown. This ends CleanUpAndAccount before the process and folder passes.
        var error = new ComponentException(CcmGarbageCollectionCategory, ErrorTokenRequestCleanup, string.Empty, exception, "Error while cleaning up Requests.");
        Trace.TraceData(TraceEventType.Error, 10, error);
        error.SetHandled();
        throw error;
      }
      finally {
        if (localDbLayer != null) {
          localDbLayer.Dispose();
        }
      }
    }

    private void DeleteUnusedProcesses() {
      long removeCount = 0;
      Trace.TraceEvent(TraceEventType.Information, 0, "Starting Garbage Collection for unused processes, max set to {0}.", MaxNrOfProcessRecordsToDelete);
      int removedCount;
      // Processes are removed in batches of at most MaxNrOfProcessRecordsToDelete until a batch
      // deletes nothing; a batch returns only what it committed, so a failing one ends the loop
      // once nothing else is deleted.
      do {
        // Each batch creates and disposes its own data access object.
        removedCount = DeleteProcessRecords(MaxNrOfProcessRecordsToDelete);
        Trace.TraceEvent(TraceEventType.Verbose, 10, string.Format("Deleted {0} processes.", removedCount));
        removeCount += removedCount;
      } while (removedCount > 0);

      Trace.ForceTraceInformation("Finished Garbage Collection for processes. Deleted {0} processes total.", removeCount);
    }

    /// <summary>
    /// Clean up files for processed data, account for requests that have not been accounted for yet.
    /// </summary>
    public void CleanUpAndAccount() {
      // The order matters: the envelope pass deletes processes itself before the general process
      // sweep, and the empty-folder sweep runs last so it sees folders emptied earlier in this
      // run. An exception from any pass skips all later ones.
      DeleteStacks();
      DeleteAbandonedEnvelopes();
      DeleteFinishedRequests();
      DeleteUnusedProcesses();
      RemoveEmptyStorageFolders();
    }

    /// <summary>
    /// Both print and electronic communications get every path tried: the cover-letter folders and
    /// zips plus the metadata file. The result is true only if each path is deleted or absent.
    /// </summary>
    private bool DeleteCommunicationFiles(long correspondenceId, long communicationId, string label) {
      List<string> files = new List<string>();
      List<string> folders = new List<string>();
      string bundlingCoverFolder = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.BundlingCoverLetterFolder(communicationId));
      folders.Add(bundlingCoverFolder);
      string bundlingCoverLetterPackFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.BundlingCoverLetterZip(communicationId));
      files.Add(bundlingCoverLetterPackFile);
      string communicationCoverLetterFolder = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.CommunicationCoverLetterFolder(correspondenceId, label));
      folders.Add(communicationCoverLetterFolder);
      string communicationCoverLetterPackFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.CommunicationCoverLetterZip(correspondenceId, label));
      files.Add(communicationCoverLetterPackFile);
      string eCommunicationMetadataFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.ElectronicCommunicationMetadataFile(communicationId));
      files.Add(eCommunicationMetadataFile);
      return DeleteAll(files, folders);
    }

    /// <summary>
    /// Deletes the document pack folder, its zip and the imports file of the correspondence. The
    /// result is true only if all three are deleted or absent.
    /// </summary>
    private bool DeleteCorrespondenceFiles(long correspondenceId, long requestId) {
      List<string> files = new List<string>();
      List<string> folders = new List<string>();
      string documentPackFolder = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackFolder(correspondenceId));
      folders.Add(documentPackFolder);
      string documentPackPack = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackZip(correspondenceId));
      files.Add(documentPackPack);
      string docbridgeResultFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.ImportsFile(requestId, correspondenceId));
      files.Add(docbridgeResultFile);
      return DeleteAll(files, folders);
    }

    private bool DeleteRequestFiles(long requestId) {
      //Assumes that there is no compression in place right now, but there could be
      List<string> files = new List<string>();
      string requestXmlFile = Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.RequestFile(requestId));
      files.Add(requestXmlFile);
      // The same path with its extension replaced by .zip, so a compressed copy is removed as well
      // if one exists.
      string requestXmlFileCompressed = Path.ChangeExtension(requestXmlFile, ".zip");
      files.Add(requestXmlFileCompressed);
      return DeleteAll(files, Enumerable.Empty<string>());
    }

    /// <summary>
    /// Every path is tried even after a failure, files first and then folders. One failure is
    /// enough to make the result false.
    /// </summary>
    private bool DeleteAll(IEnumerable<string> files, IEnumerable<string> folders) {
      bool allDeleted = true;
      foreach (string file in files) {
        if (!DeleteFile(file)) {
          allDeleted = false;
        }
      }
      foreach (string folder in folders) {
        if (!DeleteFolder(folder)) {
          allDeleted = false;
        }
      }
      return allDeleted;
    }

    /// <summary>
    /// File.Delete does not throw for a missing file, and a missing directory is caught below, so
    /// absent files count as deleted. I/O and permission errors give false. Other exceptions, such
    /// as an invalid path, reach the caller.
    /// </summary>
    private bool DeleteFile(string filePath) {
      Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting File: {0}", filePath);
      try {
        File.Delete(filePath);
        return true;
      }
      catch (DirectoryNotFoundException) {
        Trace.TraceEvent(TraceEventType.Verbose, 10, "Part of the path could not be found. This file does not exist.");
        return true;
      }
      catch (IOException ex) {
        Trace.TraceEvent(TraceEventType.Information, 0, "Failure to delete file {0} during Garbage Collection with reason: {1}. Retrying during the next Garbage Collection Cycle.", filePath, ex.Message);
      }
      catch (UnauthorizedAccessException ex1) {
        Trace.TraceEvent(TraceEventType.Information, 0, "Failure to delete file {0} during Garbage Collection with reason: {1}. Check permissions.", filePath, ex1.Message);
      }
      return false;
    }

    /// <summary>
    /// Deletes recursively, contents included. A folder that is already gone counts as deleted, and
    /// I/O and permission errors give false.
    /// </summary>
    private bool DeleteFolder(string folderPath) {
      Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting Folder: {0}", folderPath);
      try {
        Directory.Delete(folderPath, true);
        return true;
      }
      catch (DirectoryNotFoundException) {
        Trace.TraceEvent(TraceEventType.Verbose, 10, "Part of the path could not be found. This folder does not exist.");
        return true;
      }
      catch (IOException ex) {
        Trace.TraceEvent(TraceEventType.Information, 0, "Failure to delete folder '{0}' during Garbage Collection with reason: {1}. Retrying during the next Garbage Collection Cycle.", folderPath, ex.Message);
      }
      catch (UnauthorizedAccessException ex1) {
        Trace.TraceEvent(TraceEventType.Information, 0, "Failure to delete folder '{0}' during Garbage Collection with reason: {1}. Check permissions", folderPath, ex1.Message);
      }
      return false;
    }

    /// <summary>
    /// The slot rows always go. The communication row is kept when files remain, so a later run
    /// finds it and retries the file deletion.
    /// </summary>
    private void DeleteDbECommunicationRecords(bool allFilesDeleted, long communicationId, DBAccess localDbLayer) {
      Trace.TraceEvent(TraceEventType.Verbose, 10, "Delete Electronic Communication database records for communication with id {0}.", communicationId);
      localDbLayer.BomDeleteReferencingRecords<DbElectronicCommunicationSlot, DbElectronicCommunication>(communicationId);
      if (allFilesDeleted) {
        localDbLayer.BomDeleteRecord<DbElectronicCommunication>(communicationId);
      }
    }

		/// <summary>
		/// Representation rows are deleted before document rows. The communication row itself is
		/// deleted only when all of its files were removed.
		/// </summary>
		private void DeleteDbPrintCommunicationRecords(bool allFilesDeleted, long communicationId, DBAccess localDbLayer) {
			Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting Print Communication database records for communication with id {0}.", communicationId);
			localDbLayer.BomDeleteReferencingRecords<DbPrintCommunicationDocumentRepresentation, DbPrintCommunication>(communicationId);
			localDbLayer.BomDeleteReferencingRecords<DbPrintCommunicationDocument, DbPrintCommunication>(communicationId);
			if (allFilesDeleted) {
				localDbLayer.BomDeleteRecord<DbPrintCommunication>(communicationId);
			}
    }

    /// <summary>
    /// Returns the number of processes without jobs and with status 'deleted' deleted.
    /// </summary>
    private int DeleteProcessRecordsWithoutJobs(DBAccess dbLayer, int maximumCountOfRecordsToDelete) {
      // Stays 0 when the delete fails, so a failed step adds nothing to the batch total of the
      // caller.
      int countOfDeletedRows = 0;
      try {
        string query = dbLayer.DeleteProcessesWithoutJobsQuery(maximumCountOfRecordsToDelete);
        Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting processes without jobs using: {0}", query);
        // The shared DBCommand is reused, so its parameters are cleared to keep leftovers from
        // earlier use off this text query.
        DbCommand dbCommand = dbLayer.DBCommand;
        dbCommand.CommandText = query;
        dbCommand.CommandType = CommandType.Text;
        dbCommand.Parameters.Clear();

        // This delete has its own transaction, committed before DeleteProcessRecords starts its
        // own.
        dbLayer.StartTransaction();
        countOfDeletedRows = dbCommand.ExecuteNonQuery();
        dbLayer.CommitTransaction();
      }
      catch (Exception ex) {
        Trace.TraceEvent(TraceEventType.Information, 10, "Error while deleting process records without jobs: {0}", Env.ConvertExceptionToXml(ex));
        dbLayer.RollbackTransaction();
      }

      return countOfDeletedRows;
    }

    /// <summary>
    /// Deletes the process with the provided process ID. Returns number of affected rows.
    /// </summary>
    private int DeleteProcessRecordSelected(DBAccess dbLayer, string procId) {
      int countOfDeletedRows = 0;
      Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting process with id {0}.", procId);
      // One cleaner deletes every job's files and then, after the rows are gone, the empty
      // directories.
      OdinJobFileCleaner jobFileCleaner = new OdinJobFileCleaner();
      // Uses an additional command because DeleteProcessRecords still has a reader open on the
      // shared DBCommand while calling this method.
      using (DbCommand dbCommandCheck = dbLayer.CreateAdditionalCommand()) {
        dbCommandCheck.CommandText = dbLayer.DeletableJobsSelectQuery(procId);
        dbCommandCheck.CommandType = CommandType.Text;

        using (DbDataReader dataReaderCheck = dbCommandCheck.ExecuteReader(CommandBehavior.SingleResult)) {
          int colIdIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_ID");
          int colFileNameIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_FILENAME");
          int colFileRenditionIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_RENDITION");
          int colFileAttachmentIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_EMAIL_ATTACHMENT");

          while (dataReaderCheck.Read()) {
            long colJobId = dataReaderCheck.GetInt64(colIdIndex);
            Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting job with id {0}.", colJobId);
            string jobFilename;
            string jobRenditionFilename;
            string jobAttachmentFilename;

            // NULL columns become null file names and are passed to the cleaner as they are.
            jobFilename = dataReaderCheck.IsDBNull(colFileNameIndex) ? null : dataReaderCheck.GetString(colFileNameIndex);
            jobRenditionFilename = dataReaderCheck.IsDBNull(colFileRenditionIndex) ? null : dataReaderCheck.GetString(colFileRenditionIndex);
            jobAttachmentFilename = dataReaderCheck.IsDBNull(colFileAttachmentIndex) ? null : dataReaderCheck.GetString(colFileAttachmentIndex);

            jobFileCleaner.DeleteJobFiles(colJobId, jobFilename, jobRenditionFilename, jobAttachmentFilename, null);
          }
        }
      }

      // final deletion of the process and all job records
      string escapedProcId = procId == null ? null : procId.Replace("'", "''");
      // procId goes inside a quoted SQL literal, with single quotes doubled first: a'b becomes
      // a''b.
      using (DbCommand dbCommandDelete = dbLayer.CreateAdditionalCommand()) {
        dbCommandDelete.CommandType = CommandType.Text;
        // Job rows go before the process row. No transaction is started here, so both deletes
        // belong to the caller's transaction.
        dbCommandDelete.CommandText = string.Format("DELETE FROM ODIN_JOB WHERE ODJ_PROCESS_ID = '{0}'", escapedProcId);
        dbCommandDelete.ExecuteNonQuery();
        dbCommandDelete.CommandText = string.Format("DELETE FROM ODIN_PROCESS WHERE ODP_ID = '{0}'", escapedProcId);
        // Only rows removed from the process table are counted. Job rows are not.
        countOfDeletedRows += dbCommandDelete.ExecuteNonQuery();
      }
      jobFileCleaner.DeleteEmptyDirectories();
      return countOfDeletedRows;
    }

    /// <summary>
    /// Follows the same pattern as DeleteProcessRecordSelected, keyed by the envelope id. The id is
    /// a long, so it is concatenated into the SQL directly. It runs inside the envelope transaction
    /// of the caller.
    /// </summary>
    private void DeleteEnvelopeJobs(DBAccess dbLayer, long envelopeId) {
      OdinJobFileCleaner jobFileCleaner = new OdinJobFileCleaner();
      using (DbCommand dbCommandCheck = dbLayer.CreateAdditionalCommand()) {
        dbCommandCheck.CommandText = "SELECT * FROM ODIN_JOB WHERE ODJ_ENV_ID = " + envelopeId;
        dbCommandCheck.CommandType = CommandType.Text;

        using (DbDataReader dataReaderCheck = dbCommandCheck.ExecuteReader(CommandBehavior.SingleResult)) {
          int colIdIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_ID");
          int colFileNameIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_FILENAME");
          int colFileRenditionIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_RENDITION");
          int colFileAttachmentIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReaderCheck, "ODJ_EMAIL_ATTACHMENT");

          while (dataReaderCheck.Read()) {
            long colJobId = dataReaderCheck.GetInt64(colIdIndex);
            Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting job with id {0}.", colJobId);
            string jobFilename;
            string jobRenditionFilename;
            string jobAttachmentFilename;

            jobFilename = dataReaderCheck.IsDBNull(colFileNameIndex) ? null : dataReaderCheck.GetString(colFileNameIndex);
            jobRenditionFilename = dataReaderCheck.IsDBNull(colFileRenditionIndex) ? null : dataReaderCheck.GetString(colFileRenditionIndex);
            jobAttachmentFilename = dataReaderCheck.IsDBNull(colFileAttachmentIndex) ? null : dataReaderCheck.GetString(colFileAttachmentIndex);

            jobFileCleaner.DeleteJobFiles(colJobId, jobFilename, jobRenditionFilename, jobAttachmentFilename, null);
          }
        }
      }

      // final deletion of all job records
      using (DbCommand dbCommandDelete = dbLayer.CreateAdditionalCommand()) {
        dbCommandDelete.CommandType = CommandType.Text;
        dbCommandDelete.CommandText = "DELETE FROM ODIN_JOB WHERE ODJ_ENV_ID = " + envelopeId;
        dbCommandDelete.ExecuteNonQuery();
      }
      jobFileCleaner.DeleteEmptyDirectories();
    }

    /// <summary>
    /// Runs two steps with separate transactions: processes without jobs, then processes selected
    /// as deletable. Their counts are added together.
    /// </summary>
    private int DeleteProcessRecords(int maximumCountOfRecordsToDelete) {
      int result;
      DatabaseAlias databaseAlias = RepositoryService.GetDatabaseAlias(AliasReference, false);
      DBAccess dbLayer = DBAccessFactory.CreateConcreteDataAccessObject(databaseAlias);
      try {
        result = DeleteProcessRecordsWithoutJobs(dbLayer, maximumCountOfRecordsToDelete);
        // The selection query receives the same limit as the delete before it.
        string query = dbLayer.DeletableProcessesSelectQuery(maximumCountOfRecordsToDelete);
        Trace.TraceEvent(TraceEventType.Verbose, 10, "Deleting processes with state delete using: {0}", query);
        DbCommand dbCommand = dbLayer.DBCommand;
        dbCommand.CommandText = query;
        dbCommand.CommandType = CommandType.Text;
        dbCommand.Parameters.Clear();

        try {
          dbLayer.CheckConnection();
          dbLayer.StartTransaction();
          int deletedInTransaction = 0;
          using (DbDataReader dataReader = dbCommand.ExecuteReader(CommandBehavior.SingleResult)) {
            int procIdIndex = DatabaseUtil.GetColumnOrdinalFromDataReader(dataReader, "ODP_ID");
            while (dataReader.Read()) {
              string procId = dataReader.GetString(procIdIndex);
              // Every selected process is deleted inside one transaction while the reader is still
              // open. A failure rolls back all rows of the batch, but job files already removed
              // stay removed.
              deletedInTransaction += DeleteProcessRecordSelected(dbLayer, procId);
            }
          }
          dbLayer.CommitTransaction();
          // Counted only once committed, so a rolled-back batch does not keep the caller's loop going.
          result += deletedInTransaction;
        }
        catch (Exception ex) {
          Trace.TraceEvent(TraceEventType.Information, 10, "Error while deleting process records with state 'delete': {0}", Env.ConvertExceptionToXml(ex));
          dbLayer.RollbackTransaction();
        }
      }
      finally {
        // Disposed even when building or running the queries throws outside the inner try.
        DisposeUtil.DisposeIfNotNull(dbLayer);
      }

      return result;
    }

    /// <summary>
    /// One data access object serves all six folder sweeps and is disposed when they finish.
    /// </summary>
    private void RemoveEmptyStorageFolders() {
      DatabaseAlias databaseAlias = RepositoryService.GetDatabaseAlias(AliasReference, false);
      DBAccess dbLayer = DBAccessFactory.CreateConcreteDataAccessObject(databaseAlias);
      try {
        // Each storage type is paired with the table and id column whose records may still use its
        // indexed subfolders.
        RemoveEmptyStorageFolders("BundlingCoverLetters", "PRINT_COMMUNICATION", "PC_ID", dbLayer);
        RemoveEmptyStorageFolders("CommunicationCoverLetters", "REGISTERED_CORRESPONDENCE", "REC_ID", dbLayer);
        RemoveEmptyStorageFolders("DocumentPacks", "REGISTERED_CORRESPONDENCE", "REC_ID", dbLayer);
        RemoveEmptyStorageFolders("ElectronicCommunications", "E_COMMUNICATION", "EC_ID", dbLayer);
        RemoveEmptyStorageFolders("PrintFiles", "ODIN_STACK", "ODS_ID", dbLayer);
        RemoveEmptyStorageFolders("Requests", "REQUEST", "REQ_ID", dbLayer);
      }
      finally {
        DisposeUtil.DisposeIfNotNull(dbLayer);
      }
    }

    /// <summary>
    /// Sweeps the numbered subfolders of one storage type and deletes those that are empty and
    /// whose id range has no rows left in the table. Failures are logged as warnings and never
    /// thrown.
    /// </summary>
    private void RemoveEmptyStorageFolders(string type, string databaseTableName, string databaseIdColumnName, DBAccess dbLayer) {
      try {
        SortedList<Int64, DirectoryInfo> indexedSubfolders = GetIndexedSubfolders(Path.Combine(Context.Config.Settings.StorageFolder, type));
        // The loop stops one short of the end, so the folder with the highest id is never
        // examined. A type with only one folder is skipped entirely.
        for (int folderPosition = 0; folderPosition < (indexedSubfolders.Count - 1); folderPosition++) {
          Int64 id = indexedSubfolders.Keys[folderPosition];
          DirectoryInfo directory = indexedSubfolders.Values[folderPosition];
          try {
            // Only folders with no files or subfolders are considered.
            bool empty = !directory.EnumerateFileSystemInfos().Any();
            if (empty) {
              // Integer division gives the id range tied to a folder name: folder 200 gives (199 /
              // 100) * 100 = 100, so ids 100 to 99 + 100 = 199. Folder 1 gives 0 to 99.
              long rangeFrom = ((id - 1) / 100) * 100;
              long rangeTo = rangeFrom + 99;
              // The folder is deleted only when the table has no rows with ids in that range.
              bool foundRecords = dbLayer.CountRecordsInRange(databaseTableName, databaseIdColumnName, rangeFrom, rangeTo) > 0;
              if (!foundRecords) {
                DeleteFolder(directory.FullName);
              }
            }
          }
          catch (Exception exception) {
            // A failure on one folder is logged, and the loop goes on to the next folder.
            Trace.TraceData(TraceEventType.Warning, 0, string.Format("Unable to analyze or clean-up indexed subfolder '{0}' due to: {1}", directory.FullName, exception.Message));
          }
        }
      }
      catch (Exception exception) {
        // A failure to enumerate the type folder ends only this type's sweep, and the next type is
        // still processed.
        Trace.TraceData(TraceEventType.Warning, 0, string.Format("Unable to enumerate storage subfolders of type '{0}' due to: {1}", type, exception.Message));
      }
    }

    private SortedList<Int64, DirectoryInfo> GetIndexedSubfolders(string folder) {
      SortedList<Int64, DirectoryInfo> result = new SortedList<Int64, DirectoryInfo>();
      // A missing storage folder gives an empty list, so there is nothing to sweep.
      if (!Directory.Exists(folder)) {
        return result;
      }

      DirectoryInfo directoryInfo = new DirectoryInfo(folder);
      foreach (DirectoryInfo subfolder in directoryInfo.EnumerateDirectories()) {
        try {
          // Folder names must parse as integers. "0042" gives key 42, and "abc" throws and is
          // skipped. A second folder with the same value, such as "42" after "0042", makes Add
          // throw and is skipped too.
          Int64 id = Convert.ToInt64(subfolder.Name);
          result.Add(id, subfolder);
        }
        catch {
          Trace.TraceData(TraceEventType.Warning, 0, string.Format("Unrecognized subfolder '{0}', skipped for cleaning.", subfolder.FullName));
        }
      }

      return result;
    }

  }
}
