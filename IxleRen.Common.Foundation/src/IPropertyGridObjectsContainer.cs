namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Objects that are wrapped by an IxleRenObjectType.ObjectpropertygridcontainerObject
	/// and will be added beneath this container on the decks will implement this interface.
	/// </summary>
	public interface IPropertyGridObjectsContainer
	{
		/// <summary>
		/// Returns the objects placed beneath the container, which are then edited in the property
		/// grid.
		/// </summary>
		object[] GetObjectsForGrid();
	}
}
