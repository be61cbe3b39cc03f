using IxleRen.Common.Types;
using System.Windows.Forms;
using IxleRen.Common.Utils;
using IxleRen.Studio.Common;
using Divelements.SandRibbon;
using IxleRen.Repository.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.Types;
using IxleRen.Odin.Utils;

namespace IxleRen.Odin.OdinViews
{
    /// <summary>
    /// Command names; each string must match the name the ribbon buttons and handlers are
    /// registered under.
    /// </summary>
    internal static class OdinViewCommandHandler
    {
        /// <summary>
        /// Command handler to update the view.
        /// </summary>
        public const string UpdateView = "UpdateView";
        /// <summary>
        /// Command handler to goto previous condition
        /// </summary>
        public const string GotoPrev = "GotoPrev";
        /// <summary>
        /// Command handler to goto next condition.
        /// </summary>
        public const string GotoNext = "GotoNext";
        /// <summary>
        /// Command handler to show info.
        /// </summary>
        public const string DisplayInfo = "DisplayInfo";
        /// <summary>
        /// Command handler to reflect record select changes.
        /// </summary>
        public const string ConditionChanged = "ConditionChanged";
        /// <summary>
        /// Command handler for the xps viewer
        /// </summary>
        public const string FirstDoc = "FirstDoc";
        /// <summary>
        /// Document navigation in the XPS viewer, stepping across documents or pages.
        /// </summary>
        public const string PreviousDoc = "PreviousDoc";
        public const string NextDoc = "NextDoc";
        public const string LastDoc = "LastDoc";
        public const string FirstPage = "FirstPage";
        public const string PreviousPage = "PreviousPage";
        public const string NextPage = "NextPage";
        public const string LastPage = "LastPage";

        /// <summary>
        /// Navigation inside a stream; these take a target document, document id or page rather
        /// than a relative step.
        /// </summary>
        public const string GoToStreamDocument = "GoToStreamDocument";
        public const string GoToStreamDocumentId = "GoToStreamDocumentId";
        public const string GoToStreamPage = "GoToStreamPage";
        public const string ShowStreamInfo = "ShowStreamInfo";
    }
}
