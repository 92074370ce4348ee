internal class ExportContext
{
	internal CellStyleInfo Options;

	internal NodeInfo Context;
}
