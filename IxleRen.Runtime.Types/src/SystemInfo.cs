using IxleRen.Common.Types;

namespace IxleRen.Common.Types
{
	/// <summary>
	/// The settings of a system that components read at start-up.
	/// </summary>
	public class SystemInfo
	{
		public RepositoryReference RuntimeDbAlias { get; set; }

		public string StorageFolder { get; set; }

		public string DefaultRequestsFolder { get; set; }

		public string DefaultOutputFolder { get; set; }

		public string CcmCoreHost { get; set; }

		public int CcmCorePort { get; set; }

		public string CcmRepositoryHost { get; set; }

		public int CcmRepositoryPort { get; set; }

		public CcmRepositoryObjectStatusEnum CcmRepositoryObjectStatus { get; set; }

		public DOCXToXPSConversionMethodEnum DocxConversionMethod { get; set; }

		/// <summary>
		/// Minutes.
		/// </summary>
		public int CleanUpDelay { get; set; }
	}
}
