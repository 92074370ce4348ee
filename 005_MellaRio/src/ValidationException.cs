/*
 * Exception type with only a parameterless constructor, carrying no message.
 */
using System;

internal class ValidationException : Exception
{
    public ValidationException()
    {
    }
}
