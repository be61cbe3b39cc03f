/*
 * Supplies the metadata for the check activity of the process system: the runtime class it maps
 * to, the short name "check", the label "Check" and its object type. It also holds a fixed list of
 * thirteen property descriptors covering name, check type, colors, size, position and display
 * flags.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	public sealed class ProcessCheckMapper : AbstractProcessSystemMapper
	{
		private static PropertyDescriptorCollection fPropertyCollection;

		#region [ Contructors]

		/// <summary>
		/// Runs once, before the type is first used, so every instance shares one collection.
		/// </summary>
		static ProcessCheckMapper()
		{
			// Each entry gives a lowercase name, a property name, the type and a default value of
			// that exact type (80.0f for the Single height, 0 for the Int32 part id), then four
			// flags and the description and category texts. When read from XML, the Color entries
			// take four comma-separated numbers and CheckType takes a member name.
			fPropertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[] {
				new IxleRenPropertyDescriptor(
					"objectname", "ObjectName", typeof(String), "Check", false, true,
						true, false, SR.Descrobjname, SR.Identification),

				new IxleRenPropertyDescriptor(
					"checktype", "CheckType", typeof(CheckType), CheckType.BasedOnCondition,
							false, true, true, true, SR.Descrchecktype, SR.Action),

				new IxleRenPropertyDescriptor(
					"backgroundcolor", "BackgroundColor", typeof(System.Drawing.Color), Color.White,
							false, false, true, true, SR.Descrbgcolor, SR.Presentation),

          new IxleRenPropertyDescriptor(
							"bordercolor", "BorderPenColor", typeof(System.Drawing.Color), Color.Black,
								false, false, true, true, SR.Descrbordercolor, SR.Presentation),

					new IxleRenPropertyDescriptor(
							"height", "Height", typeof(Single), 80.0f, false, false, false, false, 
								SR.Descrheight, SR.Extension),

					new IxleRenPropertyDescriptor(
							"hint", "Hint", typeof(String), String.Empty, false, false, true, true, 
								SR.Descrhint, SR.Identification),

					new IxleRenPropertyDescriptor(
							"left", "Left", typeof(Single), 10.0f, false, false, false, false, 
								SR.Descrx, SR.Position),

					new IxleRenPropertyDescriptor(
							"minimized", "Minimized", typeof(Boolean), false, false, false, true, false, 
								SR.Descrminimized, SR.Presentation),

          new IxleRenPropertyDescriptor(
							"opacity", "Opacity", typeof(Single),
									75.0f, false, false, true, false, SR.Descropacity, SR.Presentation),

          new IxleRenPropertyDescriptor(
							"partid", "PartID", typeof(Int32), 0, true, false, false, false, 
									SR.Descrid, SR.Identification),

					new IxleRenPropertyDescriptor(
							"shadowed", "Shadowed", typeof(Boolean), false, false, false, true, false, 
								SR.Descrshadow, SR.Presentation),

					new IxleRenPropertyDescriptor(
							"top", "Top", typeof(Single), 10.0f, false, false, false, false, 
								SR.Descry, SR.Position),

          new IxleRenPropertyDescriptor(
							"width", "Width", typeof(Single), 70.0f, false, false, false, false, 
								SR.Descrwidth, SR.Extension) 

				}, typeof(ProcessCheckMapper));
		}
		#endregion

		#region [ Properties ]

		/// <summary>
		/// Returns the shared collection built by the static constructor.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		public override string FullClassName
		{
			get
			{
				return "IxleRen.Runtime.ProcessSystem.CheckActivity";
			}
		}

		public override string SimpleName
		{
			get
			{
				return "check";
			}
		}

		public override string DisplayName
		{
			get
			{
				return "Check";
			}
		}

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.CheckActivity;
			}
		}
		#endregion
	}
}
