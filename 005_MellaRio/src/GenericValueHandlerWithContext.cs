/// <summary>
/// Works like GenericValueHandler but also receives a ParseContext, and still returns an int.
/// </summary>
internal delegate int GenericValueHandlerWithContext<T>(byte code, long position, T item, ParseContext context);
