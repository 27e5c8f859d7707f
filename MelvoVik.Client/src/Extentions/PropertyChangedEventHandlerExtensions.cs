using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace MelvoVik.Client.Extentions;
public static class PropertyChangedEventHandlerExtensions
{
    public static void Raise<TResult>(  this PropertyChangedEventHandler? _this
             ,Expression<Func<TResult>> propertyName)
    {
        // With no subscribers it returns before the expression is checked.
        if (_this == null)
            return;

        MemberExpression? memberExpression = propertyName.Body as MemberExpression;
        if (memberExpression == null)
        {
            throw new ArgumentException($"MemberExpressionじゃなかったら駄目");
        }
        // Only a member read directly off a constant, such as this.DeviceNm, passes; captured
        // locals and nested paths throw.
        ConstantExpression? expression = memberExpression.Expression as ConstantExpression;
        if (expression == null)
        {
            throw new ArgumentException("ConstantExpressionじゃないと駄目");
        }
        // Compiles the constant on every raise to obtain the sender.
        Object? parent = Expression.Lambda(expression).Compile().DynamicInvoke();


        _this(parent, new PropertyChangedEventArgs(memberExpression.Member.Name));
    }

}
