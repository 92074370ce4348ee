/// <summary>Written from its callers: what a formula is compiled for (a cell, an array, a name, a
/// defined name, or the file writer's own pass); None, the default, names no special case.</summary>
internal enum CalcOption
{
	None,
	Cell,
	Array,
	Name,
	DefinedName,
	XlProcess
}
