/*
 * Tests the design-time editors and type converters of component settings. An object tree XML with
 * two database aliases and three components is read into repository items and written back, to
 * check that values survive. The same XML is read into design-time objects, which a PropertyGrid
 * on a shown form displays. There each drop-down editor is driven through a scripted editor
 * service and compared with its converter's standard values. The last test calls converters
 * directly on text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.PropertyEditors.Tests
{
	public class PropertyEditorsTests
	{
		private const string Namespace = "http://www.objecttree.example/2006/XMLSchema";

		/// <summary>
		/// Wraps the settings XML in a component element whose property element sits in the
		/// namespace held by Namespace.
		/// </summary>
		private static string Component(string name, string settings)
		{
			return "<component objectname=\"" + name + "\"><ms:property name=\"component\" xmlns:ms=\"" + Namespace + "\">" + settings + "</ms:property></component>";
		}

		/// <summary>
		/// The two database aliases are the values later offered for RepositoryDBAlias, in document
		/// order.
		/// </summary>
		private static readonly string Tree =
			"<folder objectname=\"Output\" description=\"\" objectid=\"f1\" istoplevel=\"True\">" +
			"<databasealias objectname=\"Archive\" objectid=\"d1\" />" +
			"<databasealias objectname=\"Letters\" objectid=\"d2\" />" +
			Component("Mail", "<odinemail encoding=\"utf-8\" />") +
			Component("Convert", "<odinfileconvert outputformat=\"tiff\" />") +
			Component("Move", "<transfer repositorydbalias=\"Letters\" />") +
			"</folder>";

		/// <summary>
		/// Reads the XML into repository items and writes them straight back. The test then
		/// requires a second pass to equal the first.
		/// </summary>
		private static string WriteBack(string xml)
		{
			var text = new StringBuilder();
			var tree = new ObjectTreeFillStrategy<RepositoryItem>();
			ObjectTreeXmlReader.ReadFromString(xml, tree);
			// OmitXmlDeclaration keeps the output a bare fragment, so it can be compared as text
			// and fed back to ReadFromString.
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				ObjectTreeNativeReader.Read(tree.RootItem, new RepositoryItemTreeToXmlStrategy(writer));
			}
			return text.ToString();
		}

		[Fact]
		public void OdinComponentsKeepTheirValuesThroughXml()
		{
			string written = WriteBack(Tree);
			Assert.Equal(written, WriteBack(written));
			Assert.Contains("encoding=\"utf-8\"", written);
			Assert.Contains("outputformat=\"tiff\"", written);
			Assert.Contains("repositorydbalias=\"Letters\"", written);
		}

		/// <summary>
		/// The property grid's editor service: takes the drop-down list the editor opens, notes what it offers
		/// and picks a value from it.
		/// </summary>
		private class EditorService : IWindowsFormsEditorService, IServiceProvider
		{
			/// <summary>
			/// Pick is the value to choose, and DropDownControl fills Offered with the list's
			/// entries as text.
			/// </summary>
			public string Pick;
			public string[] Offered;

			public object GetService(Type serviceType)
			{
				// Only the editor service itself is provided, and any other service request gets
				// null.
				return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
			}

			public void DropDownControl(Control control)
			{
				var list = (ListBox)control;
				Offered = list.Items.Cast<object>().Select(Convert.ToString).ToArray();
				// First throws if Pick is not among the entries, which fails the test.
				list.SelectedItem = list.Items.Cast<object>().First(i => Convert.ToString(i) == Pick);
			}

			public void CloseDropDown()
			{
			}

			/// <summary>
			/// Any dialog-style editor is answered with Cancel.
			/// </summary>
			public DialogResult ShowDialog(Form dialog)
			{
				return DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Walks a grid item and all its descendants depth first, expanding each expandable item so
		/// nested properties are reached.
		/// </summary>
		private static IEnumerable<GridItem> Items(GridItem item)
		{
			if (item.Expandable)
				item.Expanded = true;
			return new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(Items));
		}

		/// <summary>
		/// Shows the object in the grid, checks that the property's converter and editor offer the same values,
		/// picks one through the editor and returns what was offered.
		/// </summary>
		private static string[] Offer(PropertyGrid grid, IxleRenDesignTimeObject root, string objectName, string property, string pick)
		{
			grid.SelectedObject = root.Children.Single(c => c.ObjectName == objectName);
			GridItem top = grid.SelectedGridItem;
			// Climbs to the root grid item so the search covers every category.
			while (top.Parent != null)
				top = top.Parent;
			// Single fails the test if the property is missing or found twice.
			GridItem item = Items(top).Single(i => i.PropertyDescriptor != null && i.PropertyDescriptor.Name == property);
			// The grid item serves as the type descriptor context, giving editor and converter the
			// selected instance.
			var context = (ITypeDescriptorContext)item;
			var editor = (UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
			Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(context));
			var service = new EditorService { Pick = pick };
			// EditValue opens the drop-down through the service, which selects Pick, and the
			// editor must return that value.
			object value = editor.EditValue(context, service, item.Value);
			Assert.Equal(pick, value);
			TypeConverter converter = item.PropertyDescriptor.Converter;
			// The editor's list and the converter's standard values must match entry for entry and
			// in order.
			Assert.Equal(service.Offered, converter.GetStandardValues(context).Cast<object>().Select(Convert.ToString));
			// The pick is also set through the converter and read back, to confirm the property
			// accepts it.
			item.PropertyDescriptor.SetValue(context.Instance, converter.ConvertFromString(context, pick));
			Assert.Equal(pick, item.PropertyDescriptor.GetValue(context.Instance));
			return service.Offered;
		}

		[Fact]
		public void PropertyGridOffersTheValuesOfEachConverter()
		{
			var host = new IxleRenDesignTimeHostObject();
			ObjectTreeXmlReader.ReadFromString(Tree, host);
			var root = (IxleRenDesignTimeObject)host.RootObject;
			using (var form = new Form())
			{
				var grid = new PropertyGrid { Dock = DockStyle.Fill };
				form.Controls.Add(grid);
				form.Show();
				string[] encodings = Offer(grid, root, "Mail", "Encoding", "iso-8859-1");
				Assert.Contains("utf-8", encodings);
				// The output format list is exactly pdf, tiff and xps, in that order.
				Assert.Equal(new[] { "pdf", "tiff", "xps" }, Offer(grid, root, "Convert", "OutputFormat", "pdf"));
				// Database aliases are offered by name in the order they occur in the tree.
				Assert.Equal(new[] { "Archive", "Letters" }, Offer(grid, root, "Move", "RepositoryDBAlias", "Archive"));
			}
		}
			[Fact]
		public void ConvertersTurnTextIntoValuesAndBack()
		{
			var encoding = new OdinEncodingTypeConverter();
			// A code page number is turned into the encoding's name, so 65001 gives utf-8.
			Assert.Equal("utf-8", encoding.ConvertFromString(null, CultureInfo.InvariantCulture, "65001"));
			// Blank text becomes the empty string, and an unknown name throws
			// InvalidOperationException.
			Assert.Equal("", encoding.ConvertFromString(null, CultureInfo.InvariantCulture, " "));
			Assert.Throws<InvalidOperationException>(() => encoding.ConvertFromString(null, CultureInfo.InvariantCulture, "no-such-encoding"));

			// An output format is trimmed, loses its leading dot and is lowercased.
			Assert.Equal("pdf", new OdinOutputFormatTypeConverter().ConvertFromString(null, CultureInfo.InvariantCulture, " .PDF"));

			var version = new VersionNumberTypeConverter();
			// Empty text gives version 0, and surrounding spaces are ignored.
			Assert.Equal(0, version.ConvertFromString(null, CultureInfo.InvariantCulture, ""));
			Assert.Equal(12, version.ConvertFromString(null, CultureInfo.InvariantCulture, " 12 "));
			Assert.Equal("12", version.ConvertToString(null, CultureInfo.InvariantCulture, 12));

			var shortText = new ExclusiveShortStringConverter();
			Assert.True(shortText.GetStandardValuesExclusive(null));
			// Multi-line text is cut at the first line break and marked with "...". Text longer
			// than MaxLength is cut to MaxLength characters and marked the same way. Short
			// single-line text is kept as it is.
			Assert.Equal("<config>...", shortText.ConvertToString(null, CultureInfo.InvariantCulture, "<config>\n  <column/>\n</config>"));
			Assert.Equal(new string('x', ExclusiveShortStringConverter.MaxLength) + "...", shortText.ConvertToString(null, CultureInfo.InvariantCulture, new string('x', 50)));
			Assert.Equal("a;b", shortText.ConvertToString(null, CultureInfo.InvariantCulture, "a;b"));
		}
	}
}
