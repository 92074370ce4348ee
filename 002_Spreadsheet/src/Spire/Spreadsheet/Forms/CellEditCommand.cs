/*
 * Records a change to one cell's value as an undoable command. The static factory builds a command
 * only when the two values differ. Undo and Redo each write one stored value into the cell,
 * recalculate the cell's dependents when automatic calculation is on, make the cell active and
 * refresh the workbook.
 */
using System;
using System.Collections;

namespace Spire.Spreadsheet.Forms
{
	internal class CellEditCommand : CommandBase
	{
		private SheetCell _parent;
		/// <summary>
		/// Redo applies _normalValue and Undo restores _formulaValue.
		/// </summary>
		private object _normalValue;
		private object _formulaValue;
		private CellEditCommand(SheetCell parent, object formulaValue, object normalValue)
		{
			_parent = parent;
			_normalValue = normalValue;
			_formulaValue = formulaValue;

			// Runs as soon as the command is built; the `as` cast passes null when the workbook is
			// not a Worksheet2.
			ExportValue(parent.Workbook.Spreadsheet, parent.Workbook as Worksheet2);
		}

		internal static CellEditCommand Create(object formulaValue, object normalValue, SheetCell parent)
		{
			// Returns null when there is nothing to undo: both values are null, or both are
			// non-null and equal by Equals. Callers must check for null.
			if(formulaValue == null && normalValue == null) return null;
			if(formulaValue != null && normalValue != null && formulaValue.Equals(normalValue)) return null;

			CellEditCommand cellCommand = new CellEditCommand( parent, normalValue, formulaValue );

			return cellCommand;
		}

		internal override bool ContainsCell(Worksheet2 worksheet, int row, int column)
		{
			// Compares by reference, so only the exact worksheet instance holding the cell
			// matches.
			if(!object.ReferenceEquals(_parent.Workbook, worksheet)) return false;

			// -1 acts as a wildcard: both -1 matches the whole sheet, column -1 matches the cell's
			// row and row -1 matches its column.
			if(row == -1 && column == -1) return true;
			if(column == -1) return _parent.Row == row;
			if(row == -1) return _parent.Column == column;
			return false;
		}

		internal override void Undo( )
		{
			BeforeExecute( );

			_parent.SetValue( _formulaValue, false );

			if(_parent.Workbook.Spreadsheet.EnableAutoCalculate)
			{
				// Only this one cell is passed in a one-item list; with auto-calculation off,
				// dependent formulas keep their old results.
				System.Collections.ArrayList list = new System.Collections.ArrayList( );
				list.Add( _parent );
				_parent.Workbook.Spreadsheet.RecalculateFormulaCellsDependents( list );
			}

			_parent.Workbook.SetActiveCell( _parent.Row, _parent.Column );

			RefreshWorkbook( );
		}

		internal override void Redo( )
		{
			BeforeExecute( );

			// Mirrors Undo step for step, but applies _normalValue.
			_parent.SetValue(_normalValue, false);

			if(_parent.Workbook.Spreadsheet.EnableAutoCalculate)
			{
				System.Collections.ArrayList list = new System.Collections.ArrayList( );
				list.Add( _parent );
				_parent.Workbook.Spreadsheet.RecalculateFormulaCellsDependents( list );
			}

			_parent.Workbook.SetActiveCell( _parent.Row, _parent.Column );

			RefreshWorkbook( );
		}
	}
}
