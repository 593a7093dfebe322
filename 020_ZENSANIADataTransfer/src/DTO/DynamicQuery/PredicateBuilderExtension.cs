/*
 * Combines boolean predicate expression trees so that filters can be built up piece by piece. And
 * and Or rewrite both bodies with the nested visitor so they share one fresh parameter, then join
 * them with a short-circuiting operator. Not negates a body in place, and True and False return
 * constant starting predicates.
 */
using System;
using System.Linq.Expressions;

namespace ZENSANIA.DataTransfer.DTO.DynamicQuery
{
    public static class PredicateBuilderExtension
    {
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expr1,
                                                       Expression<Func<T, bool>> expr2)
        {
            // Each input lambda has its own parameter object, and the joined body must refer to
            // only one. Otherwise the resulting lambda would contain an unbound parameter and fail
            // when it is compiled or translated.
            var parameter = Expression.Parameter(typeof(T));

            var leftVisitor = new ReplaceExpressionVisitor(expr1.Parameters[0], parameter);
            var left = leftVisitor.Visit(expr1.Body);

            var rightVisitor = new ReplaceExpressionVisitor(expr2.Parameters[0], parameter);
            var right = rightVisitor.Visit(expr2.Body);

            if (left != null && right != null)
            {
                return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left, right), parameter);
            }

            // If either rewritten body is null, the first predicate is returned unchanged.
            return expr1;
        }

        /// <summary>
        /// A neutral start for Or chains, because false OR p equals p; True plays the same part for
        /// And chains.
        /// </summary>
        public static Expression<Func<T, bool>> False<T>() => param => false;

        public static Expression<Func<T, bool>> Not<T>(this Expression<Func<T, bool>> expression)
        {
            // Keeps the original parameters, so the body needs no rewriting.
            return Expression.Lambda<Func<T, bool>>(Expression.Not(expression.Body), expression.Parameters);
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expr1,
                                                      Expression<Func<T, bool>> expr2)
        {
            var parameter = Expression.Parameter(typeof(T));

            var leftVisitor = new ReplaceExpressionVisitor(expr1.Parameters[0], parameter);
            var left = leftVisitor.Visit(expr1.Body);

            var rightVisitor = new ReplaceExpressionVisitor(expr2.Parameters[0], parameter);
            var right = rightVisitor.Visit(expr2.Body);

            if (left != null && right != null)
            {
                return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left, right), parameter);
            }

            return expr1;
        }

        public static Expression<Func<T, bool>> True<T>() => param => true;

        private class ReplaceExpressionVisitor : ExpressionVisitor
        {
            private readonly Expression _newValue;
            private readonly Expression _oldValue;

            public ReplaceExpressionVisitor(Expression oldValue, Expression newValue)
            {
                _oldValue = oldValue;
                _newValue = newValue;
            }

            public override Expression Visit(Expression node)
            {
                // Matches by reference, so only the exact parameter object of the source lambda is
                // swapped. Other parameters with the same type or name stay as they are.
                if (node == _oldValue) return _newValue;
                return base.Visit(node);
            }
        }
    }
}
