/// <summary>
/// Adds no members of its own; the constructor only passes the workbook and parent on to
/// XlsExtendedFormat.
/// </summary>
internal class ContextWrapper : XlsExtendedFormat {

	#region - constructor -

	internal ContextWrapper(ContextSource parentWorkbook, object parent)
		: base(parentWorkbook, parent) {
	}

	#endregion
}
