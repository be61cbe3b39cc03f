/*
 * Defines COM event sinks for Word. The application sink passes DocumentBeforeSave to an OnSave
 * callback and uses that callback's result to cancel the save. The document sink forwards only
 * Close to an OnClose callback. Either event does nothing while its callback is null.
 */
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;

namespace MitaFen
{
    /// <summary>
    /// Word raises this event by DispId 8. Only that member is declared, so other application
    /// events are not handled.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("000209FE-0000-0000-C000-000000000046")]
    public interface IWordApplicationEvents
    {
        [MethodImplAttribute(MethodImplOptions.PreserveSig), DispId(8)]
        void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel);
    }

    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WordApplicationEventsSink : IWordApplicationEvents
    {
        [ComVisible(false)]
        internal delegate bool SaveInvoker(object doc);
        [ComVisibleAttribute(false)]
        internal SaveInvoker OnSave
        {
            get; set;
        }
        /// <summary>
        /// Only plain saves, where saveAsUI is false, reach OnSave. When OnSave returns true,
        /// cancel is set and Word's own save is suppressed. Save As requests pass through with
        /// cancel unchanged.
        /// </summary>
        public void DocumentBeforeSave(object doc, ref bool saveAsUI, ref bool cancel)
        {
            if (OnSave != null)
            {
                if (!saveAsUI)
                {
                    cancel = OnSave(doc);
                }
            }
        }
    }

    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("000209F6-0000-0000-C000-000000000046")]
    public interface IWordDocumentEvents
    {
        /// <summary>
        /// The DispIds 4, 5 and 6 must match Word's document event numbers for dispatch to reach
        /// the right method.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig), DispId(4)]
        void New();

        [MethodImplAttribute(MethodImplOptions.PreserveSig), DispId(5)]
        void Open();

        [MethodImplAttribute(MethodImplOptions.PreserveSig), DispId(6)]
        void Close();
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WordDocumentEventsSink : IWordDocumentEvents
    {
        [ComVisible(false)]
        public MethodInvoker OnClose
        {
            get;
            set;
        }

        public void Close()
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// New and Open do nothing; they are present only to satisfy the interface.
        /// </summary>
        public void New()
        {

        }

        public void Open()
        {
            
        }

    }
}
