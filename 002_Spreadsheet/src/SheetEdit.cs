/*
 * Describes one row or column insert or delete as a plain record of fields.
 */
using System;

internal class SheetEdit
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
    public string Target;
    public string Content;
    public ActionType Action;
    public DirectionType Direction;
    public int Position;
    /// <summary>
    /// Stays 1 when the parameterless constructor is used, so one row or column is affected.
    /// </summary>
    public int Length = 1;

    public SheetEdit()
    { 
    }

    public SheetEdit(string target, string content, ActionType action, DirectionType direction, int position, int length)
    {
        Target = target;
        Content = content;
        Action = action;
        Direction = direction;
        Position = position;
        Length = length;
    }
}
