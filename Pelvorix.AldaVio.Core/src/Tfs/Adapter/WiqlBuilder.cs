using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Pelvorix.AldaVio.Core.Tfs.Adapter
{
    /// <summary>
    /// Writes the parts of a WIQL query: field names, literals and the conditions the query types
    /// share. A side ("Source" or "Target") prefixes each field of a link query.
    /// </summary>
    internal static class WiqlBuilder
    {
        internal const string SelectId = "SELECT [System.Id]";

        internal static string Field(string side, string fieldName)
        {
            return side == null ? "[" + fieldName + "]" : "[" + side + "].[" + fieldName + "]";
        }

        /// <summary>
        /// Text is quoted with its quotes doubled, e.g. O'Neil gives 'O''Neil'; numbers are written
        /// as they are.
        /// </summary>
        internal static string Literal(object value)
        {
            if (value == null) return "''";
            if (value is DateTime)
            {
                var date = (DateTime)value;
                var format = date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-ddTHH:mm:ss";
                return "'" + date.ToString(format, CultureInfo.InvariantCulture) + "'";
            }
            if (value is int || value is long || value is double || value is decimal || value is float)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return "'" + Convert.ToString(value, CultureInfo.InvariantCulture).Replace("'", "''") + "'";
        }

        /// <summary>
        /// The selected fields, System.Id first and each field once.
        /// </summary>
        internal static string Select(IEnumerable<string> fields)
        {
            var names = new List<string> { "System.Id" };
            names.AddRange(fields.Where(f => !names.Contains(f, StringComparer.OrdinalIgnoreCase)));
            return "SELECT " + string.Join(", ", names.Select(f => Field(null, f)));
        }

        internal static void Equal(List<string> conditions, string side, string fieldName, string value)
        {
            if (!string.IsNullOrWhiteSpace(value)) conditions.Add(Field(side, fieldName) + " = " + Literal(value));
        }

        /// <summary>
        /// One of the values; no values add no condition.
        /// </summary>
        internal static void In(List<string> conditions, string side, string fieldName, IEnumerable<string> values)
        {
            var list = values.ToList();
            if (list.Count > 0) conditions.Add(Field(side, fieldName) + " IN (" + string.Join(", ", list.Select(Literal)) + ")");
        }

        internal static void In(List<string> conditions, string side, string fieldName, IEnumerable<int> ids)
        {
            conditions.Add(Field(side, fieldName) + " IN (" + string.Join(", ", ids.Select(id => id.ToString(CultureInfo.InvariantCulture))) + ")");
        }

        internal static void NotEqual(List<string> conditions, string side, string fieldName, IEnumerable<string> values)
        {
            foreach (var value in values) conditions.Add(Field(side, fieldName) + " <> " + Literal(value));
        }

        /// <summary>
        /// The field equals one of the exact values or lies under one of the paths; no values add
        /// no condition.
        /// </summary>
        internal static void Paths(List<string> conditions, string side, string fieldName, IEnumerable<string> exactPaths, IEnumerable<string> underPaths)
        {
            var alternatives = exactPaths.Select(p => Field(side, fieldName) + " = " + Literal(p))
                .Concat(underPaths.Select(p => Field(side, fieldName) + " UNDER " + Literal(p)))
                .ToList();
            if (alternatives.Count == 1) conditions.Add(alternatives[0]);
            else if (alternatives.Count > 1) conditions.Add("(" + string.Join(" OR ", alternatives) + ")");
        }

        internal static void Constraint(List<string> conditions, string side, FieldValueConstraint constraint)
        {
            conditions.Add(Field(side, constraint.FieldName) + " " + ToWiql(constraint.Operator) + " " + Literal(constraint.Value));
        }

        internal static string Where(List<string> conditions)
        {
            return conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conditions);
        }

        private static string ToWiql(Operator op)
        {
            switch (op)
            {
                case Operator.Equal: return "=";
                case Operator.NotEqual: return "<>";
                case Operator.GreaterThan: return ">";
                case Operator.LowerThan: return "<";
                case Operator.GreaterOrEqual: return ">=";
                case Operator.LowerOrEqual: return "<=";
                default: return "UNDER";
            }
        }
    }
}
