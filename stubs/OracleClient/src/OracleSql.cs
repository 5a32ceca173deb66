// Stand-in for the Oracle server's SQL dialect (part of the System.Data.OracleClient stand-in):
// rewrites the Oracle forms that the project's statements use into PostgreSQL before a statement
// is handed to Npgsql. The project's SQL is left as written; only this copy is changed.
// Forms carried over here: ":name" binds, seq.NEXTVAL/CURRVAL, SYSDATE, NVL, DECODE, TO_DATE,
// ROWNUM limits, (+) outer joins, qualified targets in MERGE ... UPDATE SET, DELETE without
// FROM, subqueries in FROM without an alias, ROWID. DUAL, SYS_GUID(), TRUNC of dates and date
// arithmetic in days are objects of database/schema.sql.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace System.Data.OracleClient
{
    internal static class OracleSql
    {
        internal enum Kind { Space, Word, Quoted, Str, Number, Bind, Punct, OuterJoin }

        internal class Token
        {
            public Kind Kind;
            public string Text;
            public Token(Kind kind, string text) { Kind = kind; Text = text; }
            public bool Is(string word) { return (Kind == Kind.Word || Kind == Kind.Punct) && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
            public override string ToString() { return Text; }
        }

        static readonly string[] ClauseEnds = { "WHERE", "GROUP", "ORDER", "HAVING", "UNION", "INTERSECT", "MINUS", "EXCEPT",
            "CONNECT", "START", "FOR", "LEFT", "RIGHT", "INNER", "FULL", "CROSS", "JOIN", "ON", "LIMIT", "OFFSET", "FETCH" };

        /// <summary>
        /// Gives the PostgreSQL text of an Oracle statement, and the Oracle bind names in the
        /// order of their placeholders @p0, @p1, ... (a name used twice keeps one placeholder).
        /// The later steps tokenize the placeholders as binds too, so "ROWNUM &lt;= :n" keeps @pN whole.
        /// </summary>
        public static string Translate(string sql, out List<string> binds)
        {
            binds = new List<string>();
            List<Token> t = Tokenize(sql);
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind != Kind.Bind || t[i].Text[0] != ':') continue;
                string name = t[i].Text.Substring(1);
                int n = binds.FindIndex(b => string.Equals(b, name, StringComparison.OrdinalIgnoreCase));
                if (n < 0) { binds.Add(name); n = binds.Count - 1; }
                t[i] = new Token(Kind.Bind, "@p" + n);
            }
            Words(t);
            string text = Join(t);
            text = Repeat(text, Decode);
            text = Repeat(text, SubqueryAlias);
            text = Repeat(text, RowNum);
            text = Repeat(text, OuterJoin);
            text = MergeSet(text);
            return text;
        }

        static string Repeat(string text, Func<List<Token>, bool> step)
        {
            while (true)
            {
                List<Token> t = Tokenize(text);
                if (!step(t)) return text;
                text = Join(t);
            }
        }

        static string Join(List<Token> t)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Token k in t) sb.Append(k.Text);
            return sb.ToString();
        }

        #region Tokens
        public static List<Token> Tokenize(string s)
        {
            List<Token> res = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int st = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                    res.Add(new Token(Kind.Space, s.Substring(st, i - st)));
                }
                else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
                {
                    while (i < s.Length && s[i] != '\n') i++;
                    res.Add(new Token(Kind.Space, s.Substring(st, i - st)));
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = e < 0 ? s.Length : e + 2;
                    res.Add(new Token(Kind.Space, s.Substring(st, i - st)));
                }
                else if (c == '\'' || c == '"')
                {
                    i++;
                    while (i < s.Length)
                    {
                        if (s[i] == c)
                        {
                            if (i + 1 < s.Length && s[i + 1] == c) { i += 2; continue; }
                            i++;
                            break;
                        }
                        i++;
                    }
                    // Quoted text passes through unchanged, so a literal '' stays an empty string
                    // in PostgreSQL, whereas Oracle reads '' as NULL; only bound parameters get
                    // that treatment, in OracleParameter.ToNpgsql.
                    res.Add(new Token(c == '\'' ? Kind.Str : Kind.Quoted, s.Substring(st, i - st)));
                }
                else if ((c == ':' || c == '@') && i + 1 < s.Length && (char.IsLetterOrDigit(s[i + 1]) || s[i + 1] == '_'))
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    res.Add(new Token(Kind.Bind, s.Substring(st, i - st)));
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    res.Add(new Token(Kind.Word, s.Substring(st, i - st)));
                }
                else if (char.IsDigit(c))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    res.Add(new Token(Kind.Number, s.Substring(st, i - st)));
                }
                else if (c == '(' && IsOuterJoinMark(s, i, out int end))
                {
                    i = end;
                    res.Add(new Token(Kind.OuterJoin, s.Substring(st, i - st)));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    // "||" is kept as it is, and PostgreSQL gives NULL when either side is NULL,
                    // whereas Oracle's concatenation skips a NULL operand, so 'a' || NULL is 'a'
                    // there.
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "::")
                        i += 2;
                    else i++;
                    res.Add(new Token(Kind.Punct, s.Substring(st, i - st)));
                }
            }
            return res;
        }

        static bool IsOuterJoinMark(string s, int i, out int end)
        {
            end = i + 1;
            while (end < s.Length && char.IsWhiteSpace(s[end])) end++;
            if (end >= s.Length || s[end] != '+') return false;
            end++;
            while (end < s.Length && char.IsWhiteSpace(s[end])) end++;
            if (end >= s.Length || s[end] != ')') return false;
            end++;
            return true;
        }

        static int Next(List<Token> t, int i)
        {
            for (i++; i < t.Count; i++) if (t[i].Kind != Kind.Space) return i;
            return t.Count;
        }

        static int Prev(List<Token> t, int i)
        {
            for (i--; i >= 0; i--) if (t[i].Kind != Kind.Space) return i;
            return -1;
        }

        static bool IsAt(List<Token> t, int i, string word) { return i >= 0 && i < t.Count && t[i].Is(word); }

        /// <summary>Index of the ')' that closes the '(' at open, or t.Count.</summary>
        static int Close(List<Token> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Is("(")) depth++;
                else if (t[i].Is(")") && --depth == 0) return i;
            }
            return t.Count;
        }

        /// <summary>The bounds (first token, one past last) of the parenthesised level holding i.</summary>
        static void Level(List<Token> t, int i, out int start, out int end)
        {
            int depth = 0;
            for (int j = i - 1; j >= 0; j--)
            {
                if (t[j].Is(")")) depth++;
                else if (t[j].Is("("))
                {
                    if (depth == 0) { start = j + 1; end = Close(t, j); return; }
                    depth--;
                }
            }
            start = 0;
            end = t.Count;
        }

        /// <summary>The bounds of the query (top level or parenthesised SELECT) holding i.</summary>
        static void QueryLevel(List<Token> t, int i, out int start, out int end)
        {
            while (true)
            {
                Level(t, i, out start, out end);
                if (start == 0 || IsAt(t, Next(t, start - 1), "SELECT")) return;
                i = start - 1;
            }
        }

        /// <summary>Indices in [start,end) of tokens at the level's own depth.</summary>
        static IEnumerable<int> Flat(List<Token> t, int start, int end)
        {
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                if (t[i].Is("(")) { if (depth == 0) yield return i; depth++; continue; }
                if (t[i].Is(")")) { depth--; if (depth == 0) yield return i; continue; }
                if (depth == 0) yield return i;
            }
        }
        #endregion

        /// <summary>One-for-one word rewrites: NVL, SYSDATE, seq.NEXTVAL, ROWID, TO_DATE, DELETE t.</summary>
        static void Words(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Kind != Kind.Word) continue;
                // SYSDATE becomes LOCALTIMESTAMP(0), which PostgreSQL fixes at the start of the
                // transaction, so every statement in one transaction sees the same time, whereas
                // Oracle's SYSDATE moves on from statement to statement. ROWID becomes ctid, which
                // an UPDATE changes for the row, whereas an Oracle ROWID in general stays with its
                // row.
                int n = Next(t, i), p = Prev(t, i);
                // COALESCE needs its arguments to share one type, whereas Oracle's NVL converts
                // the second argument implicitly. PostgreSQL's TO_TIMESTAMP needs the format
                // argument, since its one-argument form takes a Unix epoch number, whereas
                // Oracle's TO_DATE with one argument reads the text by the session's date format.
                if (t[i].Is("NVL") && IsAt(t, n, "("))
                    t[i] = new Token(Kind.Word, "COALESCE");
                else if (t[i].Is("TO_DATE") && IsAt(t, n, "("))
                    t[i] = new Token(Kind.Word, "TO_TIMESTAMP");
                else if (t[i].Is("SYSDATE") && !IsAt(t, p, "."))
                    t[i] = new Token(Kind.Word, "LOCALTIMESTAMP(0)");
                else if (t[i].Is("ROWID"))
                    t[i] = new Token(Kind.Word, "ctid");
                else if ((t[i].Is("NEXTVAL") || t[i].Is("CURRVAL")) && IsAt(t, p, "."))
                {
                    // seq.NEXTVAL -> nextval('seq'), also with an owner: owner.seq.NEXTVAL
                    int first = p - 1;
                    while (first - 2 >= 0 && t[first - 1].Is(".") && t[first - 2].Kind == Kind.Word) first -= 2;
                    string seq = string.Concat(t.Skip(first).Take(p - first).Select(k => k.Text));
                    // nextval('seq') advances at each call, so two NEXTVAL in one row of one
                    // statement give two numbers here, whereas Oracle gives both the same value.
                    t[first] = new Token(Kind.Word, t[i].Text.ToLowerInvariant() + "('" + seq + "')");
                    t.RemoveRange(first + 1, i - first);
                    i = first;
                }
                else if (t[i].Is("DELETE") && p < 0 && n < t.Count && t[n].Kind == Kind.Word && !t[n].Is("FROM"))
                    t[i] = new Token(Kind.Word, t[i].Text + " FROM");
            }
        }

        /// <summary>DECODE(a, s1, r1, ..., d) -> CASE WHEN a IS NOT DISTINCT FROM s1 THEN r1 ... ELSE d END.</summary>
        static bool Decode(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                int open = Next(t, i);
                if (!t[i].Is("DECODE") || !IsAt(t, open, "(")) continue;
                int close = Close(t, open);
                List<string> args = new List<string>();
                int from = open + 1;
                foreach (int j in Flat(t, open + 1, close).Concat(new[] { close }))
                {
                    if (j == close || t[j].Is(","))
                    {
                        args.Add(Join(t.GetRange(from, j - from)).Trim());
                        from = j + 1;
                    }
                }
                StringBuilder sb = new StringBuilder("CASE");
                for (int a = 1; a + 1 < args.Count; a += 2)
                    sb.Append(" WHEN (").Append(args[0]).Append(") IS NOT DISTINCT FROM (").Append(args[a]).Append(") THEN ").Append(args[a + 1]);
                if (args.Count % 2 == 0) sb.Append(" ELSE ").Append(args[args.Count - 1]);
                sb.Append(" END");
                t.RemoveRange(i, close - i + 1);
                t.Insert(i, new Token(Kind.Word, sb.ToString()));
                return true;
            }
            return false;
        }

        /// <summary>PostgreSQL 15 wants an alias on a subquery in FROM: "FROM (SELECT ...)" gets one.</summary>
        static bool SubqueryAlias(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("(") || !IsAt(t, Next(t, i), "SELECT")) continue;
                int p = Prev(t, i);
                if (!IsAt(t, p, "FROM") && !IsAt(t, p, "JOIN")) continue;
                int close = Close(t, i);
                int n = Next(t, close);
                bool hasAlias = n < t.Count && (t[n].Kind == Kind.Word || t[n].Kind == Kind.Quoted)
                    && !ClauseEnds.Any(w => t[n].Is(w));
                if (hasAlias || close >= t.Count) continue;
                t.Insert(close + 1, new Token(Kind.Word, " ora_q" + i));
                return true;
            }
            return false;
        }

        /// <summary>
        /// "ROWNUM = 1", "ROWNUM &lt;= n", "ROWNUM &lt; n" in a WHERE become TRUE, and the level ends
        /// with LIMIT n (after its ORDER BY: Oracle numbers the rows before ordering them, so
        /// either gives a set of at most n rows).
        /// </summary>
        static bool RowNum(List<Token> t)
        {
            for (int i = 0; i < t.Count; i++)
            {
                if (!t[i].Is("ROWNUM")) continue;
                int op = Next(t, i);
                int val = Next(t, op);
                // Only ROWNUM followed by =, <= or < is rewritten; ROWNUM in a select list, after
                // > or on the right of a comparison is left as written for PostgreSQL.
                if (val >= t.Count || !(t[op].Is("=") || t[op].Is("<=") || t[op].Is("<"))) continue;
                string limit;
                if (t[val].Kind == Kind.Number)
                    limit = t[op].Is("<") ? (decimal.Parse(t[val].Text, CultureInfo.InvariantCulture) - 1).ToString(CultureInfo.InvariantCulture) : t[val].Text;
                else
                    limit = "CAST(" + t[val].Text + " AS BIGINT)" + (t[op].Is("<") ? "-1" : "");
                // Any "ROWNUM = value" becomes LIMIT 1, whatever the value, whereas in Oracle only
                // ROWNUM = 1 can match, and ROWNUM = 2 or more returns no row.
                if (t[op].Is("=")) limit = "1";
                QueryLevel(t, i, out int start, out int end);
                int at = end;
                foreach (int j in Flat(t, val + 1, end))
                    if (t[j].Is("FOR")) { at = j; break; }
                t.Insert(at, new Token(Kind.Word, " LIMIT " + limit + " "));
                t.RemoveRange(i, val - i + 1);
                t.Insert(i, new Token(Kind.Word, "TRUE"));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Oracle's "a.x = b.y(+)" joins: the marked table leaves the comma list and comes back as
        /// LEFT JOIN b ON (its marked predicates); the other tables are joined by CROSS JOIN so that
        /// the ON clause may name any of them, and the WHERE keeps TRUE in the predicates' place.
        /// </summary>
        static bool OuterJoin(List<Token> t)
        {
            int mark = t.FindIndex(k => k.Kind == Kind.OuterJoin);
            if (mark < 0) return false;
            QueryLevel(t, mark, out int start, out int end);
            List<int> flat = Flat(t, start, end).ToList();
            int from = flat.FirstOrDefault(j => t[j].Is("FROM"));
            int where = flat.FirstOrDefault(j => j > from && t[j].Is("WHERE"));
            if (!t[from].Is("FROM") || !t[where].Is("WHERE"))
                throw new InvalidOperationException("(+) join outside a FROM ... WHERE statement");
            int whereEnd = flat.FirstOrDefault(j => j > where && (t[j].Is("GROUP") || t[j].Is("ORDER") || t[j].Is("HAVING")
                || t[j].Is("UNION") || t[j].Is("MINUS") || t[j].Is("INTERSECT") || t[j].Is("FOR") || t[j].Is("CONNECT")));
            if (whereEnd <= where) whereEnd = end;

            // FROM items split on the level's commas
            List<List<Token>> items = new List<List<Token>>();
            int s = from + 1;
            foreach (int j in flat.Where(j => j > from && j <= where))
                if (j == where || t[j].Is(",")) { items.Add(t.GetRange(s, j - s)); s = j + 1; }

            // WHERE predicates split on the level's ANDs; those with (+) go to their table's ON
            List<string> order = new List<string>();
            Dictionary<string, List<string>> ons = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            List<Token> newWhere = new List<Token>();
            s = where + 1;
            foreach (int j in flat.Where(j => j > where && j <= whereEnd).Concat(new[] { whereEnd }).Distinct())
            {
                if (j != whereEnd && !t[j].Is("AND")) continue;
                List<Token> pred = t.GetRange(s, j - s);
                int m = pred.FindIndex(k => k.Kind == Kind.OuterJoin);
                if (m >= 0)
                {
                    int col = Prev(pred, m), dot = Prev(pred, col), alias = Prev(pred, dot);
                    string name = alias >= 0 && pred[dot].Is(".") ? pred[alias].Text : pred[col].Text;
                    if (!ons.ContainsKey(name)) { ons[name] = new List<string>(); order.Add(name); }
                    ons[name].Add(Join(pred.Where(k => k.Kind != Kind.OuterJoin).ToList()).Trim());
                    newWhere.Add(new Token(Kind.Word, " TRUE "));
                }
                else newWhere.AddRange(pred);
                if (j != whereEnd) newWhere.Add(t[j]);
                s = j + 1;
            }

            if (order.Count == 0)
                throw new InvalidOperationException("(+) join inside parentheses is not carried over");
            StringBuilder sb = new StringBuilder(" ");
            List<string> inner = new List<string>();
            foreach (List<Token> item in items)
            {
                Token last = item.LastOrDefault(k => k.Kind != Kind.Space);
                if (last == null || !order.Any(o => last.Is(o))) inner.Add(Join(item).Trim());
            }
            sb.Append(string.Join(" CROSS JOIN ", inner));
            foreach (string name in order)
            {
                List<Token> item = items.FirstOrDefault(it => { Token l = it.LastOrDefault(k => k.Kind != Kind.Space); return l != null && l.Is(name); });
                if (item == null) throw new InvalidOperationException("(+) join on " + name + ", which is not in the FROM list");
                sb.Append(" LEFT JOIN ").Append(Join(item).Trim()).Append(" ON (").Append(string.Join(" AND ", ons[name])).Append(")");
            }
            sb.Append(" ");

            List<Token> result = t.GetRange(0, from + 1);
            result.Add(new Token(Kind.Word, sb.ToString()));
            result.Add(t[where]);
            result.AddRange(newWhere);
            result.AddRange(t.GetRange(whereEnd, t.Count - whereEnd));
            t.Clear();
            t.AddRange(result);
            return true;
        }

        /// <summary>MERGE ... UPDATE SET T1.col = ...: PostgreSQL takes the target column unqualified.</summary>
        static string MergeSet(string text)
        {
            List<Token> t = Tokenize(text);
            int first = Next(t, -1);
            if (!IsAt(t, first, "MERGE")) return text;
            List<int> flat = Flat(t, 0, t.Count).ToList();
            bool inSet = false;
            bool atStart = false;
            List<int> drop = new List<int>();
            foreach (int j in flat)
            {
                if (t[j].Kind == Kind.Space) continue;
                if (t[j].Is("SET") && IsAt(t, Prev(t, j), "UPDATE")) { inSet = true; atStart = true; continue; }
                if (!inSet) continue;
                if (t[j].Is("WHEN")) { inSet = false; continue; }
                if (atStart)
                {
                    int dot = Next(t, j), col = Next(t, dot);
                    if (t[j].Kind == Kind.Word && IsAt(t, dot, ".") && col < t.Count && t[col].Kind == Kind.Word)
                        drop.AddRange(Enumerable.Range(j, col - j));
                    atStart = false;
                }
                if (t[j].Is(",")) atStart = true;
            }
            for (int k = drop.Count - 1; k >= 0; k--) t.RemoveAt(drop[k]);
            return Join(t);
        }
    }
}
