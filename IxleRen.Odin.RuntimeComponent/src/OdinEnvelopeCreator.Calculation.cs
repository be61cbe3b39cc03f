using System;
using Diagnostics = System.Diagnostics;

namespace IxleRen.Odin.RuntimeComponent
{
    partial class OdinEnvelopeCreator : Common.Types.IOdinEnvelope
    {
        /// <summary>
        /// Returns the postage of the envelope description matching the weight of the current job
        /// group; the description is computed lazily and cached until the next ReadNextEnvelope.
        /// </summary>
        public string CalcEnvelopePostage()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CalcEnvelopePostage");

            // prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
            // bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
            VerifiyIfSuccessfullyInitialized();
            // das kalkulierte Kuvert ermitteln
            CalculateEnvelopeDesc();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.CalcEnvelopePostage: returned Postage '{0}'", fCalculatedEnvelopeDesc.Postage));
            return fCalculatedEnvelopeDesc.Postage;
        }

        /// <summary>
        /// Page count summed over all jobs currently held in the job table, taken from the same
        /// cached calculation as the postage.
        /// </summary>
        public int CalcEnvelopePages()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CalcEnvelopePages");

            // prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
            // bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
            VerifiyIfSuccessfullyInitialized();
            // das kalkulierte Kuvert ermitteln
            CalculateEnvelopeDesc();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.CalcEnvelopePages: returned page-count '{0}'", fCalculatedEnvelope.PageCount));
            return fCalculatedEnvelope.PageCount;
        }

        /// <summary>
        /// Sheet count: simplex jobs count one sheet per page, duplex jobs round half the pages up,
        /// e.g. 5 duplex pages give 3 sheets.
        /// </summary>
        public int CalcEnvelopePapers()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CalcEnvelopePapers");

            // prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
            // bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
            VerifiyIfSuccessfullyInitialized();
            // das kalkulierte Kuvert ermitteln
            CalculateEnvelopeDesc();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.CalcEnvelopePapers: returned paper-count '{0}'", fCalculatedEnvelope.PaperCount));
            return fCalculatedEnvelope.PaperCount;
        }

        /// <summary>
        /// Weight of papers plus each distinct insert counted once; the envelope's own weight and
        /// fixed inserts are not included here.
        /// </summary>
        public double CalcEnvelopeWeight()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CalcEnvelopeWeight");

            // prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
            // bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
            VerifiyIfSuccessfullyInitialized();
            // das kalkulierte Kuvert ermitteln
            CalculateEnvelopeDesc();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.CalcEnvelopeWeight: returned weight '{0}'", fCalculatedEnvelope.Weight));
            return System.Convert.ToDouble(fCalculatedEnvelope.Weight);
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization is harmless because there is no
        /// finalizer.
        /// </summary>
        public void Dispose()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Allozierte Ressourcen der Instanz freigeben
        /// </summary>
        /// <param name="disposing">Determines if we are in deterministic or nondeterministic garbage collection.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Each member is nulled after disposing so a second Dispose call does nothing, and
            // clearing fIsInitialized makes later interface calls throw.
            if (disposing)
            {
                if (fDbLayer != null)
                {
                    fDbLayer.Dispose();
                    fDbLayer = null;
                }
                if (fJobReader != null)
                {
                    fJobReader.Dispose();
                    fJobReader = null;
                }
                if (fJobReadCommand != null)
                {
                    fJobReadCommand.Dispose();
                    fJobReadCommand = null;
                }
                if (fPrinterManager != null)
                {
                    fPrinterManager.Dispose();
                    fPrinterManager = null;
                }

                // Init refuses a second call while initialized; after Dispose the flag is false
                // again, but the resources above are gone.
                fIsInitialized = false;
            }
        }
    }
}
