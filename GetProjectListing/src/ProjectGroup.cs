/*
 * Lists the projects of one group from the server and can narrow them to a single project by name.
 * Each kept project reads its folders right away. ToXml writes the group with its projects sorted
 * by name, and ReadProjects must run first.
 */
namespace GetProjectListing
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Group objects represent a group of projects.
    /// </summary>
    internal class ProjectGroup : RepositoryObject
    {
        public ProjectGroup(string name, string id)
            : base(null, name, id)
        {
        }

        public List<Project> Projects { get; private set; }

        public void ReadProjects(RestInterface connection, string projectName, string status)
        {
            // An empty Name gives "projects/path/group?includeDeleted=false"; Name "Sales" gives
            // "projects/path/group/Sales?includeDeleted=false".
            string path = "projects/path/group" + (!string.IsNullOrEmpty(Name) ? "/" + Name : string.Empty) + "?includeDeleted=false"; 

            // The list built in the callback becomes Projects.
            Projects = connection.GET(
                path,
                "Projects",
                element =>
                {
                    List<Project> projects = new List<Project>();
                    foreach (XElement project in element.Elements(RestInterface.Ns + "Project"))
                    {
                        Project p = new Project(this, project.Element(RestInterface.Ns + "Name").Value, project.Element(RestInterface.Ns + "Id").Value);

                        // if project was supplied, skip unless asking for that project
                        if (string.IsNullOrEmpty(projectName) || p.Name.Equals(projectName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Folder requests run inside the callback, and only for projects that
                            // pass the name filter.
                            p.ReadFolders(connection, status);
                            projects.Add(p);
                        }
                    }

                    return projects;
                });
        }

        public override XElement ToXml()
        {
            XElement group = new XElement("Group", new XAttribute("Name", this.Name));
            // Projects is null until ReadProjects has run.
            foreach (Project p in Projects.OrderBy(o => o.Name))
            {
                group.Add(p.ToXml());
            }

            return group;
        }
    }
}
