using System.Globalization;
using System.IO;
using System.Linq;

namespace IxleRen.CCM
{
	/// <summary>
	/// Helper methods for managing storage locations
	/// </summary>
	public static class StorageLocation
	{
		/// <summary>
		/// Calculates the intermediate folder name based on an ID
		/// </summary>
		/// <param name="id">The id</param>
		/// <returns>The intermediate folder name</returns>
		private static string IntermediateSubfolderName(long id)
		{
			// Groups IDs into folders of 100, each named after the next multiple of 100. For
			// example, IDs 0–99 go to "100" and 250 goes to "300". Negative IDs truncate towards
			// zero, so -50 also maps to "100".
			return ((id/100L + 1L)*100L).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Calculates the request file for a request with the specified id
		/// </summary>
		/// <param name="requestId">The request's id</param>
		/// <returns>A relative request file path</returns>
		public static string RequestFile(long requestId)
		{
			// Uses invariant culture so folder and file names do not depend on the machine's
			// locale.
			return Path.Combine("Requests", IntermediateSubfolderName(requestId), "Request" + requestId.ToString(CultureInfo.InvariantCulture) + ".xml");
		}

		/// <summary>
		/// Calculates the imports file for a request with the specified id and a correspondence with the request and correspondence ids.
		/// </summary>
		/// <param name="requestId">The request's id</param>
		/// <param name="correspondenceId">The correspondence's id</param>
		/// <returns>A relative imports file path</returns>
		public static string ImportsFile(long requestId, long correspondenceId)
		{
			return Path.Combine("Requests", IntermediateSubfolderName(requestId), "Request" + requestId.ToString(CultureInfo.InvariantCulture) + "-Imports" + correspondenceId.ToString(CultureInfo.InvariantCulture) + ".xml");
		}

		/// <summary>
		/// Calculates the document pack zip file path for a given communication ID
		/// </summary>
		/// <param name="correspondenceId">The communication ID</param>
		/// <returns>The relative path of the document pack zip file</returns>
		public static string DocumentPackZip(long correspondenceId)
		{
			return Path.Combine("DocumentPacks", IntermediateSubfolderName(correspondenceId), "DocumentPack" + correspondenceId.ToString(CultureInfo.InvariantCulture) + ".zip");
		}

		/// <summary>
		/// Calculates the document pack folder for a given communication ID
		/// </summary>
		/// <param name="correspondenceId">The communication ID</param>
		/// <returns>The relative path of the document pack folder</returns>
		public static string DocumentPackFolder(long correspondenceId)
		{
			return Path.Combine("DocumentPacks", IntermediateSubfolderName(correspondenceId), "DocumentPack" + correspondenceId.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Calculates the cover letter zip file path for a given correspondence ID
		/// </summary>
		/// <param name="correspondenceId">A correspondence ID</param>
		/// <param name="communicationLabel">A communication label assigned by a communication strategy</param>
		/// <returns>The relative path of the communication cover letter zip file</returns>
		public static string CommunicationCoverLetterZip(long correspondenceId, string communicationLabel)
		{
			// The label is put into the file name unchanged, so it must not contain path
			// separators or characters that are invalid in file names.
			return Path.Combine("CommunicationCoverLetters", IntermediateSubfolderName(correspondenceId), "DocumentPack" + correspondenceId.ToString(CultureInfo.InvariantCulture) + "-" + communicationLabel + ".zip");
		}
		
		/// <summary>
		/// Calculates the cover letter folder path for a given correspondence ID
		/// </summary>
		/// <param name="correspondenceId">A correspondence ID</param>
		/// <param name="communicationLabel">A communication label assigned by a communication strategy</param>
		/// <returns>The relative path of the communication cover letter folder</returns>
		public static string CommunicationCoverLetterFolder(long correspondenceId, string communicationLabel)
		{
			return Path.Combine("CommunicationCoverLetters", IntermediateSubfolderName(correspondenceId), "DocumentPack" + correspondenceId.ToString(CultureInfo.InvariantCulture) + "-" + communicationLabel);
		}

		/// <summary>
		/// Calculates the electronic communication path for a given communication ID
		/// </summary>
		/// <param name="communicationId">The communication ID</param>
		/// <returns>The relative path of the metadata file</returns>
		public static string ElectronicCommunicationMetadataFile(long communicationId)
		{
			return Path.Combine("ElectronicCommunications", IntermediateSubfolderName(communicationId), "Metadata" + communicationId.ToString(CultureInfo.InvariantCulture) + ".xml");
		}

		/// <summary>
		/// Calculates the bundling cover letter zip file path for a given first-communication ID
		/// </summary>
		/// <param name="firstCommunicationId">The first-communication ID</param>
		/// <returns>The relative path of the communication cover letter zip file</returns>
		public static string BundlingCoverLetterZip(long firstCommunicationId)
		{
			return Path.Combine("BundlingCoverLetters", IntermediateSubfolderName(firstCommunicationId), "DocumentPack" + firstCommunicationId.ToString(CultureInfo.InvariantCulture) + ".zip");
		}
		/// <summary>
		/// Calculates the bundling cover letter folder path for a given first-communication ID
		/// </summary>
		/// <param name="firstCommunicationId">The first-communication ID</param>
		/// <returns>The relative path of the communication cover letter folder</returns>
		public static string BundlingCoverLetterFolder(long firstCommunicationId)
		{
			return Path.Combine("BundlingCoverLetters", IntermediateSubfolderName(firstCommunicationId), "DocumentPack" + firstCommunicationId.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Calculates the print file path for a given stack ID
		/// </summary>
		/// <param name="stackId">The stack ID</param>
		/// <param name="extension">The required extension of the file</param>
		/// <returns>The relative path of the print file</returns>
		public static string PrintFile(long stackId, string extension)
		{
			// Print files and the stack description share one folder and one base name, so an
			// extension of "xml" would give the same path as StackDescriptionFile.
			return Path.Combine("PrintFiles", IntermediateSubfolderName(stackId), stackId.ToString(CultureInfo.InvariantCulture) + "." + extension);
		}

		/// <summary>
		/// Calculates the description file path for a given stack ID
		/// </summary>
		/// <param name="stackId">The stack ID</param>
		/// <returns>The relative path of the stack description file (which is always XML)</returns>
		public static string StackDescriptionFile(long stackId)
		{
			return Path.Combine("PrintFiles", IntermediateSubfolderName(stackId), stackId.ToString(CultureInfo.InvariantCulture) + ".xml");
		}

		/// <summary>
		/// Returns the process folder name
		/// </summary>
		/// <returns>The process folder name</returns>
		public static string ProcessFolder()
		{
			return "Processes";
		}

		/// <summary>
		/// Returns the base documents folder name
		/// </summary>
		/// <returns>The base documents folder name</returns>
		public static string BaseDocumentsFolder()
		{
			return "BaseDocuments";
		}

		/// <summary>
		/// Calculates a storage location relative to a base path.
		/// </summary>
		/// <param name="basePath">The base path. Must end with a folder name.</param>
		/// <param name="absolutePath">The absolute path to the document. Must reside with the other path.</param>
		/// <returns>A relative path (always uses the platform's path separator character)</returns>
		/// <remarks>This is a quick and dirty implementation and somewhat insensitive to a possible change of directory separator character(s).</remarks>
		public static string MakeRelative(string basePath, string absolutePath)
		{
			// Both paths must be absolute, otherwise the Uri constructor throws. The result is
			// made of absolutePath's segments that come after basePath's segments, with
			// percent-escapes decoded.
			var folder = new System.Uri(absolutePath);
			var documentPack = new System.Uri(basePath);
			// Skipping works by segment count only. A basePath without a trailing separator has
			// its last segment counted the same way, and the prefixes are never compared.
			return Path.Combine(folder.Segments.Skip(documentPack.Segments.Length).Select(System.Uri.UnescapeDataString).ToArray());
		}
	}
}
