using IxleRen.Common.Foundation;

namespace IxleRen.Odin.OdinViews
{
	public partial class AbstractOdinView
	{
		/// <summary>
		/// The data provider definition (select, columns, conditions) of the view's main grid; each
		/// view returns the definition it loaded in InitializeView.
		/// </summary>
		protected virtual IxleRenDesignTimeHostObject DataProviderDefinition
		{
			get { return null; }
		}
	}
}
