using System;
using System.Linq.Expressions;
using ValbeLia.IxtadorCore.Framework;

namespace ValbeLia.IxtadorCore.Util
{
    public static class TypeUtil
    {
        /// <summary>
        /// Gives the name of the member that the expression reads, e.g. "Ear" for x =&gt; x.Ear.
        /// A value-type member is boxed by a Convert node, which is looked through.
        /// </summary>
        public static string GetPropertyName<T>(this Expression<Func<T, object>> propertyExpression)
        {
            Expression body = propertyExpression.Body;
            var unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new FrameworkException("'{0}' does not read a property.", propertyExpression);
            return member.Member.Name;
        }
    }
}
