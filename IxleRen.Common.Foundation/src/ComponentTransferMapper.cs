/*
 * Describes the Transfer component, whose implementation is in IxleRen.Repository.BusinessFacade
 * rather than IxleRen.CCM. Two settings are declared in the SR.Identification category: a
 * repository database alias string and a RollbackOnFailure flag that defaults to false. The static
 * constructor builds them, gives the alias a drop-down editor and a type converter, and stores the
 * resulting collection for all instances.
 */
using System;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Component mapper for Transfer. It is not an object-relational mapper, so none of its
    /// descriptors is tied to a repository column.
    /// </summary>
    public class ComponentTransferMapper : AbstractComponentMapper
    {
        #region fields

        static PropertyDescriptorCollection _propertyCollection;

        #endregion fields

        #region properties
        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Transfer; }
        }

        //---------------------------------------------------------------------
        static ComponentTransferMapper()
        {
            // Index 0 is the alias string and index 1 is the boolean flag. Both pass
            // RepositoryTable.None and ordinal -1.
            var descriptors = new IxleRenPropertyDescriptor[]
                              {
                                  new IxleRenPropertyDescriptor("repositorydbalias", "RepositoryDBAlias", typeof(String), String.Empty, false, true, true, true, SR.Desc_DbAlias, SR.Identification, RepositoryTable.None, -1)  ,              
                                  new IxleRenPropertyDescriptor("rollbackonfailure", "RollbackOnFailure", typeof(bool), false, false, true, true, true, SR.DescRollbackOnFailure, SR.Identification,RepositoryTable.None,-1 ),
                              };

            // The editor and type converter are attached to index 0 only, so the alias must stay
            // first in the array. RollbackOnFailure keeps the default editing for a bool.
            descriptors[0].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.RepositoryDbAliasDropDownListEditor);
            descriptors[0].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.RepositoryDbAliasTypeConverter);

            // Built after the editor and converter are attached, so the stored collection already
            // includes them.
            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentTransferMapper));

        }
        //---------------------------------------------------------------------


        public override string SimpleName
        {
            // SimpleName is "transfer" in lower case, while DisplayName uses "Transfer".
            get { return "transfer"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Transfer"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            get { return "IxleRen.Repository.BusinessFacade.Transfer"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.Repository.BusinessFacade"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Adds the business facade assembly file, matching AssemblyName plus ".dll".
            return ArrayUtils.Concat<string>(
                base.GetAssembliesToReference(), 
                new string[] {                
                "IxleRen.Repository.BusinessFacade.dll"});
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return _propertyCollection; }
        }

        #endregion
    }
}
