using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace IxleRen.Common.PropertyEditors
{
	/// <summary>
	/// Editor of a timer component (its schedule), in a dialog with a property grid of the settings that the
	/// property's type converter exposes.
	/// </summary>
	public class UniversalTimerEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			TypeConverter converter = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : null;
			PropertyDescriptorCollection settings = value != null && converter != null ? converter.GetProperties(context, value) : null;
			if (settings == null || settings.Count == 0)
			{
				return value;
			}
			using (var grid = new PropertyGrid { ToolbarVisible = false, SelectedObject = new Settings(settings, value) })
			using (var form = new EditorForm(context.PropertyDescriptor.DisplayName, grid))
			{
				form.ShowFor(provider);
			}
			return value;
		}

		/// <summary>
		/// The settings of the component as the grid's object.
		/// </summary>
		private class Settings : CustomTypeDescriptor
		{
			private readonly PropertyDescriptorCollection fProperties;
			private readonly object fComponent;

			public Settings(PropertyDescriptorCollection properties, object component)
			{
				fProperties = properties;
				fComponent = component;
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				return fProperties;
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return fProperties;
			}

			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				return fComponent;
			}
		}
	}
}
