/*
 * Records a single row or column insert or delete with Source and Target strings, a starting Index
 * and a Count. The parameterless constructor leaves Count at 1.
 */
using System;

internal class StructureChange
{
	public enum ActionType
	{
		Insert,
		Delete
	}

	public enum DirectionType
	{
		Row,
		Column
	}

	public string Source;

	public string Target;

	public ActionType Action;

	public DirectionType Direction;

	public int Index;

	public int Count = 1;

	public StructureChange()
	{
	}

	public StructureChange(string source, string target, ActionType action, DirectionType direction, int index, int count)
	{
		Source = source;
		Target = target;
		Action = action;
		Direction = direction;
		Index = index;
		Count = count;
	}
}
