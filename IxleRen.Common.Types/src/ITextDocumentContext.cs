/*
 * Document-level script context that adds a custom index, loading of an external document from a
 * file source or bytes, and missing objects.
 */
using ChartObjectInterfaces = IxleRen.Common.Types.ChartObjectInterfaces;

namespace IxleRen.Common.Types {


    public interface ITextDocumentContext : ITextSystemCommonContext {
        string CustomIndex { get; set; }

        void LoadExternalDocument(string fileSource);

        void LoadExternalDocument(byte[] bytes);

        string MissingObjects { get; }
    }
}
