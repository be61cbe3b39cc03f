namespace IxleRen.Odin.OdinViews.WorkItems
{
	public partial class StackEditView : AbstractOdinView
	{
	}
}
