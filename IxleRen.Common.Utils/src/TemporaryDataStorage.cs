using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

namespace IxleRen.Common.Utils {
    /// <summary>
    /// Temporary storage to store pds or profibusmessages during debug the application.
    /// </summary>
    public class TemporaryDataStorage : IDisposable {
        #region Dispose related
        private bool disposed = false;
        #endregion

        #region Consts
        /// <summary>
        /// The tag for data element.
        /// </summary>
        internal const string fConst_Data = "data";
        /// <summary>
        /// The tag for index element.
        /// </summary>
        internal const string fConst_Index = "index";
        /// <summary>
        /// The tag for type element.
        /// </summary>
        internal const string fConst_Type = "type";
        #endregion

        #region fields
        private int fAccessCount;
        private XmlTextWriter fWriter;
        private XmlTextReader fReader;
        private TemporaryStorageProcessingMode fStorageProcessingMode;
        #endregion

        #region Properties
        /// <summary>
        /// Determines whether the istance is in recording or playback data mode.
        /// </summary>
        public TemporaryStorageProcessingMode StorageProcessingMode {
            get {
                return fStorageProcessingMode;
            }
            set {
                fStorageProcessingMode = value;
            }
        }
        #endregion

        #region Methoden
        /// <summary>
        /// Initializes the storage with the mode and the filename.
        /// </summary>
        /// <param name="mode">The mode of the object.</param>
        /// <param name="fileName">The name of the temporary storage (xml format).</param>
        /// <param name="startTag">The root element of the xml file.</param>
        public TemporaryDataStorage (TemporaryStorageProcessingMode mode, string fileName, string startTag) {
            this.fStorageProcessingMode = mode;
            this.fAccessCount = 0;
            // A mode other than Record or Playback creates neither a writer nor a reader.
            switch (this.fStorageProcessingMode) {
                case TemporaryStorageProcessingMode.Record:
                    //record mode
                    this.fWriter = new XmlTextWriter(fileName, Encoding.UTF8);
                    this.fWriter.WriteStartDocument();
                    this.fWriter.WriteStartElement(startTag);
                    break;
                case TemporaryStorageProcessingMode.Playback:
                    //playback mode
                    if (File.Exists(fileName) == false) {
                        throw new InvalidOperationException(SR.StorageNotFound(fileName));
                    }

                    this.fReader = new XmlTextReader(fileName);
                    break;
            }
        }
        /// <summary>
        /// Destructor to release the unmanaged objects.
        /// </summary>
        ~TemporaryDataStorage () {
            // With false, neither the writer nor the reader is touched, so a recording has to be
            // finished by calling Dispose.
            Dispose(false);
        }
        #endregion

        #region Dispose
        private void Dispose (bool disposing) {
            if (disposed == false) {
                if (disposing) {
                    if (this.fWriter != null) {
                        // Closes the root element opened in the constructor, so the recorded file
                        // is only well-formed after Dispose runs.
                        this.fWriter.WriteEndDocument();
                        this.fWriter.Close();
                        this.fWriter = null;
                    }

                    if (this.fReader != null) {
                        this.fReader.Close();
                        this.fReader = null;
                    }
                }
            }
            disposed = true;
        }

        public void Dispose () {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Recording
        /// <summary>
        /// Writes the specified object to the storage.
        /// </summary>
        /// <param name="obj">The object that should be written to the storage.</param>
        /// <param name="dataType">The data type stored with the object.</param>
        public void Write (object obj, string dataType) {
            this.fWriter.WriteStartElement(fConst_Data);
            this.fWriter.WriteAttributeString(fConst_Index, this.fAccessCount.ToString());
            // The index is written before the counter advances, so the first element is stored as
            // 0, 1 after it, and so on; playback checks against the same sequence.
            this.fAccessCount++;
            this.fWriter.WriteAttributeString(fConst_Type, dataType);
            using (MemoryStream stream = new MemoryStream()) {
                BinaryFormatter formatter = new BinaryFormatter();             
                formatter.Serialize(stream, obj);
                // GetBuffer returns the whole internal buffer, which can be longer than the
                // serialized data, so only the first stream.Length bytes are encoded.
                this.fWriter.WriteBase64(stream.GetBuffer(), 0, (int)stream.Length);
            }
            this.fWriter.WriteEndElement();
        }
        #endregion

        #region Playback
        /// <summary>
        /// Switches to the next data element in the xml file.
        /// </summary>
        /// <returns>True if the end of the file has been reached.</returns>
        private bool GotoRightNode () {
            // Returns true once the reader has passed the end of the file; otherwise it stops on a
            // "data" start tag, leaving the reader there so its attributes can be read.
            bool b = this.fReader.Read() == false;
            while (b == false) {
                XmlNodeType xmlNodeType = this.fReader.NodeType;
                if (xmlNodeType == XmlNodeType.Element) {
                    if (this.fReader.Name.CompareTo(fConst_Data) == 0) {
                        break;
                    }
                }
                b = this.fReader.Read() == false;
            }
            return b;
        }

        private object ReadObject (string expectedDataType) {
            GotoRightNode();
            int accessCount = int.Parse(this.fReader.GetAttribute(fConst_Index),CultureInfo.InvariantCulture);
            string dataFormat = this.fReader.GetAttribute(fConst_Type);
            // The counter is post-incremented, so elements must be read back in recording order
            // starting at index 0; a skipped or repeated element fails here.
            if (accessCount != this.fAccessCount++) {
                throw new InvalidOperationException(SR.StoredIndexIsWrong);
            }
            if (dataFormat.CompareTo(expectedDataType) != 0) {
                throw new InvalidOperationException(SR.StoredDataTypeIsWrong(expectedDataType,accessCount));
            }
            object result = null;

            // Moves onto the element's content, which holds the base64 payload; if the read fails
            // the result stays null.
            if (this.fReader.Read()) {
                //the element has a value filled
                result = DeSerializeObjectFromBase64(this.fReader.Value);
            }
            return result;
        }

        /// <summary>
        /// Returns the next data element of the storage.
        /// </summary>
        /// <param name="dataType">The data type of the data containing in the processed element.</param>
        /// <param name="accessCount">The access Count that has been executed to receive the returned object.</param>
        /// <returns>The contents of the processed element.</returns>
        public object Read (string dataType, out int accessCount) {
            object retVal = ReadObject(dataType);
            // ReadObject has already advanced the counter, so the index of the element just read
            // is one less; after the first read this gives 0.
            accessCount = this.fAccessCount - 1;
            return retVal;
        }
        /// <summary>
        /// Reads all the content of the loaded temporary storage.
        /// </summary>
        /// <returns>A list containing the loaded temporary storage objects.</returns>
        public List<DataStorageItem> ReadContent() {
            List<DataStorageItem> result = new List<DataStorageItem>();

            // Reads from the reader's current position to the end, without checking the indices or
            // changing the access counter.
            while(!GotoRightNode()) {
                var dataStorageItem = new DataStorageItem();
                // XmlConvert parses culture-independently, matching the invariant parse in
                // ReadObject.
                dataStorageItem.Index = XmlConvert.ToInt32(this.fReader.GetAttribute(fConst_Index));
                dataStorageItem.DataType = this.fReader.GetAttribute(fConst_Type);
                if (this.fReader.Read())
                    dataStorageItem.Content = DeSerializeObjectFromBase64(this.fReader.Value);
                result.Add(dataStorageItem);
            }
            return result;
        }


        private static object DeSerializeObjectFromBase64(string base64String) {
            object result = null;
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(base64String))) {
                BinaryFormatter formatter = new BinaryFormatter();
                result = formatter.Deserialize(stream);
            }
            return result;
        }
        #endregion
    }

}
