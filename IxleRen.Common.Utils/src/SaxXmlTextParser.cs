/*
 * Reads XML one node per Parse call and returns each node as an ElementData, either from a file it
 * opens itself or from a stream the caller supplies. When both StartElement and StopElement are
 * non-empty, only nodes from the start tag through the stop tag are returned, matched by name
 * ignoring case. Otherwise every node is returned. At the end of the input, Parse closes the
 * reader and file and throws EndOfStreamException, so callers loop until that exception. A missing
 * file on open and an ObjectDisposedException on close are reported through OnErrorEvent rather
 * than thrown.
 */
namespace IxleRen.Common.Utils
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    public class SaxXmlTextParser : IDisposable
    {
        private XmlTextReader fReader;
        private FileStream fFileStream;
        /// <summary>
        /// Set only by the stream constructor. Dispose then leaves the file-closing path alone and
        /// only closes the reader.
        /// </summary>
        private bool fIsExternalStream;
        /// <summary>
        /// True only while this object holds a FileStream it opened itself. CloseFile checks it
        /// before closing.
        /// </summary>
        private bool fFileIsOpen;
        private bool fIsParsing;
        /// <summary>
        /// Tracks whether reading is currently inside the start/stop range. It is set by
        /// StartStopElement and reset whenever a new reader is created.
        /// </summary>
        private bool fIsBetweenStartStop;
        /// <summary>
        /// An empty start or stop name switches range filtering off; see StartStopIsSet.
        /// </summary>
        private string fStartElement = string.Empty;
        private string fStopElement = string.Empty;

        public delegate void ErrorOccurredEventHandler(object sender, Exception e);

        public event ErrorOccurredEventHandler OnErrorEvent;

        /// <summary>
        /// Raises OnErrorEvent if anyone is subscribed. With no handler, the error is dropped
        /// silently.
        /// </summary>
        public void ErrorNotify(object sender, Exception e)
        {
            if (OnErrorEvent != null)
            {
                OnErrorEvent(sender, e);
            }
        }

        public SaxXmlTextParser()
        {
        }

        public SaxXmlTextParser(Stream sourceStream)
        {
            fIsExternalStream = true;
            CreateReaderFromStream(sourceStream);
        }

        public SaxXmlTextParser(string sourcePath)
        {
            CreateReaderFromFile(sourcePath);
        }

        ~SaxXmlTextParser()
        {
            Dispose(false);
        }

        public bool IsParsing
        {
            get { return fIsParsing; }
        }

        public string StartElement
        {
            get { return fStartElement; }
            set { fStartElement = value; }
        }

        public string StopElement
        {
            get { return fStopElement; }
            set { fStopElement = value; }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!fIsExternalStream && fFileIsOpen)
            {
                CloseFile();
            }
            if (fReader != null)
            {
                CloseReader();
                fReader = null;
            }
        }

        /// <summary>
        /// Returns false for the three caught exception types and lets any other exception
        /// propagate. The constructors ignore the result.
        /// </summary>
        private bool CreateReaderFromStream(Stream stream)
        {
            bool created = false;
            try
            {
                fIsBetweenStartStop = false;
                fReader = new XmlTextReader(stream);
                // A null resolver keeps the reader from fetching external DTDs or entities
                // referenced by the document.
                fReader.XmlResolver = null;
                created = true;
            }
            catch (FileNotFoundException)
            {
                created = false;
            }
            catch (DirectoryNotFoundException)
            {
                created = false;
            }
            catch (InvalidOperationException)
            {
                created = false;
            }
            return created;
        }

        /// <summary>
        /// The reader is built only if the file opened, and fFileIsOpen records that outcome for
        /// the close paths.
        /// </summary>
        private bool CreateReaderFromFile(string filePath)
        {
            bool created = false;
            fFileIsOpen = OpenFile(filePath);
            if (fFileIsOpen)
            {
                created = CreateReaderFromStream(fFileStream);
            }
            return created;
        }

        private bool OpenFile(string filePath)
        {
            bool opened = false;
            try
            {
                // FileShare.Read lets other processes read the file while it is parsed but not
                // write to it.
                fFileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                opened = true;
            }
            catch (FileNotFoundException e)
            {
                ErrorNotify(this, e);
            }
            return opened;
        }

        private void CloseFile()
        {
            try
            {
                if (fFileIsOpen)
                {
                    fFileStream.Close();
                }
            }
            catch (ObjectDisposedException e)
            {
                ErrorNotify(this, e);
            }
        }

        private void CloseReader()
        {
            try
            {
                if (fReader != null && fReader.ReadState != ReadState.Closed)
                {
                    fReader.Close();
                }
            }
            catch (ObjectDisposedException e)
            {
                ErrorNotify(this, e);
            }
        }

        /// <summary>
        /// Rebuilds a text form of the node. For tag "item" with attribute x=1, an Element node
        /// becomes &lt;item x="1"&gt; and an EndElement node becomes &lt;/item&gt;. A Text node
        /// keeps just its text, and any other node type leaves Element empty.
        /// </summary>
        private static void BuildElement(string tag, Collection<AttributeData> attribList, XmlNodeType nodeType, ref ElementData elementData)
        {
            elementData.Tag = tag;
            elementData.AttribList = attribList;
            elementData.NodeType = nodeType;
            elementData.Element = string.Empty;
            elementData.Attributes = string.Empty;

            if (attribList.Count > 0)
            {
                for (int index = 0; index < attribList.Count; index++)
                {
                    elementData.Attributes = elementData.Attributes + " " + attribList[index].Key + "=\"" + attribList[index].Value + "\"";
                }
            }

            switch (nodeType)
            {
                case XmlNodeType.Element:
                case XmlNodeType.Attribute:
                    elementData.Element = "<" + tag + elementData.Attributes + ">";
                    break;
                case XmlNodeType.EndElement:
                    elementData.Element = "</" + tag + elementData.Attributes + ">";
                    break;
                case XmlNodeType.Text:
                    elementData.Element = tag;
                    break;
            }
        }

        private bool StartStopIsSet()
        {
            return fStartElement.Length > 0 && fStopElement.Length > 0;
        }

        /// <summary>
        /// An Element node matching StartElement opens the range. An EndElement matching
        /// StopElement closes it. A self-closing element matching StopElement also closes it,
        /// overriding IsStart when both names are the same, so &lt;item/&gt; is reported as IsStop.
        /// </summary>
        private EStartStop StartStopElement(string tag, XmlNodeType nodeType)
        {
            EStartStop startStop = EStartStop.IsElement;
            switch (nodeType)
            {
                case XmlNodeType.Element:
                    if (string.Compare(fStartElement, tag, true, CultureInfo.InvariantCulture) == 0 && fStartElement.Length > 0)
                    {
                        startStop = EStartStop.IsStart;
                        fIsBetweenStartStop = true;
                    }
                    if (fReader.IsEmptyElement && string.Compare(fStopElement, tag, true, CultureInfo.InvariantCulture) == 0 && fStopElement.Length > 0)
                    {
                        startStop = EStartStop.IsStop;
                        fIsBetweenStartStop = false;
                    }
                    break;
                case XmlNodeType.EndElement:
                    if (string.Compare(fStopElement, tag, true, CultureInfo.InvariantCulture) == 0 && fStopElement.Length > 0)
                    {
                        startStop = EStartStop.IsStop;
                        fIsBetweenStartStop = false;
                    }
                    break;
            }
            return startStop;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the reader before the file it reads from, then opens the new file with a fresh
        /// reader.
        /// </summary>
        public bool NewJob(string filePath)
        {
            CloseReader();
            CloseFile();
            return CreateReaderFromFile(filePath);
        }

        public ElementData Parse()
        {
            ElementData elementData = null;
            try
            {
                elementData = new ElementData();
                // If the reader has already finished or been closed, an empty ElementData is
                // returned without reading.
                if (fReader.ReadState != ReadState.EndOfFile && fReader.ReadState != ReadState.Closed)
                {
                    bool found = false;
                    fIsParsing = true;

                    // Loops past nodes that fall outside the start/stop range. Once a node is
                    // accepted, the loop exits without calling Read again.
                    while (!found && fReader.Read())
                    {
                        string tag = fReader.Name;
                        elementData.ElementType = StartStopElement(tag, fReader.NodeType);
                        elementData.NodeType = fReader.NodeType;

                        // A node is accepted if no range is set, if it lies inside the range, or
                        // if it is the stop tag itself. The start tag is included because
                        // StartStopElement opens the range first. With both names "item",
                        // <a><item>t</item></a> returns <item>, t and </item> but skips <a> and
                        // </a>.
                        if ((StartStopIsSet() && fIsBetweenStartStop) || !StartStopIsSet() || elementData.ElementType == EStartStop.IsStop)
                        {
                            Collection<AttributeData> attributes = new Collection<AttributeData>();
                            if (fReader.HasAttributes)
                            {
                                for (int index = 0; index < fReader.AttributeCount; index++)
                                {
                                    AttributeData attribute = new AttributeData();
                                    // MoveToAttribute moves the reader onto the attribute so that
                                    // Name and Value describe it. The node type was captured
                                    // beforehand, and the next Read moves on from there.
                                    fReader.MoveToAttribute(index);
                                    attribute.Key = fReader.Name;
                                    attribute.Value = fReader.Value;
                                    attributes.Add(attribute);
                                }
                            }
                            // Text nodes have an empty Name, so their value is passed as the tag
                            // instead.
                            BuildElement(elementData.NodeType == XmlNodeType.Text ? fReader.Value : tag, attributes, elementData.NodeType, ref elementData);
                            found = true;
                        }
                    }

                    // EndOfFile is reached only when Read returned false, so this point means no
                    // further node, or none left inside the range.
                    if (fReader.ReadState == ReadState.EndOfFile)
                    {
                        CloseReader();
                        CloseFile();
                        fIsParsing = false;
                        throw new EndOfStreamException("End of File Reached");
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return elementData;
        }
    }
}
