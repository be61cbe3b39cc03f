/*
 * Deletes the files a job leaves on disk and later removes the folders they were in.
 * DeleteJobFiles deletes each given file with retries and records the folders of document and
 * email-attachment files in two instance lists. DeleteEmptyDirectories must then be called on the
 * same instance to walk those lists. For each folder it climbs parent by parent while each folder
 * turns out empty or already gone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace IxleRen.Odin.BusinessFacade
{
	public class OdinJobFileCleaner
	{
		/// <summary>
		/// Distinct folders of document files, filled by DeleteJobFiles and read by
		/// DeleteEmptyDirectories; the lists are never cleared, so a reused instance revisits
		/// earlier folders.
		/// </summary>
		private List<string> DocumentDirList = new List<string>();
		private List<string> EmailDirList = new List<string>();

		public void DeleteJobFiles(long jobId, string docxfile, string renditionFile, string emailAttachment, string passThroughFile)
		{
			// This check gates all four files: when the document is VIRTUAL, in any letter case,
			// every file is left untouched and no folder is recorded.
			if (!String.Equals(docxfile, "VIRTUAL", StringComparison.CurrentCultureIgnoreCase))
			{
				if (!String.IsNullOrEmpty(docxfile))
				{
					if (File.Exists(docxfile))
					{
						OdinJobFileCleaner.DeleteFile(docxfile);
					}
					// The folder is recorded even when the file was already gone, so its cleanup
					// still runs later.
					string docxPath = Path.GetDirectoryName(docxfile);
					if (!DocumentDirList.Contains(docxPath))
					{
						DocumentDirList.Add(docxPath);
					}
				}

				if (!String.IsNullOrEmpty(renditionFile) && File.Exists(renditionFile))
				{
					OdinJobFileCleaner.DeleteFile(renditionFile);
				}

				if (!String.IsNullOrEmpty(emailAttachment))
				{
					if (File.Exists(emailAttachment))
					{
						OdinJobFileCleaner.DeleteFile(emailAttachment);
					}
					string attachmentPath = Path.GetDirectoryName(emailAttachment);
					if (!EmailDirList.Contains(attachmentPath))
					{
						EmailDirList.Add(attachmentPath);
					}
				}

				if (!String.IsNullOrEmpty(passThroughFile))
				{
					if (File.Exists(passThroughFile))
					{
						OdinJobFileCleaner.DeleteFile(passThroughFile);
					}
				}
			}
		}

		/// <summary>
		/// Tries the delete up to 50 times, forcing a full garbage collection after each failure
		/// and sleeping 200 ms before each retry, so about 9.8 seconds pass before the 50th failure
		/// is rethrown.
		/// </summary>
		private static void DeleteFile(string fileName)
		{
			int count = 0;
			bool deleting = true;
			while (deleting)
			{
				if (count > 0)
				{
					Thread.Sleep(200);
				}
				try
				{
					File.Delete(fileName);
					deleting = false;
				}
				catch
				{
					GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
					count++;
					deleting = (count < 50);
					if (!deleting)
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Email folders are handled before document folders; an exception from either aborts the
		/// folders not yet visited.
		/// </summary>
		public void DeleteEmptyDirectories()
		{
			foreach (string dirPath in EmailDirList)
			{
				CleanUpEmailDirectory(dirPath);
			}
			foreach (string dirPath in DocumentDirList)
			{
				CleanupDocumentDirectory(dirPath);
			}
		}

		/// <summary>
		/// Removes the attachment folder and, only if that returned true, its parent as well.
		/// </summary>
		private static void CleanUpEmailDirectory(string emailDirectoryPath)
		{
			if (DeleteEmptyDirectory(emailDirectoryPath))
			{
				DeleteEmptyDirectory(Directory.GetParent(emailDirectoryPath).FullName);
			}
		}

		/// <summary>
		/// Climbs at most three levels above the document folder, stopping at the first folder that
		/// is not removed; any exception, including an already wrapped access error, is wrapped
		/// again with the starting path.
		/// </summary>
		private static void CleanupDocumentDirectory(string docDirectoryPath)
		{
			try
			{
				if (DeleteEmptyDirectory(docDirectoryPath))
				{
                    DirectoryInfo bookNameDirectory = Directory.GetParent(docDirectoryPath);
					if (DeleteEmptyDirectory(bookNameDirectory.FullName))
					{
                        DirectoryInfo presentationDirectory = bookNameDirectory.Parent;
						if (DeleteEmptyDirectory(presentationDirectory.FullName))
						{
							DeleteEmptyDirectory(presentationDirectory.Parent.FullName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error deleting document directory: " + docDirectoryPath, ex);
			}
		}

		/// <summary>
		/// Returns true when the folder no longer exists afterwards, whether it was deleted now or
		/// already missing, which lets callers keep climbing. Directory.Delete is not recursive, so
		/// a non-empty folder throws IOException, and the bare catch turns that into false.
		/// </summary>
		private static bool DeleteEmptyDirectory(string dirPath)
		{
			if (String.IsNullOrEmpty(dirPath))
			{
				return false;
			}
			try
			{
				Directory.Delete(dirPath);
				return true;
			}
			catch (DirectoryNotFoundException)
			{
				return true;
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new Exception("Error deleting directory: " + dirPath, ex);
			}
			catch
			{
			}
			return false;
		}
	}
}
