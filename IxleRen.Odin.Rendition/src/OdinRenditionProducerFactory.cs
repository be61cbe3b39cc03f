using System;
using System.Collections.Generic;
using IxleRen.Common.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.Rendition
{
	/// <summary>
	/// Hands out one rendition producer per document type and disposes them with itself.
	/// </summary>
	public class OdinRenditionProducerFactory : IDisposable
	{
		private readonly bool fUseWord;
		private readonly IRepositoryService fRepositoryService;
		private readonly Dictionary<DocumentType, AbstractRenditionProducer> fProducers = new Dictionary<DocumentType, AbstractRenditionProducer>();

		/// <summary>
		/// useWord: render Word documents through Word (not in this build: every caller passes
		/// false).
		/// </summary>
		public OdinRenditionProducerFactory(bool useWord, IRepositoryService repositoryService)
		{
			fUseWord = useWord;
			fRepositoryService = repositoryService;
		}

		public AbstractRenditionProducer GetRenditionProducer(DocumentType documentType)
		{
			AbstractRenditionProducer producer;
			if (!fProducers.TryGetValue(documentType, out producer))
			{
				switch (documentType)
				{
					case DocumentType.StaticXps:
						producer = new XpsRenditionProducer(fRepositoryService);
						break;
					case DocumentType.DynamicWord:
						producer = new XDocRenditionProducer(fRepositoryService);
						break;
					default:
						throw new NotSupportedException(string.Format("There is no rendition producer for documents of type {0}.", documentType));
				}
				fProducers.Add(documentType, producer);
			}
			return producer;
		}

		public void Dispose()
		{
			foreach (AbstractRenditionProducer producer in fProducers.Values)
			{
				producer.Dispose();
			}
			fProducers.Clear();
		}
	}
}
