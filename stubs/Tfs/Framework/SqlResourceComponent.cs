// TFS stand-in: the base of components that read the collection database. Its tables are built
// from the in-memory teams (capacity, days off, weekends), and a statement of the form
// "SELECT columns FROM table WHERE column = @parameter AND ..." is answered from them with the
// bound parameters.
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text.RegularExpressions;
using TfsStandIn;

namespace Microsoft.TeamFoundation.Framework.Server
{
    public abstract class TeamFoundationSqlResourceComponent : ISqlResourceComponent
    {
        private TeamFoundationRequestContext context;
        private string statement;
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal void Initialize(TeamFoundationRequestContext requestContext)
        {
            context = requestContext;
        }

        protected IDisposable PrepareSqlBatch()
        {
            statement = null;
            parameters.Clear();
            return new Batch(this);
        }

        protected void AddStatement(string sqlStatement)
        {
            statement = sqlStatement;
        }

        protected void BindGuid(string parameterName, Guid value)
        {
            parameters[parameterName] = value;
        }

        protected StandInDataReader ExecuteReader()
        {
            // A statement outside this SELECT form leaves every group empty, so it ends in the
            // table error below rather than a SQL syntax error.
            Match select = Regex.Match(statement, @"SELECT\s+(?<columns>.+?)\s+FROM\s+(?<table>\w+)\s+WHERE\s+(?<where>.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            string[] columns = select.Groups["columns"].Value.Split(',').Select(c => c.Trim()).ToArray();
            // A condition whose parameter was never bound is dropped, which widens the filter; SQL
            // Server instead rejects an undeclared variable. Every condition is read as an
            // equality joined by AND.
            var conditions = Regex.Matches(select.Groups["where"].Value, @"(\w+)\s*=\s*(@\w+)").Cast<Match>()
                .Where(m => parameters.ContainsKey(m.Groups[2].Value))
                .Select(m => new KeyValuePair<string, object>(m.Groups[1].Value, parameters[m.Groups[2].Value]))
                .ToList();
            IEnumerable<Dictionary<string, object>> rows = Table(select.Groups["table"].Value)
                .Where(r => conditions.All(c => r.TryGetValue(c.Key, out object v) && Equals(v, c.Value)));
            return new StandInDataReader(rows.Select(r => columns.Select(c => r.TryGetValue(c, out object v) ? v : null).ToArray()).ToList());
        }

        private IEnumerable<Dictionary<string, object>> Table(string name)
        {
            TfsServer server = context.Server;
            lock (server.Lock)
            {
                IEnumerable<TeamData> teams = server.Projects.SelectMany(p => p.Teams).ToList();
                switch (name.ToLowerInvariant())
                {
                    case "tbl_teamconfigurationweekends":
                        return teams.SelectMany(t => t.DaysOff.Select(d => Row("TeamId", t.Id, "DayOfWeekId", (int)d))).ToList();
                    case "tbl_teamconfigurationcapacity":
                        return teams.SelectMany(t => t.Capacities.Select(c => Row("TeamId", t.Id, "IterationId", IterationGuid(t, c), "TeamMemberId", c.Member.Id,
                            "Capacity", (float)c.HoursPerDay, "Activity", c.Activity))).ToList();
                    case "tbl_teamconfigurationcapacitydaysoffrange":
                        return teams.SelectMany(t => t.Capacities.SelectMany(c => c.DaysOff.Select(d => Row("TeamId", t.Id, "IterationId", IterationGuid(t, c),
                            "TeamMemberId", c.Member.Id, "StartTime", d.Key, "EndTime", d.Value)))).ToList();
                    default:
                        throw new InvalidOperationException("The table " + name + " is not held by the stand-in.");
                }
            }
        }

        private static Guid IterationGuid(TeamData team, CapacityData capacity) => team.Project.FindNode(capacity.IterationPath, false)?.Guid ?? Guid.Empty;

        private static Dictionary<string, object> Row(params object[] pairs)
        {
            var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < pairs.Length; i += 2) row[(string)pairs[i]] = pairs[i + 1];
            return row;
        }

        private sealed class Batch : IDisposable
        {
            private readonly TeamFoundationSqlResourceComponent component;

            public Batch(TeamFoundationSqlResourceComponent component)
            {
                this.component = component;
            }

            public void Dispose()
            {
                component.statement = null;
                component.parameters.Clear();
            }
        }
    }

    /// <summary>Reads the rows that a stand-in statement returned.</summary>
    public sealed class StandInDataReader : IDisposable
    {
        private readonly List<object[]> rows;
        private int position = -1;

        internal StandInDataReader(List<object[]> rows)
        {
            this.rows = rows;
        }

        public bool Read() => ++position < rows.Count;

        private object Value(int ordinal) => rows[position][ordinal];

        public int GetInt32(int ordinal) => Convert.ToInt32(Value(ordinal));

        public SqlDateTime GetSqlDateTime(int ordinal) => Value(ordinal) == null ? SqlDateTime.Null : new SqlDateTime((DateTime)Value(ordinal));

        public SqlSingle GetSqlSingle(int ordinal) => Value(ordinal) == null ? SqlSingle.Null : new SqlSingle(Convert.ToSingle(Value(ordinal)));

        public SqlString GetSqlString(int ordinal) => Value(ordinal) == null ? SqlString.Null : new SqlString((string)Value(ordinal));

        public void Dispose()
        {
        }
    }
}
