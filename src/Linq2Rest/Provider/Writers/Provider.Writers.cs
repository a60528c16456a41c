/*
 * Turns LINQ expression pieces into OData-style URL filter text. Each IMethodCallWriter pairs a
 * CanHandle test, which matches a string method by its declaring type and name alone, with a
 * Handle that emits the matching function. Handle passes each operand back through the supplied
 * expressionWriter, so nested calls are rendered recursively by the caller. Each value writer
 * derives from ValueWriterBase<T>, which claims one exact CLR type, and writes a constant of that
 * type as a literal. None of the writers keeps state between calls.
 */
namespace Linq2Rest.Provider.Writers
{
    using System;
    using System.IO;
    using System.Linq.Expressions;
    using System.Xml;

    internal class StreamValueWriter : ValueWriterBase<Stream>
    {
        public StreamValueWriter() { }

        public override string Write(object value)
        {
            Stream stream = (Stream)value;
            // Rewinds seekable streams so the whole content is encoded even if it was read before;
            // a non-seekable stream is encoded from its current position onward.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            MemoryStream buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] bytes = buffer.ToArray();
            string base64 = Convert.ToBase64String(bytes);
            // Emits a binary literal: the bytes 01 02 03 become X'AQID'.
            return string.Format("X'{0}'", base64);
        }
    }

    internal class StringContainsMethodWriter : IMethodCallWriter
    {
        public StringContainsMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            // Matched by name only, so every string.Contains overload is routed here.
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "Contains";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression arg = expression.Arguments[0];
            Expression obj = expression.Object;
            // The operands are swapped relative to the C# call: s.Contains(x) becomes
            // substringof(x, s), with the searched text last.
            return string.Format("substringof({0}, {1})", expressionWriter(arg), expressionWriter(obj));
        }
    }

    internal class StringEndsWithMethodWriter : IMethodCallWriter
    {
        public StringEndsWithMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "EndsWith";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression arg = expression.Arguments[0];
            Expression obj = expression.Object;
            // Unlike substringof, the instance comes first: s.EndsWith(x) gives endswith(s, x).
            return string.Format("endswith({0}, {1})", expressionWriter(obj), expressionWriter(arg));
        }
    }

    internal class StringIndexOfMethodWriter : IMethodCallWriter
    {
        public StringIndexOfMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "IndexOf";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression arg = expression.Arguments[0];
            Expression obj = expression.Object;
            // Instance first, then the searched value, matching the C# call order.
            return string.Format("indexof({0}, {1})", expressionWriter(obj), expressionWriter(arg));
        }
    }

    internal class StringReplaceMethodWriter : IMethodCallWriter
    {
        public StringReplaceMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "Replace";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression arg = expression.Arguments[0];
            Expression arg1 = expression.Arguments[1];
            Expression obj = expression.Object;
            // Keeps C# order, with the instance, then the old value, then the new one:
            // s.Replace(a, b) gives replace(s, a, b).
            return string.Format("replace({0}, {1}, {2})", expressionWriter(obj), expressionWriter(arg), expressionWriter(arg1));
        }
    }

    internal class StringStartsWithMethodWriter : IMethodCallWriter
    {
        public StringStartsWithMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "StartsWith";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression arg = expression.Arguments[0];
            Expression obj = expression.Object;
            return string.Format("startswith({0}, {1})", expressionWriter(obj), expressionWriter(arg));
        }
    }

    internal class StringSubstringMethodWriter : IMethodCallWriter
    {
        public StringSubstringMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && expression.Method.Name == "Substring";
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression obj = expression.Object;
            // The one-argument overload takes the rest of the string from a start index; otherwise
            // s.Substring(2, 3) becomes substring(s, 2, 3).
            if (expression.Arguments.Count == 1)
            {
                Expression arg = expression.Arguments[0];
                return string.Format("substring({0}, {1})", expressionWriter(obj), expressionWriter(arg));
            }

            Expression startingPosition = expression.Arguments[0];
            Expression length = expression.Arguments[1];
            return string.Format("substring({0}, {1}, {2})", expressionWriter(obj), expressionWriter(startingPosition), expressionWriter(length));
        }
    }

    internal class StringToLowerMethodWriter : IMethodCallWriter
    {
        public StringToLowerMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            // ToLower and ToLowerInvariant both map to tolower, and only the instance is written,
            // with no call arguments such as a culture.
            return expression.Method.DeclaringType == typeof(string) && (expression.Method.Name == "ToLower" || expression.Method.Name == "ToLowerInvariant");
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression obj = expression.Object;
            return string.Format("tolower({0})", expressionWriter(obj));
        }
    }

    internal class StringToUpperMethodWriter : IMethodCallWriter
    {
        public StringToUpperMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            return expression.Method.DeclaringType == typeof(string) && (expression.Method.Name == "ToUpper" || expression.Method.Name == "ToUpperInvariant");
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression obj = expression.Object;
            return string.Format("toupper({0})", expressionWriter(obj));
        }
    }

    internal class StringTrimMethodWriter : IMethodCallWriter
    {
        public StringTrimMethodWriter() { }

        public bool CanHandle(MethodCallExpression expression)
        {
            // Matched by name, so each Trim overload ends up as trim of the instance alone.
            return expression.Method.DeclaringType == typeof(string) && (expression.Method.Name == "Trim");
        }

        public string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter)
        {
            Expression obj = expression.Object;
            return string.Format("trim({0})", expressionWriter(obj));
        }
    }

    internal class StringValueWriter : ValueWriterBase<string>
    {
        public StringValueWriter() { }

        public override string Write(object value)
        {
            // Doubles embedded single quotes so the literal stays closed: O'Neil becomes
            // 'O''Neil'. A null value formats as empty, giving ''.
            string text = value == null ? null : value.ToString().Replace("'", "''");
            return string.Format("'{0}'", text);
        }
    }

    internal class TimeSpanValueWriter : ValueWriterBase<TimeSpan>
    {
        public TimeSpanValueWriter() { }

        public override string Write(object value)
        {
            // XmlConvert writes an ISO 8601 duration, so 90 minutes becomes time'PT1H30M'.
            return string.Format("time'{0}'", XmlConvert.ToString((TimeSpan)value));
        }
    }

    /// <summary>
    /// Adds no members; all behavior comes from IntegerValueWriter closed over uint.
    /// </summary>
    internal class UnsignedIntValueWriter : IntegerValueWriter<uint>
    {
        public UnsignedIntValueWriter() { }
    }

    internal class UnsignedLongValueWriter : IntegerValueWriter<ulong>
    {
        public UnsignedLongValueWriter() { }
    }

    internal class UnsignedShortValueWriter : IntegerValueWriter<ushort>
    {
        public UnsignedShortValueWriter() { }
    }

    internal abstract class ValueWriterBase<T> : IValueWriter
    {
        protected ValueWriterBase()
        {
        }

        public bool Handles(Type type)
        {
            // Exact type equality, so derived and nullable types do not match:
            // StreamValueWriter.Handles(typeof(MemoryStream)) is false.
            return typeof (T) == type;
        }

        /// <summary>
        /// Subclasses cast the object to T, so the stream and TimeSpan writers throw on a value of
        /// another type.
        /// </summary>
        public abstract string Write(object value);
    }
}
