/*
 * Builds a SELECT statement from a SQLExpression's joins and filters, recorded orderings and an
 * optional ROWNUM limit, then runs it through the Session and turns each returned record into an
 * object of the mapped type. Where adds predicates to the shared expression, while OrderBy and
 * OrderByDescending store key lambdas in call order. GetEnumerator calls Prepare, which fetches
 * the type's loader and writes the SQL into _sqlText. Only then does GetEnumerator stream rows, so
 * Prepare must run before _loader or _sqlText is read. Select and the two-argument query add a
 * lazy projection on top of the materialized objects.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.Collections;
using System.Data;

namespace BririRo.Dialects
{
    public class SQLQuery : IEnumerable
    {
        /// <summary>
        /// Mapped entity type whose loader Prepare requests; the generic constructors pass
        /// typeof(T).
        /// </summary>
        private Type _type;

        public Session Session { get; private set; }
        
        private SQLExpression _expr;
        
        private List<OrderItem> _orders = new List<OrderItem>();

        private class OrderItem
        {
            public LambdaExpression Member;
            public bool Ascending;

        }
        
        /// <summary>
        /// Created on first read, so every Where call on this query adds to the same SQLExpression
        /// instance.
        /// </summary>
        public SQLExpression Expression
        {
            get
            {
                return _expr ?? (_expr = new SQLExpression());
            } 
            protected set
            {
                _expr = value;
            }
        }

        /// <summary>
        /// -1 means no limit; any other value is written as a ROWNUM bound by Prepare.
        /// </summary>
        public int MaxRows
        {
            get
            {
                return _maxRows;
            }
            set
            {
                _maxRows = value;
            }
        }

        private int _maxRows = -1;

        protected SQLQuery _result;

        internal SQLQuery()
        {

        }

        internal SQLQuery(Type type, Session session)
        {
            this.Session = session;
            _type = type;
        }

        protected SQLQuery(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// The new query shares only the Session; it starts with a fresh expression, no orderings
        /// and no row limit.
        /// </summary>
        public SQLQuery<T> Cast<T>()
        {
            return new SQLQuery<T>(this.Session);
        }

        protected BririRo.IO.Loader _loader;

        protected void AddOrder(LambdaExpression member, bool ascending)
        {
            _orders.Add(new OrderItem() { Member = member, Ascending = ascending });
        }



        protected string _sqlText;

        /// <summary>
        /// The loop selects alias.* from the first origin that maps the definition's primary table
        /// and is not itself a join target; the break keeps only that first match.
        /// </summary>
        protected void Prepare()
        {
            _loader = this.Session.Factory.GetLoader(_type);
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");

            foreach (SQLExpression.DOrig origin in Expression.Origins)
            {
                if (origin.Map.DataTable == _loader.Definition.Maps[0].DataTable && origin.JoinTo == null)
                {
                    sb.Append(origin.Alias).Append(".*");
                    break;
                }
            }
            

            

            sb.Append(" FROM ").Append(Expression.GetJoin());

            string where = Expression.GetWhere();

            // ROWNUM is applied in the WHERE, before ORDER BY, so when an ordering is set the query
            // is wrapped and the limit is applied to the sorted rows instead.
            if (_maxRows != -1 && _orders.Count == 0)
            {
                // With a filter F and MaxRows 10, the clause becomes F, a newline, then AND
                // (ROWNUM <= 10); with no filter it is just (ROWNUM <= 10).
                if (!string.IsNullOrEmpty(where))
                {
                    where += "\n AND ";
                }
                where += string.Format("(ROWNUM <= {0})",_maxRows);
            }

            if (!string.IsNullOrEmpty(where))
            {
                sb.Append(" WHERE ").Append(where);
            }

            // The first key gets the ORDER BY prefix and later keys a comma; GetMember turns each
            // lambda into a column reference of the expression.
            for (int i = 0; i < _orders.Count; i++)
            {
                if (i == 0)
                {
                    sb.Append("\nORDER BY ");
                }
                else
                    sb.Append(",");
                sb.Append(Expression.GetMember(_orders[i].Member));
                sb.Append(_orders[i].Ascending ? " ASC":" DESC");
            }

            // For example, MaxRows 5 with one ordering gives SELECT * FROM (inner query ORDER BY
            // ...) WHERE ROWNUM <= 5, so the limit counts sorted rows.
            if (_maxRows != -1 && _orders.Count > 0)
            {
                sb.Insert(0, "SELECT * FROM (").Append(string.Format(")\nWHERE ROWNUM <= {0}", _maxRows));
            }

            _sqlText = sb.ToString();
        }

        /// <summary>
        /// Rebuilds the text on every call, so the result reflects filters and orderings added
        /// since the last call.
        /// </summary>
        public string GetSQL()
        {
            Prepare();
            return _sqlText;
        }
        

        IEnumerator IEnumerable.GetEnumerator()
        {
            if (_result != null)
                return ((IEnumerable)_result).GetEnumerator();
            else
                return null;
        }
    }

    /// <summary>
    /// Only the parent's filter expression is carried over, by reference; orderings start empty and
    /// MaxRows starts at -1.
    /// </summary>
    public class SQLQuery<T, U> : SQLQuery<T>, IEnumerable<U>
    {
        private Func<T, U> _selector;

        internal SQLQuery(SQLQuery<T> parent,Func<T,U> selector):base(parent.Session)
        {
            this.Expression = parent.Expression;
            _selector = selector;

        }

        /// <summary>
        /// Same materialization as SQLQuery&lt;T&gt;.GetEnumerator, but each fully loaded object
        /// goes through the selector before it is yielded.
        /// </summary>
        public new IEnumerator<U> GetEnumerator()
        {
            this.Prepare();


            foreach (IDataRecord rec in this.Session.BrowseData(_sqlText, this.Expression.GetParameters()))
            {
                T val = (T)_loader.Definition.New();
                IO.Loader.LoadToObject(this.Session.DataContext, rec, val, _loader.Definition.Maps[0]);

                _loader.CompleteLoadFull(this.Session, val, false);
                yield return _selector.Invoke(val);
            }

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

    }

    /// <summary>
    /// Enumerates the parent query itself, so the parent's orderings and row limit apply, and each
    /// enumeration runs the SQL again.
    /// </summary>
    public class EnumSQLQuery<U,T> : IEnumerable<U>
    {
        private SQLQuery<T> _parent;
        private Func<T, U> _selector;

        public EnumSQLQuery(SQLQuery<T> parent, Func<T, U> selector)
        {
            _parent = parent;
            _selector = selector;
        }

        public IEnumerator<U> GetEnumerator()
        {
            
            
            foreach(T item in _parent)
            {
                yield return _selector.Invoke(item);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }


    public class SQLQuery<T>:SQLQuery, IEnumerable<T>
    {
        public SQLQuery()
            : base(typeof(T))
        {
        }


        internal SQLQuery(Session session)
            : base(typeof(T), session)
        {
        }


        /// <summary>
        /// Returns a lazy wrapper rather than a new SQL query, so the projection runs in memory
        /// after the rows are loaded.
        /// </summary>
        public EnumSQLQuery<U,T> Select<U>(Func<T,U> selector)
        {
            return new EnumSQLQuery<U,T>(this,selector);
        }

        /// <summary>
        /// Changes this query in place and returns the same instance, so chained calls add to one
        /// expression.
        /// </summary>
        public SQLQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            this.Expression.Run(predicate);
            return this;
        }

        public SQLQuery<T> OrderBy<K>(Expression<Func<T,K>> keySelector)
        {
            AddOrder(keySelector, true);
            return this;
        }

        public SQLQuery<T> OrderByDescending<K>(Expression<Func<T, K>> keySelector)
        {
            AddOrder(keySelector, false);
            return this;
        }

        /// <summary>
        /// Because this is an iterator, Prepare runs on the first MoveNext, using the state at that
        /// moment. Each record creates a new instance, fills it from the primary map's columns,
        /// then lets CompleteLoadFull load the rest.
        /// </summary>
        public new IEnumerator<T> GetEnumerator()
        {
            this.Prepare();


            foreach (IDataRecord rec in this.Session.BrowseData(_sqlText, this.Expression.GetParameters()))
            {
                T val = (T)_loader.Definition.New();
                IO.Loader.LoadToObject(this.Session.DataContext, rec, val, _loader.Definition.Maps[0]);

                _loader.CompleteLoadFull(this.Session, val, false);

                yield return val;
            }
        
        }
    }


}
