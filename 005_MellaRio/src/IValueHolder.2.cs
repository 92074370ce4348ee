internal partial interface IValueHolder
{
    /// <summary>
    /// Typed as object, so it holds any value or null and callers must cast on read.
    /// </summary>
    object Value { get; set; }
}
