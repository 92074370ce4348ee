/*
 * Describes one insert or delete of rows or columns as plain public fields: source and target
 * strings, the action, the direction, a count and an amount. Nothing here carries out the shift.
 */
using Spire.Spreadsheet.Forms;
using System;
using System.Windows.Forms;

internal class CellShiftOperation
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
    
    public int Count;
    
    /// <summary>
    /// Amount defaults to 1 when the parameterless constructor is used. The other constructor
    /// overwrites it with the value passed in.
    /// </summary>
    public int Amount = 1;


    public CellShiftOperation()
    {
    }

    public CellShiftOperation(string source, string target, ActionType action, DirectionType direction, int count, int amount)
    {
        Source = source;
        Target = target;
        Action = action;
        Direction = direction;
        Count = count;
        Amount = amount;
    }
}
