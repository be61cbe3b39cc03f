/*
 * Shared strings for the view module: ribbon tab and editing context names, a key for each kind of
 * view object, a where-clause variable name and event topic strings.
 */
namespace IxleRen.Odin.OdinViews
{
    internal static class OdinViewModuleConstant
    {
        public const string RibbonTabName = "Odin Ansichten";
        public const string RibbonEditingContext = "ODINVIEWS";
        public const string ContextOdin = "Odin View";

        /// <summary>
        /// Each view has its own key, and the XPS viewer key has no matching grid row type.
        /// </summary>
        public const string ProcessObjectKey = "ProcessView";
        public const string StackObjectKey = "StackView";
        public const string JobObjectKey = "JobView";
        public const string EnvelopeObjectKey = "EnvView";
        public const string StackEditObjectKey = "StackEditView";
        public const string XpsViewerObjectKey = "XpsView";
        public const string CorrespondenceObjectKey = "CorrespondenceView";
        public const string CommunicationObjectKey = "CommunicationView";
        public const string RequestObjectKey = "RequestView";
        public const string RequestSummaryObjectKey = "RequestSummaryView";

        /// <summary>
        /// A where-clause variable with this name carries the record id.
        /// </summary>
        public const string WhereVariableId = "ID";

        // topic://CalvetroStudio/{Module CAB Name}/{Event Name}
        public const string EventTopicShowStack = "topic://CalvetroStudio/OdinViews/ShowStack";
        /// <summary>
        /// Built on the same topic path as the show-stack topic, with only the event name segment
        /// changed.
        /// </summary>
        public const string EventTopicShowXpsViewer = "topic://CalvetroStudio/OdinViews/ShowXpsViewer";
    }
}
