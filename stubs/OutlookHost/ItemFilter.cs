/*
 * The filter language of Outlook's Items.Restrict, as far as the host example needs it (stands in
 * for Outlook's own filter): comparisons "[Property] op 'value'" with op one of = <> < <= > >=,
 * joined by AND / OR, negated by NOT, grouped by parentheses; words are case-insensitive. Start
 * and End values are dates in the current culture (e.g. 'January 05, 2025 12:00 AM'), BusyStatus
 * a number, Subject text. Horizon gives the latest date the filter names, which bounds the
 * expansion of recurring appointments.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace OutlookHost
{
    public class ItemFilter
    {
        private delegate bool Predicate(HostAppointment item);

        private readonly List<string> _tokens = new List<string>();
        private int _pos;
        private readonly Predicate _predicate;
        private DateTime _latest = DateTime.MinValue;

        public ItemFilter(string filter)
        {
            Tokenize(filter);
            _predicate = ParseOr();
            if (_pos != _tokens.Count)
                throw new ArgumentException("Cannot parse the filter at '" + _tokens[_pos] + "': " + filter);
        }

        public bool Matches(HostAppointment item)
        {
            return _predicate(item);
        }

        /// <summary>
        /// The latest date in the filter, or a year after the given start when there is none.
        /// </summary>
        public DateTime Horizon(DateTime start)
        {
            return _latest != DateTime.MinValue ? _latest : start.AddYears(1);
        }

        #region Parser
        private Predicate ParseOr()
        {
            Predicate left = ParseAnd();
            while (Accept("or"))
            {
                Predicate a = left, b = ParseAnd();
                left = delegate(HostAppointment i) { return a(i) || b(i); };
            }
            return left;
        }

        private Predicate ParseAnd()
        {
            Predicate left = ParseUnary();
            while (Accept("and"))
            {
                Predicate a = left, b = ParseUnary();
                left = delegate(HostAppointment i) { return a(i) && b(i); };
            }
            return left;
        }

        private Predicate ParseUnary()
        {
            if (Accept("not"))
            {
                Predicate inner = ParseUnary();
                return delegate(HostAppointment i) { return !inner(i); };
            }
            if (Accept("("))
            {
                Predicate inner = ParseOr();
                Expect(")");
                return inner;
            }
            return ParseComparison();
        }

        private Predicate ParseComparison()
        {
            string property = Next();
            if (!property.StartsWith("["))
                throw new ArgumentException("Expected [Property] but found '" + property + "'");
            property = property.Substring(1, property.Length - 2);
            string op = Next();
            string literal = Next();
            if (literal.StartsWith("'") || literal.StartsWith("\""))
                literal = literal.Substring(1, literal.Length - 2);

            object value;
            switch (property.ToLowerInvariant())
            {
                case "start":
                case "end":
                    DateTime date = DateTime.Parse(literal, CultureInfo.CurrentCulture);
                    if (date > _latest)
                        _latest = date;
                    value = date;
                    break;
                case "busystatus":
                    value = int.Parse(literal, CultureInfo.InvariantCulture);
                    break;
                default:
                    value = literal;
                    break;
            }
            Func<int, bool> test = Operator(op);
            return delegate(HostAppointment i)
            {
                object actual = i.Value(property);
                int c = actual is string
                    ? string.Compare((string)actual, (string)value, StringComparison.OrdinalIgnoreCase)
                    : ((IComparable)actual).CompareTo(value);
                return test(c);
            };
        }

        private static Func<int, bool> Operator(string op)
        {
            switch (op)
            {
                case "=": return c => c == 0;
                case "<>": return c => c != 0;
                case "<": return c => c < 0;
                case "<=": return c => c <= 0;
                case ">": return c => c > 0;
                case ">=": return c => c >= 0;
                default: throw new ArgumentException("Unknown operator '" + op + "'");
            }
        }

        private bool Accept(string word)
        {
            if (_pos < _tokens.Count && string.Equals(_tokens[_pos], word, StringComparison.OrdinalIgnoreCase))
            {
                _pos++;
                return true;
            }
            return false;
        }

        private void Expect(string word)
        {
            if (!Accept(word))
                throw new ArgumentException("Expected '" + word + "'");
        }

        private string Next()
        {
            if (_pos >= _tokens.Count)
                throw new ArgumentException("The filter ends too soon");
            return _tokens[_pos++];
        }
        #endregion

        #region Tokenizer
        /// <summary>
        /// Tokens: [Property], 'text' or "text", ( ), the operators, and words or numbers.
        /// </summary>
        private void Tokenize(string filter)
        {
            int i = 0;
            while (i < filter.Length)
            {
                char c = filter[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '[' || c == '\'' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    int end = filter.IndexOf(close, i + 1);
                    if (end < 0)
                        throw new ArgumentException("Unclosed " + c + " in the filter: " + filter);
                    _tokens.Add(filter.Substring(i, end - i + 1));
                    i = end + 1;
                }
                else if (c == '(' || c == ')')
                {
                    _tokens.Add(c.ToString());
                    i++;
                }
                else if (c == '<' || c == '>' || c == '=')
                {
                    int start = i++;
                    if (i < filter.Length && (filter[i] == '=' || (c == '<' && filter[i] == '>')))
                        i++;
                    _tokens.Add(filter.Substring(start, i - start));
                }
                else
                {
                    StringBuilder word = new StringBuilder();
                    while (i < filter.Length && (char.IsLetterOrDigit(filter[i]) || filter[i] == '-' || filter[i] == '.'))
                        word.Append(filter[i++]);
                    if (word.Length == 0)
                        throw new ArgumentException("Unexpected '" + c + "' in the filter: " + filter);
                    _tokens.Add(word.ToString());
                }
            }
        }
        #endregion
    }
}
