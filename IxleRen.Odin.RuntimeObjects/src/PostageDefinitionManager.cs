using System;
using System.Collections.Generic;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// A postage definition of the repository: its postage classes (each with a maximum weight,
	/// the envelope it uses and its fixed and neutral annexes) and the annexes they name.
	/// </summary>
	public class PostageDefinitionManager : RuntimeObject
	{
		private EnvelopeDescriptionList fEnvelopes;
		private AnnexDescriptionList fAnnexes;

		protected override void OnLoaded()
		{
			fAnnexes = new AnnexDescriptionList();
			fEnvelopes = new EnvelopeDescriptionList();
			foreach (RepositoryItem postage in ObtainReferences(IxleRenObjectType.Postage).OrderBy(p => p.GetAttribute<decimal>("maxweight")))
			{
				RepositoryItem envelope = postage.ReadOnlyReferenceList.Select(r => Obtain(r)).FirstOrDefault(i => i.ObjectType == IxleRenObjectType.Envelope);
				if (envelope == null)
				{
					throw new InvalidOperationException(string.Format("Postage '{0}' has no envelope.", postage.ObjectName));
				}
				EnvelopeDescription description = new EnvelopeDescription
				{
					Postage = postage.ObjectName,
					Name = envelope.ObjectName,
					Weight = envelope.GetAttribute<decimal>("weight"),
					MaxWeight = postage.GetAttribute<decimal>("maxweight")
				};
				foreach (AnnexDescription annex in GetAnnexes(postage.GetAttribute<string>("fixedannex")))
				{
					description.FixedAnnexMask |= annex.BitMask;
					description.FixedAnnexWeight += annex.Weight;
				}
				foreach (AnnexDescription annex in GetAnnexes(postage.GetAttribute<string>("neutralannex")))
				{
					description.NeutralAnnexMask |= annex.BitMask;
					description.NeutralAnnexWeight += annex.Weight;
				}
				fEnvelopes.Add(description);
			}
		}

		private IEnumerable<AnnexDescription> GetAnnexes(string annexNames)
		{
			foreach (string name in (annexNames ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()))
			{
				AnnexDescription annex = fAnnexes.FindAnnexByName(name);
				if (annex == null)
				{
					RepositoryItem item = Obtain(new RepositoryReference(name, 0, string.Empty, IxleRenObjectType.Annex, RepositoryReferenceType.Physical, null));
					annex = fAnnexes.Add(name, item.GetAttribute<decimal>("weight"), item.GetAttribute<int>("tray"), item.GetAttribute<string>("forcepostage"));
				}
				yield return annex;
			}
		}

		public EnvelopeDescriptionList GetEnvelopeList()
		{
			return Item == null ? null : fEnvelopes;
		}

		public AnnexDescriptionList GetAnnexList()
		{
			return Item == null ? null : fAnnexes;
		}

		/// <summary>
		/// The postage class names, lightest first.
		/// </summary>
		public string CommaSeparatedPortoClassNames
		{
			get { return string.Join(",", GetEnvelopeList().Select(e => e.Postage)); }
		}
	}

	/// <summary>
	/// A postage class with its envelope: total weights up to MaxWeight go with this postage.
	/// </summary>
	public class EnvelopeDescription
	{
		public string Name { get; set; }

		public string Postage { get; set; }

		public decimal Weight { get; set; }

		public decimal MaxWeight { get; set; }

		public uint FixedAnnexMask { get; set; }

		public decimal FixedAnnexWeight { get; set; }

		public uint NeutralAnnexMask { get; set; }

		public decimal NeutralAnnexWeight { get; set; }

		public override string ToString()
		{
			return string.Format("{0} ({1}): envelope weight {2}, max weight {3}, fixed annexes {4}, neutral annexes {5}",
				Postage, Name, Weight, MaxWeight, FixedAnnexMask, NeutralAnnexMask);
		}
	}

	/// <summary>
	/// The postage classes of a definition, lightest first.
	/// </summary>
	public class EnvelopeDescriptionList : List<EnvelopeDescription>
	{
		/// <summary>
		/// The lightest class whose maximum weight takes the content with its envelope and fixed
		/// annexes; null when none does.
		/// </summary>
		public EnvelopeDescription FindSuitableEnvelope(decimal weight)
		{
			return this.FirstOrDefault(e => weight + e.Weight + e.FixedAnnexWeight <= e.MaxWeight);
		}

		public EnvelopeDescription FindEnvelopeByPostageName(string postageName)
		{
			return this.FirstOrDefault(e => string.Equals(e.Postage, postageName, StringComparison.OrdinalIgnoreCase));
		}

		public bool ContainsAnnex()
		{
			return this.Any(e => e.FixedAnnexMask != 0 || e.NeutralAnnexMask != 0);
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, this.Select(e => e.ToString()));
		}
	}

	/// <summary>
	/// An annex (insert): its weight, the tray it is fed from, its bit in the OMR annex mask and
	/// the postage it forces, if any.
	/// </summary>
	public class AnnexDescription
	{
		public string Name { get; set; }

		public decimal Weight { get; set; }

		public int Bin { get; set; }

		public uint BitMask { get; set; }

		public string ForcePostage { get; set; }

		public override string ToString()
		{
			return string.Format("{0}: weight {1}, tray {2}, bit {3}, force postage '{4}'", Name, Weight, Bin, BitMask, ForcePostage);
		}
	}

	/// <summary>
	/// The annexes in the order they were added; the n-th gets bit n of the annex mask.
	/// </summary>
	public class AnnexDescriptionList
	{
		private readonly List<AnnexDescription> fAnnexes = new List<AnnexDescription>();

		public AnnexDescription Add(string name, decimal weight, int tray, string forcePostage)
		{
			if (fAnnexes.Count >= 32)
			{
				throw new InvalidOperationException("An annex mask holds at most 32 annexes.");
			}
			AnnexDescription annex = new AnnexDescription
			{
				Name = name,
				Weight = weight,
				Bin = tray,
				BitMask = 1u << fAnnexes.Count,
				ForcePostage = forcePostage ?? string.Empty
			};
			fAnnexes.Add(annex);
			return annex;
		}

		public AnnexDescription FindAnnexByName(string name)
		{
			return fAnnexes.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerable<AnnexDescription> GetAnnexDescCollection()
		{
			return fAnnexes.ToArray();
		}

		public IEnumerable<AnnexDescription> GetAnnexWithPostageJumpCollection()
		{
			return fAnnexes.Where(a => !string.IsNullOrEmpty(a.ForcePostage)).ToArray();
		}

		public override string ToString()
		{
			return string.Join(Environment.NewLine, fAnnexes.Select(a => a.ToString()));
		}
	}
}
