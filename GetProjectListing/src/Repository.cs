/*
 * Holds the project groups that contain the requested project. Each listed group reads its
 * projects before it is kept, so the whole tree is loaded inside GetProjectGroups.
 */
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;

namespace GetProjectListing
{
    internal class Repository
    {
        /// <summary>
        /// Null until ReadProject has run.
        /// </summary>
        public List<ProjectGroup> Groups { get; private set; }

        public Repository() {}

        public void ReadProject(RestInterface connection, string projectName, string status)
        {
            Groups = GetProjectGroups(connection, projectName, status);
        }

        /// <summary>
        /// Requests "projectgroups", expects a ProjectGroups element and builds one ProjectGroup
        /// per child. Groups left with no project after ReadProjects are dropped.
        /// </summary>
        private static List<ProjectGroup> GetProjectGroups(RestInterface connection, string projectName, string status)
        {
            return connection.GET<List<ProjectGroup>>("projectgroups", "ProjectGroups",
                (element) =>
                {
                    var groups = new List<ProjectGroup>();
                    foreach (var group in element.Elements(RestInterface.Ns + "ProjectGroup"))
                    {
                        // A group without a Name element gets an empty name; an Id element must be
                        // present.
                        var projGroup = new ProjectGroup(group.Element(RestInterface.Ns + "Name") != null ? group.Element(RestInterface.Ns + "Name").Value : string.Empty,
                            group.Element(RestInterface.Ns + "Id").Value);
                        projGroup.ReadProjects(connection, projectName, status);
                        if (projGroup.Projects.Count > 0)
                        {
                            groups.Add(projGroup);
                        }
                    }
                    return groups;
                });
        }

    }
}
