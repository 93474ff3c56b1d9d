// TFS stand-in: reads seed.xml into the in-memory collection. Dates in the seed are days relative
// to the day it is given (TfsServer gives the Monday of the current week).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace TfsStandIn
{
    internal static class SeedReader
    {
        public static TfsServer Read(XDocument document, DateTime today)
        {
            XElement root = document.Root;
            var server = new TfsServer { CollectionName = (string)root.Attribute("name") };

            foreach (XElement e in root.Elements("identity"))
            {
                string account = (string)e.Attribute("account");
                server.Identities.Add(new TfsIdentity
                {
                    AccountName = account,
                    UniqueName = server.CollectionName.Length > 0 ? "TFS\\" + account : account,
                    DisplayName = (string)e.Attribute("displayName"),
                    IsAdministrator = (bool?)e.Attribute("administrator") ?? false
                });
            }
            server.SignedInUser = server.FindIdentity((string)root.Attribute("signedInUser"));

            foreach (XElement e in root.Elements("linkType"))
            {
                server.LinkTypes.Add(new LinkTypeData
                {
                    ReferenceName = (string)e.Attribute("referenceName"),
                    ForwardName = (string)e.Attribute("forward"),
                    ReverseName = (string)e.Attribute("reverse"),
                    Topology = (string)e.Attribute("topology"),
                    Id = (int)e.Attribute("id")
                });
            }

            Dictionary<string, XElement> processes = root.Elements("process").ToDictionary(p => (string)p.Attribute("name"));
            foreach (XElement p in root.Elements("project"))
                ReadProject(server, p, processes[(string)p.Attribute("process")], today);
            return server;
        }

        private static void ReadProject(TfsServer server, XElement element, XElement process, DateTime today)
        {
            var project = new ProjectData
            {
                Id = (int)element.Attribute("id"),
                Name = (string)element.Attribute("name"),
                ProcessTemplate = (string)process.Attribute("name")
            };
            server.SeenNodeId(project.Id);
            server.Projects.Add(project);
            project.AreaRoot = new NodeData { Id = project.Id, Name = project.Name, Project = project, IsArea = true };
            project.IterationRoot = new NodeData { Id = project.Id, Name = project.Name, Project = project };
            ReadNodes(server, element.Elements("area"), project.AreaRoot, today);
            ReadNodes(server, element.Elements("iteration"), project.IterationRoot, today);

            Dictionary<string, FieldData> fields = process.Elements("field").Select(f =>
            {
                var field = new FieldData
                {
                    ReferenceName = (string)f.Attribute("ref"),
                    Name = (string)f.Attribute("name"),
                    Type = (string)f.Attribute("type"),
                    Required = (bool?)f.Attribute("required") ?? false,
                    HelpText = (string)f.Attribute("helptext")
                };
                string values = (string)f.Attribute("values");
                if (values != null) field.AllowedValues.AddRange(values.Split('|'));
                return field;
            }).ToDictionary(f => f.ReferenceName);
            string[] common = ((string)process.Element("common").Attribute("fields")).Split(' ');

            foreach (XElement t in process.Elements("type"))
            {
                var type = new WorkItemTypeData
                {
                    Name = (string)t.Attribute("name"),
                    Description = (string)t.Attribute("description"),
                    Project = project
                };
                foreach (string reference in common.Concat(((string)t.Attribute("fields")).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                    type.Fields.Add(fields[reference]);
                type.States.AddRange(((string)t.Attribute("states")).Split('|'));
                foreach (string transition in ((string)t.Attribute("transitions")).Split(';'))
                {
                    string[] ends = transition.Split('>');
                    type.Transitions.Add(new TransitionData { From = ends[0], To = ends[1], Reason = ends[0].Length == 0 ? "New" : "Moved to " + ends[1] });
                }
                project.WorkItemTypes.Add(type);
            }

            foreach (XElement t in element.Elements("team"))
                ReadTeam(server, project, t, today);

            foreach (XElement w in element.Elements("workItem"))
                ReadWorkItem(server, project, w, today);
        }

        private static void ReadNodes(TfsServer server, IEnumerable<XElement> elements, NodeData parent, DateTime today)
        {
            foreach (XElement e in elements)
            {
                var node = new NodeData
                {
                    Id = server.NewNodeId(),
                    Name = (string)e.Attribute("name"),
                    Parent = parent,
                    Project = parent.Project,
                    IsArea = parent.IsArea,
                    StartDate = Day(e.Attribute("start"), today),
                    FinishDate = Day(e.Attribute("finish"), today)
                };
                if (node.Id == parent.Project.Id) node.Id = server.NewNodeId();
                parent.Children.Add(node);
                ReadNodes(server, e.Elements(parent.IsArea ? "area" : "iteration"), node, today);
            }
        }

        private static void ReadTeam(TfsServer server, ProjectData project, XElement e, DateTime today)
        {
            string name = (string)e.Attribute("name");
            var team = new TeamData
            {
                Name = name,
                Project = project,
                IsDefault = (bool?)e.Attribute("default") ?? false,
                Identity = new TfsIdentity
                {
                    AccountName = name,
                    DisplayName = name,
                    UniqueName = "[" + project.Name + "]\\" + name,
                    IsContainer = true
                },
                BacklogIterationPath = Full(project, (string)e.Attribute("backlogIteration"))
            };
            foreach (string member in ((string)e.Attribute("members")).Split(' '))
                team.Members.Add(server.FindIdentity(member));
            foreach (string path in ((string)e.Attribute("iterations")).Split('|'))
                team.IterationPaths.Add(Full(project, path));
            foreach (string area in ((string)e.Attribute("areas")).Split('|'))
            {
                bool includeChildren = area.EndsWith("+");
                team.TeamFieldValues.Add(new KeyValuePair<string, bool>(Full(project, area.TrimEnd('+')), includeChildren));
            }
            foreach (string day in ((string)e.Attribute("daysOff") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                team.DaysOff.Add((DayOfWeek)Enum.Parse(typeof(DayOfWeek), day));
            foreach (XElement c in e.Elements("capacity"))
            {
                team.Capacities.Add(new CapacityData
                {
                    IterationPath = Full(project, (string)c.Attribute("iteration")),
                    Member = server.FindIdentity((string)c.Attribute("member")),
                    HoursPerDay = (double)c.Attribute("hours"),
                    Activity = (string)c.Attribute("activity")
                });
            }
            project.Teams.Add(team);
        }

        private static string Full(ProjectData project, string path)
        {
            if (string.IsNullOrEmpty(path) || path == project.Name) return project.Name;
            return path.StartsWith(project.Name + "\\", StringComparison.Ordinal) ? path : project.Name + "\\" + path;
        }

        private static void ReadWorkItem(TfsServer server, ProjectData project, XElement e, DateTime today)
        {
            WorkItemTypeData type = project.FindType((string)e.Attribute("type"));
            int id = (int)e.Attribute("id");
            server.SeenWorkItemId(id);
            DateTime created = today.AddDays((double)e.Attribute("created")).AddHours(9);
            string creator = server.Identities[0].DisplayName;

            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                ["System.Id"] = id,
                ["System.Title"] = (string)e.Attribute("title"),
                ["System.State"] = (string)e.Attribute("state"),
                ["System.Reason"] = "New",
                ["System.WorkItemType"] = type.Name,
                ["System.TeamProject"] = project.Name,
                ["System.CreatedDate"] = created,
                ["System.CreatedBy"] = creator
            };
            SetNode(values, project.FindNode((string)e.Attribute("area"), true), "Area");
            SetNode(values, project.FindNode((string)e.Attribute("iteration"), false), "Iteration");
            string assignedTo = (string)e.Attribute("assignedTo");
            if (assignedTo != null) values["System.AssignedTo"] = server.FindIdentity(assignedTo).DisplayName;
            if (e.Attribute("rank") != null) values["Microsoft.VSTS.Common.BacklogPriority"] = (double)e.Attribute("rank");
            SetFields(type, values, e, today);

            var item = new WorkItemData { Id = id, Project = project, Type = type };
            AddRevision(item, values, created, creator);
            foreach (XElement change in e.Elements("change"))
            {
                var next = new Dictionary<string, object>(item.Current, StringComparer.OrdinalIgnoreCase);
                string state = (string)change.Attribute("state");
                if (state != null)
                {
                    next["System.Reason"] = "Moved to " + state;
                    next["System.State"] = state;
                    if (state == "Done" || state == "Closed") next["Microsoft.VSTS.Common.ClosedDate"] = today.AddDays((double)change.Attribute("at")).AddHours(10);
                }
                SetFields(type, next, change, today);
                AddRevision(item, next, today.AddDays((double)change.Attribute("at")).AddHours(10), creator);
            }
            server.WorkItems.Add(id, item);
            server.SeenChangeTime(item.Revisions.Last().ChangedDate);

            string parent = (string)e.Attribute("parent");
            if (parent != null)
            {
                server.Links.Add(new LinkData
                {
                    SourceId = int.Parse(parent, CultureInfo.InvariantCulture),
                    TargetId = id,
                    LinkType = server.FindLinkType("System.LinkTypes.Hierarchy"),
                    Added = created
                });
            }
        }

        private static void AddRevision(WorkItemData item, Dictionary<string, object> values, DateTime changed, string by)
        {
            values["System.Rev"] = item.Revisions.Count + 1;
            values["System.ChangedDate"] = changed;
            values["System.ChangedBy"] = by;
            item.Revisions.Add(new RevisionData { Rev = item.Revisions.Count + 1, ChangedDate = changed, Values = values });
        }

        private static void SetNode(Dictionary<string, object> values, NodeData node, string kind)
        {
            values["System." + kind + "Path"] = node.Path;
            values["System." + kind + "Id"] = node.Id;
        }

        private static void SetFields(WorkItemTypeData type, Dictionary<string, object> values, XElement e, DateTime today)
        {
            foreach (XAttribute a in e.Attributes().Where(a => a.Name.LocalName.StartsWith("f.", StringComparison.Ordinal)))
            {
                FieldData field = type.FindField(a.Name.LocalName.Substring(2));
                values[field.ReferenceName] = field.Type == "DateTime"
                    ? (object)today.AddDays(double.Parse(a.Value, CultureInfo.InvariantCulture))
                    : FieldValues.Parse(field, a.Value);
            }
        }

        private static DateTime? Day(XAttribute attribute, DateTime today)
        {
            return attribute == null ? (DateTime?)null : today.AddDays((double)attribute);
        }
    }

    public static class FieldValues
    {
        /// <summary>Turns a value into the field's own type (numbers, dates, text).</summary>
        public static object Parse(FieldData field, object value)
        {
            if (value == null) return null;
            string text = value as string;
            if (text != null && text.Length == 0 && field.Type != "String" && field.Type != "PlainText" && field.Type != "Html" && field.Type != "History")
                return null;
            switch (field.Type)
            {
                case "Integer":
                    return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case "Double":
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case "DateTime":
                    return value is DateTime ? value : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                case "Boolean":
                    return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
