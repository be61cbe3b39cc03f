/*
 * Writes a file given as one of several XML alternatives to a named file inside a storage folder.
 * Inline base64 content is decoded to the target, and a storage file is copied from a path that
 * must lie inside the same folder.
 */
using System.IO;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public static class XmlFile
	{
		private enum AnyFileType
		{
			Base64InlinedFile,
			ExternalFile,
			StorageFile
		}

		public static void Store(string storageFolder, XElement anyFile, string storageFile)
		{
			// Choice picks the alternative from the element in the ccm namespace and maps it onto
			// this enum.
			switch (anyFile.Choice<AnyFileType>(CcmNamespaces.Ccm))
			{
				case AnyFileType.Base64InlinedFile:
					anyFile.SaveBase64ContentToFile(Path.Combine(storageFolder, storageFile));
					break;
				case AnyFileType.ExternalFile:
					throw new System.NotImplementedException("ExternalFile alternative has not yet been implemented.");
				case AnyFileType.StorageFile:
					// File.Copy without an overwrite flag throws if the target file already
					// exists.
					File.Copy(CombineWithinFolder(storageFolder, anyFile.Value), Path.Combine(storageFolder, storageFile));
					break;
				default:
					throw new System.NotImplementedException("Unreachable code.");
			}
		}

		private static string CombineWithinFolder(string folder, string relativePath)
		{
			var combined = Path.Combine(folder, relativePath);
			// An empty folder is treated as the current directory before it is resolved.
			var folderFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
			// The trailing separator stops sibling folders from passing; "/data/store2/x" does not
			// start with "/data/store/".
			var folderPrefix = folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()) ? folderFull : folderFull + Path.DirectorySeparatorChar;

			// Resolving the full path removes ".." parts, so "/data/store" with "../x" becomes
			// "/data/x" and is rejected.
			if (!Path.GetFullPath(combined).StartsWith(folderPrefix, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new System.ArgumentException("StorageFile must refer to a file inside the storage folder.", nameof(relativePath));
			}

			return combined;
		}
	}
}
