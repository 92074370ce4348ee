// FieldFormatter: writes a number of a date or a numbered field in a script's own digits (Devanagari, Chinese,
// Hebrew, ...). Written from its callers, the date formatters, which call it by its hashed name; each formatter
// hands that call on to its own step. IFieldFormatter and INumberingFormatter are the same interface under the
// names other formatters implement (GlobalUsings.cs).
internal interface FieldFormatter
{
    string __n5feceb66ffc86f38d952786c(string format, int value);
}
