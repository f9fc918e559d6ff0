/*
 * Compiles a text expression into a delegate that takes a stat lookup and returns a double. It
 * does so by recursive descent, from lowest to highest precedence: or, and, not, comparison, sum,
 * product, unary minus, atom. Each level builds closures over the ones below it, so the text is
 * parsed once and each call of the delegate only evaluates. All levels share the Parser's single
 * cursor, and every match skips whitespace first. Each level also reports through isBoolean
 * whether its result is a condition. Compile checks that the whole text was used, and GetValue
 * compiles again on every call, reading stat values from filters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// An expression over a player's stats, as "[VPIP] > 30 and [PFR] &lt; 10": stats in square
    /// brackets (their values come from the caller), numbers, + - * /, comparisons (&lt; &lt;= &gt; &gt;= = !=),
    /// and, or, not, parentheses. A comparison gives 1 or 0; a comparison with a stat that has no
    /// value (NaN) is false.
    /// </summary>
    [ProtoContract]
    public class StatisticalExpression
    {
        [ProtoMember(1)]
        public string Value;

        /// <summary>
        /// Parses Value; null with the reason in error when it does not parse, names a stat that
        /// isKnownStat refuses, or (when shouldBeBoolean) is not a comparison or a logical
        /// expression.
        /// </summary>
        public Func<Func<string, double>, double> Compile(Func<string, bool> isKnownStat, bool shouldBeBoolean, out string error)
        {
            try
            {
                // A null Value parses as empty text, which fails in ParseAtom with "A number, a
                // stat or '(' expected at 0".
                var parser = new Parser(Value ?? "", isKnownStat);
                bool isBoolean;
                var result = parser.ParseOr(out isBoolean);
                // Without this check a valid prefix would be accepted. For "1 2", parsing stops
                // after "1", AtEnd skips the space, and the error is "Unexpected text at 2".
                if (!parser.AtEnd)
                    throw new FormatException("Unexpected text at " + parser.Position);
                if (shouldBeBoolean && !isBoolean)
                    throw new FormatException("The expression must be a condition");
                error = null;
                return result;
            }
            catch (FormatException e)
            {
                // Only FormatException is turned into an error; an exception thrown by isKnownStat
                // propagates to the caller.
                error = e.Message;
                return null;
            }
        }

        /// <summary>
        /// The value for a player's statistics of a game type: each stat is the percent of the filter of that name
        /// (NaN without opportunities or such a filter, or for a locked filter whose pack is not purchased); NaN when
        /// Value does not parse.
        /// </summary>
        public double GetValue(DataModel.GameTypeStatData data, Func<string, bool> isPackPurchased)
        {
            string error;
            // A null isKnownStat lets every bracketed name through, and unknown names become NaN
            // below.
            var compiled = Compile(null, false, out error);
            return compiled == null ? double.NaN : compiled(name =>
            {
                var filter = RangeResearch.RangeReportBuilder.FindFilter(name);
                return filter == null || filter.IsLocked && !isPackPurchased(filter.PackId)
                    ? double.NaN : data?.GetStatData(filter.Id)?.StatValueDouble() ?? double.NaN;
            });
        }

        /// <summary>
        /// Holds a cursor, so each instance parses one text once; Compile makes a new one per call.
        /// </summary>
        private class Parser
        {
            private readonly string text;
            private readonly Func<string, bool> isKnownStat;
            private int pos;

            public Parser(string text, Func<string, bool> isKnownStat)
            {
                this.text = text;
                this.isKnownStat = isKnownStat;
            }

            public int Position => pos;

            public bool AtEnd
            {
                get { SkipSpaces(); return pos >= text.Length; }
            }

            public Func<Func<string, double>, double> ParseOr(out bool isBoolean)
            {
                var left = ParseAnd(out isBoolean);
                while (TakeWord("or") || Take("||"))
                {
                    bool b;
                    // Copying left into l is needed because the lambda captures the variable:
                    // without it, the reassigned left would call itself and recurse without end.
                    var l = left; var r = ParseAnd(out b);
                    // The right side runs only when the left is false; a NaN operand counts as
                    // false, and the result is 1 or 0.
                    left = v => IsTrue(l(v)) || IsTrue(r(v)) ? 1 : 0;
                    isBoolean = true;
                }
                return left;
            }

            private Func<Func<string, double>, double> ParseAnd(out bool isBoolean)
            {
                var left = ParseNot(out isBoolean);
                while (TakeWord("and") || Take("&&"))
                {
                    bool b;
                    var l = left; var r = ParseNot(out b);
                    left = v => IsTrue(l(v)) && IsTrue(r(v)) ? 1 : 0;
                    isBoolean = true;
                }
                return left;
            }

            private Func<Func<string, double>, double> ParseNot(out bool isBoolean)
            {
                // The Peek for "!=" keeps that operator from being read as "!" followed by "=".
                if (TakeWord("not") || (Peek("!") && !Peek("!=") && Take("!")))
                {
                    var operand = ParseNot(out isBoolean);
                    isBoolean = true;
                    // A NaN operand is false, so "not [X]" gives 1 when X has no value.
                    return v => IsTrue(operand(v)) ? 0 : 1;
                }
                return ParseComparison(out isBoolean);
            }

            private Func<Func<string, double>, double> ParseComparison(out bool isBoolean)
            {
                var left = ParseSum();
                isBoolean = false;
                // Two-character operators are tried first, so "<=" is not read as "<" and "==" is
                // not read as "=". Only one comparison is taken, so "1 < 2 < 3" fails with
                // "Unexpected text" unless it is parenthesized.
                foreach (var op in new[] { "<=", ">=", "!=", "==", "<", ">", "=" })
                {
                    if (!Take(op))
                        continue;
                    var right = ParseSum();
                    Func<double, double, bool> compare;
                    switch (op)
                    {
                        case "<=": compare = (a, b) => a <= b; break;
                        case ">=": compare = (a, b) => a >= b; break;
                        case "<": compare = (a, b) => a < b; break;
                        case ">": compare = (a, b) => a > b; break;
                        // Every other comparison with NaN is false under IEEE rules, but a plain a
                        // != b would be true; this keeps "no value" false here too.
                        case "!=": compare = (a, b) => !double.IsNaN(a) && !double.IsNaN(b) && a != b; break;
                        // Covers both "==" and "=".
                        default: compare = (a, b) => a == b; break;
                    }
                    isBoolean = true;
                    return v => compare(left(v), right(v)) ? 1 : 0;
                }
                return left;
            }

            private Func<Func<string, double>, double> ParseSum()
            {
                // Left-associative: "10 - 2 - 3" builds (10 - 2) - 3 = 5.
                var left = ParseProduct();
                while (true)
                {
                    var l = left;
                    if (Take("+")) { var r = ParseProduct(); left = v => l(v) + r(v); }
                    else if (Take("-")) { var r = ParseProduct(); left = v => l(v) - r(v); }
                    else return left;
                }
            }

            private Func<Func<string, double>, double> ParseProduct()
            {
                var left = ParseUnary();
                while (true)
                {
                    var l = left;
                    if (Take("*")) { var r = ParseUnary(); left = v => l(v) * r(v); }
                    else if (Take("/")) { var r = ParseUnary(); left = v => l(v) / r(v); }
                    else return left;
                }
            }

            private Func<Func<string, double>, double> ParseUnary()
            {
                // Recursive, so "--2" gives 2, and "2 - -3" gives 5 because the second "-" is
                // taken here.
                if (Take("-"))
                {
                    var operand = ParseUnary();
                    return v => -operand(v);
                }
                return ParseAtom();
            }

            private Func<Func<string, double>, double> ParseAtom()
            {
                SkipSpaces();
                if (Take("("))
                {
                    bool b;
                    // A parenthesis restarts at the lowest precedence, so "(1 + 2) * 3" gives 9.
                    var inner = ParseOr(out b);
                    if (!Take(")"))
                        throw new FormatException("')' expected at " + pos);
                    return inner;
                }
                if (Take("["))
                {
                    // The name runs to the first ']', so it can hold no ']'. It is trimmed, so "[
                    // VPIP ]" looks up "VPIP".
                    var end = text.IndexOf(']', pos);
                    if (end < 0)
                        throw new FormatException("']' expected at " + pos);
                    var name = text.Substring(pos, end - pos).Trim();
                    pos = end + 1;
                    if (isKnownStat != null && !isKnownStat(name))
                        throw new FormatException("Unknown stat [" + name + "]");
                    return v => v(name);
                }
                var start = pos;
                // Takes digits and dots only; a sign comes from ParseUnary. ".5" parses as 0.5,
                // while "1.2.3" is read whole, fails TryParse, and is reported at its start.
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                    pos++;
                double number;
                // The invariant culture fixes '.' as the decimal point, whatever the user's
                // settings.
                if (pos == start || !double.TryParse(text.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw new FormatException("A number, a stat or '(' expected at " + start);
                return v => number;
            }

            private static bool IsTrue(double value)
            {
                return !double.IsNaN(value) && value != 0;
            }

            private void SkipSpaces()
            {
                while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                    pos++;
            }

            private bool Peek(string token)
            {
                SkipSpaces();
                // Ordinal and case-sensitive; near the end of the text, a shorter remainder never
                // equals a longer token.
                return string.CompareOrdinal(text, pos, token, 0, token.Length) == 0;
            }

            private bool Take(string token)
            {
                if (!Peek(token))
                    return false;
                pos += token.Length;
                return true;
            }

            private bool TakeWord(string word)
            {
                SkipSpaces();
                // Words match in any case, so "AND" and "Or" work.
                if (pos + word.Length > text.Length || string.Compare(text, pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                    return false;
                // The word must end there: "orx" is not taken as "or", and the leftover text then
                // fails as unexpected.
                if (pos + word.Length < text.Length && char.IsLetterOrDigit(text[pos + word.Length]))
                    return false;
                pos += word.Length;
                return true;
            }
        }
    }
}
