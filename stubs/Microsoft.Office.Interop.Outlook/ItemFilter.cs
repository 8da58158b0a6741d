// Part of the Outlook stand-in (Microsoft.Office.Interop.Outlook): Outlook is a host program that
// can't be had here. Reads the filters Items.Restrict takes: comparisons "[Property] op value"
// (op one of = <> < <= > >=; value quoted or bare) joined by AND, OR, NOT and parentheses.
// Texts compare without case, dates are read in the current culture, as Outlook does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    internal class ItemFilter
    {
        private static readonly Regex s_token = new Regex(@"\[[^\]]+\]|'[^']*'|""[^""]*""|<=|>=|<>|[=<>()]|[^\s=<>()]+");

        private readonly List<string> m_tokens;
        private int m_position;

        private ItemFilter(string filter)
        {
            m_tokens = s_token.Matches(filter).Cast<Match>().Select(m => m.Value).ToList();
        }

        public static Func<object, bool> Parse(string filter)
        {
            var parser = new ItemFilter(filter);
            Func<object, bool> result = parser.ParseOr();
            if (parser.m_position != parser.m_tokens.Count)
                throw new COMException("Cannot parse condition. Error at \"" + parser.m_tokens[parser.m_position] + "\".");
            return result;
        }

        private string Next() => m_position < m_tokens.Count ? m_tokens[m_position++] : throw new COMException("Cannot parse condition: it ends too soon.");

        private bool Accept(string word)
        {
            if (m_position < m_tokens.Count && string.Equals(m_tokens[m_position], word, StringComparison.OrdinalIgnoreCase))
            {
                m_position++;
                return true;
            }
            return false;
        }

        private Func<object, bool> ParseOr()
        {
            Func<object, bool> left = ParseAnd();
            while (Accept("OR"))
            {
                Func<object, bool> a = left, b = ParseAnd();
                left = x => a(x) || b(x);
            }
            return left;
        }

        private Func<object, bool> ParseAnd()
        {
            Func<object, bool> left = ParseUnary();
            while (Accept("AND"))
            {
                Func<object, bool> a = left, b = ParseUnary();
                left = x => a(x) && b(x);
            }
            return left;
        }

        private Func<object, bool> ParseUnary()
        {
            if (Accept("NOT"))
            {
                Func<object, bool> inner = ParseUnary();
                return x => !inner(x);
            }
            if (Accept("("))
            {
                Func<object, bool> inner = ParseOr();
                if (!Accept(")"))
                    throw new COMException("Cannot parse condition: a ')' is missing.");
                return inner;
            }
            string property = Next();
            if (!property.StartsWith("["))
                throw new COMException("Cannot parse condition. Error at \"" + property + "\".");
            property = property.Trim('[', ']');
            string op = Next();
            string value = Next().Trim('\'', '"');
            return x => Compare(x, property, op, value);
        }

        private static bool Compare(object item, string property, string op, string value)
        {
            PropertyInfo info = item.GetType().GetProperty(property);
            // Here a property the item lacks makes the comparison quietly false. Outlook instead
            // rejects a condition that names an unknown property with an error.
            if (info == null)
                return false;
            object actual = info.GetValue(item);
            int c;
            switch (actual ?? "")
            {
                case string text: c = string.Compare(text, value, StringComparison.CurrentCultureIgnoreCase); break;
                case DateTime date: c = date.CompareTo(DateTime.Parse(value, CultureInfo.CurrentCulture)); break;
                case bool flag: c = flag.CompareTo(value == "1" || value.Equals("True", StringComparison.OrdinalIgnoreCase) || value.Equals("Yes", StringComparison.OrdinalIgnoreCase)); break;
                default: c = Convert.ToDouble(actual).CompareTo(double.Parse(value, CultureInfo.InvariantCulture)); break;
            }
            switch (op)
            {
                case "=": return c == 0;
                case "<>": return c != 0;
                case "<": return c < 0;
                case "<=": return c <= 0;
                case ">": return c > 0;
                case ">=": return c >= 0;
                default: throw new COMException("Cannot parse condition. Error at \"" + op + "\".");
            }
        }
    }
}
