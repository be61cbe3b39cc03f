/*
 * Writes a tree of design time objects as nested XML elements while a walker visits the tree.
 * Start clears the written-anything flag, OpenObject writes a start element and the object's
 * attributes, and CloseObject writes the matching end element, so each open must be paired with a
 * close on the same object. In selected-only mode, OpenObject may set an object's Selected flag,
 * and CloseObject reads that flag again to decide whether to close. Component-valued properties
 * become nested child elements, written through WriteComponentProperty, which calls
 * WriteProperties again for the component's own attributes.
 */
using System;
using System.Data;
using System.Xml;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;
using DataSetHierarchy = IxleRen.Repository.TypedDataSet.DataSetHierarchy;
using DataSetProcess = IxleRen.Repository.TypedDataSet.DataSetProcess;
using System.Collections.Generic;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Writes a tree of design time objects as XML.
	/// </summary>
	public class DesignTimeObjectTreeToXmlStrategy: IObjectTreeWalkerStrategy<IxleRenDesignTimeObject>
	{
        IxleRenDesignTimeObject fLastSelectedDesignTimeObject = null;

		/// <summary>
		/// Shared by every write in this class, and open to subclasses; callers own its lifetime
		/// and must keep it open for the whole walk.
		/// </summary>
		protected XmlWriter fXmlWriter;		
		private bool fSelectedOnly;
		private bool fIncludeRootObject;
		/// <summary>
		/// Becomes true once any start element has been written since Start. Until then, OpenObject
		/// skips the check that promotes an unselected parent from its children, so objects met
		/// before the first write keep their own Selected value.
		/// </summary>
		private bool fHasOneAdded;

		/// <summary>
		/// Constructor
		/// </summary>
        /// <param name="xmlWriter">XmlWriter.</param>
        /// <param name="selectedOnly">All objects will be written, if value is false.</param>
        /// <param name="includeRootObject">The root object will be included, if true. </param>
        public DesignTimeObjectTreeToXmlStrategy(XmlWriter xmlWriter, bool selectedOnly, bool includeRootObject)
		{
			fLastSelectedDesignTimeObject = null;
			fXmlWriter = xmlWriter;
			fSelectedOnly = selectedOnly;
			fIncludeRootObject = includeRootObject;
			fHasOneAdded = false;
		}
		//
		public virtual void Start(AbstractMapper mapper, IxleRenDesignTimeObject designTimeObject)
		{
			// Resets the flag so that a strategy reused for a second walk starts again with no
			// element written.
			fHasOneAdded = false;
		}

        public virtual void OpenObject(AbstractMapper mapper, IxleRenDesignTimeObject designTimeObject)
		{
			bool blnAdd = false;

			if (fSelectedOnly)
			{
				// Applies only to an unselected object that has children, and only after something
				// has been written. It looks at the current Selected flags of the direct children
				// only, not deeper descendants. Because the outer test requires Selected to be
				// false, this step can turn Selected on but never off.
				if (!designTimeObject.Selected && designTimeObject.ChildCount > 0 && fHasOneAdded)
				{
					bool blnHasSelectedChild = false;

					foreach (IxleRenDesignTimeObject designTimeObjectChild in designTimeObject.Children)
					{
						if (designTimeObjectChild != null && designTimeObjectChild.Selected)
						{
							blnHasSelectedChild = true;
						}
					}

					// This change stays on the object. CloseObject reads it later, so a parent
					// promoted here also gets its end element and the XML stays balanced.
					designTimeObject.Selected = blnHasSelectedChild;
				}

				if(designTimeObject.Selected)
				{
					blnAdd = true;
				}
			}
			else
			{
				blnAdd = true;
			}

			if (blnAdd)
			{
				// This test comes down to Parent != null || fIncludeRootObject: an object with no
				// parent is written only when the root is included. CloseObject makes the same
				// check, so a root that is left out is neither opened nor closed.
				if (designTimeObject.Parent != null || (designTimeObject.Parent == null && fIncludeRootObject))
				{
					//Create Element representing the object
					fXmlWriter.WriteStartElement(mapper.SimpleName);

					//Add properties
					WriteProperties(mapper, designTimeObject.RepositoryItem);
					// Set only when an element was actually written. A selected object that is
					// skipped because it is an excluded root does not set it.
					fHasOneAdded = true;
				}
			}
		}

        /// <summary>
        /// Walks the mapper's descriptors in collection order. It handles only descriptors that are
        /// XML-serializable and whose alias the item actually holds. Plain values are written at
        /// once as attributes of the element that is currently open. Component values are gathered
        /// and written as child elements after the loop, because XmlWriter needs every attribute of
        /// an element before any child content. Adding the same descriptor twice would make
        /// Dictionary.Add throw.
        /// </summary>
        protected void WriteProperties(AbstractMapper mapper, RepositoryItem repositoryItem)
        {
            Dictionary<IxleRenPropertyDescriptor, IxleRenComponent> componentDictionary = null;
            //
            // Write attributes
            foreach (IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection)
            {
                object propertyValue = null;
                if (descriptor.IsXmlSerializable && repositoryItem.TryGetAttribute(descriptor.Alias, out propertyValue))
                {
                    // This hook runs for every serializable attribute that is present, whether it
                    // is a component or a plain value, and it runs before anything is written for
                    // that attribute.
                    InspectAttribute(descriptor, propertyValue);
                    if (descriptor.IsIxleRenComponent)
                    {
                        // The dictionary is created only when the first component descriptor is
                        // met, so items without components allocate nothing.
                        if (componentDictionary == null)
                        {
                            componentDictionary = new Dictionary<IxleRenPropertyDescriptor, IxleRenComponent>();
                        }
                        // A null component value is left out entirely: it gets no property element
                        // and no attribute.
                        if (propertyValue != null)
                        {
                            IxleRenComponent component = propertyValue as IxleRenComponent;
                            if (component == null)
                            {
                                // A non-null value on a component descriptor must be a
                                // IxleRenComponent; any other type aborts the write.
                                throw new InvalidOperationException(SR.TypeMismatch(propertyValue.GetType().Name, typeof(IxleRenComponent).Name));
                            }
                            componentDictionary.Add(descriptor, component);
                        }
                    }
                    else
                    {
                        string propertyValueString = CommonTreeToXmlStatics.ConvertAttributeToString(propertyValue);
                        // When the conversion gives null, no attribute is written, so the
                        // attribute is simply missing from the XML rather than empty.
                        if (propertyValueString != null)
                        {
                            // Add new node
                            fXmlWriter.WriteAttributeString(descriptor.Alias, propertyValueString);
                        }
                    }
                }
            }
            // This runs after all attributes have been written, which keeps the element valid.
            // Each entry becomes one namespaced property element.
            if (componentDictionary != null)
            {
                foreach (KeyValuePair<IxleRenPropertyDescriptor, IxleRenComponent> kvp in componentDictionary)
                {
                    WriteComponentProperty(kvp.Key, kvp.Value);
                }
            }
        }
        /// <summary>
        /// Writes a namespaced property element whose name attribute holds the descriptor alias.
        /// Inside it goes an element named by the component mapper's SimpleName, carrying the
        /// component's attributes. Both end elements are written here, so the writer's depth is the
        /// same on return as on entry. The mapper is looked up by the component's type, and it
        /// decides which descriptors are written, recursively.
        /// </summary>
        protected void WriteComponentProperty(IxleRenPropertyDescriptor descriptor, IxleRenComponent component)
        {
            // Add new node
            fXmlWriter.WriteStartElement(ObjectTreeXmlReader.IxleRenNamespacePrefix,
                                         ObjectTreeXmlReader.PropertyElementSingleName,
                                         ObjectTreeXmlReader.IxleRenNamespace);
            // Add property's alias as an attribute.
            fXmlWriter.WriteAttributeString(ObjectTreeXmlReader.PropertyNameAttributeSingleName, descriptor.Alias);

            AbstractComponentMapper mapper = ContextService.GetComponentMapper(component.ComponentType);
            // Create 
            fXmlWriter.WriteStartElement(mapper.SimpleName);
            // The recursion can nest further when a component's own attributes contain components.
            WriteProperties(mapper, component.Attributes);
            fXmlWriter.WriteEndElement();
            // End of the property element.
            fXmlWriter.WriteEndElement();
        }
		/// <summary>
		/// An empty virtual hook that subclasses can override to observe each serializable
		/// attribute value before it is written.
		/// </summary>
		protected virtual void InspectAttribute(IxleRenPropertyDescriptor descriptor, object value)
		{
		}

		//
		public virtual void CloseObject(IxleRenDesignTimeObject designTimeObject)
		{
			// An end element is written for every node when writing everything. In selected-only
			// mode it is written only for nodes selected at close time. A root left out at open is
			// not closed.
			if((designTimeObject.Selected && fSelectedOnly || !fSelectedOnly) && (designTimeObject.Parent != null || fIncludeRootObject))
			{
				// Write object node
				fXmlWriter.WriteEndElement();
			}
		}
		//
		public virtual void Stop()
		{
		}
	}
}
