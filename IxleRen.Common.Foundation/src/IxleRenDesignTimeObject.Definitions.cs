/*
 * Defines the bit-flag state of a design-time object, the change notifications it raises, and the
 * delegate signatures for handlers that observe, validate or convert its aliased values or fill
 * drop-down lists.
 */
namespace IxleRen.Common.Foundation
{
	#region Using Directives
	using System;
	#endregion

	#region Definitions

	/// <summary>
	/// These flags combine, so a new object that was then edited is New | Changed = 0x06; test
	/// single bits with a mask or HasFlag rather than with equality.
	/// </summary>
	[Flags]
	public enum IxleRenDesignTimeObjectState
	{
		None		= 0x00,
		Saved		= 0x01,
		New			= 0x02,
		Changed		= 0x04,
		Deleted		= 0x08,
		Moved		= 0x10,
		/// <summary>
		/// Unchanged is another name for None, so both are 0 and neither can be tested as a bit.
		/// </summary>
		Unchanged	= None,
	}


	/// <summary>
	/// Not a flag set: Deleted is 0x03, the same bits as AddChild | RemoveChild, so compare these
	/// values only for equality.
	/// </summary>
	public enum IxleRenDesignTimeObjectNotify
	{
		None		= 0x00,		// For normal ValueChanged events 
		AddChild	= 0x01,		// AddChild Action propagated to Parent Structure
		RemoveChild	= 0x02,		// RemoveChild Action propagated to Parent Structure
		Deleted		= 0x03,		// Delete Action was done on this object
	}


	public delegate void DropDownListControlHandler(IxleRenDesignTimeObject designTimeObject, string alias, object ListBox);
	public delegate void IxleRenDesignTimeObjectNotifyHandler(IxleRenDesignTimeObject designTimeObject, IxleRenDesignTimeObjectNotify action);

	public delegate void DesignTimeObjectChangedHandler(IxleRenDesignTimeObject designTimeObject, string aliasName, object value);
	public delegate object DesignTimeObjectValidateHandler(IxleRenDesignTimeObject designTimeObject, string aliasName, object value, object previousValue);
	public delegate object DesignTimeObjectConvertHandler(IxleRenDesignTimeObject designTimeObject, string aliasName, object value);
	#endregion
}
