using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;

namespace IxleRen.CCM
{
	/// <summary>
	/// Represents a communicated document
	/// </summary>
	public class PrintCommunicatedDocument
	{
		/// <summary>
		/// Gets the unique ID of the communicated document
		/// </summary>
		public long Id { get; private set; }

		/// <summary>
		/// Gets the representation of the communicated document that is used for printing
		/// </summary>
		public PrintCommunicatedDocumentRepresentation PrintRepresentation { get; private set; }

		/// <summary>
		/// Gets the name of the configured slot from which the communicated document originates
		/// </summary>
		public string SlotName { get; private set; }

		/// <summary>
		/// The type of communicated document in the corresponding configured slot
		/// </summary>
		public SlotType SlotType { get; private set; }

		/// <summary>
		/// Gets the type of correspondence for a communicated document 
		/// </summary>
		public CorrespondenceType CorrespondenceType { get; private set; }

		/// <summary>
		/// True if the communicated document can be archived
		/// </summary>
		public bool Archive { get; private set; }

		/// <summary>
		/// True if the communicated document can be destroyed after communication
		/// </summary>
		public bool Disposable { get; private set; }

		/// <summary>
		/// Gets the name of the configured overlay that is specified for this document
		/// </summary>
		/// <remarks>If no overlay is specified, the property is null.</remarks>
		public Overlay Overlay { get; private set; }

		/// <summary>
		/// Constructs a collection of communicated documents based on the specified communicated document slot.
		/// </summary>
		/// <param name="slots">The communicated document slots to be processed.</param>
		/// <param name="channel">The communication channel which the communicated document will be communicated over.</param>
		/// <param name="context">The current CCM context.</param>
		/// <returns>A sequence of communicated documents.</returns>
		public static IEnumerable<PrintCommunicatedDocument> CreateFromSlots(IEnumerable<ICommunicationSlot> slots, Channel channel, CcmContext context)
		{
			// Runs lazily because of yield, so IDs are only generated as the sequence is
			// enumerated, and enumerating it twice generates new IDs.
			foreach (var slot in slots)
			{
				Document document;
				// If the slot has no document for this channel, its default document is used. A
				// slot with neither is skipped silently, without an error.
				if (!slot.Documents.TryGetValue(channel, out document))
					document = slot.DefaultDocument;

				if (document != null)
				{
					var printRepresentation = DeterminePrintAlternative(document.Alternatives);
					if (printRepresentation == null)
					{
						throw new CcmException("Slot '{0}' cannot be printed, because it has no PDF, DOCX, DOC, XPS or TIFF representation.", slot.SlotName);
					}
					var printableDocument = new PrintCommunicatedDocument();
					printableDocument.Id = context.Database.GeneratePrintCommunicationDocumentId();
					printableDocument.SlotName = slot.SlotName;
					printableDocument.SlotType = slot.SlotType;
					printableDocument.CorrespondenceType = slot.CorrespondenceType;
					printableDocument.Archive = slot.Archive;
					printableDocument.Disposable = slot.Disposable;
					printableDocument.Overlay = slot.Overlay;
					printableDocument.PrintRepresentation = new PrintCommunicatedDocumentRepresentation(printRepresentation);

					yield return printableDocument;
				}
			}
		}

		private PrintCommunicatedDocument()
		{
		}

		/// <summary>
		/// Returns the alternative with the highest score, preferring PDF over DOCX, DOC, XPS and
		/// TIFF. Returns null if no alternative scores above 0, for example when the sequence is
		/// empty or holds only unrecognised formats.
		/// </summary>
		public static Alternative DeterminePrintAlternative(IEnumerable<Alternative> alternatives)
		{
			Alternative result = null;
			var currentBestSuitabilityValue = SuitabilityForPrinting(null);

			foreach (var alternative in alternatives)
			{
				var newSuitabilityValue = SuitabilityForPrinting(alternative);
				// The comparison is strict, so when two alternatives have the same format the
				// first one wins.
				if (newSuitabilityValue > currentBestSuitabilityValue)
				{
					result = alternative;
					currentBestSuitabilityValue = newSuitabilityValue;
				}
			}

			return result;
		}

		private static int SuitabilityForPrinting(Alternative alternative)
		{
			if (alternative == null)
				return 0;
			switch (alternative.Format)
			{
				case DocumentFormat.Pdf:
					return 5;
				case DocumentFormat.Docx:
					return 4;
				case DocumentFormat.Doc:
					return 3;
				case DocumentFormat.Xps:
					return 2;
				case DocumentFormat.Tiff:
					return 1;
			}
			// Unrecognised formats score -1, below the starting score of 0, so they are never
			// picked.
			return -1;
		}

		/// <summary>
		/// Returns a dynamic-stream coded flag indicating the cover letter status of a communicated document slot. 
		/// </summary>
		/// <param name="index">The index of a document in a collection of communicated documents. Used to tag the first printed document.</param>
		/// <returns>The cover letter flag of the document.</returns>
		public OdinCoverLetterType OdinCoverLetterFlag(int index)
		{
			// The Disposable check comes before the index check, so a disposable document at index
			// 0 is flagged Last rather than First.
			if (Disposable)
				return OdinCoverLetterType.Last;
			if (index == 0)
				return OdinCoverLetterType.First;
			return OdinCoverLetterType.None;
		}

		/// <summary>
		/// Creates a database object corresponding to this document.
		/// </summary>
		/// <param name="communicationId">Sets the ID of the document pack corresponding to the document.</param>
		/// <param name="sequenceNumber">Sets the sequence number of the document (used for sorting).</param>
		/// <returns>A database model.</returns>
		public DbPrintCommunicationDocument CreateDatabaseObject(long communicationId, int sequenceNumber)
		{
			var result = new DbPrintCommunicationDocument();
			result.Id = Id;
			result.CommunicationId = communicationId;
			result.SequenceNumber = sequenceNumber;
			result.SlotName = SlotName;
			result.SlotType = SlotType.ObjectId;
			result.CorrespondenceType = CorrespondenceType.ObjectId;
			result.Archive = Archive;
			result.Disposable = Disposable;
			// Only the overlay's ObjectId is stored, and FromDatabaseObject resolves it again
			// through the configuration cache.
			result.Overlay = Overlay == null ? null : Overlay.ObjectId;
			return result;
		}

		public static PrintCommunicatedDocument FromDatabaseObject(DbPrintCommunicationDocument record, CcmContext context, Dictionary<long, DbPrintCommunicationDocumentRepresentation> printRepresentations)
		{
			if (record == null) throw new ArgumentNullException("record");
			if (context == null) throw new ArgumentNullException("context");
			if (printRepresentations == null) throw new ArgumentNullException("printRepresentations");
			var result = new PrintCommunicatedDocument();
			result.Id = record.Id;
			result.SlotName = record.SlotName;
			result.SlotType = context.Config.Cache.SlotType.MustGetById(record.SlotType);
			result.CorrespondenceType = context.Config.Cache.CorrespondenceType.MustGetById(record.CorrespondenceType);
			result.Archive = record.Archive;
			result.Disposable = record.Disposable;
			// Lookups throw through MustGetById when the configuration no longer holds a stored
			// slot type, correspondence type or overlay.
			result.Overlay = record.Overlay == null ? null : context.Config.Cache.Overlay.MustGetById(record.Overlay);
			DbPrintCommunicationDocumentRepresentation printRepresentation;
			if (printRepresentations.TryGetValue(record.Id, out printRepresentation))
				result.PrintRepresentation = PrintCommunicatedDocumentRepresentation.FromDatabaseObject(printRepresentation, context);
			else
				throw new CcmException("Print communicated document record with ID {0} does not have a print representation.", record.Id);
			if (result.SlotName == null)
				throw new CcmException("Print communicated document record with ID {0} has no slot name.", result.Id);
			return result;
		}
	}
}
