/*
 * Returns the member named by a lambda such as x => x.Name. Any Convert nodes are removed first,
 * which is what allows lambdas typed to return object to work. Only a member accessed directly on
 * the lambda parameter is accepted, and anything else throws ArgumentException.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;

namespace BririRo.Support
{
    /// <summary>
    /// Utility lambda expressions
    /// </summary>
    /// <see cref="http://blogs.msdn.com/b/csharpfaq/archive/2010/07/06/the-next-version-of-c-and-expression-trees.aspx"/>
	public static class ExpressionUtils
	{
		public static Expression GetBody(LambdaExpression exp)
		{
			Expression body = exp.Body;
			// For x => (object)x.Age the body is Convert(x.Age), and this loop strips it down to
			// the MemberExpression underneath.
			while (body.NodeType == ExpressionType.Convert) 
				body = ((UnaryExpression)body).Operand;
			return body;
		}
		
		public static MemberInfo GetMember<T,TResult>(Expression<Func<T,TResult>> func)
		{
			MemberExpression mexp = GetBody(func) as MemberExpression;
			if (mexp != null) {
				// A chained access such as x => x.A.B fails this check because the inner
				// expression is a member access, not the parameter.
				if (mexp.Expression.NodeType == ExpressionType.Parameter)
					return mexp.Member;
			}
			throw new ArgumentException(func.ToString() + " is not a direct member access");
		}
		
		public static MemberInfo GetMember<T>(Expression<Func<T,object>> func)
		{
			MemberExpression mexp = GetBody(func) as MemberExpression;
			if (mexp != null) {
				if (mexp.Expression.NodeType == ExpressionType.Parameter)
					return mexp.Member;
			}
			throw new ArgumentException(func.ToString() + " is not a direct member access");
		}
	}
}
