/*
 * Parses the children of a CreateCorrespondence XML element into an ordered list of modification
 * clauses and checks their order when built. Apply then copies an application pack's XML, runs
 * each clause against the copy in list order, and turns the result into a Correspondence element.
 * A SetDocumentPackTemplate clause must come first and appear once, and AddDocument clauses may
 * only form a run at the end. When a trace folder is given, a snapshot is written after every
 * clause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class ApplicationCreateCorrespondence
    {
        /// <summary>
        /// Backing list filled by Initialize and exposed read-only through Modifications.
        /// </summary>
        private readonly List<ApplicationModifyClause> _modifications;

        public IReadOnlyList<ApplicationModifyClause> Modifications { get; private set; }

        protected ApplicationCreateCorrespondence()
        {
            _modifications = new List<ApplicationModifyClause>();
            Modifications = _modifications;
        }

        protected void Initialize(XElement element, CcmSettings settings)
        {
            // Each child element becomes one clause in document order; the element index passed by
            // XmlFill is not used.
            _modifications.XmlFill(element.Elements(), (el, i) => ApplicationModifyClause.Create(el, settings));
            if (Modifications.Count < 1 || !(Modifications.First() is ApplicationModifyClause.SetDocumentPackTemplate) || Modifications.Skip(1).Any(mod => mod is ApplicationModifyClause.SetDocumentPackTemplate))
            {
                throw new XmlProcessException(element, "A SetDocumentPackTemplate clause must be defined as the first modification in a CreateCorrespondence element");
            }

            // Reversing and skipping the trailing AddDocument run leaves only the clauses before
            // that run. For [SetDocumentPackTemplate, AddDocument, X, AddDocument], the reversed
            // list is [AddDocument, X, AddDocument, SetDocumentPackTemplate]. Skipping leaves [X,
            // AddDocument, …], which still holds an AddDocument, so this throws.
            if (Modifications.Reverse().SkipWhile(mod => mod is ApplicationModifyClause.AddDocument).Any(mod => mod is ApplicationModifyClause.AddDocument))
            {
                throw new XmlProcessException(element, "Only the last elements of a CreateCorrespondence element may be AddDocument elements");
            }
        }

        public static ApplicationCreateCorrespondence Create(XElement element, CcmSettings settings)
        {
            return XmlUtils.WrapCreation(Creator, element, settings);
        }

        /// <summary>
        /// Construction and validation are bundled into one delegate so Create can hand both to
        /// XmlUtils.WrapCreation.
        /// </summary>
        private static readonly Func<XElement, CcmSettings, ApplicationCreateCorrespondence> Creator =
            (element, settings) =>
            {
                ApplicationCreateCorrespondence result = new ApplicationCreateCorrespondence();
                result.Initialize(element, settings);
                return result;
            };


        public XElement Apply(ApplicationWorkObject applicationPack, string reference, CcmContext context, string traceFolder)
        {
            // The XElement copy constructor makes a deep copy, so clauses change outputPack and
            // never applicationPack.Xml.
            XElement outputPack = new XElement(applicationPack.Xml);
            outputPack.Name = CcmNamespaces.Ccm + "ApplicationCorrespondence";
            // Declares the ccm prefix on the root so elements in the Ccm namespace serialize with
            // that prefix.
            outputPack.Add(new XAttribute(XNamespace.Xmlns + "ccm", CcmNamespaces.Ccm));
            foreach (var clause in Modifications)
            {
                clause.Apply(outputPack, context);
                if (traceFolder != null)
                {
                    applicationPack.WriteTraceXml(outputPack, traceFolder, context.Logger, "After", reference, clause.Type);
                }
            }

            // These attributes are removed only after every clause has run, so clauses still see
            // them on the pack.
            outputPack.RequiredAttribute("Application").Remove();
            outputPack.RequiredAttribute("Process").Remove();
            outputPack.RequiredAttribute("Event").Remove();
            outputPack.Name = CcmNamespaces.Ccm + "Correspondence";
            return outputPack;
        }
    }
}
