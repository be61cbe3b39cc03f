using System;
using IxleRen.Common.Types;

namespace IxleRen.Odin.Types
{
    /// <summary>
    /// Conversion stage context. Its serialization also needs the OdinStackDocumentContext base
    /// marked serializable.
    /// </summary>
    [Serializable]
	public class OdinConvertContext : OdinStackDocumentContext, IOdinConvertContext
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public OdinConvertContext()
			: base()
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinConvertContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(stack, envelope, job)
		{
		}
		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="document"></param>
		/// <param name="stack"></param>
		/// <param name="envelope"></param>
		/// <param name="job"></param>
		public OdinConvertContext(IOdinDocument document, IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job)
			: base(document, stack, envelope, job)
		{
		}

		/// <summary>
		/// Defaults to false, and no constructor sets it, so a caller must enable conversion
		/// explicitly.
		/// </summary>
		private bool fConvertDocument;
		public bool ConvertDocument
		{
			set { fConvertDocument = value; }
			get { return fConvertDocument; }
		}
	}
}
