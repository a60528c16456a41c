namespace Linq2Rest.Provider.Writers
{
    using System;

    /// <summary>
    /// Writes a constant of the types it handles as an OData literal.
    /// </summary>
    public interface IValueWriter
    {
        bool Handles(Type type);

        string Write(object value);
    }
}
