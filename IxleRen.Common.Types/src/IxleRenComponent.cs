#region Usings

using System;
using IxleRen.Common.Utils;

#endregion

namespace IxleRen.Common.Types
{
    /// <summary>
    /// Wraps a process component type together with its attribute item.
    /// </summary>
    [Serializable]
    public class IxleRenComponent
    {
        #region Instance Variables

        IxleRenComponentType fComponentType;

        private RepositoryItem fAttributes;

        public RepositoryItem Attributes
        {
            get
            {
                // a ComponentPropertyChangeRepository is used to store any 
                // components that have been
                // instantiated or changed. If instead of setting the attribute
                // directly, we first use the
                // GetAttributes() method and then set a property in the attribute,
                // the ComponentPropertyChangeRepository still won’t
                // know about our changes. To get around with way IxleRen-Pal
                // works with ixleRen components, 
                // just always instantiate the RepositoryAttributes     

                if (fAttributes == null)
                {
                    // Created lazily so a read always yields an item that later edits land in.
                    fAttributes = new RepositoryItem(IxleRenObjectType.ProcessComponent);
                }

                return fAttributes;
            }
            set
            {
                fAttributes = value;
                if (fAttributes != null)
                {
                    // Any assigned item is retagged as a process component; null is stored as is
                    // and recreated on the next read.
                    fAttributes.SetObjectType(IxleRenObjectType.ProcessComponent);
                }
            }
        }

        #endregion

        #region Properties

        public IxleRenComponentType ComponentType
        {
            get
            {
                return fComponentType;
            }
            set
            {
                fComponentType = value;
            }
        }

        #endregion

        #region Constructors

        public IxleRenComponent()
        {            
            fComponentType = IxleRenComponentType.Unknown;
        }

        public IxleRenComponent(IxleRenComponentType componentType) : this()
        {
            fComponentType = componentType;            
        }
        #endregion

        #region Overridden methods

        /// <summary>
        /// Shows the component type name, for example in a property grid cell.
        /// </summary>
        public override string ToString()
        {
            return fComponentType.ToString();
        }

        #endregion
    }
}
