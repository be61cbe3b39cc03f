/*
 * Describes what a view work item exposes: a settable counter and repository reference, a trace
 * source, its title, the current user and system ids, and the view's own repository id. UpdateView
 * is the single operation; each implementation decides how the view refreshes.
 */
using IxleRen.Common.Types;
using System.Windows.Forms;
using IxleRen.Odin.Types;

namespace IxleRen.Odin.OdinViews
{
    public interface IOdinViewWorkItem
    {
        int WorkItemCounter
        { get; set; }

        RepositoryReference DbAliasReference
        {
            get;
            set;
        }

        ITraceSource ViewTraceSource
        {
            get;
        }

        string ViewTitle
        {
            get;
        }

        string CurrentUser
        {
            get;
        }

        string CurrentSystemOId
        {
            get;
        }

        /// <summary>
        /// The repository object id of the Odin view object.
        /// </summary>
        string OdinViewSystemOId
        {
            get;
        }

        void UpdateView();
    }
}
