internal enum SpanKind
{
    /// <summary>
    /// Three span kinds, numbered 0 to 2.
    /// </summary>
    Span0 = 0,
    Span1 = 1,
    Span2 = 2
}
