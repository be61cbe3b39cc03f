using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Converter of a property that names a database alias of the repository: the standard values are the names of
	/// the database aliases in the object tree that the edited object belongs to.
	/// </summary>
	public class RepositoryDbAliasTypeConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var aliases = new List<RepositoryItem>();
			IxleRenAbstractObject owner = FindOwner(context);
			if (owner != null)
			{
				CollectAliases(owner.RootObject, aliases);
			}
			return new StandardValuesCollection(DesignTimeDatabaseAlias.GetDesignTimeAliaseByRepositoryItems(aliases.ToArray())
				.Select(a => a.AliasName).Distinct().OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray());
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			return text != null ? text.Trim() : base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// The object of the tree that holds the property: the context's instance, or, in the property grid, that
		/// of a parent row: its instance, its value (the top row's value is the object the grid shows), or the object
		/// whose property collection its instance is.
		/// </summary>
		internal static IxleRenAbstractObject FindOwner(ITypeDescriptorContext context)
		{
			object item = context;
			while (item != null)
			{
				var itemContext = item as ITypeDescriptorContext;
				if (itemContext != null && itemContext.Instance is IxleRenAbstractObject)
				{
					return (IxleRenAbstractObject)itemContext.Instance;
				}
				var gridItem = item as GridItem;
				if (gridItem != null && gridItem.Value is IxleRenAbstractObject)
				{
					return (IxleRenAbstractObject)gridItem.Value;
				}
				IxleRenAbstractObject owner = itemContext != null ? OwnerOf(itemContext.Instance as PropertyDescriptorCollection) : null;
				if (owner != null)
				{
					return owner;
				}
				item = gridItem != null ? gridItem.Parent : null;
			}
			return null;
		}

		/// <summary>
		/// The object whose properties the collection holds. A design-time object hands the grid its property
		/// collection as the owner of its properties (and Mono's grid shows that collection in place of the object);
		/// each of its descriptors reads its value from the object.
		/// </summary>
		private static IxleRenAbstractObject OwnerOf(PropertyDescriptorCollection properties)
		{
			if (properties == null)
			{
				return null;
			}
			FieldInfo handler = typeof(IxleRenPropertyDescriptor).GetField("GetPropertyValueHandler", BindingFlags.Instance | BindingFlags.NonPublic);
			return properties.OfType<IxleRenPropertyDescriptor>()
				.Select(d => handler.GetValue(d) as Delegate)
				.Where(d => d != null)
				.SelectMany(d => d.GetInvocationList())
				.Select(d => d.Target as IxleRenAbstractObject)
				.FirstOrDefault(o => o != null);
		}

		private static void CollectAliases(IxleRenAbstractObject item, List<RepositoryItem> aliases)
		{
			var designTimeObject = item as IxleRenDesignTimeObject;
			if (designTimeObject != null && item.ObjectType == IxleRenObjectType.DbAlias)
			{
				aliases.Add(designTimeObject.RepositoryItem);
			}
			foreach (IxleRenAbstractObject child in item.Children)
			{
				CollectAliases(child, aliases);
			}
		}
	}
}
