/*
 * Serializes a tree of repository items to XML as a tree walker strategy. Each OpenObject writes a
 * start element named after the mapper's SimpleName plus its attributes, and each CloseObject ends
 * one element, so a walker must pair the calls and nest children between them. Simple properties
 * become XML attributes. Component-valued properties are held back and written afterwards as
 * nested property elements, recursing through WriteProperties for the component's own attributes.
 * Start and Stop do nothing here and are left for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public class RepositoryItemTreeToXmlStrategy : IObjectTreeWalkerStrategy<RepositoryItem>
	{
		#region Fields

		/// <summary>
		/// Supplied by the caller; nothing here flushes or closes it, so the caller keeps its
		/// lifetime.
		/// </summary>
		protected XmlWriter fXmlWriter;

		#endregion

		#region Public CTORS

		public RepositoryItemTreeToXmlStrategy(XmlWriter xmlWriter)
		{
			this.fXmlWriter = xmlWriter;
		}

		#endregion

		#region Public methods

		public virtual void Start(IxleRen.Common.Types.AbstractMapper mapper, RepositoryItem repositoryItem)
		{

		}

		public virtual void OpenObject(AbstractMapper mapper, RepositoryItem repositoryItem)
		{
			// Element
			this.fXmlWriter.WriteStartElement(mapper.SimpleName);

			// Attributes
			WriteProperties(mapper, repositoryItem);
		}

		/// <summary>
		/// After calling this method, fXmlWriter will be open on attribute.
		/// THe caller must close the element.
		/// </summary>
		/// <param name="mapper"></param>
		/// <param name="repositoryItem"></param>
		protected void WriteProperties(AbstractMapper mapper, RepositoryItem repositoryItem)
		{
			// Store and write later under different scope
			Dictionary<IxleRenPropertyDescriptor, IxleRenComponent> components = null;

			// Write simple properties
			foreach (IxleRenPropertyDescriptor property in mapper.PropertyCollection)
			{
				object value = null;
				// A property that is not XML-serializable, or that the item holds no value for,
				// produces neither an attribute nor an element.
				if (property.IsXmlSerializable && repositoryItem.TryGetAttribute(property.Alias, out value))
				{
					// Runs for every serializable property found, component or not, even when the
					// found value is null.
					InspectAttribute(property, value);

					if (property.IsIxleRenComponent)
					{
						// store for later
						if (components == null)
						{
							components = new Dictionary<IxleRenPropertyDescriptor, IxleRenComponent>();
						}

						// A null component value is dropped without output, although the
						// dictionary has already been created.
						if (value != null)
						{
							IxleRenComponent component = value as IxleRenComponent;
							if (component == null)
							{
								// Aborts the whole write, leaving the current element open in the
								// writer.
								throw new InvalidOperationException(SR.TypeMismatch(value.GetType().Name, typeof(IxleRenComponent).Name));
							}

							// Components wait because XmlWriter accepts attributes only while the
							// start tag is open; writing a nested element first would close it and
							// make later simple attributes fail.
							components.Add(property, component);
						}
					}
					else
					{
						// write now
						string stringValue = CommonTreeToXmlStatics.ConvertAttributeToString(value);
						// A null string from the converter means the attribute is left out.
						if (stringValue != null)
						{
							this.fXmlWriter.WriteAttributeString(property.Alias, stringValue);
						}
					}
				}
			}

			if (components != null)
			{
				foreach (KeyValuePair<IxleRenPropertyDescriptor, IxleRenComponent> kvp in components)
				{
					WriteComponentProperty(kvp.Key, kvp.Value);
				}
			}
		}

		protected void WriteComponentProperty(IxleRenPropertyDescriptor descriptor, IxleRenComponent component)
		{
			// <IxleRen:property Name="fooComponent">
			//    <fooComponent/>
			// </IxleRen:property>
			this.fXmlWriter.WriteStartElement(ObjectTreeXmlReader.IxleRenNamespacePrefix,
				ObjectTreeXmlReader.PropertyElementSingleName, ObjectTreeXmlReader.IxleRenNamespace);
			this.fXmlWriter.WriteAttributeString(ObjectTreeXmlReader.PropertyNameAttributeSingleName, descriptor.Alias);

			AbstractComponentMapper mapper = ContextService.GetComponentMapper(component.ComponentType);

			this.fXmlWriter.WriteStartElement(mapper.SimpleName);

			// Recurses with the component's own mapper, so components inside components are
			// written the same way, one level deeper.
			WriteProperties(mapper, component.Attributes);

			// end component
			this.fXmlWriter.WriteEndElement();

			// end property
			this.fXmlWriter.WriteEndElement();
		}

		/// <summary>
		/// Intended to be overriden to inspect the attribute;
		/// the default does nothing.
		/// </summary>
		/// <param name="descriptor"></param>
		/// <param name="value"></param>
		protected virtual void InspectAttribute(IxleRenPropertyDescriptor descriptor, object value)
		{

		}

		public virtual void CloseObject(RepositoryItem repositoryItem)
		{
			// </element>
			this.fXmlWriter.WriteEndElement();
		}

		public virtual void Stop()
		{
			
		}

		#endregion
	}
}
