// A text field's type (a date or time field, say): the formatters (DateTimeFormatter, DateFormatter2) look up
// the date pattern for it by the name the file gives the type. Written from those callers.
internal class FieldType
{
    internal FieldType(string internalString)
    {
        InternalString = internalString;
    }

    internal string InternalString { get; }
}
