// TFS stand-in: parses and evaluates the WIQL text that the project's query builders write
// (fields, =, <>, <, >, <=, >=, IN, UNDER, CONTAINS, EVER, NOT, AND/OR, ORDER BY, ASOF, MODE,
// macros and query parameters). It plays the host's query engine; it is not the host's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Microsoft.TeamFoundation.WorkItemTracking.Client
{
    /// <summary>Gives the value of a field of one side of a row ("Source", "Target" or none).</summary>
    internal interface IWiqlRow
    {
        object Value(string side, string field);

        bool Ever(string side, string field, Func<object, bool> test);
    }

    internal sealed class WiqlField
    {
        public string Side;
        public string Name;

        public bool IsLinkField => Name.StartsWith("System.Links.", StringComparison.OrdinalIgnoreCase);

        public override string ToString() => Side == null ? Name : Side + "." + Name;
    }

    internal sealed class WiqlOrder
    {
        public WiqlField Field;
        public bool Descending;
    }

    internal sealed class WiqlQuery
    {
        public List<WiqlField> Fields = new List<WiqlField>();
        public string Source;
        public WiqlExpression Where;
        public List<WiqlOrder> OrderBy = new List<WiqlOrder>();
        public string Mode;
        public DateTime? AsOf;

        public bool IsLinkQuery => string.Equals(Source, "WorkItemLinks", StringComparison.OrdinalIgnoreCase);

        public static WiqlQuery Parse(string text, IDictionary parameters, string currentUser)
        {
            return new WiqlParser(WiqlParser.Tokenize(text), parameters, currentUser).ParseQuery();
        }

        /// <summary>The top-level AND terms of the WHERE clause.</summary>
        public IEnumerable<WiqlExpression> Conjuncts()
        {
            if (Where == null) return Enumerable.Empty<WiqlExpression>();
            return Where.Conjuncts();
        }
    }

    internal abstract class WiqlExpression
    {
        public abstract bool Evaluate(IWiqlRow row);

        public abstract IEnumerable<WiqlField> Fields();

        public virtual IEnumerable<WiqlExpression> Conjuncts()
        {
            yield return this;
        }
    }

    internal sealed class WiqlAnd : WiqlExpression
    {
        public WiqlExpression Left, Right;

        public override bool Evaluate(IWiqlRow row) => Left.Evaluate(row) && Right.Evaluate(row);

        public override IEnumerable<WiqlField> Fields() => Left.Fields().Concat(Right.Fields());

        public override IEnumerable<WiqlExpression> Conjuncts() => Left.Conjuncts().Concat(Right.Conjuncts());
    }

    internal sealed class WiqlOr : WiqlExpression
    {
        public WiqlExpression Left, Right;

        public override bool Evaluate(IWiqlRow row) => Left.Evaluate(row) || Right.Evaluate(row);

        public override IEnumerable<WiqlField> Fields() => Left.Fields().Concat(Right.Fields());
    }

    internal sealed class WiqlNot : WiqlExpression
    {
        public WiqlExpression Inner;

        public override bool Evaluate(IWiqlRow row) => !Inner.Evaluate(row);

        public override IEnumerable<WiqlField> Fields() => Inner.Fields();
    }

    internal sealed class WiqlCondition : WiqlExpression
    {
        public WiqlField Field;
        public string Operator;
        public bool Negated;
        public List<object> Values = new List<object>();
        public WiqlField OtherField;

        public override IEnumerable<WiqlField> Fields()
        {
            yield return Field;
            if (OtherField != null) yield return OtherField;
        }

        public override bool Evaluate(IWiqlRow row)
        {
            if (Operator == "EVER")
                return row.Ever(Field.Side, Field.Name, v => WiqlValues.Compare(v, Values[0]) == 0) != Negated;

            object value = row.Value(Field.Side, Field.Name);
            bool result;
            switch (Operator)
            {
                case "IN":
                    result = Values.Any(v => WiqlValues.Equal(value, v));
                    break;
                case "UNDER":
                    result = WiqlValues.Under(value, Values[0]);
                    break;
                case "CONTAINS":
                    result = value != null && Convert.ToString(value, CultureInfo.InvariantCulture)
                        .IndexOf(Convert.ToString(Values[0], CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase) >= 0;
                    break;
                default:
                    object other = OtherField != null ? row.Value(OtherField.Side, OtherField.Name) : Values[0];
                    result = Compare(value, other);
                    break;
            }
            return result != Negated;
        }

        private bool Compare(object value, object other)
        {
            switch (Operator)
            {
                case "=": return WiqlValues.Equal(value, other);
                case "<>": return !WiqlValues.Equal(value, other);
            }
            if (value == null || other == null) return false;
            int c = WiqlValues.Compare(value, other);
            switch (Operator)
            {
                case "<": return c < 0;
                case ">": return c > 0;
                case "<=": return c <= 0;
                case ">=": return c >= 0;
            }
            throw new InvalidOperationException("Unknown WIQL operator " + Operator);
        }
    }

    internal static class WiqlValues
    {
        public static bool Equal(object value, object literal)
        {
            if (IsEmpty(value) || IsEmpty(literal)) return IsEmpty(value) && IsEmpty(literal);
            return Compare(value, literal) == 0;
        }

        private static bool IsEmpty(object v) => v == null || (v is string s && s.Length == 0);

        public static bool Under(object value, object path)
        {
            string v = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            string p = (Convert.ToString(path, CultureInfo.InvariantCulture) ?? string.Empty).TrimEnd('\\');
            return string.Equals(v, p, StringComparison.OrdinalIgnoreCase)
                || v.StartsWith(p + "\\", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Compares a field value with a literal, in the type of the field value.</summary>
        public static int Compare(object value, object literal)
        {
            if (value == null) return literal == null ? 0 : -1;
            if (literal == null) return 1;
            if (value is DateTime date)
            {
                DateTime other = ToDate(literal);
                return other.TimeOfDay == TimeSpan.Zero && !(literal is DateTime) ? date.Date.CompareTo(other) : date.CompareTo(other);
            }
            if (value is bool b) return b.CompareTo(Convert.ToBoolean(literal, CultureInfo.InvariantCulture));
            if (IsNumber(value))
            {
                if (double.TryParse(Convert.ToString(literal, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out double d))
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture).CompareTo(d);
            }
            return string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(literal, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsNumber(object v) => v is int || v is long || v is double || v is float || v is decimal || v is short;

        public static DateTime ToDate(object literal)
        {
            if (literal is DateTime d) return d;
            string text = Convert.ToString(literal, CultureInfo.InvariantCulture);
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime invariant)) return invariant;
            return DateTime.Parse(text, CultureInfo.CurrentCulture);
        }
    }

    internal sealed class WiqlParser
    {
        private readonly List<string> tokens;
        private readonly IDictionary parameters;
        private readonly string currentUser;
        private int position;

        public WiqlParser(List<string> tokens, IDictionary parameters, string currentUser)
        {
            this.tokens = tokens;
            this.parameters = parameters;
            this.currentUser = currentUser;
        }

        public static List<string> Tokenize(string text)
        {
            var result = new List<string>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '[')
                {
                    int end = text.IndexOf(']', i);
                    if (end < 0) throw new ValidationException("Unclosed [ in WIQL query.");
                    result.Add(text.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else if (c == '\'' || c == '"')
                {
                    var sb = new StringBuilder();
                    sb.Append('\'');
                    i++;
                    while (true)
                    {
                        if (i >= text.Length) throw new ValidationException("Unclosed string in WIQL query.");
                        if (text[i] == c)
                        {
                            if (i + 1 < text.Length && text[i + 1] == c) { sb.Append(c); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(text[i++]);
                    }
                    result.Add(sb.ToString());
                }
                else if ("<>=!".IndexOf(c) >= 0)
                {
                    string two = i + 1 < text.Length ? text.Substring(i, 2) : null;
                    if (two == "<>" || two == "<=" || two == ">=" || two == "!=") { result.Add(two == "!=" ? "<>" : two); i += 2; }
                    else { result.Add(c.ToString()); i++; }
                }
                else if ("(),+-".IndexOf(c) >= 0 && !(c == '-' && i + 1 < text.Length && char.IsDigit(text[i + 1]) && IsValueStart(result)))
                {
                    result.Add(c.ToString());
                    i++;
                }
                else if (c == '.')
                {
                    result.Add(".");
                    i++;
                }
                else
                {
                    int start = i;
                    i++;
                    while (i < text.Length)
                    {
                        char d = text[i];
                        bool decimalPoint = d == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])
                            && double.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
                        if (!char.IsLetterOrDigit(d) && d != '_' && d != '@' && !decimalPoint) break;
                        i++;
                    }
                    result.Add(text.Substring(start, i - start));
                }
            }
            return result;
        }

        private static bool IsValueStart(List<string> previous)
        {
            if (previous.Count == 0) return true;
            string last = previous[previous.Count - 1];
            return last == "(" || last == "," || last == "=" || last == "<>" || last == "<" || last == ">" || last == "<=" || last == ">=";
        }

        private string Peek => position < tokens.Count ? tokens[position] : null;

        private bool IsKeyword(string keyword, int offset = 0)
        {
            int p = position + offset;
            return p < tokens.Count && string.Equals(tokens[p], keyword, StringComparison.OrdinalIgnoreCase);
        }

        private string Next()
        {
            if (position >= tokens.Count) throw new ValidationException("Unexpected end of WIQL query.");
            return tokens[position++];
        }

        private void Expect(string keyword)
        {
            string token = Next();
            if (!string.Equals(token, keyword, StringComparison.OrdinalIgnoreCase))
                throw new ValidationException("Expecting '" + keyword + "' but found '" + token + "' in WIQL query.");
        }

        public WiqlQuery ParseQuery()
        {
            var query = new WiqlQuery();
            Expect("SELECT");
            do
            {
                query.Fields.Add(ParseField());
            } while (TryTake(","));
            Expect("FROM");
            query.Source = Next();
            while (Peek != null)
            {
                if (TryTake("WHERE")) query.Where = ParseOr();
                else if (IsKeyword("ORDER"))
                {
                    Next();
                    Expect("BY");
                    do
                    {
                        var order = new WiqlOrder { Field = ParseField() };
                        if (TryTake("DESC")) order.Descending = true;
                        else TryTake("ASC");
                        query.OrderBy.Add(order);
                    } while (TryTake(","));
                }
                else if (TryTake("ASOF")) query.AsOf = WiqlValues.ToDate(ParseValue());
                else if (TryTake("MODE"))
                {
                    Expect("(");
                    query.Mode = Next();
                    Expect(")");
                }
                else throw new ValidationException("Unexpected '" + Peek + "' in WIQL query.");
            }
            return query;
        }

        private bool TryTake(string keyword)
        {
            if (!IsKeyword(keyword)) return false;
            position++;
            return true;
        }

        private WiqlField ParseField()
        {
            string first = Unbracket(Next());
            if (Peek == ".")
            {
                Next();
                return new WiqlField { Side = NormalizeSide(first), Name = Unbracket(Next()) };
            }
            return new WiqlField { Name = first };
        }

        private static string NormalizeSide(string side)
        {
            if (string.Equals(side, "Source", StringComparison.OrdinalIgnoreCase)) return "Source";
            if (string.Equals(side, "Target", StringComparison.OrdinalIgnoreCase)) return "Target";
            return side;
        }

        private static string Unbracket(string token) => token.StartsWith("[") ? token.Substring(1, token.Length - 2).Trim() : token;

        private WiqlExpression ParseOr()
        {
            WiqlExpression left = ParseAnd();
            while (TryTake("OR")) left = new WiqlOr { Left = left, Right = ParseAnd() };
            return left;
        }

        private WiqlExpression ParseAnd()
        {
            WiqlExpression left = ParseFactor();
            while (TryTake("AND")) left = new WiqlAnd { Left = left, Right = ParseFactor() };
            return left;
        }

        private WiqlExpression ParseFactor()
        {
            if (TryTake("NOT")) return new WiqlNot { Inner = ParseFactor() };
            if (TryTake("("))
            {
                WiqlExpression inner = ParseOr();
                Expect(")");
                return inner;
            }
            return ParseCondition();
        }

        private WiqlExpression ParseCondition()
        {
            var condition = new WiqlCondition { Field = ParseField() };
            if (TryTake("NOT")) condition.Negated = true;
            string op = Next().ToUpperInvariant();
            if (op == "IN")
            {
                // IN GROUP is refused here. WIQL itself accepts it to test membership of a group
                // or a work item category.
                if (TryTake("GROUP")) throw new ValidationException("IN GROUP is not supported.");
                condition.Operator = "IN";
                Expect("(");
                if (Peek != ")")
                {
                    do condition.Values.Add(ParseValue()); while (TryTake(","));
                }
                Expect(")");
            }
            else if (op == "UNDER" || op == "CONTAINS" || op == "EVER")
            {
                condition.Operator = op;
                condition.Values.Add(ParseValue());
            }
            else if (op == "=" || op == "<>" || op == "<" || op == ">" || op == "<=" || op == ">=")
            {
                condition.Operator = op;
                if (Peek != null && Peek.StartsWith("[")) condition.OtherField = ParseField();
                else condition.Values.Add(ParseValue());
            }
            else throw new ValidationException("Unknown operator '" + op + "' in WIQL query.");
            return condition;
        }

        private object ParseValue()
        {
            string token = Next();
            object value;
            if (token.StartsWith("'")) value = token.Substring(1);
            else if (token.StartsWith("@")) value = Macro(token.Substring(1));
            else if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) value = number;
            else value = token;

            if (Peek == "+" || Peek == "-")
            {
                int sign = Next() == "+" ? 1 : -1;
                double offset = double.Parse(Next(), CultureInfo.InvariantCulture);
                if (value is DateTime date) value = date.AddDays(sign * offset);
                else value = Convert.ToDouble(value, CultureInfo.InvariantCulture) + sign * offset;
            }
            return value;
        }

        private object Macro(string name)
        {
            if (parameters != null)
            {
                foreach (DictionaryEntry entry in parameters)
                {
                    if (string.Equals(Convert.ToString(entry.Key, CultureInfo.InvariantCulture).TrimStart('@'), name, StringComparison.OrdinalIgnoreCase))
                        return entry.Value;
                }
            }
            if (string.Equals(name, "today", StringComparison.OrdinalIgnoreCase)) return DateTime.Today;
            if (string.Equals(name, "me", StringComparison.OrdinalIgnoreCase)) return currentUser;
            throw new ValidationException("The variable @" + name + " has no value in WIQL query.");
        }
    }
}
