/*
 * Gives page-level scripts access to one page of a streamed document. Scripts can read
 * organisational metadata and the job's sender, recipient and printer, and can read and write
 * per-level script data held in a StreamingContextData. Drawing calls are forwarded unchanged to
 * the OdinXmlStreamDocument. The page index is fixed at construction and is passed to the
 * page-specific calls (EditPage, orientation, input bin); the drawing calls pass no page. Lookups
 * that find nothing throw IxleRenException instead of returning null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.Stream;
using IxleRen.Odin.Types;

namespace IxleRen.CCM
{
    public class CcmPageContext : OdinStackContext, ICcmPageContext
    {
        /// <summary>
        /// Null when the metadata string is null or whitespace, and then every metadata lookup
        /// throws.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _organisationalMetadata;
        private readonly StreamingProperties _props;
        private readonly OdinXmlStreamDocument _document;
        private readonly StreamingContextData _data;
        /// <summary>
        /// Zero-based page index. LogicalPageNumber adds one, so index 0 is page 1, and IsLastPage
        /// compares against PageCount - 1 (index 2 in a 3-page document).
        /// </summary>
        private readonly int _currentPage;

        public CcmPageContext(IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job, OdinXmlStreamDocument document, int page, string metadata, StreamingProperties props, StreamingContextData data)
            : base(stack, envelope, job)
        {
            // The metadata is a JSON object mapping string keys to string values, parsed once
            // here.
            if (!string.IsNullOrWhiteSpace(metadata)) {
                _organisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string,string>>(metadata, DbBom.JsonSerializerSettings);
            }
            _props = props;
            _document = document;
            _currentPage = page;
            _data = data;
        }

        public int LogicalPageNumber { get { return _currentPage + 1; } }
        public bool IsFirstPage { get { return _currentPage == 0; } }
        public bool IsLastPage { get { return _currentPage == PageCount - 1; } }

        public string GetOrganisationalMetadata(string key)
        {
            string result;

            if (_organisationalMetadata != null && _organisationalMetadata.TryGetValue(key, out result)) {
                return result;
            }

            throw new IxleRenException("Stack does not have organisational metadata with key '" + key + "'.");
        }

        /// <summary>
        /// HasSender and HasRecipient let scripts check first, because the matching getters throw
        /// when the data is absent.
        /// </summary>
        public bool HasSender { get { return _props != null && _props.Sender != null; } }

        public string GetSenderData(string key)
        {
            string result;

            // A null props, a missing sender and an absent field key all produce the same
            // exception.
            if (_props == null || _props.Sender == null || !_props.Sender.Fields.TryGetValue(key, out result)) {
                throw new IxleRenException("Streaming job does not have a sender with field '" + key + "'.");
            }

            return result;
        }

        /// <summary>
        /// Throws when no properties were given or the job has no printer name.
        /// </summary>
        public string PrinterName
        {
            get
            {
                if (_props != null && _props.PrinterName != null) {
                    return _props.PrinterName;
                }
                throw new IxleRenException("Streaming job does not have a printer name.");
            }
        }

        public bool HasRecipient { get { return _props != null && _props.Recipient != null; } }

        public string RecipientType
        {
            get
            {
                if (_props != null && _props.Recipient != null) {
                    return _props.RecipientType;
                }
                throw new IxleRenException("Streaming job does not have a recipient.");
            }
        }

        public string GetRecipientData(string key)
        {
            string result;

            if (_props == null || _props.Recipient == null || !_props.Recipient.Fields.TryGetValue(key, out result)) {
                throw new IxleRenException("Streaming job does not have a recipient with field '" + key + "'.");
            }

            return result;
        }

        /// <summary>
        /// level selects one of the StreamingContextData levels (0 to 2), and setting works only
        /// while that level is entered. The data object is passed in, so any other context holding
        /// the same instance sees these values.
        /// </summary>
        public void SetScriptData(int level, string key, string value)
        {
            _data.SetValue(level, key, value);
        }

        public string GetScriptData(int level, string key)
        {
            return _data.GetValue(level, key);
        }

        public void EditPage()
        {
            _document.EditPage(_currentPage);
        }

        public void Post()
        {
            _document.Post();
        }

        public void SetFont(string fontName, int fontSize)
        {
            _document.SetFont(fontName, fontSize);
        }

        public void TextOut(double x, double y, string text, bool bold = false, bool italic = false)
        {
            _document.TextOut(x, y, text, bold, italic);
        }

        public void TextOut(double x, double y, string text, bool bold, bool italic, OdinPageLayer layer)
        {
            _document.TextOut(x, y, text, bold, italic, layer);
        }

        public void Line(double x1, double y1, double x2, double y2)
        {
            _document.Line(x1, y1, x2, y2);
        }

        public void Line(double x1, double y1, double x2, double y2, OdinPageLayer layer)
        {
            _document.Line(x1, y1, x2, y2, layer);
        }

        public void Rectangle(double x, double y, double width, double height, bool fill, string fillColor)
        {
            _document.Rectangle(x, y, width, height, fill, fillColor);
        }

        public void Rectangle(double x, double y, double width, double height, bool fill, string fillColor, OdinPageLayer layer)
        {
            _document.Rectangle(x, y, width, height, fill, fillColor, layer);
        }

        public int PageCount { get { return _document.PageCount;} }

        public bool IsPortrait { get { return _document.IsPortrait(_currentPage); } }

        public bool IsDuplex { get { return _document.IsDuplex; } }

        /// <summary>
        /// The input bin is read and written for this context's page only.
        /// </summary>
        public string InputBin { 
            get { return _document.GetInputBin(_currentPage); } 
            set { _document.SetInputBin(_currentPage, value); }
        }

        public void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle)
        {
            _document.TextOut(x,  y,  text, bold, italic, color, angle);
        }

        public void TextOut(double x, double y, string text, bool bold, bool italic, string color, int angle, OdinPageLayer layer)
        {
            _document.TextOut(x, y, text, bold, italic, color, angle, layer);
        }

        public void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color)
        {
            _document.Line(x1, y1, x2, y2, lineWidth, lineStyle, color);
        }

        public void Line(double x1, double y1, double x2, double y2, double lineWidth, OdinLineStyle lineStyle, string color, OdinPageLayer layer)
        {
            _document.Line(x1, y1, x2, y2, lineWidth, lineStyle, color, layer);
        }

        public void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor)
        {
            _document.Rectangle(x, y, width, height, lineWidth, lineStyle, lineColor, fill, fillColor);
        }

        public void Rectangle(double x, double y, double width, double height, double lineWidth, OdinLineStyle lineStyle, string lineColor, bool fill, string fillColor, OdinPageLayer layer)
        {
            _document.Rectangle(x, y, width, height, lineWidth, lineStyle, lineColor, fill, fillColor, layer);
        }

        public void Image(double x, double y, string imageFileName)
        {
            _document.Image(x, y, imageFileName);
        }

        public void Image(double x, double y, string imageFileName, OdinPageLayer layer)
        {
            _document.Image(x, y, imageFileName, layer);
        }

        public void AddBookmark(string id, string parentId, string title)
        {
            _document.AddBookmark(id, parentId, title);
        }

        public void AddBookmark(string id, string parentId, string title, double x, double y)
        {
            _document.AddBookmark(id, parentId, title, x, y);
        }

        public void AddComment(string value)
        {
            _document.AddComment(value);
        }

        public void AddPJLCommand(string value)
        {
            _document.AddPJLCommand(value);
        }

        public void SetAfpCopyGroup(string copyGroup)
        {
            _document.SetAfpCopyGroup(copyGroup);
        }

        /// <summary>
        /// Each call returns a new StreamBarcode bound to the same document.
        /// </summary>
        public IStreamBarcode AddBarcode()
        {
            return new StreamBarcode(_document);
        }
    }
}
