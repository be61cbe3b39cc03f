/*
 * Holds debug folder paths under one root. The constructor fixes Root and Input, and
 * SetAndCreateRelativeFolders gives each run its own folder Root/Output/<input file name>_<local
 * timestamp>, containing Output, Error, Storage and Logs.
 */
using System;
using System.IO;

namespace IxleRen.CCM
{
    public class DebugFolders
    {
        #region Fields

        public string Root;
        public string Input;
        public string Output;
        public string Error;
        public string Storage;
        public string Log;

        #endregion

        public DebugFolders(string rootFolder)
        {
            Root = rootFolder;
            Input = Path.Combine(Root, "Input");
        }

        public void SetAndCreateRelativeFolders(string inputFileName)
        {
            // The timestamp uses dots instead of colons, which Windows does not allow in folder
            // names, and includes milliseconds.
            var nowFormatted = DateTime.Now.ToString("yyyy-MM-ddTHH.mm.ss.fff");
            var executionFolderName = inputFileName + "_" + nowFormatted;

            Output = Path.Combine(Root, "Output", executionFolderName, "Output");
            Error = Path.Combine(Root, "Output", executionFolderName, "Error");
            Storage = Path.Combine(Root, "Output", executionFolderName, "Storage");
            Log = Path.Combine(Root, "Output", executionFolderName, "Logs");

            // Output, Storage and Logs are created here; Error is only assigned.
            CcmConfiguration.CheckAndCreateDirectory(Output);
            CcmConfiguration.CheckAndCreateDirectory(Storage);
            CcmConfiguration.CheckAndCreateDirectory(Log);
        }
    }
}
