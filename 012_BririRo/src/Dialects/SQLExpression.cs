/*
 * Translates a LINQ predicate expression tree into SQL text. Visiting registers each lambda
 * parameter and each object path it reaches as an aliased origin (o0, o1, ...) and each operand as
 * an item. Each comparison becomes a relation built from the operands pushed onto a stack, and
 * AND, OR and the lambda body form a tree of boolean nodes that is filled through a current-node
 * pointer. Member paths through reference maps add joined origins, which GetJoin renders. After
 * Run has visited the tree and prepared the items, GetWhere renders the tree and GetParameters
 * supplies the bind values for the constant placeholders.
 */
using System;
using System.Text;
using System.Reflection;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using BririRo.Support;
using BririRo.Mapping;

namespace BririRo.Dialects
{
    public class SQLExpression : ExpVisitor
    {
        public class DBaseNamed
        {
            public string Name;
            public string Alias;
            public override string ToString()
            {
                return Name;
            }
            public virtual void Prepare()
            {
            }
            /// <summary>
            /// Set when the item becomes an operand of a relation; only used items are prepared in
            /// Run and turned into parameters.
            /// </summary>
            public bool Used = false;
        }
        public class DBaseNamedCollection<T> : KeyedCollection<string, T> where T : DBaseNamed
        {
            protected override string GetKeyForItem(T item)
            {
                return item.Name;
            }
            /// <summary>
            /// KeyedCollection creates its lookup dictionary only once items exist, so on an empty
            /// collection Dictionary is null and this reports not-found instead of failing.
            /// </summary>
            public bool TryGetValue(string key, out T value)
            {
                if (Dictionary != null)
                    return Dictionary.TryGetValue(key, out value);
                value = default(T);
                return false;
            }
        }
        public class DOrig : DBaseNamed
        {
            public ObjectMap Map;
            public DOrig JoinTo;
            public MemberRefMap JoinRef;
            /// <summary>
            /// Returns null when the type has no object definition; an origin always maps to the
            /// first map of its definition.
            /// </summary>
            public static DOrig Create(string name, Type type)
            {
                ObjectDefinition ob = ObjectDefinition.GetDef(type, false);
                if (ob != null)
                    return new DOrig() { Map = ob.Maps[0], Name = name };
                return null;
            }
        }
        public class DOrigCollection : DBaseNamedCollection<DOrig>
        {
            /// <summary>
            /// Reuses the origin already registered under this name, otherwise creates one aliased
            /// by its position, so the first is o0 and the next o1; nothing is added when Create
            /// returns null.
            /// </summary>
            public DOrig Get(string name, Type type)
            {
                DOrig obj = null;
                if (!TryGetValue(name, out obj))
                {
                    obj = DOrig.Create(name, type);
                    if (obj != null)
                    {
                        obj.Alias = "o" + Count.ToString();
                        Add(obj);
                    }
                }
                return obj;
            }
        }
        /// <summary>
        /// Operand of a relation, either a mapped column path of an origin or a constant value;
        /// FieldCount and FieldAlias give the SQL text for each column it spans.
        /// </summary>
        public abstract class DItem : DBaseNamed
        {
            public DOrig Origing;
            public object Value;
            public virtual bool HasValue { get { return Value != null; } }
            public bool IsConstant;
            public bool IsNull;
            public MemberBaseValueMap Member;
            public abstract string FieldAlias(int fldIndex);
            public abstract int FieldCount { get; }
        }
        private class DItemCollection : DBaseNamedCollection<DItem>
        {
            private DOrigCollection Origins;
            public DItemCollection(DOrigCollection origins)
            {
                Origins = origins;
            }
            /// <summary>
            /// Items are keyed by expression text, so repeated text such as two occurrences of the
            /// constant 5 share one item and one alias. Constant aliases use the current count of
            /// all items, field items included: in x =&gt; x.Age &gt; 18 the items x and x.Age come
            /// first, so 18 becomes v2. A constant whose text is null is flagged IsNull so its
            /// relation renders as a NULL test.
            /// </summary>
            public DItem Get(string name, object value, bool isConstant, DOrig origin, MemberBaseValueMap member)
            {
                DItem item = null;
                if (!TryGetValue(name, out item))
                {
                    if (isConstant)
                        item = new DConstItem() { Name = name, Value = value, IsConstant = isConstant, Origing = origin, Member = member, IsNull = name == "null", Alias = "v" + Count.ToString() };
                    else
                        item = new DFieldItem() { Name = name, Value = value, IsConstant = isConstant, Origing = origin, Member = member, Alias = name };
                    Add(item);
                }
                return item;
            }
            public DItem Get(ConstantExpression c)
            {
                return Get(c.ToString(), c.Value, true, null, null);
            }
            /// <summary>
            /// Registers the parameter as an origin of its type and as a field item with no member;
            /// returns null when the type is unmapped.
            /// </summary>
            public DItem Get(ParameterExpression p)
            {
                DOrig origin = Origins.Get(p.Name, p.Type);
                if (origin != null)
                    return Get(p.Name, null, false, origin, null);
                return null;
            }
        }
        public class DFieldItem : DItem
        {
            private string[] _flds = null;
            public string[] Fields { get { return _flds ?? (_flds = Member.GetFields()); } }
            public override string FieldAlias(int fldIndex)
            {
                // Each column of a multi-column member gets its own origin-qualified name, for
                // example o0.F for column F.
                return Origing.Alias + "." + Fields[fldIndex];
            }
            public override int FieldCount { get { return Fields.Length;} }
        }
        public class DConstItem : DItem
        {
            public Expression Expression;
            public MemberValueMap ValueMap;
            public override string FieldAlias(int fldIndex)
            {
                // A constant is one bind variable, so every column index maps to the same :alias
                // placeholder; GetParameters supplies its value under the alias without the colon.
                return ":" + Alias;
            }
            public override int FieldCount { get { return 1; } }
            /// <summary>
            /// For a constant reached through a member access, such as a captured variable, the
            /// stored expression is compiled and invoked here to read its current value. That value
            /// is then cast with the value map that AddRel assigned, and IsNull is refreshed from
            /// the result.
            /// </summary>
            public override void Prepare()
            {
                if (Expression != null)
                {
                    LambdaExpression exp = Expression.Lambda(Expression);
                    this.Value = exp.Compile().DynamicInvoke();
                    if (ValueMap != null && this.Value != null)
                        this.Value = ValueMap.Convert.Cast(this.Value);
                    this.IsNull = this.Value == null;
                }
            }
        }

        public enum EDRelOper
        {
            Null, NotNull, Equal, NotEqual, Greater, Lesser, GreaterOrEqual, LesserOrEqual, Between, In
        }
        /// <summary>
        /// Indexed by EDRelOper, in the same order.
        /// </summary>
        private static string[] _sqlOperators = new string[] { "NULL", "NOT NULL", "=", "<>", ">", "<", ">=", "<=", "BETWEEN", "IN" };
        public class DSQLPart
        {
            public virtual string SQLString()
            {
                return string.Empty;
            }
        }
        public class DRel : DSQLPart
        {
            public EDRelOper Operator;
            /// <summary>
            /// Assigning operands marks each one as used, which is what lets Run prepare it and
            /// GetParameters bind it.
            /// </summary>
            public DItem[] Items
            {
                get { return _items; }
                set
                {
                    _items = value;
                    if (_items != null)
                    {
                        foreach (var item in _items)
                        {
                            item.Used = true;
                        }
                    }
                }
            }
            private DItem[] _items = null;
            public void Prepare()
            {

            }
            /// <summary>
            /// Only Equal and NotEqual become IS NULL and IS NOT NULL; any other operator against
            /// null yields an empty string.
            /// </summary>
            private string AsNull(DItem item, int idx)
            {
                switch (Operator)
                {
                    case EDRelOper.Equal: return string.Format("({0} IS NULL)", item.FieldAlias(idx));
                    case EDRelOper.NotEqual: return string.Format("({0} IS NOT NULL)", item.FieldAlias(idx));
                }
                return string.Empty;
            }
            /// <summary>
            /// Items come off a stack, so Items[0] is the right-hand operand and Items[1] the left;
            /// the format puts them back in source order, giving o0.F &gt; :v2 for x.Age &gt; 18. A
            /// null on either side switches to the null test on the other side.
            /// </summary>
            private string AsBinary(int idx)
            {
                if (Items[0].IsNull)
                    return AsNull(Items[1], idx);
                else if (Items[1].IsNull)
                    return AsNull(Items[0], idx);
                else
                    return string.Format("{2} {1} {0}", Items[0].FieldAlias(idx), _sqlOperators[(int)Operator], Items[1].FieldAlias(idx));
            }
            public override string SQLString()
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("(");
                // Emits one comparison per column of Items[0], joined by AND and wrapped in a
                // single pair of parentheses.
                for (int idx = 0; idx < Items[0].FieldCount; idx++)
                {
                    if (idx > 0) sb.Append(" AND ");
                    sb.Append(AsBinary(idx));
                }
                sb.Append(")");
                return sb.ToString();
            }
        }
        private class DRelCollection : List<DRel>
        {
            /// <summary>
            /// Walks from the left operand, which is last in the array, toward the right. The first
            /// item with a member supplies the value map. Later items that already hold a value are
            /// cast through it at once, and constant items without a value receive the map so
            /// Prepare can cast them later. For x.Age &gt; 18, x.Age gives the map and 18 is cast.
            /// </summary>
            public DRel AddRel(ExpressionType type, params DItem[] items)
            {
                MemberValueMap val = null;
                for (int idx = items.Length - 1; idx >= 0; idx--)
                {
                    if (val == null && items[idx].Member != null)
                    {
                        val = items[idx].Member as MemberValueMap;
                    }
                    else if (val != null && items[idx].HasValue)
                    {
                        items[idx].Value = val.Convert.Cast(items[idx].Value);
                    }
                    else if (val != null && items[idx] is DConstItem)
                    {
                        ((DConstItem)items[idx]).ValueMap = val;
                    }
                }
                DRel rel = new DRel();
                switch (type)
                {
                    case ExpressionType.Equal: rel.Operator = SQLExpression.EDRelOper.Equal; break;
                    case ExpressionType.NotEqual: rel.Operator = SQLExpression.EDRelOper.NotEqual; break;
                    case ExpressionType.GreaterThan: rel.Operator = SQLExpression.EDRelOper.Greater; break;
                    case ExpressionType.LessThan: rel.Operator = SQLExpression.EDRelOper.Lesser; break;
                    case ExpressionType.GreaterThanOrEqual: rel.Operator = SQLExpression.EDRelOper.GreaterOrEqual; break;
                    case ExpressionType.LessThanOrEqual: rel.Operator = SQLExpression.EDRelOper.LesserOrEqual; break;
                    // Any node type other than the six comparisons throws before a relation is
                    // added.
                    default:
                        throw new NotSupportedException(string.Format("{0} expression type not supported", type));
                }
                rel.Items = items;
                this.Add(rel);
                return rel;
            }
        }
        public enum EDBoolExprOper
        {
            None, Grouping, Not, And, Or
        }
        /// <summary>
        /// Indexed by EDBoolExprOper; None and Grouping add no keyword.
        /// </summary>
        private static string[] _sqlExprOperators = new string[] { "", "", "NOT", "AND", "OR" };
        public class DBoolExpr : DSQLPart
        {
            public EDBoolExprOper Operator;
            public DSQLPart Left;
            public DSQLPart Right;
            private DBoolExpr()
            {
            }
            /// <summary>
            /// True only for AND and OR, which render both Left and Right; the other kinds render
            /// Left alone.
            /// </summary>
            private bool _binary = false;
            public static DBoolExpr NewAND()
            {
                return new DBoolExpr() { Operator = EDBoolExprOper.And, _binary = true };
            }
            public static DBoolExpr NewOR()
            {
                return new DBoolExpr() { Operator = EDBoolExprOper.Or, _binary = true };
            }
            public static DBoolExpr New()
            {
                return new DBoolExpr() { Operator = EDBoolExprOper.None, _binary = false };
            }
            public static DBoolExpr NewGROUPING()
            {
                return new DBoolExpr() { Operator = EDBoolExprOper.Grouping, _binary = false };
            }
            public static DBoolExpr NewNOT()
            {
                return new DBoolExpr() { Operator = EDBoolExprOper.Not, _binary = false };
            }
            /// <summary>
            /// Only OR is parenthesised. Each relation already carries its own parentheses and AND
            /// binds tighter than OR in SQL, so an AND nested under an OR keeps its meaning.
            /// Grouping renders its empty keyword, so its text starts with a space.
            /// </summary>
            public override string SQLString()
            {
                if (_binary)
                {
                    string l = Left.SQLString();
                    string r = Right.SQLString();
                    string o = _sqlExprOperators[(int)Operator];
                    if (Operator == EDBoolExprOper.Or)
                        return string.Format("({0} {1} {2})", l, o, r);
                    else
                        return string.Format("{0} {1} {2}", l, o, r);
                }
                else if (Operator == EDBoolExprOper.None)
                    return Left.SQLString();
                else
                    return string.Format("{0} {1}", _sqlExprOperators[(int)Operator], Left.SQLString());
            }
        }
        private DOrigCollection _origins = null;
        private DItemCollection _items = null;
        private DRelCollection _rels = null;
        /// <summary>
        /// Holds the operands of the comparison being visited; VisitBinary clears it before
        /// visiting the operands and reads it afterwards.
        /// </summary>
        private Stack<DItem> _stack = null;
        /// <summary>
        /// Root of the boolean tree, created by the first part that UpdateCurExpression places.
        /// </summary>
        private DBoolExpr _mainExpr = null;
        /// <summary>
        /// Node whose empty Left or Right slot receives the next part.
        /// </summary>
        private DBoolExpr _currExpr = null;
        private StringBuilder _sb;
        /// <summary>
        /// Item resolved by the most recent inner visit, so an enclosing member access can build on
        /// it.
        /// </summary>
        private DItem _current = null;
        /// <summary>
        /// Marks that an outermost operand is being analysed, so nested visits do not push their
        /// own items.
        /// </summary>
        private bool _memAnalisis = false;
        public DOrigCollection Origins { get { return _origins ?? (_origins = new DOrigCollection()); } }
        private DItemCollection Items { get { return _items ?? (_items = new DItemCollection(Origins)); } }
        private DRelCollection Rels { get { return _rels ?? (_rels = new DRelCollection()); } }
        private Stack<DItem> Stack { get { return _stack ?? (_stack = new Stack<DItem>()); } }

        public override string ToString()
        {
            return _sb != null ? _sb.ToString() : "NO DATA";
        }

        /// <summary>
        /// Only constants that are operands and have a value become parameters, so a null constant
        /// rendered as IS NULL gets none. Values of captured expressions are filled in by Prepare
        /// during Run, so Run must be called first.
        /// </summary>
        public ParameterCollection GetParameters()
        {
            ParameterCollection col = new ParameterCollection();
            foreach (DItem item in Items)
            {
                if (item.Used && item.IsConstant && item.HasValue)
                    col.Add(item.Alias, item.Value);
            }
            return col;
        }
        /// <summary>
        /// Resets the boolean tree and visits the expression to build origins, items and relations.
        /// It then prepares every used item and appends a readable dump of joins, items, relations
        /// and the WHERE text to the buffer that ToString returns.
        /// </summary>
        public void Run(Expression exp)
        {
            _mainExpr = null;
            _currExpr = null;

            Visit(exp);

            _sb.AppendLine("----- JOIN");
            _sb.Append(GetJoin());

            _sb.AppendLine("----- ITEMS");
            foreach (DItem item in Items)
            {
                if (item.Used)
                    item.Prepare();
                _sb.AppendFormat("{0} {1} {2}\n", item.Alias, item.Name, item.Value);
            }

            _sb.AppendLine("----- RELS");
            foreach (DRel rel in Rels)
            {
                _sb.AppendLine(rel.SQLString());
            }
            _sb.AppendLine("----- WHERE");
            _sb.AppendLine(_mainExpr.SQLString());
        }
        public string GetWhere()
        {
            if (_mainExpr != null)
                return _mainExpr.SQLString();
            else
                return string.Empty;
        }
        /// <summary>
        /// Origins without JoinTo are listed as table and alias. Each joined origin adds a JOIN
        /// whose ON clause pairs the reference's fields on the parent with the referenced map's
        /// fields on this origin by position, for example o0.A=o1.B.
        /// </summary>
        public string GetJoin()
        {
            StringBuilder joinSb = new StringBuilder();
            foreach (DOrig origin in Origins)
            {
                if (origin.JoinTo == null)
                {
                    joinSb.AppendFormat("{0} {1}\n", origin.Map.DataTable, origin.Alias);
                }
                else
                {
                    joinSb.Append("JOIN ");
                    joinSb.AppendFormat("{0} {1} ON (", origin.Map.DataTable, origin.Alias);
                    string[] jflds = origin.JoinRef.GetFields();
                    string[] sflds = origin.JoinRef.ReferenceMap.GetFields();
                    for (int idx = 0; idx < jflds.Length; idx++)
                    {
                        if (idx > 0) joinSb.Append(" AND ");
                        joinSb.AppendFormat("{0}.{1}={2}.{3}", origin.JoinTo.Alias, jflds[idx], origin.Alias, sflds[idx]);
                    }
                    joinSb.AppendLine(")");
                }
            }
            return joinSb.ToString();
        }

        /// <summary>
        /// Creates the text buffer on first use so Run can append to it after visiting.
        /// </summary>
        protected override Expression Visit(Expression exp)
        {
            if (_sb == null)
            {
                _sb = new StringBuilder();
            }
            return base.Visit(exp);
        }

        /// <summary>
        /// A literal standing alone as an operand is pushed onto the stack; a constant reached
        /// inside a member access only sets _current for that access to inspect.
        /// </summary>
        protected override Expression VisitConstant(ConstantExpression c)
        {
            bool topLevel = CheckTopLevel();

            Expression exp = base.VisitConstant(c);
            _current = Items.Get(c);

            if (topLevel)
            {
                Stack.Push(_current);
                CleanTopLevel();
            }

            return exp;
        }

        /// <summary>
        /// Sets _current to the parameter's field item so an enclosing member access knows which
        /// origin it starts from.
        /// </summary>
        protected override Expression VisitParameter(ParameterExpression p)
        {
            Expression ret = base.VisitParameter(p);
            _current = Items.Get(p);
            return ret;
        }

        /// <summary>
        /// For a body like x.Name, returns the origin alias and the member's first column, such as
        /// o0.F; any other body yields an empty string. The origin and item are registered as a
        /// side effect, so GetJoin includes them.
        /// </summary>
        public string GetMember(LambdaExpression lambda)
        {
            if (lambda.Body.NodeType == ExpressionType.MemberAccess)
            {
                MemberExpression m = (MemberExpression)lambda.Body;
                DOrig origin = Origins.Get(m.Expression.ToString(), m.Expression.Type);
                MemberBaseValueMap map = origin.Map.GetValueMember(m.Member.Name.ToString());
                DItem item = Items.Get(m.ToString(), null, false, origin, map);
                return string.Format("{0}.{1}", origin.Alias, item.Member.GetFields()[0]);
            }
            return string.Empty;
        }
        /// <summary>
        /// The base visit handles the inner expression first and leaves _current on it. When that
        /// inner part is a constant, the outermost access becomes one constant keyed by its text,
        /// and it keeps the expression for Prepare to evaluate. When it is a field path, a member
        /// that already has a map must be a reference and opens a joined origin named after the
        /// path. In x.Dept.Name, origin x.Dept joins to the origin of x, and Name is looked up in
        /// the joined origin.
        /// </summary>
        protected override Expression VisitMemberAccess(MemberExpression m)
        {
            bool topLevel = CheckTopLevel();
            Expression exp = base.VisitMemberAccess(m);
            if (_current != null)
            {
                if (_current.IsConstant)
                {
                    // Only the outermost access of a constant chain becomes an item, so a.b.c is
                    // evaluated as a whole.
                    if (topLevel)
                    {
                        _current = Items.Get(exp.ToString(), null, true, null, null);
                        ((DConstItem)_current).Expression = exp;
                    }
                }
                else
                {
                    DOrig orig = null;
                    MemberBaseValueMap map;
                    if (_current.Member != null)
                    {
                        MemberRefMap mr = _current.Member as MemberRefMap;
                        if (mr == null)
                            throw new InvalidOperationException(string.Format("Not reference found associated to {0} in {1}", _current.Member.Info.Name, _current.Origing.Name));
                        orig = Origins.Get(_current.Name, mr.Reference);
                        orig.JoinTo = _current.Origing;
                        orig.JoinRef = mr;
                    }
                    else
                    {
                        orig = _current.Origing;
                    }
                    // The member must be a value member of the resolved origin's first map;
                    // otherwise the expression cannot be translated and an exception is thrown.
                    map = orig.Map.GetValueMember(m.Member.Name);
                    if (map == null)
                        throw new InvalidOperationException(string.Format("{0} not a valid member of {1} to use in the expression", m.Member.Name, m.Expression.Type));
                    _current = Items.Get(exp.ToString(), null, false, orig, map);
                }
            }
            // Only the outermost access pushes its result and clears the top-level state, so each
            // operand gives exactly one stack entry.
            if (topLevel)
            {
                Stack.Push(_current);
                CleanTopLevel();
            }

            return exp;
        }

        /// <summary>
        /// Returns true only to the first caller after a reset, which claims the outermost
        /// position; nested visits see false until CleanTopLevel runs.
        /// </summary>
        private bool CheckTopLevel()
        {
            if (!_memAnalisis) { _memAnalisis = true; return true; }
            return false;
        }
        private void CleanTopLevel()
        {
            _current = null;
            _memAnalisis = false;
        }
        /// <summary>
        /// The first part placed creates the None root. Each node takes at most two parts, Left and
        /// then Right; a third part is an error.
        /// </summary>
        private void UpdateCurExpression(DSQLPart value)
        {
            if (_currExpr == null)
            {
                if (_mainExpr == null) _mainExpr = DBoolExpr.New();
                _currExpr = _mainExpr;
            }
            if (_currExpr.Left == null)
                _currExpr.Left = value;
            else if (_currExpr.Right == null)
                _currExpr.Right = value;
            else
                throw new InvalidOperationException("Error processing expression");
        }
        /// <summary>
        /// An AND or OR node is attached to the current slot and becomes the current node while its
        /// two sides are visited, so they fill its Left and Right; the previous node is restored
        /// afterwards. A comparison clears the operand state, visits both sides so each pushes one
        /// item, and turns the stack into a relation.
        /// </summary>
        protected override Expression VisitBinary(BinaryExpression b)
        {
            Expression exp;
            if (b.NodeType == ExpressionType.AndAlso || b.NodeType == ExpressionType.OrElse)
            {
                DBoolExpr boolOper = null;
                switch (b.NodeType)
                {
                    case ExpressionType.AndAlso: boolOper = DBoolExpr.NewAND(); break;
                    case ExpressionType.OrElse: boolOper = DBoolExpr.NewOR(); break;
                }
                UpdateCurExpression(boolOper);
                DBoolExpr prevExpr = _currExpr;
                _currExpr = boolOper;
                exp = base.VisitBinary(b);
                _currExpr = prevExpr;
            }
            else
            {
                CleanTopLevel();
                Stack.Clear();
                exp = base.VisitBinary(b);
                DRel rel = Rels.AddRel(b.NodeType, Stack.ToArray());
                UpdateCurExpression(rel);
            }
            return exp;
        }

        /// <summary>
        /// Wraps the lambda body in a Grouping node whose Left receives the body; when Run is given
        /// a lambda, the root holds this group.
        /// </summary>
        protected override Expression VisitLambda(LambdaExpression lambda)
        {
            DBoolExpr boolOper = DBoolExpr.NewGROUPING();
            UpdateCurExpression(boolOper);
            DBoolExpr prevExpr = _currExpr;
            _currExpr = boolOper;
            Expression exp = base.VisitLambda(lambda);
            _currExpr = prevExpr;
            return exp;
        }
    }
}
