/*
 * Gathers envelopes that share one channel and one printer into a stack, and keeps running totals
 * of jobs, pages and paper. Sort orders the envelopes by values taken from XPath criteria.
 * StoreInDatabase then writes a stack row and links each envelope to it in the current order, so
 * Sort has to run before storing for that order to be saved.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using CcmDbBom = IxleRen.Common.Types.CcmDbAccess.DbBom;

namespace IxleRen.CCM
{
	public class Stack
	{
		private List<StackingEnvelope> _envelopes;

		public IEnumerable<StackingEnvelope> Envelopes => _envelopes;
		public int PaperCount { get; private set; }
		public int PageCount { get; private set; }
		public int JobCount { get; private set; }

		public Stack()
		{
			_envelopes = new List<StackingEnvelope>();
			JobCount = 0;
			PageCount = 0;
			PageCount = 0;
		}

		public bool TryAdd(StackingEnvelope envelope)
		{
			// The first envelope fixes the channel and printer for the stack; a mismatching
			// envelope is refused, and the caller can start a new stack.
			if (_envelopes.Count > 0 && _envelopes[0].Channel.ObjectId != envelope.Channel.ObjectId)
			{
				return false;
			}

			if (_envelopes.Count > 0 && _envelopes[0].PrinterOId != envelope.PrinterOId)
			{
				return false;
			}

			_envelopes.Add(envelope);

			// The totals grow only for accepted envelopes. For example, adding envelopes with 2
			// and 3 pages gives a PageCount of 5.
			JobCount += envelope.JobCount;
			PageCount += envelope.PageCount;
			PaperCount += envelope.PaperCount;

			return true;
		}

		public void Sort(IList<SortingCriterion> sortingCriteria)
		{
			foreach (var envelope in Envelopes)
			{
				// Sorting values are computed first, because the comparer reads SortingValues from
				// each envelope.
				envelope.ComputeSortingValues(sortingCriteria);
			}

			// OrderBy is stable, so envelopes with equal sorting values keep the order they were
			// added in.
			_envelopes = _envelopes.OrderBy(env => env.SortingValues, new CompareSortingValues(sortingCriteria)).ToList();
		}

		public void StoreInDatabase(CcmContext context, string user, int holdTime)
		{
			var stackId = context.Database.GenerateOdinStackId();
			// Keeps the metadata that all envelopes share, with the envelope count passed along as
			// the expected number of sets.
			var organisationalMetadata = OrganisationalMetadataUtil.Intersect(Envelopes.Select(env => env.OrganisationalMetadata), _envelopes.Count);
			var stackFeatures = new List<DbColumnInfo>
			{
				new DbColumnInfo("ODS_ID", stackId),
				new DbColumnInfo("ODS_STATUS", (int)Odin.StackStatus.Open),
				new DbColumnInfo("ODS_STATE", (int)Odin.StackState.Ready),
				new DbColumnInfo("ODS_PRIORITY", _envelopes[0].Channel.Priority),
				new DbColumnInfo("ODS_CREATE_AT", DateTime.UtcNow),
				new DbColumnInfo("ODS_CREATE_BY", user),
				new DbColumnInfo("ODS_HOLDTIME", holdTime),
				new DbColumnInfo("ODS_STACKTYPE", (int)Odin.Type.CompletionStack),
				new DbColumnInfo("ODS_PAPER_COUNT", PaperCount),
				new DbColumnInfo("ODS_PAGE_COUNT", PageCount),
				new DbColumnInfo("ODS_JOB_COUNT", JobCount),
				new DbColumnInfo("ODS_ENVELOPE_COUNT", _envelopes.Count),
				new DbColumnInfo("ODS_ORGANISATIONAL_METADATA", JsonConvert.SerializeObject(organisationalMetadata, CcmDbBom.JsonSerializerSettings))
			};

			if (_envelopes.Count > 0)
			{
				stackFeatures.Add(new DbColumnInfo("ODS_CHANNEL_OID", _envelopes[0].Channel.ObjectId));
				stackFeatures.Add(new DbColumnInfo("ODS_CHANNEL_NAME", _envelopes[0].Channel.DefaultName));
				stackFeatures.Add(new DbColumnInfo("ODS_PRINTER_OID", _envelopes[0].PrinterOId));
				stackFeatures.Add(new DbColumnInfo("ODS_PRINTER_NAME", _envelopes[0].PrinterName));
			}

			context.Database.CreateOdinStack(stackFeatures);

			// Sequence numbers start at 1 and follow the list order, so three sorted envelopes are
			// linked as 1, 2 and 3.
			int seq = 1;

			foreach (var env in Envelopes)
			{
				context.Database.LinkOdinEnvelopeToOdinStack(env.Id, seq, stackId);
				seq++;
			}
		}
	}
}
