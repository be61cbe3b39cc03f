using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Odin.BusinessFacade;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.Omr
{
	/// <summary>
	/// The OMR code of a stream: the marks printed on each sheet that tell the inserting machine
	/// where an envelope starts and ends and which annexes it takes. Each call returns the code
	/// for the next sheet.
	/// </summary>
	public interface IOdinOmr
	{
		OdinOmrSettings Settings { get; }

		/// <summary>The code that clears the machine's state.</summary>
		uint ResetValue { get; }

		void Initialize(OdinStack stack);

		uint StartEnvelope(IOdinReadOnlyDataRow envelope);

		uint StartJob(IOdinReadOnlyDataRow job, bool firstDocument);

		uint IncPage(IOdinReadOnlyDataRow job);

		uint LastPage(IOdinReadOnlyDataRow job);

		uint EndEnvelope(IOdinReadOnlyDataRow envelope);

		uint UpdateParity(uint code);
	}

	/// <summary>
	/// The marks of an OMR type, from its entry in the OMR definition (a lookup table): a list of
	/// "name=value" pairs separated by ';': start, end and parity are the bits of the first sheet
	/// of an envelope, of its last sheet and of the even parity; sequence is the number of bits of
	/// the sheet counter, which starts at the bit sequenceshift; the annex mask of the envelope
	/// (ODE_OMR_ANNEX) starts at the bit annexshift.
	/// </summary>
	public partial class OdinOmrSettings
	{
		private static readonly string[] Keys = { "start", "end", "parity", "sequence", "sequenceshift", "annexshift" };
		private readonly Dictionary<string, int> fValues = new Dictionary<string, int>();

		public string Name { get; set; }

		/// <summary>
		/// Reads the definition; returns the names of the values it lacks, separated by ',' (empty
		/// when complete).
		/// </summary>
		public string Initialize(string name, string definition)
		{
			Name = name;
			fValues.Clear();
			foreach (string pair in (definition ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=');
				if (parts.Length == 2)
				{
					fValues[parts[0].Trim().ToLowerInvariant()] = int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
				}
			}
			return string.Join(",", Keys.Where(k => !fValues.ContainsKey(k)));
		}

		public int this[string key]
		{
			get
			{
				int value;
				return fValues.TryGetValue(key, out value) ? value : 0;
			}
		}

		public IEnumerable<KeyValuePair<string, int>> Values
		{
			get { return fValues; }
		}
	}

	/// <summary>
	/// The OMR code after the settings of its type.
	/// </summary>
	public class OdinOmr : IOdinOmr
	{
		private readonly OdinOmrSettings fSettings = new OdinOmrSettings();
		private uint fSheet;

		public OdinOmr(string omrType)
		{
			fSettings.Name = omrType;
		}

		public OdinOmrSettings Settings
		{
			get { return fSettings; }
		}

		public uint ResetValue
		{
			get { return 0; }
		}

		public void Initialize(OdinStack stack)
		{
			fSheet = 0;
		}

		private uint Sequence()
		{
			int bits = fSettings["sequence"];
			return bits <= 0 ? 0u : (fSheet % (1u << bits)) << fSettings["sequenceshift"];
		}

		public uint StartEnvelope(IOdinReadOnlyDataRow envelope)
		{
			uint annex;
			uint.TryParse(envelope.GetValue("ODE_OMR_ANNEX"), out annex);
			return (uint)fSettings["start"] | (annex << fSettings["annexshift"]) | Sequence();
		}

		public uint StartJob(IOdinReadOnlyDataRow job, bool firstDocument)
		{
			return 0;
		}

		public uint IncPage(IOdinReadOnlyDataRow job)
		{
			fSheet++;
			return Sequence();
		}

		public uint LastPage(IOdinReadOnlyDataRow job)
		{
			return 0;
		}

		public uint EndEnvelope(IOdinReadOnlyDataRow envelope)
		{
			return UpdateParity((uint)fSettings["end"] | Sequence());
		}

		/// <summary>
		/// Sets the parity bit when the other marks are odd in number.
		/// </summary>
		public uint UpdateParity(uint code)
		{
			uint parity = (uint)fSettings["parity"];
			code &= ~parity;
			int marks = 0;
			for (uint rest = code; rest != 0; rest &= rest - 1)
			{
				marks++;
			}
			return (marks & 1) == 1 ? code | parity : code;
		}
	}

	/// <summary>
	/// Makes the OMR code of an OMR type.
	/// </summary>
	public static class OdinOmrFactory
	{
		public static IOdinOmr GetOmr(string omrType, IRepositoryService repositoryService, string systemOId)
		{
			if (string.IsNullOrEmpty(omrType))
			{
				throw new ArgumentException("omrType");
			}
			return new OdinOmr(omrType);
		}
	}
}
