namespace Linq2Rest.Provider.Writers
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Writes an integer of type T as its plain digits, e.g. 42 or -7.
    /// </summary>
    internal class IntegerValueWriter<T> : ValueWriterBase<T>
    {
        public IntegerValueWriter() { }

        public override string Write(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
