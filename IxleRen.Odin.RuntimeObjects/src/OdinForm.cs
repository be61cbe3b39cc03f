/*
 * Loads a form from the repository through RuntimeObject.Obtain, either by name or by object id,
 * and keeps only its id, name and the decimal "weight" attribute. Both loaders hand the item to
 * the private constructor, so no instance exists without a loaded item.
 */
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// A form of the repository: its id, name and the weight of one sheet.
	/// </summary>
	public class OdinForm
	{
		private OdinForm(RepositoryItem item)
		{
			ObjectId = item.ObjectId;
			ObjectName = item.ObjectName;
			Weight = item.GetAttribute<decimal>("weight");
		}

		public string ObjectId { get; private set; }

		public string ObjectName { get; private set; }

		public decimal Weight { get; private set; }

		public static OdinForm LoadByName(IProcessManager processManager, string formName)
		{
			return new OdinForm(RuntimeObject.Obtain(processManager,
				new RepositoryReference(formName, 0, string.Empty, IxleRenObjectType.Form, RepositoryReferenceType.Physical, null)));
		}

		public static OdinForm LoadByOId(IProcessManager processManager, string formOId)
		{
			// Looks up the form by object id alone, without the Form object type that LoadByName
			// passes.
			return new OdinForm(RuntimeObject.Obtain(processManager,
				new RepositoryReference(formOId, null, RepositoryReferenceType.Physical)));
		}
	}
}
