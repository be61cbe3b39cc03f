using System.Collections.Generic;

namespace IxleRen.CCM
{
	/// <summary>
	/// Copies every field from a registered correspondence and attaches a document pack that has
	/// already been composed. Collections are shared by reference, not copied.
	/// </summary>
	public class ComposedCorrespondence : Correspondence
	{
		/// <summary>
		/// Gets the attached document pack.
		/// </summary>
		public DocumentPack ComposedDocumentPack { get; private set; }

		/// <summary>
		/// Create a new composed correspondence.
		/// </summary>
		public ComposedCorrespondence(RegisteredCorrespondence source, DocumentPack documentPack)
		{
			if (source == null) throw new System.ArgumentNullException("source");
			if (documentPack == null) throw new System.ArgumentNullException("documentPack");
			Id = source.Id;
			RequestId = source.RequestId;
			Reference = source.Reference;
			CorrespondenceType = source.CorrespondenceType;
			Brand = source.Brand;
			Sender = source.Sender;
			Recipients = source.Recipients;
			BundlingAllowed = source.BundlingAllowed;
			PreferredChannels = source.PreferredChannels;
			OrganisationalMetadata = source.OrganisationalMetadata;
			ComposedDocumentPack = documentPack;
		}
	}
	
	/// <summary>
	/// A neutral structure of data that can be used in subsequent phases of the CCM operation.
	/// </summary>
	public abstract class Correspondence
	{
		/// <summary>
		/// Gets the unique id.
		/// </summary>
		public long Id { get; protected set; }
		/// <summary>
		/// Gets the request id that this operation was part of.
		/// </summary>
		public long RequestId { get; protected set; }
		/// <summary>
		/// Gets the reference. This is a cross-section of all references of the parenting recipients.
		/// </summary>
		public string Reference { get; protected set; }
		/// <summary>
		/// Gets the correspondence type.
		/// </summary>
		public CorrespondenceType CorrespondenceType { get; protected set; }
		/// <summary>
		/// Gets the brand.
		/// </summary>
		public string Brand { get; protected set; }
		/// <summary>
		/// Gets the sender contact information.
		/// </summary>
		public Contact Sender { get; protected set; }
		/// <summary>
		/// Gets all recipient contact information. Use one to find the other by generating a reverse mapping.
		/// </summary>
		public IReadOnlyDictionary<string, Contact> Recipients { get; protected set; }
		/// <summary>
		/// Gets whether bundling is allowed for this document pack.
		/// If null, none of the recipients are opted in for bundling.
		/// If true, all originating recipients are opted in for bundling.
		/// If false, some came with bundling opt-ins, but some not.
		/// </summary>
		public bool? BundlingAllowed { get; protected set; }
		/// <summary>
		/// Gets the document pack's treatment for preferred channels.
		/// </summary>
		public IReadOnlyList<Channel> PreferredChannels { get; protected set; }
		/// <summary>
		/// Gets the organisational metadata property bag (aka tags).
		/// </summary>
		public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; protected set; }
	}
}
