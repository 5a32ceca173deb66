/*
 * Builds a SQL SELECT for one or more mapped object definitions. Each added source contributes
 * aliased result columns, its map tables are joined on key fields in the FROM clause, and filters
 * become AND-joined WHERE terms with colon-prefixed bind parameters. The member list and the
 * source spans record which result columns belong to which definition, so row values can be
 * matched back to it. Sources and filters must be added before Build or ToString, which regenerate
 * the text on each call.
 */
using System;
using System.Text;
using System.Collections.Generic;

using BririRo.Mapping;

namespace BririRo.Dialects
{
    public class SQLStatement
    {
        private List<SourceItem> _sources = new List<SourceItem>();
        /// <summary>
        /// Every selected member in column order; the Start and Length of each source index into
        /// this list.
        /// </summary>
        private List<MemberValueMap> _memResult = new List<MemberValueMap>();

        private string _statement;
        private StringBuilder _sbResult;
        private StringBuilder _sbFrom;
        private StringBuilder _sbWhere;
        private ParameterCollection _paraColl = null;

        /// <summary>
        /// Start and Length give the source's span in the member list, KeyIndex the list position
        /// of its first key member or -1 if it has none, and Prefix its alias stem such as t0_.
        /// </summary>
        public class SourceItem
        {
            public ObjectDefinition ObDef;
            public int Start;
            public int Length;
            public int Index;
            public int KeyIndex;
            public string Prefix;
        }

        protected StringBuilder Result { get { return _sbResult ?? (_sbResult = new StringBuilder()); } }
        protected StringBuilder From { get { return _sbFrom ?? (_sbFrom = new StringBuilder()); } }
        protected StringBuilder Where { get { return _sbWhere ?? (_sbWhere = new StringBuilder()); } }

        public ParameterCollection Parameters { get { return _paraColl ?? (_paraColl = new ParameterCollection()); } }
        /// <summary>
        /// Checks the field directly so that asking does not create an empty collection.
        /// </summary>
        public bool HasParameters { get { return _paraColl != null; } }

        public MemberValueMap[] GetMembersArray()
        {
            return _memResult.ToArray();
        }
        public SourceItem[] GetDefArray()
        {
            return _sources.ToArray();
        }

        public string AddValueFilter(int sourceIndex, MemberValueMap mem, object value)
        {
            return AddValueFilter(sourceIndex, mem, EParaOper.Equal, value);
        }
        /// <summary>
        /// The value passes through the member's ToDB conversion before it is bound.
        /// </summary>
        public string AddValueFilter(int sourceIndex, MemberValueMap mem, EParaOper oper, object value)
        {
            return InternalAddValueFilter(_sources[sourceIndex], mem.Owner, oper, mem.FieldName, mem.Convert.ToDB(value));
        }
        /// <summary>
        /// Searches the maps in order and uses the first one that has the member; throws
        /// ArgumentException when none does.
        /// </summary>
        public string AddValueFilter(int sourceIndex, string member, object value)
        {
            ObjectDefinition def = _sources[sourceIndex].ObDef;
            MemberValueMap mem = null;
            foreach (var m in def.Maps)
            {
                if (m.Members.TryGetValue(member, out mem))
                {
                    break;
                }
            }
            if (mem == null)
                throw new ArgumentException(member + " is not member of " + def.TargetType.Name);

            return AddValueFilter(sourceIndex, mem, value);
        }
        /// <summary>
        /// The table must name one of the source's maps; the value is bound as given, with no
        /// conversion.
        /// </summary>
        public string AddValueFilter(int sourceIndex, string table, string field, object value)
        {
            SourceItem sitem = _sources[sourceIndex];
            ObjectMap map;
            if (!sitem.ObDef.Maps.TryGetValue(table, out map))
                throw new ArgumentException(string.Format("{0} is not part of {1} definition", table, sitem.ObDef.TargetType));

            return InternalAddValueFilter(sitem, map, EParaOper.Equal, field, value);
        }
        /// <summary>
        /// Indexed by EParaOper: Equal, NotEqual, LessThan, GreatThan.
        /// </summary>
        private static readonly string[] _operators = new string[] { "=", "<>", "<", ">" };
        /// <summary>
        /// The column is the prefix plus the map index plus the field, such as t0_1.NAME, and the
        /// parameter is p plus the current count, so the first filter binds p0. Terms are joined
        /// with AND, and the parameter name is returned to the caller.
        /// </summary>
        protected string InternalAddValueFilter(SourceItem sitem, ObjectMap map, EParaOper oper, string field, object value)
        {
            string para = sitem.Prefix + map.Index.ToString() + "." + field;
            string vpara = "p" + Parameters.Count.ToString();
            Parameters.Add(vpara, para, oper, value);
            if (Where.Length > 0) Where.Append(" AND ");
            Where.Append(para).Append(_operators[(int)oper]).Append(':').Append(vpara);
            return vpara;
        }

        /// <summary>
        /// For example, v3_1 names the second column of the third member.
        /// </summary>
        public static string ResultItemName(int idx, int item)
        {
            return string.Format("v{0}_{1}", idx, item);
        }
        /// <summary>
        /// Registers a source with prefix t plus its index and appends one column per field of
        /// every member and reference of each map, with tables aliased by map position (t0_0,
        /// t0_1). The member number in a column alias is the list count after adding, so the first
        /// source's first member is v1_0. Returns the source index that the filter methods expect.
        /// </summary>
        public int AddResult(ObjectDefinition obDef)
        {
            SourceItem itm = new SourceItem()
            {
                ObDef = obDef,
                Start = _memResult.Count,
                Index = _sources.Count,
                KeyIndex = -1,
            };
            int nsource = _sources.Count;
            _sources.Add(itm);
            itm.Prefix = "t" + nsource.ToString() + "_";
            // The statement's first column is preceded by a space instead of a comma; the lambda
            // switches sep to a comma after each member.
            char sep = Result.Length == 0 ? ' ' : ',' ;
            Func<MemberValueMap, string, bool> fmem = (mem, subpre) =>
            {
                // Only the first key member is recorded.
                if (itm.KeyIndex == -1 && mem.IsKey)
                    itm.KeyIndex = _memResult.Count;
                _memResult.Add(mem);
                if (mem.FieldCount > 1)
                {
                    string[] mflds = mem.GetFields();
                    for (int idx = 0; idx < mflds.Length; idx++)
                    {
                        Result.Append(sep).Append(subpre).Append('.').Append(mflds[idx]).Append(" ").Append(ResultItemName(_memResult.Count, idx));
                    }
                }
                else
                    Result.Append(sep).Append(subpre).Append('.').Append(mem.FieldName).Append(" ").Append(ResultItemName(_memResult.Count, 0));
                sep = ',';
                return true;
            };
            for(int midx = 0;midx<obDef.Maps.Count;midx++)
            {
                ObjectMap map = obDef.Maps[midx];
                string subpre = itm.Prefix + midx.ToString();
                foreach (var mem in map.Members)
                {
                    fmem(mem, subpre);
                }
                if (map.References.Count > 0)
                {
                    foreach (var mem in map.References)
                    {
                        fmem(mem, subpre);
                    }
                }
            }
            itm.Length = _memResult.Count - itm.Start;
            return itm.Index;
        }
        /// <summary>
        /// Lists every map's table for each source, aliased "tN_M". Maps after the first are joined
        /// to the first on the key fields, paired by position.
        /// </summary>
        public void BuildFrom()
        {
            // Cleared so that each Build regenerates FROM instead of appending to it.
            From.Length = 0;
            foreach (var src in _sources)
            {
                // Sources are comma-listed with no join condition between them.
                if (From.Length > 0) From.Append(',');
                ObjectMap map = src.ObDef.Maps[0];
                From.Append(map.DataTable).Append(' ').Append(src.Prefix).Append('0');
                for (int midx = 1; midx < src.ObDef.Maps.Count; midx++)
                {
                    ObjectMap jmap = src.ObDef.Maps[midx];
                    string[] kflds = map.Key.Fields;
                    // If the joined map's key has a different field count, the first map's key
                    // names are used on both sides.
                    string[] jflds = jmap.Key.Fields.Length == kflds.Length ? jmap.Key.Fields : kflds;
                    From.Append(" JOIN ").Append(jmap.DataTable).Append(' ').Append(src.Prefix).Append(midx.ToString()).Append(" ON (");
                    for (int k = 0; k < kflds.Length; k++)
                    {
                        if (k > 0) From.Append(" AND ");
                        From.Append(src.Prefix).Append("0.").Append(kflds[k]).Append('=').Append(src.Prefix).Append(midx.ToString()).Append('.').Append(jflds[k]);
                    }
                    From.Append(')');
                }
            }
        }
        public void Build()
        {
            StringBuilder sb = new StringBuilder();

            BuildFrom();
            sb.Append("SELECT\n").Append(Result.ToString()).Append("\nFROM\n").Append(From.ToString());
            // WHERE is written only after a filter has created its buffer.
            if (_sbWhere != null) sb.Append("\nWHERE\n").Append(Where.ToString());

            _statement = sb.ToString();
        }

        public override string ToString()
        {
            Build();
            return _statement ?? string.Empty;
        }
    }
}
