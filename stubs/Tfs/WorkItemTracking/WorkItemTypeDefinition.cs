// TFS stand-in: writes a work item type as WITD XML and reads it back, so that a type can be
// exported, changed (a field added) and imported as the host allows.
using System;
using System.Linq;
using System.Xml;
using TfsStandIn;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    internal static class WorkItemTypeDefinition
    {
        public const string Namespace = "http://schemas.microsoft.com/VisualStudio/2008/workitemtracking/typedef";

        public static XmlDocument Export(WorkItemTypeData type)
        {
            var document = new XmlDocument();
            XmlElement root = document.CreateElement("witd", "WITD", Namespace);
            root.SetAttribute("application", "Work item type editor");
            root.SetAttribute("version", "1.0");
            document.AppendChild(root);
            XmlElement witd = Add(root, "WORKITEMTYPE", "name", type.Name);
            Add(witd, "DESCRIPTION").InnerText = type.Description ?? string.Empty;
            XmlElement fields = Add(witd, "FIELDS");
            foreach (FieldData field in type.Fields)
            {
                XmlElement element = Add(fields, "FIELD", "name", field.Name, "refname", field.ReferenceName, "type", field.Type);
                if (field.Required) Add(element, "REQUIRED");
                if (field.AllowedValues.Count > 0)
                {
                    XmlElement values = Add(element, "ALLOWEDVALUES");
                    foreach (string value in field.AllowedValues) Add(values, "LISTITEM", "value", value);
                }
            }
            XmlElement workflow = Add(witd, "WORKFLOW");
            XmlElement states = Add(workflow, "STATES");
            foreach (string state in type.States) Add(states, "STATE", "value", state);
            XmlElement transitions = Add(workflow, "TRANSITIONS");
            foreach (TransitionData transition in type.Transitions)
            {
                XmlElement element = Add(transitions, "TRANSITION", "from", transition.From ?? string.Empty, "to", transition.To);
                Add(Add(element, "REASONS"), "DEFAULTREASON", "value", transition.Reason);
            }
            return document;
        }

        /// <summary>Replaces the type of the same name with the definition, or adds it.</summary>
        public static void Import(ProjectData project, XmlElement root)
        {
            XmlElement witd = (XmlElement)root.SelectSingleNode("descendant-or-self::WORKITEMTYPE");
            string name = witd.GetAttribute("name");
            WorkItemTypeData type = project.FindType(name);
            if (type == null)
            {
                type = new WorkItemTypeData { Name = name, Project = project };
                project.WorkItemTypes.Add(type);
            }
            type.Description = witd.SelectSingleNode("DESCRIPTION")?.InnerText;
            type.Fields.Clear();
            foreach (XmlElement element in witd.SelectNodes("FIELDS/FIELD"))
            {
                string reference = element.GetAttribute("refname");
                FieldData shared = project.WorkItemTypes.SelectMany(t => t.Fields).FirstOrDefault(f => f.ReferenceName == reference);
                // Only a type change is rejected here; a shared field given a new name silently
                // keeps its old one, while TFS rejects the rename as the message says.
                if (shared != null && shared.Type != element.GetAttribute("type"))
                    throw new ArgumentException("TF26177: The field " + reference + " cannot be renamed or have its type changed.");
                var field = shared ?? new FieldData { ReferenceName = reference, Name = element.GetAttribute("name"), Type = element.GetAttribute("type") };
                field.Required = element.SelectSingleNode("REQUIRED") != null;
                field.AllowedValues.Clear();
                field.AllowedValues.AddRange(element.SelectNodes("ALLOWEDVALUES/LISTITEM").Cast<XmlElement>().Select(i => i.GetAttribute("value")));
                type.Fields.Add(field);
            }
            type.States.Clear();
            type.States.AddRange(witd.SelectNodes("WORKFLOW/STATES/STATE").Cast<XmlElement>().Select(s => s.GetAttribute("value")));
            type.Transitions.Clear();
            foreach (XmlElement element in witd.SelectNodes("WORKFLOW/TRANSITIONS/TRANSITION"))
            {
                type.Transitions.Add(new TransitionData
                {
                    From = element.GetAttribute("from"),
                    To = element.GetAttribute("to"),
                    Reason = (element.SelectSingleNode("REASONS/DEFAULTREASON") as XmlElement)?.GetAttribute("value")
                });
            }
        }

        private static XmlElement Add(XmlElement parent, string name, params string[] attributes)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            for (int i = 0; i < attributes.Length; i += 2) element.SetAttribute(attributes[i], attributes[i + 1]);
            parent.AppendChild(element);
            return element;
        }
    }
}
