/*
 * Builds a request from one or more ApplicationEvent elements and keeps those XML elements as they
 * are, rather than turning them into correspondence objects. Initialization checks each event's
 * required attributes and child elements, and passes the sender, the recipients and the
 * organisational metadata to the configured validators. Normalization then forces fixed namespace
 * prefixes onto the children of each event's data backbone, sender, recipients and metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class ApplicationRequest : Request
	{
		public IEnumerable<XElement> ApplicationEvents { get; private set; }

		/// <summary>
		/// Protected so that instances come only from Create, which runs Initialize.
		/// </summary>
		protected ApplicationRequest()
		{
		}

		protected override void InitializeCorrespondences(XElement element, CcmContext context)
		{
			// The stored sequence is walked again by NormalizeCorrespondences, which Initialize
			// calls right after this method.
			ApplicationEvents = element.Elements(CcmNamespaces.Ccm + "ApplicationEvent", 1);

			foreach (var applicationEvent in ApplicationEvents)
			{
				applicationEvent.RequiredAttribute("Application");
				applicationEvent.RequiredAttribute("Process");
				applicationEvent.RequiredAttribute("Event");

				// The sender is optional, but when present it is validated the same way as a
				// recipient.
				var sender = applicationEvent.Element(CcmNamespaces.Ccm + "Sender");

				if (sender != null)
				{
					context.Config.Settings.Contact.ValidateAndAddMissingFields("Sender", sender);
				}

				// Every child of Recipients is validated here, and its required Type attribute is
				// passed as the contact role.
				foreach (var recipient in applicationEvent.RequiredElement(CcmNamespaces.Ccm + "Recipients").Elements())
				{
					context.Config.Settings.Contact.ValidateAndAddMissingFields(recipient.RequiredAttribute("Type").Value, recipient);
				}

				var organisationalMetadata = applicationEvent.RequiredElement(CcmNamespaces.Ccm + "OrganisationalMetadata");
				// Runs after the required-element check, so a missing OrganisationalMetadata fails
				// before any defaults are set.
				context.Config.Settings.OrganisationalMetadata.ValidateAndSetDefaultsXml(organisationalMetadata);
			}
		}

		protected override void NormalizeCorrespondences(CcmContext context)
		{
			foreach (var applicationEvent in ApplicationEvents)
			{
				foreach (var dataBackboneField in applicationEvent.RequiredElement(CcmNamespaces.Ccm + "DataBackbone").Elements())
				{
					dataBackboneField.ForceNamespace("dbb", CcmNamespaces.Dbb);
				}

				var sender = applicationEvent.Element(CcmNamespaces.Ccm + "Sender");

				if (sender != null)
				{
					foreach (var senderMember in sender.Elements())
					{
						senderMember.ForceNamespace("ct", CcmNamespaces.Contact);
					}
				}

				// Only ccm:Recipient children are re-prefixed here, while initialization validated
				// every child of Recipients.
				foreach (var recipientMember in applicationEvent.RequiredElement(CcmNamespaces.Ccm + "Recipients").Elements(CcmNamespaces.Ccm + "Recipient").SelectMany(rec => rec.Elements()))
				{
					recipientMember.ForceNamespace("ct", CcmNamespaces.Contact);
				}

				foreach (var orgMetaElement in applicationEvent.RequiredElement(CcmNamespaces.Ccm + "OrganisationalMetadata").Elements())
				{
					orgMetaElement.ForceNamespace("data", CcmNamespaces.Data);
				}
			}
		}

		public static ApplicationRequest Create(XElement element, long requestId, CcmContext context)
		{
			return XmlUtils.WrapCreation(Creator, element, requestId, context);
		}

		/// <summary>
		/// Builds the instance and runs the template method; Create hands it to
		/// XmlUtils.WrapCreation with the element, id and context.
		/// </summary>
		private static readonly Func<XElement, long, CcmContext, ApplicationRequest> Creator = (element, requestId, context) =>
		{
			var applicationRequest = new ApplicationRequest();
			applicationRequest.Initialize(element, requestId, context);
			return applicationRequest;
		};
	}
}
