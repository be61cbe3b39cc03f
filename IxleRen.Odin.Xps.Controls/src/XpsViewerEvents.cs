using System;

namespace IxleRen.Odin.Xps.Controls
{
    public enum XpsViewerFileType
    {
        RenditionFile,
        StreamFile,
        OriginalDocumentFile
    }

    /// <summary>
    /// Asks the control's owner for a file the control does not hold: the owner sets LoadedObject to
    /// the file's bytes.
    /// </summary>
    public class XpsViewerLoadEventArgs : EventArgs
    {
        public XpsViewerLoadEventArgs(XpsViewerFileType fileType, string id)
        {
            FileType = fileType;
            Id = id;
        }

        public XpsViewerFileType FileType { get; private set; }

        /// <summary>A job id for renditions, a document counter for stream files.</summary>
        public string Id { get; private set; }

        public byte[] LoadedObject { get; set; }
    }

    public delegate void XpsViewerLoadEventHandler(object sender, XpsViewerLoadEventArgs e);

    /// <summary>
    /// Tells that the page shown first changed.
    /// </summary>
    public class XpsViewerMasterPageChangedEventArgs : EventArgs
    {
        public XpsViewerMasterPageChangedEventArgs(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        public int PageNumber { get; private set; }
    }

    public delegate void XpsViewerMasterPageChangedEventHandler(object sender, XpsViewerMasterPageChangedEventArgs e);
}
