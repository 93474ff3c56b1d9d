using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Wraps a server work item so callers see only its values; the item itself is not exposed, so
    /// the wrapper can be returned as JSON.
    /// </summary>
    public class Tfs2013WorkItemAdapter : IWorkItem
    {
        private const string AreaPathField = "System.AreaPath";
        private const string IterationPathField = "System.IterationPath";
        private const string StateField = "System.State";
        private const string TagsField = "System.Tags";

        private readonly WorkItem item;

        public Tfs2013WorkItemAdapter(WorkItem item)
        {
            this.item = item;
        }

        /// <summary>
        /// The wrapped item, for the daos that save it.
        /// </summary>
        internal WorkItem TfsWorkItem
        {
            get { return item; }
        }

        public int Id
        {
            get { return item.Id; }
        }

        public string Title
        {
            get { return item.Title; }
            set { item.Title = value; }
        }

        public string State
        {
            get { return item.State; }
            set { item.State = value; }
        }

        public string Type
        {
            get { return item.Type.Name; }
        }

        public List<string> AllowedNextStates
        {
            get { return GetAllowedValues<string>(StateField); }
        }

        /// <summary>
        /// Every field value of the item, by reference name.
        /// </summary>
        public IDictionary<string, object> Fields
        {
            get
            {
                return item.Fields.Cast<Field>().ToDictionary(f => f.ReferenceName, f => f.Value);
            }
        }

        public string Project
        {
            get { return item.Project.Name; }
        }

        public string Area
        {
            get { return GetString(AreaPathField, null); }
            set { Set(AreaPathField, value); }
        }

        public string Iteration
        {
            get { return GetString(IterationPathField, null); }
            set { Set(IterationPathField, value); }
        }

        public int IterationId
        {
            get { return item.IterationId; }
        }

        public int AreaId
        {
            get { return item.AreaId; }
        }

        /// <summary>
        /// The tags split at semicolons, e.g. "Blocked; UI" gives "Blocked" and "UI".
        /// </summary>
        public string[] Tags
        {
            get
            {
                var tags = GetString(TagsField, null);
                if (tags == null) return new string[0];
                return tags.Split(';').Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
            }
        }

        public long GetLong(string fieldName, long defaultValue = 0)
        {
            var value = GetValue(fieldName);
            return value == null ? defaultValue : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public double? GetDouble(string fieldName, double? defaultValue = null)
        {
            var value = GetValue(fieldName);
            return value == null ? defaultValue : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        public int? GetInt(string fieldName, int? defaultValue)
        {
            var value = GetValue(fieldName);
            return value == null ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public DateTime? GetDate(string fieldName, DateTime? defaultValue = null)
        {
            var value = GetValue(fieldName);
            return value == null ? defaultValue : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public void Set(string fieldName, object value)
        {
            item.Fields[fieldName].Value = value;
        }

        public bool HasField(string fieldName)
        {
            return item.Fields.Contains(fieldName);
        }

        public string GetString(string fieldName, string defaultValue = null)
        {
            var value = GetValue(fieldName);
            return value == null ? defaultValue : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The values the field may take now; for the state, the states the item can move to.
        /// </summary>
        public List<T> GetAllowedValues<T>(string fieldName)
        {
            return item.Fields[fieldName].AllowedValues
                .Select(v => (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture))
                .ToList();
        }

        /// <summary>
        /// Null when the type has no such field, or the value is null or empty text.
        /// </summary>
        private object GetValue(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName) || !item.Fields.Contains(fieldName)) return null;
            var value = item.Fields[fieldName].Value;
            var text = value as string;
            return text != null && text.Length == 0 ? null : value;
        }
    }
}
