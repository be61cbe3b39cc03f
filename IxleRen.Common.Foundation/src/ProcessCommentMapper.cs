/*
 * Supplies the metadata for comment items in the process system: the runtime class, the short name
 * "comment", its label and object type, and five property descriptors for name, text, shadow and
 * position. Unlike the other process mappers here, it reports its items as not compileable.
 */
using System;
using System.ComponentModel;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessCommentMapper : AbstractProcessSystemMapper
	{
		private static PropertyDescriptorCollection fPropertyCollection;

		#region [ Contructors]

		static ProcessCommentMapper()
		{
			// The name and text defaults come from SR resources. SetEditor returns the descriptor,
			// so the chained call still yields an array element, with the editor named by
			// PropertyEditorConsts attached.
			fPropertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[] {
				new IxleRenPropertyDescriptor(
					"objectname", "ObjectName", typeof(String), SR.Comment, false, false,
						false, false, SR.Descrobjname, SR.Identification),

				new IxleRenPropertyDescriptor(
					"comment", "Comment", typeof(String), SR.Insertcommenthere, false, true,
						true, true, SR.Descrcomment, SR.Identification)
							.SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor),

				new IxleRenPropertyDescriptor(
          "shadowed", "Shadowed", typeof(Boolean), false, false, false, true, true,
              SR.Descrshadow, SR.Presentation),

				new IxleRenPropertyDescriptor(
          "left", "Left", typeof(Single), 10.0f, false, false, false, false,
              SR.Descrx, SR.Position),

        new IxleRenPropertyDescriptor(
          "top", "Top", typeof(Single), 10.0f, false, false, false, false,
              SR.Descry, SR.Position)
				}, typeof(ProcessCommentMapper));
		}
		#endregion

		#region [ Properties ]

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override string FullClassName
		{
			get
			{
				return "IxleRen.Runtime.ProcessSystem.Comment";
			}
		}

		public override bool IsCompileable
		{
			get
			{
				return false;
			}
		}

		public override string SimpleName
		{
			get
			{
				return "comment";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Comment";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.Comment;
			}
		}
		#endregion
	}
}
