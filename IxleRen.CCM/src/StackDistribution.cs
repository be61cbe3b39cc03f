/*
 * Wraps an accounted print stack for distribution. It exposes the stack's ID, channel, printer,
 * format and organisational metadata, and reads its print file and stack description file as
 * bytes, text or Base64. Save copies both files into the output folder. The description file is
 * found in the storage folder from the stack ID, while the print file path comes from the stack.
 * Every read or copy failure is wrapped in a ComponentException with category "Distribution", the
 * stack ID and an error token.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace IxleRen.CCM
{
    public class StackDistribution : IDistributionStack
    {
        private const string ErrorTokenErrorReadingOrganisationalMetadata = "ErrorReadingOrganisationalMetadata";
        private const string ErrorTokenErrorReadingPrintFile = "ErrorReadingPrintFile";
        private const string ErrorTokenErrorReadingStackDescriptionFile = "ErrorReadingStackDescriptionFile";
        private const string ErrorTokenErrorSavingStackToOutputFolder = "ErrorSavingStackToOutputFolder";

        private readonly AccountedStack _stack;
        /// <summary>
        /// Full path built once by the constructor. Only its file name is used as the default
        /// output name.
        /// </summary>
        private readonly string _storageStackDescriptionFile;

        public long Id
        {
            get { return _stack.Id; }
        }

        public string Channel
        {
            get { return _stack.ChannelName; }
        }

        public string Printer
        {
            get { return _stack.PrinterName; }
        }

        /// <summary>
        /// These three values are settable after construction, and Save uses whatever they hold at
        /// call time.
        /// </summary>
        public string OutputFolder { get; set; }
        public string OutputPrintFile { get; set; }
        public string OutputDescriptionFile { get; set; }

        public string OutputFormat
        {
            get { return _stack.Format; }
        }

        public byte[] OutputPrintFileContent
        {
            get
            {
                try
                {
                    // The file is read from disk on every access; nothing is cached.
                    return File.ReadAllBytes(_stack.PrintFile);
                }
                catch (Exception ex)
                {
                    throw new ComponentException("Distribution", ErrorTokenErrorReadingPrintFile, Id, ex,
                        "Error reading content of print file '{0}'.",
                        _stack.PrintFile);
                }
            }
        }

        public string OutputPrintFileContentAsBase64String
        {
            get
            {
                try
                {
                    return Convert.ToBase64String(File.ReadAllBytes(_stack.PrintFile));
                }
                catch (Exception ex)
                {
                    throw new ComponentException("Distribution", ErrorTokenErrorReadingPrintFile, Id, ex,
                        "Error reading content of print file '{0}'.",
                        _stack.PrintFile);
                }
            }
        }

        public byte[] OutputDescriptionFileContent
        {
            get
            {
                try
                {
                    // Reads from the storage folder, not from OutputFolder.
                    return File.ReadAllBytes(_storageStackDescriptionFile);
                }
                catch (Exception ex)
                {
                    throw new ComponentException("Distribution", ErrorTokenErrorReadingStackDescriptionFile, Id, ex,
                        "Error reading content of stack description file '{0}'.",
                        _storageStackDescriptionFile);
                }
            }
        }

        public string OutputDescriptionFileContentAsString
        {
            get
            {
                try
                {
                    return File.ReadAllText(_storageStackDescriptionFile);
                }
                catch(Exception ex)
                {
                    throw new ComponentException("Distribution", ErrorTokenErrorReadingStackDescriptionFile, Id, ex,
                        "Error reading content of stack description file '{0}'.",
                        _storageStackDescriptionFile);
                }
            }
        }

        public string OutputDescriptionFileContentAsBase64String
        {
            get
            {
                try
                {
                    return Convert.ToBase64String(File.ReadAllBytes(_storageStackDescriptionFile));
                }
                catch (Exception ex)
                {
                    throw new ComponentException("Distribution", ErrorTokenErrorReadingStackDescriptionFile, Id, ex,
                        "Error reading content of stack description file '{0}'.",
                        _storageStackDescriptionFile);
                }
            }
        }

        public StackDistribution(AccountedStack stack, string outputFolder, string storageFolder)
        {
            _stack = stack;
            OutputFolder = outputFolder;
            // The description file's name inside storageFolder comes from StorageLocation for this
            // stack's ID.
            _storageStackDescriptionFile = Path.Combine(storageFolder, StorageLocation.StackDescriptionFile(stack.Id));

            // Only the file-name part is kept. Example: a print file at "D:\spool\s42.pdf" gives
            // OutputPrintFile "s42.pdf".
            OutputPrintFile = Path.GetFileName(_stack.PrintFile);
            OutputDescriptionFile = Path.GetFileName(_storageStackDescriptionFile);
        }

        public string GetOrganisationalMetadata(string key)
        {
            string value;
            // A missing key throws instead of returning null, so callers can rely on a non-null
            // value.
            if (_stack.OrganisationalMetadata.TryGetValue(key, out value))
            {
                return value;
            }
            throw new ComponentException("Distribution", ErrorTokenErrorReadingOrganisationalMetadata, Id, "Stack does not have organisational metadata with key '{0}'.", key);
        }

        public void Save()
        {
            try
            {
                // File.Copy does not overwrite, so an existing target file makes Save fail. If the
                // first copy succeeds and the second fails, the print file stays in the output
                // folder.
                File.Copy(_stack.PrintFile, Path.Combine(OutputFolder, OutputPrintFile));
                File.Copy(_storageStackDescriptionFile, Path.Combine(OutputFolder, OutputDescriptionFile));
            }
            catch (Exception ex)
            {
                throw new ComponentException("Distribution", ErrorTokenErrorSavingStackToOutputFolder, Id, ex, "Unable to save stack files to output folder '{0}'.", OutputFolder);
            }
        }
    }
}
