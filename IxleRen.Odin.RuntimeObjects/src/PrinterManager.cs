using System;
using System.Linq;
using IxleRen.Common.Types;

namespace IxleRen.Odin.RuntimeObjects
{
	/// <summary>
	/// A printer of the repository (online, outsourcing or e-mail) with its input bins; each bin
	/// names the forms it holds and the duplex setting they print with.
	/// </summary>
	public class PrinterManager : AbstractOdinRuntimePrinterHost
	{
		private RuntimePrinter fRuntimePrinter;
		private RepositoryItem[] fInputBins;

		internal static PrinterManager Create(IxleRen.Runtime.Types.IProcessManager processManager, Action<PrinterManager> load)
		{
			PrinterManager manager = new PrinterManager();
			manager.InitializeComponent(processManager);
			load(manager);
			return manager;
		}

		protected override void OnLoaded()
		{
			fRuntimePrinter = RuntimePrinter.Create(Item);
			fInputBins = ObtainReferences(IxleRenObjectType.InputBin);
		}

		public RuntimePrinter RuntimePrinter
		{
			get { return Item == null ? null : fRuntimePrinter; }
		}

		protected override RuntimePrinter Printer
		{
			get { return RuntimePrinter; }
		}

		/// <summary>
		/// The input bin that holds the form; an error when no bin of the printer does.
		/// </summary>
		protected RepositoryItem GetInputBinItemFromForm(string formName)
		{
			RepositoryItem bin = (fInputBins ?? new RepositoryItem[0]).FirstOrDefault(b =>
				(b.GetAttribute<string>("forms") ?? string.Empty).Split(',').Any(f => string.Equals(f.Trim(), formName, StringComparison.OrdinalIgnoreCase)));
			if (bin == null)
			{
				throw new InvalidOperationException(string.Format("No input bin of printer '{0}' holds the form '{1}'.", ObjectName, formName));
			}
			return bin;
		}

		public OdinInputBin GetInputBinFromForm(string formName)
		{
			return ToInputBin(GetInputBinItemFromForm(formName));
		}

		public OdinVirtualBinList GetVirtualBinList()
		{
			OdinVirtualBinList bins = new OdinVirtualBinList { PrinterName = ObjectName };
			bins.AddRange((fInputBins ?? new RepositoryItem[0]).Select(ToInputBin));
			return bins;
		}

		private static OdinInputBin ToInputBin(RepositoryItem bin)
		{
			return new OdinInputBin { ObjectName = bin.ObjectName, NextInputBin = bin.GetAttribute<string>("nextinputbin") ?? bin.ObjectName };
		}

		public OdinDuplexSetting GetDuplexSettingFromForm(string formName)
		{
			return GetInputBinItemFromForm(formName).GetAttribute<OdinDuplexSetting>("duplex");
		}

		public OdinDuplexSetting GetDuplexSettingFromFormOId(string formOId)
		{
			RepositoryItem form = Obtain(new RepositoryReference(formOId, null, RepositoryReferenceType.Physical));
			return GetDuplexSettingFromForm(form.ObjectName);
		}
	}

	/// <summary>
	/// The printer as the components see it while they print.
	/// </summary>
	public class RuntimePrinter
	{
		public string ObjectId { get; private set; }

		public string ObjectName { get; private set; }

		public OdinPrinterType PrinterType { get; private set; }

		/// <summary>
		/// The folder the printer writes to.
		/// </summary>
		public string Output { get; private set; }

		/// <summary>
		/// Printers of a stack print in the order of their priority, highest first.
		/// </summary>
		public int Priority { get; private set; }

		internal static RuntimePrinter Create(RepositoryItem item)
		{
			OdinPrinterType type = OdinPrinterTypeConverter.ConvertCalvetroObjectTypeToOdinPrinterType(item.ObjectType);
			RuntimePrinter printer = type == OdinPrinterType.Print ? new Printer { PrintErrorAction = item.GetAttribute<OdinPrintErrorAction>("printerroraction") }
				: type == OdinPrinterType.EMail ? new EmailPrinter { PrintErrorAction = item.GetAttribute<OdinPrintErrorAction>("printerroraction") }
				: new RuntimePrinter();
			printer.ObjectId = item.ObjectId;
			printer.ObjectName = item.ObjectName;
			printer.PrinterType = type;
			printer.Output = item.GetAttribute<string>("output");
			printer.Priority = item.GetAttribute<int>("priority");
			return printer;
		}
	}

	/// <summary>
	/// A printer for paper.
	/// </summary>
	public class Printer : RuntimePrinter
	{
		public OdinPrintErrorAction PrintErrorAction { get; set; }
	}

	/// <summary>
	/// A printer that sends e-mails.
	/// </summary>
	public class EmailPrinter : RuntimePrinter
	{
		public OdinPrintErrorAction PrintErrorAction { get; set; }
	}
}
