/*
 * Describes a selectable item (a text block folder, a text block, a rich text block or something
 * else) by type, string id, name and path. Getters return "" for null values. ToString joins path
 * and name, while AsKey uses the name alone.
 */
using System;

namespace FormObjectClass
{
    [Serializable]
    public class SelectionObject
    {
        public enum SelectionTypes
        {
            /// <summary>
            /// Values are 0, 1, 3 and 99, not consecutive; each lower-case alias shares the value
            /// of the name it is set to.
            /// </summary>
            TBFolder = 0,
            TB = 1,
            RTB = 3,
            Other = 99,
            // Names used by the converter: folders, text blocks and rich (image) text blocks.
            library = TBFolder,
            textblock = TB,
            textblock_image = RTB,
            stringTag = Other
        };

        private SelectionTypes myType;
        private string myId;
        private string myName;
        private string myPath = "";

        public SelectionObject(SelectionTypes pType, string pId, string pName, string pPath)
        {
            myType = pType;
            myId = pId;
            myName = pName;
            myPath = pPath;
        }

        public SelectionTypes SelectionType
        {
            get
            {
                return myType;
            }
        }
        
        public string Name
        {
            get
            {
                if (myName == null)
                {
                    return "";
                }
                return myName;
            }
        }

        public string Id
        {
            get
            {
                if (myId == null)
                {
                    return "";
                }
                return myId;
            }
        }

        public string Path
        {
            get
            {
                if (myPath == null)
                {
                    return "";
                }
                return myPath;
            }
        }

        public override string ToString()
        {
            // Path "Lib\Sub" and name "Intro" give "Lib\Sub\Intro"; an empty path gives "\Intro".
            return Path + "\\" + Name;
        }

        /// <summary>
        /// Id and type are not part of the key, so two objects with the same name share one key.
        /// </summary>
        public string AsKey
        {
            get
            {
                if (myName == null)
                {
                    return "";
                }
                return myName;
            }
        }
    }
}
