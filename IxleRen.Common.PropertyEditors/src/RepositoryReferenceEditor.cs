/*
 * Lets the property grid pick a repository reference from a drop-down list. EditValue finds the
 * edited object through RepositoryDbAliasTypeConverter.FindOwner, walks the whole tree from its
 * root with Collect, and lists the design-time objects that match. It then builds a new
 * RepositoryReference from the one chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Property grid editor of a repository reference: a drop-down list of the objects of the object tree that the
	/// property may refer to (the types its descriptor names, or every object that is not a folder).
	/// </summary>
	public class RepositoryReferenceEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			var service = provider != null ? provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService : null;
			IxleRenAbstractObject owner = RepositoryDbAliasTypeConverter.FindOwner(context);
			// Without an editor service or a tree to search there is nothing to show, so the value
			// comes back as it was.
			if (service == null || owner == null)
			{
				return value;
			}
			var descriptor = context.PropertyDescriptor as IxleRenPropertyDescriptor;
			IxleRenObjectType[] types = descriptor != null ? descriptor.ReferencedCalvetroType : null;
			var candidates = new List<IxleRenDesignTimeObject>();
			Collect(owner.RootObject, types, candidates);
			var current = value as RepositoryReference;
			using (var list = new ListBox())
			{
				list.BorderStyle = BorderStyle.None;
				list.DisplayMember = "ObjectName";
				list.Items.AddRange(candidates.ToArray());
				// The current target is preselected by matching its ItemOId against each
				// candidate's ObjectId; when nothing matches, no item is selected.
				list.SelectedItem = current != null ? candidates.FirstOrDefault(c => c.RepositoryItem.ObjectId == current.ItemOId) : null;
				list.Click += delegate { service.CloseDropDown(); };
				// DropDownControl returns once the drop-down closes, which a click on an item
				// triggers through the handler above.
				service.DropDownControl(list);
				var chosen = list.SelectedItem as IxleRenDesignTimeObject;
				// Closing the drop-down with no item selected keeps the old value.
				if (chosen == null)
				{
					return value;
				}
				// Name, database id, object id and type come from the chosen object; the reference
				// type and SystemOId carry over from the current reference, or are None and null
				// when there was no reference.
				return new RepositoryReference(chosen.ObjectName, chosen.RepositoryItem.DatabaseId, chosen.RepositoryItem.ObjectId, chosen.ObjectType,
					current != null ? current.ReferenceTypeDbId : RepositoryReferenceType.None, current != null ? current.SystemOId : null);
			}
		}

		private static void Collect(IxleRenAbstractObject item, IxleRenObjectType[] types, List<IxleRenDesignTimeObject> candidates)
		{
			var designTimeObject = item as IxleRenDesignTimeObject;
			// A non-empty type list admits only those types; a null or empty list admits every
			// design-time object except folders.
			if (designTimeObject != null && (types != null && types.Length > 0 ? types.Contains(item.ObjectType) : item.ObjectType != IxleRenObjectType.Folder))
			{
				candidates.Add(designTimeObject);
			}
			foreach (IxleRenAbstractObject child in item.Children)
			{
				Collect(child, types, candidates);
			}
		}
	}
}
