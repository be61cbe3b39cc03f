/*
 * Defines the property set of a process-system component and the runtime class it maps to. It does
 * this through the AbstractProcessSystemMapper base rather than the OR mapper. The static
 * constructor builds twelve descriptors once: identity, component kind, colours, geometry, hint,
 * shadow and a bitmap path. It attaches a dedicated editor to the bitmap entry, then freezes the
 * list in a static collection shared by all instances. None of the descriptors maps to a
 * repository table, so their values rest on the defaults given here and on whatever the base class
 * does with them. The remaining overrides return fixed names and the Component object type.
 */
using System;
using System.Drawing;
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Default Implementation of a mapper.
    /// Overwrites default implementation of some methods
    /// </summary>
    public sealed class ProcessComponentMapper : AbstractProcessSystemMapper
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance; the class is sealed,
        /// so no subclass can supply a different collection through this field.
        /// </summary>
        private static PropertyDescriptorCollection fPropertyCollection;
		
        /// <summary>
        /// Runs once, before the type is first used. The descriptor array is built first so one
        /// entry can get its editor by index, and only then is it wrapped in the collection.
        /// </summary>
        static ProcessComponentMapper()
        {
            // Every entry uses RepositoryTable.Undefined and passes no column ordinal, so nothing
            // here is read from a repository column. Each default must match its declared type:
            // float literals such as 26f for Height, 10f for Left and Top and 50f for Width;
            // Color.White and Color.Black for the colours; -1 for the Int32 PartID; and
            // IxleRenComponentType.StandardMSC for Component. A default such as plain 26 would be
            // a boxed int, not a float. In array order the entries are objectname, component,
            // backgroundcolor, bordercolor, height, hint, modusbitmap, left, partid, shadowed, top
            // and width. Later code depends on that order.
            IxleRenPropertyDescriptor[] descriptors =
                                                   new IxleRenPropertyDescriptor[] {
                                                       new IxleRenPropertyDescriptor(
                                                        "objectname",
                                                        "ObjectName",
                                                        typeof(string), 
                                                        "Component",
                                                        false,
                                                        true,
                                                        true,
                                                        false,
                                                        SR.Descrobjname,
                                                        SR.Identification,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                   	new IxleRenPropertyDescriptor(
                                                        "component",
                                                        "Component",
                                                        typeof(IxleRenComponentType), 
                                                        IxleRenComponentType.StandardMSC,
                                                        false,
                                                        true,
                                                        true,
                                                        false,
                                                        SR.Settings,
                                                        SR.Action,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),												
													new IxleRenPropertyDescriptor(
                                                        "backgroundcolor",
                                                        "BackgroundColor",
                                                        typeof(System.Drawing.Color), 
                                                        Color.White,
                                                        false,
                                                        false,
                                                        true,
                                                        true,
                                                        SR.Descrbgcolor,
                                                        SR.Presentation,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                    new IxleRenPropertyDescriptor(
                                                        "bordercolor",
                                                        "BorderColor",
                                                        typeof(System.Drawing.Color), 
                                                        Color.Black,
                                                        false,
                                                        false,
                                                        true,
                                                        true,
                                                        SR.Descrbordercolor,
                                                        SR.Presentation,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
												   new IxleRenPropertyDescriptor(
                                                        "height",
                                                        "Height",
                                                       typeof(float),
                                                       26f,
                                                       false,
                                                       false,
                                                       false,
                                                       false,                                                    
                                                       SR.Descrheight,
                                                       SR.Extension,
                                                       IxleRen.Common.Types.RepositoryTable.Undefined),
                                                   new IxleRenPropertyDescriptor(
                                                        "hint",
                                                        "Hint",
                                                        typeof(string), 
                                                        string.Empty,
                                                        false,
                                                        false,
                                                        true,
                                                        true,
                                                        SR.Descrhint,
                                                        SR.Identification,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                  new IxleRenPropertyDescriptor(
                                                        "modusbitmap",
                                                        "CalvetroBitmapPath",
                                                        typeof(string), 
                                                        "default",
                                                        false,
                                                        false,
                                                        true,
                                                        true,
                                                        SR.Descrimage,
                                                        SR.Presentation,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                   new IxleRenPropertyDescriptor(
                                                        "left",
                                                        "Left",
                                                        typeof(float), 
                                                        10f,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        SR.Descrx,
                                                        SR.Position,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
 												   new IxleRenPropertyDescriptor(
                                                        "partid",
                                                        "PartID",
                                                        typeof(System.Int32), 
                                                        -1,
                                                        true,
                                                        false,
                                                        false,
                                                       false,
                                                        SR.Descrid,
                                                        SR.Identification,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                   new IxleRenPropertyDescriptor(
                                                        "shadowed",
                                                        "Shadowed",
                                                        typeof(bool), 
                                                        false,
                                                        false,
                                                        false,
                                                        true,
                                                        true,
                                                        SR.Descrshadow,
                                                        SR.Presentation,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
  													  new IxleRenPropertyDescriptor(
                                                        "top",
                                                        "Top",
                                                        typeof(float), 
                                                        10f,
                                                        false,
                                                        false,
                                                        false,
                                                       false,
                                                        SR.Descry,
                                                        SR.Position,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined),
                                                     new IxleRenPropertyDescriptor(
                                                        "width",
                                                        "Width",
                                                        typeof(float), 
                                                        50f,
                                                        false,
                                                        false,
                                                        false,
                                                        false,
                                                        SR.Descrwidth,
                                                        SR.Extension,
                                                        IxleRen.Common.Types.RepositoryTable.Undefined)
                                                   };
            
            // Index 6 is the modusbitmap entry, whose display name is CalvetroBitmapPath and whose
            // default is "default". It gets the CalvetroBitmapEditor, so adding or moving entries
            // before it would attach this editor to another property.
            descriptors[6].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.CalvetroBitmapEditor);
            
            // Created only after the editor is set, so the stored collection already carries the
            // bitmap editor.
            fPropertyCollection = 
                CreatePropertyDescriptorCollection(descriptors, typeof(ProcessComponentMapper));
        }



        /// <summary>
        /// Property Collection
        /// </summary>
        public override PropertyDescriptorCollection PropertyCollection
        {
            // Returns the shared static collection rather than a copy.
            get { return fPropertyCollection; }
        }

        /// <summary>
        /// the class name of this type
        /// </summary>
        public override string FullClassName
        {
            // Fully qualified name of the runtime class that this mapper's items stand for, given
            // as a constant string.
            get {return @"IxleRen.Runtime.ProcessSystem.Component";}
        }
		
        /// <summary>
        /// "simple" name of Types
        /// used for generated code
        /// </summary>
        public override string SimpleName
        {
            // Constant key "component", the same lower-case word used as the default ObjectName
            // "Component".
            get { return "component"; }
        }
		
		/// <summary>
		/// The display name of type.
		/// will not be used here
		/// </summary>
		public override string DisplayName
		{
			// Same text as the default ObjectName value given in the static constructor.
			get { return "Component"; }
		}

        /// <summary>
        /// Type of this mapper's objects.
        /// </summary>
        public override IxleRenObjectType ObjectType
        {
            // The Component object type is the one this mapper covers.
            get {return IxleRenObjectType.Component; }
        }

    }
}
