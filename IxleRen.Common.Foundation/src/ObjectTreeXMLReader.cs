/*
 * Rebuilds an object tree from XML and reports it to a walker strategy as Start, nested OpenObject
 * and CloseObject calls, and Stop. Unprefixed element names are looked up as object mappers, and
 * each element's attributes are converted to typed values. An ms:property element names a property
 * of the enclosing object, and its unprefixed child becomes a component stored there. The walk is
 * an iterative depth-first pass over an XPathNavigator that keeps three stacks in step: the kind
 * of each open node, and the item and mapper of each open object.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.XPath;
using System.Collections.Generic;
using IxleRen.Common.Types;
using System.Globalization;
using System.Drawing;

namespace IxleRen.Common.Foundation
{
    public static class ObjectTreeXmlReader
    {
        public static String IxleRenNamespace
        {
            get { return fConst_IxleRenNamespace; }
        }

        public static String IxleRenNamespacePrefix
        {
            get { return fConst_IxleRenNamespacePrefix; }
        }

        /// <summary>
        /// Yields "ms:property". Read compares it case-insensitively with the qualified element
        /// name, so documents must use the literal ms prefix; the namespace URI is never checked.
        /// </summary>
        public static String PropertyElementName
        {
            get { return String.Format("{0}:{1}", fConst_IxleRenNamespacePrefix, fConst_PropertyElementSingleName); }
        }

        public static String PropertyElementSingleName
        {
            get { return fConst_PropertyElementSingleName; }
        }

        public static String PropertyNameAttributeSingleName
        {
            get { return fConst_PropertyNameAttributeSingleName; }
        }

        /// <summary>
        /// The string is parsed into a full XPathDocument before the walk begins, and both readers
        /// are disposed once Read returns or throws.
        /// </summary>
        public static void ReadFromString(String xml, IObjectTreeWalkerStrategy<RepositoryItem> strategy)
        {
            using (TextReader sr = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(sr, CreateReaderSettings()))
                ObjectTreeXmlReader.Read(new XPathDocument(reader), strategy);
        }

        public static void Read(String fileName, IObjectTreeWalkerStrategy<RepositoryItem> strategy)
        {
            using (XmlReader reader = XmlReader.Create(fileName, CreateReaderSettings()))
            {
                XPathDocument document = new XPathDocument(reader);
                ObjectTreeXmlReader.Read(document, strategy);
            }
        }

        public static void Read(Stream stream, IObjectTreeWalkerStrategy<RepositoryItem> strategy)
        {
            using (XmlReader reader = XmlReader.Create(stream, CreateReaderSettings()))
            {
                XPathDocument document = new XPathDocument(reader);
                ObjectTreeXmlReader.Read(document, strategy);
            }
        }

        /// <summary>
        /// Start is called only when some element maps to an object type, yet Stop is reached after
        /// any walk that does not throw, so a strategy may see Stop without Start.
        /// </summary>
        public static void Read(XPathDocument document, IObjectTreeWalkerStrategy<RepositoryItem> strategy)
        {
            // Gets one entry per visited node, pushed on entry and popped when the walk leaves it.
            // The two stacks below are pushed and popped together, so their tops always belong to
            // the innermost open object.
            Stack<ElementType> parentElementTypeStack = new Stack<ElementType>();
            Stack<RepositoryItem> fParentObjectStack = new Stack<RepositoryItem>();
            Stack<AbstractORMapper> fParentMapperStack = new Stack<AbstractORMapper>();

            bool moveToChild = true;
            bool objectTreeStarted = false;

            AbstractORMapper mapper = null;
            RepositoryItem repositoryItem = null;
            string propertyName = String.Empty;

            XPathNavigator navigator = document.CreateNavigator();
            navigator.MoveToRoot();
            // This seed sits below the root node's own entry and is still there at the end, so the
            // stack is never empty when peeked.
            parentElementTypeStack.Push(ElementType.Unknown);

            while (moveToChild)
            {
                // An unprefixed node is one of three things: the root (empty Name), a component
                // when its parent entry is a property, or otherwise a candidate object element.
                if (String.IsNullOrEmpty(navigator.Prefix))
                {
                    if (String.IsNullOrEmpty(navigator.Name))
                        parentElementTypeStack.Push(ElementType.Unknown);
                    else if (parentElementTypeStack.Peek() == ElementType.IxleRenProperty)
                    {
                        // For <process><ms:property name="x"><box/></ms:property></process>, box
                        // arrives here with propertyName "x" and with the process item and mapper
                        // on the stack tops.
                        ReadComponentProperty(navigator, propertyName,
                            fParentMapperStack.Count > 0 ? fParentMapperStack.Peek() : null,
                            fParentObjectStack.Count > 0 ? fParentObjectStack.Peek() : null);
                        parentElementTypeStack.Push(ElementType.IxleRenComponent);
                    }
                    else
                    {
                        // Names with no mapper become Unknown entries, but their child elements
                        // are still walked.
                        mapper = MapperFactory.GetORMapper(navigator.Name);

                        if (mapper != null)
                        {
                            repositoryItem = new RepositoryItem(mapper.ObjectType);
                            FillAttributes(navigator, repositoryItem, mapper);

                            if (!objectTreeStarted)
                            {
                                strategy.Start(mapper, repositoryItem);
                                objectTreeStarted = true;
                            }

                            strategy.OpenObject(mapper, repositoryItem);
                            parentElementTypeStack.Push(ElementType.IxleRenObject);
                            fParentObjectStack.Push(repositoryItem);
                            fParentMapperStack.Push(mapper);
                        }
                        else
                            parentElementTypeStack.Push(ElementType.Unknown);
                    }
                }
                else if (String.Compare(navigator.Name, PropertyElementName, true) == 0)
                {
                    propertyName = navigator.GetAttribute(PropertyNameAttributeSingleName, String.Empty);

                    if (String.IsNullOrEmpty(propertyName))
                        throw new XmlException(SR.PropertyNameNotAvailable);

                    parentElementTypeStack.Push(ElementType.IxleRenProperty);
                }
                else
                    parentElementTypeStack.Push(ElementType.Unknown);

                moveToChild = (navigator.MoveToChild(XPathNodeType.Element));

                // A node without element children is finished. Its entry is popped, an object is
                // closed, and the walk tries the next sibling. Failing that, it climbs, closing
                // each ancestor whose siblings are exhausted, so children always close before
                // their parents.
                if (!moveToChild)
                {
                    if (parentElementTypeStack.Pop() == ElementType.IxleRenObject)
                    {
                        fParentMapperStack.Pop();
                        strategy.CloseObject(fParentObjectStack.Pop());
                    }

                    moveToChild = navigator.MoveToNext(XPathNodeType.Element);

                    while (!moveToChild)
                    {
                        // Only the root has no parent; the break leaves moveToChild false and ends
                        // the outer loop.
                        if (!navigator.MoveToParent())
                            break;

                        if (parentElementTypeStack.Pop() == ElementType.IxleRenObject)
                        {
                            fParentMapperStack.Pop();
                            strategy.CloseObject(fParentObjectStack.Pop());
                        }

                        moveToChild = navigator.MoveToNext(XPathNodeType.Element);
                    }
                }
            }

            strategy.Stop();
        }

        #region [ Private methods ]
        /// <summary>
        /// DTD content is ignored rather than processed, and with no resolver no external resources
        /// are loaded while parsing.
        /// </summary>
        private static XmlReaderSettings CreateReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        /// <summary>
        /// The component goes onto the innermost object still open around this property element.
        /// </summary>
        private static void ReadComponentProperty(XPathNavigator navigator, String property_name, AbstractORMapper mapper, RepositoryItem repositoryItem)
        {
            // Both arguments come from the stack tops, so null means no object element encloses
            // the property element.
            if (mapper == null)
                throw new XmlException(SR.MapperNotAvailable);

            if (repositoryItem == null)
                throw new XmlException(SR.RepositoryItemNotAvailable);

            IxleRenPropertyDescriptor descriptor = mapper.GetPropertyDescriptorByAlias(property_name);

            IxleRenComponent component = null;
            // The component type is found from the component element's own name through
            // ContextService, not MapperFactory.
            AbstractComponentMapper componentMapper = ContextService.GetComponentMapper(navigator.Name);

            if (componentMapper == null)
                throw new XmlException(SR.MapperNotFound(navigator.Name));

            component = new IxleRenComponent(componentMapper.IxleRenComponentType);
            FillAttributes(navigator, component.Attributes, componentMapper);

            repositoryItem.SetAttribute(property_name, component);
        }

        /// <summary>
        /// Does nothing for an element with no attributes, which then gets no default values
        /// either. Otherwise every non-reference property first gets a cloned default, and the
        /// attributes present then overwrite their own values.
        /// </summary>
        private static void FillAttributes(
            XPathNavigator navigator, RepositoryItem repositoryItem, AbstractMapper mapper)
        {
            if (navigator.HasAttributes)
            {
                foreach (IxleRenPropertyDescriptor descriptor in mapper.PropertyCollection)
                {
                    if (descriptor.IsRepositoryReference)
                        continue;

                    repositoryItem.SetAttribute(descriptor.Alias, descriptor.ClonedDefaultValue);
                }

                bool attributeFound = navigator.MoveToFirstAttribute();

                while (attributeFound)
                {
                    Object propertyValue = null;
                    IxleRenPropertyDescriptor descriptor = mapper.GetPropertyDescriptorByAlias(navigator.Name);

                    if (descriptor != null)
                    {
                        descriptor = descriptor.Clone();

                        // Enum values are parsed by member name, case-sensitively; an unknown name
                        // throws.
                        if (descriptor.PropertyType.IsEnum)
                            propertyValue = Enum.Parse(descriptor.PropertyType, navigator.Value);
                        else if (descriptor.PropertyType == typeof(Color))
                        {
                            // "255,0,128,0" splits into four parts read as alpha, red, green and
                            // blue, giving opaque green; fewer than four parts throws.
                            String[] values = navigator.Value.Split(new Char[] { ',', ',', ',' }, 4);
                            propertyValue = Color.FromArgb(
                                Convert.ToInt32(values[0]), Convert.ToInt32(values[1]), Convert.ToInt32(values[2]), Convert.ToInt32(values[3]));
                        }
                        else if (descriptor.IsComplexTypeSerializer)
                        {
                            // The property type needs a public parameterless constructor; an empty
                            // value leaves the new instance as constructed.
                            propertyValue = Activator.CreateInstance(descriptor.PropertyType);

                            if (!String.IsNullOrEmpty(navigator.Value))
                                (propertyValue as IComplexTypeSerializer).Deserialize(navigator.Value);
                        }
                        else
                        {
                            // An empty name gives the invariant culture, so "80.5" reads as 80.5
                            // whatever the thread culture is; the separator is still set
                            // explicitly for Single and Double.
                            CultureInfo culture = new CultureInfo(String.Empty);

                            if (descriptor.PropertyType == typeof(Single) || descriptor.PropertyType == typeof(Double))
                                culture.NumberFormat.NumberDecimalSeparator = @".";

                            propertyValue = Convert.ChangeType(navigator.Value, descriptor.PropertyType, culture);
                        }

                        repositoryItem.SetAttribute(navigator.Name, propertyValue);
                    }

                    attributeFound = navigator.MoveToNextAttribute();
                }

                // Returns from the attribute axis to the element, so the main loop's next
                // MoveToChild starts from the element.
                navigator.MoveToParent();
            }
        }
        #endregion

        #region [ Private Datamembers ]
        private const String fConst_IxleRenNamespace = "http://www.objecttree.example/2006/XMLSchema";
        private const String fConst_IxleRenNamespacePrefix = "ms";
        private const String fConst_PropertyElementSingleName = "property";
        private const String fConst_PropertyNameAttributeSingleName = "name";
        #endregion

        /// <summary>
        /// Records what kind of element each stack entry stands for. Only IxleRenObject entries
        /// raise a CloseObject when they are popped.
        /// </summary>
        enum ElementType
        {
            Unknown,
            IxleRenObject,
            /// <summary>
            /// An unprefixed child of such an element is read as a component, not as an object.
            /// </summary>
            IxleRenProperty,
            IxleRenComponent
        }
    }
}
