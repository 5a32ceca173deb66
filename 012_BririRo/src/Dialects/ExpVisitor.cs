/*
 * Each node is sent by its NodeType to a typed Visit method, which runs its children back through
 * Visit and builds a new node only when a child's result differs by reference from the original.
 * An unchanged subtree therefore comes back as the very same instances, so a caller can test
 * "nothing changed" with a reference comparison. Any node kind missing from the switch ends the
 * walk with NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace BririRo.Dialects
{
    /// <summary>
    /// Walks an expression tree node by node (the node kinds a query filter is made of). Each Visit method visits the node's children and
    /// returns the node, or a copy of it when a child came back changed; subclasses override the
    /// kinds of node they read.
    /// </summary>
    public abstract class ExpVisitor
    {
        protected virtual Expression Visit(Expression exp)
        {
            // Null passes through because optional children can be null, such as a static call's
            // Object, a static member's Expression or a binary node's Conversion.
            if (exp == null)
                return exp;
            switch (exp.NodeType)
            {
                case ExpressionType.Negate:
                case ExpressionType.NegateChecked:
                case ExpressionType.Not:
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                case ExpressionType.ArrayLength:
                case ExpressionType.Quote:
                case ExpressionType.TypeAs:
                    return VisitUnary((UnaryExpression)exp);
                case ExpressionType.Add:
                case ExpressionType.AddChecked:
                case ExpressionType.Subtract:
                case ExpressionType.SubtractChecked:
                case ExpressionType.Multiply:
                case ExpressionType.MultiplyChecked:
                case ExpressionType.Divide:
                case ExpressionType.Modulo:
                case ExpressionType.And:
                case ExpressionType.AndAlso:
                case ExpressionType.Or:
                case ExpressionType.OrElse:
                case ExpressionType.LessThan:
                case ExpressionType.LessThanOrEqual:
                case ExpressionType.GreaterThan:
                case ExpressionType.GreaterThanOrEqual:
                case ExpressionType.Equal:
                case ExpressionType.NotEqual:
                case ExpressionType.Coalesce:
                case ExpressionType.ArrayIndex:
                case ExpressionType.RightShift:
                case ExpressionType.LeftShift:
                case ExpressionType.ExclusiveOr:
                    return VisitBinary((BinaryExpression)exp);
                case ExpressionType.Constant:
                    return VisitConstant((ConstantExpression)exp);
                case ExpressionType.Parameter:
                    return VisitParameter((ParameterExpression)exp);
                case ExpressionType.MemberAccess:
                    return VisitMemberAccess((MemberExpression)exp);
                case ExpressionType.Call:
                    return VisitMethodCall((MethodCallExpression)exp);
                case ExpressionType.Lambda:
                    return VisitLambda((LambdaExpression)exp);
                default:
                    // Kinds not listed here, for example Conditional, New, Invoke, MemberInit or
                    // TypeIs, stop the walk; a subclass that must accept them has to override
                    // Visit.
                    throw new NotSupportedException(string.Format("Unhandled expression type: '{0}'", exp.NodeType));
            }
        }

        protected virtual Expression VisitUnary(UnaryExpression u)
        {
            Expression operand = Visit(u.Operand);
            // The test is by reference, so a subclass that returns an equal but new operand still
            // causes a rebuild; u.Type and u.Method carry over, so a Convert to int? stays that
            // same conversion.
            if (operand != u.Operand)
                return Expression.MakeUnary(u.NodeType, operand, u.Type, u.Method);
            return u;
        }

        protected virtual Expression VisitBinary(BinaryExpression b)
        {
            Expression left = Visit(b.Left);
            Expression right = Visit(b.Right);
            // Conversion is non-null only for a Coalesce with a conversion lambda; for every other
            // node Visit(null) returns null, so this compares null with null.
            Expression conversion = Visit(b.Conversion);
            if (left != b.Left || right != b.Right || conversion != b.Conversion)
            {
                // The MakeBinary overload below takes no conversion, so a coalesce that has a
                // conversion lambda is rebuilt through Expression.Coalesce to keep it.
                if (b.NodeType == ExpressionType.Coalesce && b.Conversion != null)
                    return Expression.Coalesce(left, right, conversion as LambdaExpression);
                // IsLiftedToNull and Method carry over, so a lifted comparison on nullable
                // operands still yields bool? and a user-defined operator stays bound.
                return Expression.MakeBinary(b.NodeType, left, right, b.IsLiftedToNull, b.Method);
            }
            return b;
        }

        protected virtual Expression VisitConstant(ConstantExpression c)
        {
            return c;
        }

        protected virtual Expression VisitParameter(ParameterExpression p)
        {
            return p;
        }

        protected virtual Expression VisitMemberAccess(MemberExpression m)
        {
            Expression exp = Visit(m.Expression);
            // For a static member m.Expression is null, and Visit(null) returns null, so static
            // access comes back unchanged.
            if (exp != m.Expression)
                return Expression.MakeMemberAccess(exp, m.Member);
            return m;
        }

        protected virtual Expression VisitMethodCall(MethodCallExpression m)
        {
            Expression obj = Visit(m.Object);
            IEnumerable<Expression> args = VisitExpressionList(m.Arguments);
            // args is compared by reference; VisitExpressionList hands back the original
            // collection when no argument changed, so an untouched call is not rebuilt.
            if (obj != m.Object || args != m.Arguments)
                return Expression.Call(obj, m.Method, args);
            return m;
        }

        /// <summary>
        /// Returns the same list when no item changed.
        /// </summary>
        protected virtual ReadOnlyCollection<Expression> VisitExpressionList(ReadOnlyCollection<Expression> original)
        {
            List<Expression> list = null;
            // The copy is made lazily. With three arguments where only the second changes, i=1
            // creates the list, copies original[0] and adds the new second item, and i=2 appends
            // the visited third; with no change no list is allocated.
            for (int i = 0, n = original.Count; i < n; i++)
            {
                Expression p = Visit(original[i]);
                if (list != null)
                    list.Add(p);
                else if (p != original[i])
                {
                    list = new List<Expression>(n);
                    for (int j = 0; j < i; j++)
                        list.Add(original[j]);
                    list.Add(p);
                }
            }
            if (list != null)
                return list.AsReadOnly();
            return original;
        }

        /// <summary>
        /// Visits the body only; the lambda's parameters are not visited.
        /// </summary>
        protected virtual Expression VisitLambda(LambdaExpression lambda)
        {
            Expression body = Visit(lambda.Body);
            // Passing lambda.Type keeps the delegate type, so an Expression<Func<T,bool>> stays
            // that type; the original parameters are reused so the body's references still bind to
            // them.
            if (body != lambda.Body)
                return Expression.Lambda(lambda.Type, body, lambda.Parameters);
            return lambda;
        }
    }
}
