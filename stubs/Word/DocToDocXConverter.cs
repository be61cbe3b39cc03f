// Stand-in for the DOC to DOCX conversion through Word (a COM host, which Mono does not have):
// what this stand-in can open, it saves as DOCX: a WordprocessingML package (.docx, .docm,
// .dotx, .dotm) is saved as a document, and a plain text file becomes one paragraph a line. A
// binary Word document (.doc) needs Word itself and is refused.
using System;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace IxleRen.Odin.Convert.Doc
{
    public class DocToDocXConverter
    {
        /// <summary>
        /// wordRestart (documents after which Word is started anew), showWord and options are
        /// Word's; there is no Word process here to apply them to.
        /// </summary>
        public void Initialize(int wordRestart, bool showWord, string options)
        {
        }

        public void ConvertDocument(string docFileName, string docXFileName)
        {
            if (!File.Exists(docFileName))
            {
                throw new FileNotFoundException("The document does not exist.", docFileName);
            }
            byte[] head = new byte[4];
            using (FileStream stream = File.OpenRead(docFileName))
            {
                stream.Read(head, 0, head.Length);
            }
            if (head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
            {
                throw new NotSupportedException("A binary Word document needs Word, which is not available: " + docFileName);
            }
            if (head[0] == 'P' && head[1] == 'K')
            {
                File.Copy(docFileName, docXFileName, true);
                using (WordprocessingDocument document = WordprocessingDocument.Open(docXFileName, true))
                {
                    document.ChangeDocumentType(WordprocessingDocumentType.Document);
                }
            }
            else
            {
                using (WordprocessingDocument document = WordprocessingDocument.Create(docXFileName, WordprocessingDocumentType.Document))
                {
                    Body body = new Body();
                    foreach (string line in File.ReadAllLines(docFileName))
                    {
                        body.AppendChild(new Paragraph(new Run(new Text(line) { Space = SpaceProcessingModeValues.Preserve })));
                    }
                    document.AddMainDocumentPart().Document = new Document(body);
                }
            }
        }

        public void Close()
        {
        }
    }
}
