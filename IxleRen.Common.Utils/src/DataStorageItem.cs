/*
 * Plain mutable record that pairs an integer position and a type label string with an untyped
 * content object. No property checks or converts what it is given.
 */
using System;
using System.Linq;

namespace IxleRen.Common.Utils
{
    public class DataStorageItem
    {
        private int fIndex;
        private string fDataType;
        private object fContent;

        public int Index
        {
            get { return this.fIndex; }
            set { this.fIndex = value; }
        }

        public string DataType
        {
            get { return this.fDataType; }
            set { this.fDataType = value; }
        }

        public object Content
        {
            get { return this.fContent; }
            set { this.fContent = value; }
        }

        public override string ToString()
        {
            // Content is left out, so the text stays short whatever object is stored.
            return string.Format("index: {0}; type: {1}", this.Index, this.DataType);
        }
    }
}
