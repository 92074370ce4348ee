/*
 * An exception for chart-data errors, derived from XmlSerializationException with matching
 * constructors.
 */
using System;

internal class ChartDataException : XmlSerializationException
{
    public ChartDataException(string message) : base(message)
    {
    }

    public ChartDataException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
