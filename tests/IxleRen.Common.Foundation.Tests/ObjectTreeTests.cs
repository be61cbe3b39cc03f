/*
 * Checks that object trees survive a round trip through XML, and exercises the design-time host
 * that edits them. Trees are read from XML strings into a fill strategy or a host. They are
 * written back either by a native reader walking the tree into an XmlWriter or by the host's
 * clipboard copy, whose output is pasted or read again.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using IxleRen.Common.Foundation;
using IxleRen.Common.Types;
using Xunit;

namespace IxleRen.Common.Foundation.Tests
{
	public class ObjectTreeTests
	{
		/// <summary>
		/// The namespace of the ms: elements that carry a component's settings and wrap clipboard
		/// copies.
		/// </summary>
		private const string Namespace = "http://www.objecttree.example/2006/XMLSchema";

		private const string Folders =
			"<folder objectname=\"Letters\" description=\"All letters\" objectid=\"f1\" istoplevel=\"True\">" +
			"<folder objectname=\"Invoices\" description=\"\" objectid=\"f2\" istoplevel=\"False\" />" +
			"</folder>";

		private const string Components =
			"<folder objectname=\"Jobs\" description=\"\" objectid=\"f3\" istoplevel=\"False\">" +
			"<component objectname=\"Nightly\"><ms:property name=\"component\" xmlns:ms=\"" + Namespace + "\">" +
			"<unitimer starttime=\"02:00:00\" day_interval=\"1\" operation=\"Days\" /></ms:property></component>" +
			"<component objectname=\"Weekly\" />" +
			"</folder>";

		private const string Stacks =
			"<folder objectname=\"Jobs\" description=\"\" objectid=\"f4\" istoplevel=\"False\">" +
			"<component objectname=\"Move\"><ms:property name=\"component\" xmlns:ms=\"" + Namespace + "\"><transfer /></ms:property></component>" +
			"<component objectname=\"Stack\"><ms:property name=\"component\" xmlns:ms=\"" + Namespace + "\"><Stacking /></ms:property></component>" +
			"</folder>";

		/// <summary>
		/// Reads the XML into a fresh tree and writes it back. The writer is disposed before the
		/// builder is read so its output is flushed, and the declaration is left out so results
		/// compare with the fragments.
		/// </summary>
		private static string WriteBack(string xml)
		{
			var text = new StringBuilder();
			var tree = new ObjectTreeFillStrategy<RepositoryItem>();
			ObjectTreeXmlReader.ReadFromString(xml, tree);
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				ObjectTreeNativeReader.Read(tree.RootItem, new RepositoryItemTreeToXmlStrategy(writer));
			}
			return text.ToString();
		}

		/// <summary>
		/// The editors of the property grid live in an assembly of their own (IxleRen.Common.PropertyEditors);
		/// this host leaves out the one property of a process component that names an editor.
		/// </summary>
		private class HostWithoutEditors : IxleRenDesignTimeHostObject
		{
			protected override IxleRenDesignTimeObject CreateDesignTimeObject(RepositoryItem item)
			{
				return CreateDesignTimeObject(item, new[] { "modusbitmap" });
			}
		}

		[Fact]
		public void XmlTreeIsReadAndWrittenBackUnchanged()
		{
			// Folders already holds every attribute, so it comes back identical.
			Assert.Equal(Folders, WriteBack(Folders));

			// Attributes left out of the XML are written with their defaults, and a component keeps its values.
			string components = WriteBack(Components);
			// Components gains default attributes on the first pass, so the second pass is the one
			// that must change nothing.
			Assert.Equal(components, WriteBack(components));
			// The first component's unitimer gains startdate="" ahead of the starttime it had, and
			// keeps day_interval.
			Assert.Contains("><ms:property name=\"component\" xmlns:ms=\"" + Namespace + "\"><unitimer startdate=\"\" starttime=\"02:00:00\"", components);
			Assert.Contains("day_interval=\"1\"", components);
			Assert.Contains("</ms:property></component><component objectname=\"Weekly\"", components);
		}

		[Fact]
		public void DesignTimeHostCopiesAndPastesTheTreeAsXml()
		{
			var host = new IxleRenDesignTimeHostObject();
			ObjectTreeXmlReader.ReadFromString(Folders, host);
			var root = (IxleRenDesignTimeObject)host.RootObject;
			Assert.Equal("Letters", root.ObjectName);
			Assert.Equal(new[] { "ObjectName" }, root.GetProperties().Cast<PropertyDescriptor>().Select(p => p.Name));

			string copy = host.CopyTree(false, true);
			// Only the end of the copy is compared, so whatever precedes the clipboardcopy wrapper
			// is not checked. With the root included, the wrapper holds Folders verbatim.
			Assert.EndsWith("<ms:clipboardcopy xmlns:ms=\"" + Namespace + "\">" + Folders + "</ms:clipboardcopy>", copy);
			// Without the root, only its children are written.
			Assert.EndsWith("<ms:clipboardcopy xmlns:ms=\"" + Namespace + "\"><folder objectname=\"Invoices\" description=\"\" objectid=\"f2\" istoplevel=\"False\" /></ms:clipboardcopy>",
				host.CopyTree(false, false));

			// Pasting the copy under the root adds a second Letters after Invoices, with its own
			// Invoices child.
			host.InsertTree(false, copy);
			Assert.Equal(new[] { "Invoices", "Letters" }, root.Children.Select(c => c.ObjectName));
			Assert.Equal("Invoices", root.Children[1].Children[0].ObjectName);
		}

		[Fact]
		public void DesignTimeHostFiltersObjectsByState()
		{
			var host = new IxleRenDesignTimeHostObject();
			ObjectTreeXmlReader.ReadFromString(Folders, host);
			// Deleting Invoices marks it Deleted while it stays in the host, so the filter without
			// exclude flags still counts both objects.
			host.DeleteObject((IxleRenDesignTimeObject)host.RootObject.Children[0]);

			// Any one of the exclude flags leaves an object out; no exclude flag leaves none out.
			Assert.Equal(new[] { "Letters" }, host.FilteredObjects(IxleRenDesignTimeObjectState.Saved,
				IxleRenDesignTimeObjectState.Deleted | IxleRenDesignTimeObjectState.Moved).Select(o => o.ObjectName));
			Assert.Equal(2, host.FilteredObjects(IxleRenDesignTimeObjectState.Saved, IxleRenDesignTimeObjectState.None).Count());
		}

		[Fact]
		public void DesignTimeCopyKeepsTheObjectsAfterAComponentAsSiblings()
		{
			var host = new HostWithoutEditors();
			ObjectTreeXmlReader.ReadFromString(Stacks, host);
			// Copies the Jobs folder with its two components and reads the copy into a second
			// host.
			string copy = host.CopyTree(false, true);

			var pasted = new HostWithoutEditors();
			ObjectTreeXmlReader.ReadFromString(copy, pasted);
			var jobs = (IxleRenDesignTimeObject)pasted.RootObject;
			Assert.Equal(new[] { "Move", "Stack" }, jobs.Children.Select(c => c.ObjectName));
			// The component comes from the item's component attribute, and the transfer element
			// gives the Transfer type.
			var transfer = (IxleRenComponent)((IxleRenDesignTimeObject)jobs.Children[0]).RepositoryItem.GetAttribute("component");
			Assert.Equal(IxleRenComponentType.Transfer, transfer.ComponentType);
		}
	}
}
