// Stand-in for WMI (System.Management), used because WMI exists only on Windows.
// This file parses and evaluates WQL: SELECT * FROM Class [WHERE ...] and event conditions.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace System.Management
{
    #region Parsed forms

    /// <summary>A parsed SELECT * FROM Class [WHERE condition].</summary>
    internal sealed class WqlSelect
    {
        internal string ClassName;
        internal WqlExpression Where;

        internal bool Matches(ManagementBaseObject row)
        {
            return Where == null || Where.Evaluate(row);
        }

        /// <summary>A property the class does not have makes the query invalid.</summary>
        internal void Validate(ClassDef definition)
        {
            List<string> names = new List<string>();
            if (Where != null)
                Where.CollectNames(names);
            if (names.Exists(name => definition.FindProperty(name.Split('.')[0]) == null))
                throw WqlParser.Invalid();
        }
    }

    /// <summary>One side of a comparison: a property name (maybe dotted), a constant, or NULL.</summary>
    internal sealed class WqlOperand
    {
        internal string Name;
        internal object Constant;
        internal bool IsNull;

        /// <summary>
        /// The value in the row; a dotted name reads into embedded objects, and a name the object
        /// does not have reads as null.
        /// </summary>
        internal object GetValue(ManagementBaseObject row)
        {
            if (Name == null)
                return Constant;
            object current = row;
            foreach (string part in Name.Split('.'))
            {
                ManagementBaseObject embedded = current as ManagementBaseObject;
                if (embedded == null || !embedded.TryGetValue(part, out current))
                    return null;
            }
            return current;
        }
    }

    /// <summary>A condition: AND, a comparison (=, <> or !=) or ISA.</summary>
    internal sealed class WqlExpression
    {
        internal string Operator;
        internal WqlExpression Left;
        internal WqlExpression Right;
        internal WqlOperand First;
        internal WqlOperand Second;

        internal void CollectNames(List<string> names)
        {
            foreach (WqlExpression child in new WqlExpression[] { Left, Right })
            {
                if (child != null)
                    child.CollectNames(names);
            }
            foreach (WqlOperand operand in new WqlOperand[] { First, Second })
            {
                if (operand != null && operand.Name != null)
                    names.Add(operand.Name);
            }
        }

        internal bool Evaluate(ManagementBaseObject row)
        {
            switch (Operator)
            {
                case "AND":
                    return Left.Evaluate(row) && Right.Evaluate(row);
                case "ISA":
                    ManagementBaseObject embedded = First.GetValue(row) as ManagementBaseObject;
                    return embedded != null && WmiStore.SameName(embedded.Definition.Name, (string)Second.Constant);
            }
            object first = First.GetValue(row);
            object second = Second.GetValue(row);
            if (First.IsNull || Second.IsNull)
            {
                // = NULL tests for null; <> NULL and != NULL for a value.
                bool isNull = (First.IsNull ? second : first) == null;
                return Operator == "=" ? isNull : !isNull;
            }
            int? order = Compare(first, second);
            return Operator == "=" ? order == 0 : order != null && order != 0;
        }

        /// <summary>
        /// Orders two values as WMI does: booleans as booleans, numbers numerically (a string that
        /// reads as a number too), all else as strings without regard to case. Null, arrays and
        /// embedded objects do not compare.
        /// </summary>
        private static int? Compare(object first, object second)
        {
            if (first == null || second == null || first is Array || second is Array ||
                first is ManagementBaseObject || second is ManagementBaseObject)
                return null;
            if (first is bool || second is bool)
            {
                bool? x = ToBoolean(first);
                bool? y = ToBoolean(second);
                return x == null || y == null ? (int?)null : x.Value.CompareTo(y.Value);
            }
            object a = ToNumber(first);
            object b = ToNumber(second);
            if (a != null && b != null && (IsNumber(first) || IsNumber(second)))
            {
                if (a is double || b is double)
                    return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
                return ((decimal)a).CompareTo((decimal)b);
            }
            return string.Compare(Convert.ToString(first, CultureInfo.InvariantCulture),
                Convert.ToString(second, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsNumber(object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint ||
                value is long || value is ulong || value is float || value is double || value is decimal;
        }

        /// <summary>A double, a decimal, or null when the value is not a number.</summary>
        private static object ToNumber(object value)
        {
            decimal number;
            if (value is float || value is double)
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (IsNumber(value))
                return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            if (value is string && decimal.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return null;
        }

        private static bool? ToBoolean(object value)
        {
            bool result;
            if (value is bool)
                return (bool)value;
            if (IsNumber(value))
                return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            if (value is string && bool.TryParse((string)value, out result))
                return result;
            return null;
        }
    }

    #endregion Parsed forms

    #region Parser

    /// <summary>
    /// Tokenizes and parses WQL. Keywords match without regard to case; strings take single or
    /// double quotes with backslash escapes. What it cannot parse throws "Invalid query".
    /// </summary>
    internal sealed class WqlParser
    {
        private static readonly string[] m_keywords =
            { "SELECT", "FROM", "WHERE", "AND", "ISA", "NULL", "TRUE", "FALSE" };

        /// <summary>One token after optional white space: a quoted string, a number, a name, an operator or *.</summary>
        private static readonly Regex m_token = new Regex(@"\G\s*((?<s>'(?:\\.|[^'\\])*'|""(?:\\.|[^""\\])*"")|" +
            @"(?<d>[-+]?\d(?:[eE][-+]|[\w.])*)|(?<n>[A-Za-z_][\w.]*)|(?<o><>|!=|=)|\*)");

        /// <summary>Token kinds: n name, s string, d number, o operator, * and e for the end.</summary>
        private readonly List<char> m_kinds = new List<char>();
        private readonly List<string> m_texts = new List<string>();
        private readonly List<object> m_values = new List<object>();
        private int m_position;

        internal static ManagementException Invalid()
        {
            return new ManagementException("Invalid query");
        }

        /// <summary>Parses SELECT * FROM Class [WHERE condition].</summary>
        internal static WqlSelect ParseSelect(string text)
        {
            WqlParser parser = new WqlParser(text);
            parser.ExpectKeyword("SELECT");
            parser.Expect('*');
            parser.ExpectKeyword("FROM");
            WqlSelect select = new WqlSelect { ClassName = parser.ExpectName() };
            if (select.ClassName.Contains("."))
                throw Invalid();
            if (parser.TakeKeyword("WHERE"))
                select.Where = parser.ParseAnd();
            parser.Expect('e');
            return select;
        }

        /// <summary>Parses a condition alone, such as an event query's Condition.</summary>
        internal static WqlExpression ParseCondition(string text)
        {
            WqlParser parser = new WqlParser(text);
            WqlExpression condition = parser.ParseAnd();
            parser.Expect('e');
            return condition;
        }

        private WqlParser(string text)
        {
            if (text == null)
                throw Invalid();
            int end = 0;
            for (Match match = m_token.Match(text); match.Success; match = match.NextMatch())
            {
                end = match.Index + match.Length;
                string token = match.Groups[1].Value;
                char kind = match.Groups["s"].Success ? 's' : match.Groups["d"].Success ? 'd' :
                    match.Groups["n"].Success ? 'n' : match.Groups["o"].Success ? 'o' : token[0];
                decimal number = 0;
                if (kind == 'd' && !decimal.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw Invalid();
                if (kind == 's')
                    token = Regex.Replace(token.Substring(1, token.Length - 2), @"\\(.)", "$1", RegexOptions.Singleline);
                Add(kind, token, kind == 's' ? token : kind == 'd' ? (object)number : null);
            }
            // \G makes each token follow the last one; what is left after them must be blank.
            if (text.Substring(end).Trim().Length > 0)
                throw Invalid();
            Add('e', string.Empty, null);
        }

        private void Add(char kind, string text, object value)
        {
            m_kinds.Add(kind);
            m_texts.Add(text);
            m_values.Add(value);
        }

        private bool TakeKeyword(string keyword)
        {
            if (m_kinds[m_position] != 'n' || !WmiStore.SameName(m_texts[m_position], keyword))
                return false;
            m_position++;
            return true;
        }

        private void ExpectKeyword(string keyword)
        {
            if (!TakeKeyword(keyword))
                throw Invalid();
        }

        /// <summary>Takes a token of the given kind and returns its text.</summary>
        private string Expect(char kind)
        {
            if (m_kinds[m_position] != kind)
                throw Invalid();
            return m_texts[m_position++];
        }

        /// <summary>Takes a name that is no keyword, each of its dotted parts non-empty.</summary>
        private string ExpectName()
        {
            string name = Expect('n');
            if (Array.Exists(m_keywords, k => WmiStore.SameName(k, name)) || Array.Exists(name.Split('.'), p => p.Length == 0))
                throw Invalid();
            return name;
        }

        private WqlExpression ParseAnd()
        {
            WqlExpression left = ParseComparison();
            while (TakeKeyword("AND"))
                left = new WqlExpression { Operator = "AND", Left = left, Right = ParseComparison() };
            return left;
        }

        private WqlExpression ParseComparison()
        {
            WqlExpression comparison = new WqlExpression { First = ParseOperand() };
            if (TakeKeyword("ISA"))
            {
                comparison.Operator = "ISA";
                comparison.Second = new WqlOperand { Constant = m_kinds[m_position] == 's' ? Expect('s') : ExpectName() };
            }
            else
            {
                comparison.Operator = Expect('o');
                comparison.Second = ParseOperand();
            }
            return comparison;
        }

        private WqlOperand ParseOperand()
        {
            char kind = m_kinds[m_position];
            if (kind == 's' || kind == 'd')
                return new WqlOperand { Constant = m_values[m_position++] };
            if (TakeKeyword("NULL"))
                return new WqlOperand { IsNull = true };
            if (TakeKeyword("TRUE") || TakeKeyword("FALSE"))
                return new WqlOperand { Constant = WmiStore.SameName(m_texts[m_position - 1], "TRUE") };
            return new WqlOperand { Name = ExpectName() };
        }
    }

    #endregion Parser
}
