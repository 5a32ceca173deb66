/*
 * Turns simple lambda comparisons into value filters on a SQL statement that has a single result,
 * runs it through the base LoadFrom and returns the first object of each row cast to T. Each
 * expression must be a binary ==, !=, < or > whose left side is a member of T mapped in the first
 * ObjectMap. Filters are added in the order the expressions are given.
 */
using System;
using System.Text;
using System.Linq.Expressions;
using BririRo.Mapping;
using BririRo.Dialects;

namespace BririRo.IO
{
	public class TypedLoader<T> : Loader
	{
		internal TypedLoader ():base (typeof(T))
		{
		}

		/// <summary>
		/// A null or empty expression array adds no filter, so every row of the mapped table is
		/// loaded.
		/// </summary>
		public T[] Load (Session session, params Expression<Func<T, bool>>[] expr)
		{
			SQLStatement sql = new SQLStatement ();
			int res = sql.AddResult (_definition);
			if (expr != null) {
				foreach (Expression<Func<T, bool>> e in expr) {
					if (e.Body is BinaryExpression) {
						BinaryExpression bexp = e.Body as BinaryExpression;
						EParaOper oper;
						switch (bexp.NodeType) {
						case ExpressionType.Equal: oper = EParaOper.Equal; break;
						case ExpressionType.NotEqual: oper = EParaOper.NotEqual; break;
						case ExpressionType.LessThan: oper = EParaOper.LessThan; break;
						case ExpressionType.GreaterThan: oper = EParaOper.GreatThan; break;
						default: throw new ArgumentException (e.Body.ToString () + " not a valid expression. Only ==, !=, < and > comparisons are supported");
						}
						// The member must be on the left: x => x.Id == 5 is accepted, 5 == x.Id
						// throws.
						if (!(bexp.Left is MemberExpression))
							throw new ArgumentException (bexp.Left.ToString () + " not a valid expression. Must be a mapped member field or property");
						MemberExpression mexp = bexp.Left as MemberExpression;
						object value = null;
						
						// A non-constant right side, such as a captured local, is compiled and
						// evaluated now, so its value at call time is what gets filtered.
						if (bexp.Right is ConstantExpression)
							value = (bexp.Right as ConstantExpression).Value;
						else {
							// With a Convert node, only the operand is evaluated, so the filter
							// gets the value before the compiler's conversion.
							if (bexp.Right.NodeType == ExpressionType.Convert)
								value = Expression.Lambda ((bexp.Right as UnaryExpression).Operand).Compile ().DynamicInvoke ();
							else
								value = Expression.Lambda (bexp.Right).Compile ().DynamicInvoke ();
						}
						
						// The member, the operator and the value are kept, so the filter compares
						// as the expression does.
						sql.AddValueFilter (res, _definition.Maps [0].Members [mexp.Member.Name], oper, value);
					} else
						throw new ArgumentException (e.Body.ToString () + " not a valid expression");
				}
			}

			object[][] objs = LoadFrom (session, sql);

			// LoadFrom returns null when there are no rows, so callers get null rather than an
			// empty array.
			if (objs != null) {
				T[] l = new T[objs.Length];
				for (int n = 0; n < l.Length; n++)
					l [n] = (T)objs [n] [0];
				return l;
			} else
				return null;
		}

	}
}
