namespace Linq2Rest.Provider.Writers
{
    using System;
    using System.Linq.Expressions;

    /// <summary>
    /// Writes the method calls it handles as OData functions; the arguments go through
    /// expressionWriter.
    /// </summary>
    public interface IMethodCallWriter
    {
        bool CanHandle(MethodCallExpression expression);

        string Handle(MethodCallExpression expression, Func<Expression, string> expressionWriter);
    }
}
