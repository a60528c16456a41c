/*
 * Translates an expression tree into OData filter text by recursion. The public entry passes the
 * lambda's body to the private Write, which branches on the node type and calls itself again:
 * through Operand for binary operands and through the method-call writers for arguments. Constants
 * and evaluated sub-trees end in Value, which picks a literal form by the value's runtime type.
 * All three static tables are read-only lookups shared by every call, and the order of the two
 * writer arrays decides which writer wins.
 */
namespace Linq2Rest.Provider.Writers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Newtonsoft.Json;

    /// <summary>
    /// Turns a predicate into an OData $filter: x =&gt; x.stars &gt; 2 &amp;&amp; x.playerName.StartsWith("A")
    /// becomes "(stars gt 2) and startswith(playername, 'A')". Members of the parameter are written by
    /// their [JsonProperty] name (else their own name), constants through the value writers, method
    /// calls through the method-call writers; a part that does not use the parameter (a captured
    /// local, say) is evaluated and written as a constant.
    /// </summary>
    public static class FilterExpressionWriter
    {
        /// <summary>
        /// Value searches these in order; the first entry is also the fallback for a type that no
        /// writer claims.
        /// </summary>
        private static readonly IValueWriter[] ValueWriters =
        {
            new StringValueWriter(), new TimeSpanValueWriter(), new StreamValueWriter(),
            new IntegerValueWriter<int>(), new IntegerValueWriter<long>(), new IntegerValueWriter<short>(),
            new IntegerValueWriter<byte>(), new IntegerValueWriter<sbyte>(),
            new UnsignedIntValueWriter(), new UnsignedLongValueWriter(), new UnsignedShortValueWriter()
        };

        private static readonly IMethodCallWriter[] MethodWriters =
        {
            new StringContainsMethodWriter(), new StringEndsWithMethodWriter(), new StringStartsWithMethodWriter(),
            new StringIndexOfMethodWriter(), new StringReplaceMethodWriter(), new StringSubstringMethodWriter(),
            new StringToLowerMethodWriter(), new StringToUpperMethodWriter(), new StringTrimMethodWriter()
        };

        /// <summary>
        /// Only these node types are written as infix operators. Arithmetic such as Add is not
        /// listed, so a + b is evaluated as a constant, and that fails if it uses the parameter.
        /// </summary>
        private static readonly Dictionary<ExpressionType, string> Operators = new Dictionary<ExpressionType, string>
        {
            { ExpressionType.Equal, "eq" }, { ExpressionType.NotEqual, "ne" },
            { ExpressionType.GreaterThan, "gt" }, { ExpressionType.GreaterThanOrEqual, "ge" },
            { ExpressionType.LessThan, "lt" }, { ExpressionType.LessThanOrEqual, "le" },
            { ExpressionType.AndAlso, "and" }, { ExpressionType.OrElse, "or" }
        };

        public static string Write(LambdaExpression predicate)
        {
            // Only the body is written, so the parameter's name never appears in the filter.
            return Write(predicate.Body);
        }

        private static string Write(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Not:
                    return "not " + Operand(((UnaryExpression)expression).Operand);
                // Casts are dropped: comparing an int member with a long constant writes just the
                // member's name.
                case ExpressionType.Convert:
                case ExpressionType.ConvertChecked:
                    return Write(((UnaryExpression)expression).Operand);
                case ExpressionType.Constant:
                    return Value(((ConstantExpression)expression).Value);
                case ExpressionType.MemberAccess:
                    MemberExpression member = (MemberExpression)expression;
                    // Only a member read directly off the parameter is named. Any other member
                    // access, such as a field of a captured local, breaks out of the switch and is
                    // evaluated.
                    if (member.Expression is ParameterExpression)
                    {
                        JsonPropertyAttribute json = member.Member.GetCustomAttribute<JsonPropertyAttribute>();
                        return json != null && json.PropertyName != null ? json.PropertyName : member.Member.Name;
                    }
                    break;
                case ExpressionType.Call:
                    MethodCallExpression call = (MethodCallExpression)expression;
                    // The first writer whose CanHandle accepts the call wins, and Write is handed
                    // over so its arguments are translated recursively. A call that no writer
                    // handles falls through to evaluation.
                    IMethodCallWriter writer = MethodWriters.FirstOrDefault(w => w.CanHandle(call));
                    if (writer != null)
                    {
                        return writer.Handle(call, Write);
                    }
                    break;
            }

            string op;
            BinaryExpression binary = expression as BinaryExpression;
            if (binary != null && Operators.TryGetValue(expression.NodeType, out op))
            {
                return Operand(binary.Left) + " " + op + " " + Operand(binary.Right);
            }

            try
            {
                // The sub-tree is wrapped in a parameterless lambda, compiled and run. A tree that
                // still uses the parameter cannot compile, and that failure is rethrown as
                // NotSupportedException naming the expression.
                return Value(Expression.Lambda(expression).Compile().DynamicInvoke());
            }
            catch (Exception e)
            {
                throw new NotSupportedException("Cannot write as a filter: " + expression, e);
            }
        }

        /// <summary>
        /// A binary operand is put in parentheses, so "a and b or c" cannot be misread.
        /// </summary>
        private static string Operand(Expression expression)
        {
            string text = Write(expression);
            return expression is BinaryExpression && Operators.ContainsKey(expression.NodeType) ? "(" + text + ")" : text;
        }

        private static string Value(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is bool)
            {
                // bool is tested before the writer lookup, giving lowercase true and false.
                return (bool)value ? "true" : "false";
            }

            Type type = value.GetType();
            if (type.IsEnum)
            {
                // An enum becomes its underlying number and goes through Value again, so an enum
                // value of 3 writes as 3.
                return Value(Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            }

            if (value is double || value is float || value is decimal)
            {
                // The invariant culture keeps a period as the decimal separator, so 2.5 never
                // writes as 2,5.
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            IValueWriter valueWriter = ValueWriters.FirstOrDefault(w => w.Handles(type)) ?? ValueWriters[0];
            return valueWriter.Write(value);
        }
    }
}
