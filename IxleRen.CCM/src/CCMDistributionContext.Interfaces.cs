/*
 * Declares the contracts through which distribution code reaches one output stack: its id,
 * channel, printer, format, output files and their contents, and a save operation. The
 * distribution context exposes only the current stack.
 */
using System.Collections.Generic;

using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;


namespace IxleRen.CCM
{	
	public interface IDistributionStack
	{
		long Id { get; }

		string GetOrganisationalMetadata(string key);
		
		string OutputFolder { get; set; }

		string Channel { get; }

		string Printer { get; }

		string OutputPrintFile { get; set; }

		byte[] OutputPrintFileContent { get; }

		string OutputPrintFileContentAsBase64String { get; }

		string OutputDescriptionFile { get; set; }

		byte[] OutputDescriptionFileContent { get; }

		string OutputDescriptionFileContentAsString { get; }

		string OutputDescriptionFileContentAsBase64String { get; }

		string OutputFormat { get; }		

		void Save();
	}

	public interface ICcmDistributionContext
	{		
		IDistributionStack Stack { get; }
	}
}
