/*
 * Implements two binary range operators for formula parse trees, and the error token they return
 * when no range results. Each operator receives the two operand bounds plus an optional sheet
 * address. It produces either a new area token or one of the shared ErrorToken instances.
 * ErrorToken writes its error text, optionally preceded by a reference and '!'.
 */
using System;
using System.Text;
using MellaRio.Core;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

using MellaRio.Core.Spreadsheet.Collections;

	internal class RangeIntersectOperator : RangeOperatorBase
	{
		public override byte TokenId
		{
			get { return 15; }
		}

		public override void AppendText(StringBuilder builder, ParseContext2 context)
		{
			builder.Append(RecordTableEnumerator.b("", 18));
		}

		public override int Precedence
		{
			get { return 5; }
		}

		/// <summary>
		/// Intersection keeps the overlapping rectangle. For example, rows 1..5 and columns 1..3
		/// combined with rows 3..8 and columns 2..6 give rows 3..5 and columns 2..3. A sheet
		/// address that spans more than one sheet yields ValueError instead.
		/// </summary>
		protected override IWorkbookNode Evaluate(BoundsInfo left, BoundsInfo right, AddressInfo sheet, ParseContext2 context)
		{
			if (sheet != null && sheet.FirstSheet != sheet.LastSheet)
			{
				return ErrorToken.ValueError;
			}
			int firstRow = Math.Max(left.FirstRow, right.FirstRow);
			int lastRow = Math.Min(left.LastRow, right.LastRow);
			// If the operands share no rows, or no columns, the ranges do not meet and the result
			// is NullError.
			if (firstRow > lastRow)
			{
				return ErrorToken.NullError;
			}
			int firstColumn = Math.Max(left.FirstColumn, right.FirstColumn);
			int lastColumn = Math.Min(left.LastColumn, right.LastColumn);
			if (firstColumn > lastColumn)
			{
				return ErrorToken.NullError;
			}
			return new AreaToken2(new BoundsInfo(sheet, firstRow, firstColumn, lastRow, lastColumn));
		}
	}

	internal class RangeUnionOperator : RangeOperatorBase
	{
		public override byte TokenId
		{
			get { return 17; }
		}

		public override void AppendText(StringBuilder builder, ParseContext2 context)
		{
			builder.Append(RecordTableEnumerator.b("", 9));
		}

		public override int Precedence
		{
			get { return 1; }
		}

		/// <summary>
		/// The result is the smallest rectangle that holds both operands, not a cell-by-cell union.
		/// Rows 1..2 in column 1 combined with rows 5..6 in column 3 give rows 1..6 and columns
		/// 1..3, which includes cells in neither operand.
		/// </summary>
		protected override IWorkbookNode Evaluate(BoundsInfo left, BoundsInfo right, AddressInfo sheet, ParseContext2 context)
		{
			if (left.IsValid && right.IsValid)
			{
				return new AreaToken2(new BoundsInfo(sheet,
					Math.Min(left.FirstRow, right.FirstRow),
					Math.Min(left.FirstColumn, right.FirstColumn),
					Math.Max(left.LastRow, right.LastRow),
					Math.Max(left.LastColumn, right.LastColumn)));
			}
			return ErrorToken.ValueError;
		}
	}

	/// <summary>
	/// Error value node. The static fields hold one shared instance per error code, created in the
	/// static constructor.
	/// </summary>
	internal class ErrorToken : ElementSettings
	{
		public static readonly ErrorToken NumError;
		public static readonly ErrorToken NAError;
		public static readonly ErrorToken NameError;
		public static readonly ErrorToken Div0Error;
		public static readonly ErrorToken NullError;
		public static readonly ErrorToken RefError;
		public static readonly ErrorToken ValueError;
		public static readonly ErrorToken GettingDataError;
		public static readonly ErrorToken SpillError;

		protected ErrorValue m_errorValue;
		protected AddressInfo m_address;

		public ErrorToken(ErrorValue value)
		{
			m_errorValue = value;
		}

		public ErrorToken(ErrorValue value, AddressInfo address)
		{
			m_errorValue = value;
			m_address = address;
		}

		public ErrorValue ErrorCode
		{
			get { return m_errorValue; }
		}

		public override TokenKind3 Kind
		{
			get { return TokenKind3.Error; }
		}

		public override object GetValue()
		{
			return m_errorValue;
		}

		public override byte TokenCode
		{
			get { return 28; }
		}

		/// <summary>
		/// An error value refers to no cell, so this returns false for every cell.
		/// </summary>
		public override bool ReferencesCell(Cell4 cell)
		{
			return false;
		}

		public override bool IsError
		{
			get { return true; }
		}

		public override void AppendText(StringBuilder builder, ParseContext2 context)
		{
			// When an address is attached, it is written before '!'. It is written as an index
			// range when there is no context, and as a cell reference when there is one.
			if (m_address != null)
			{
				if (context == null)
				{
					ReferenceFormatter.AppendIndexRange(m_address, builder);
				}
				else
				{
					ReferenceFormatter.AppendCellReference(context, m_address, builder);
				}
				builder.Append('!');
			}
			builder.Append(CodeConverter.FormatKind(m_errorValue));
		}

		public override bool EqualsNode(IWorkbookNode node)
		{
			// Equality compares only the error code, so two tokens with the same error but
			// different addresses count as equal.
			if (node.NodeKind == TokenKind3.Error)
			{
				return ((ErrorToken)node).m_errorValue == m_errorValue;
			}
			return false;
		}

		static ErrorToken()
		{
			NumError = new ErrorToken(ErrorValue.Num);
			NAError = new ErrorToken(ErrorValue.NA);
			NameError = new ErrorToken(ErrorValue.Name);
			Div0Error = new ErrorToken(ErrorValue.Div0);
			NullError = new ErrorToken(ErrorValue.Null);
			RefError = new ErrorToken(ErrorValue.Ref);
			ValueError = new ErrorToken(ErrorValue.Value);
			GettingDataError = new ErrorToken(ErrorValue.GettingData);
			SpillError = new ErrorToken(ErrorValue.Spill);
		}
	}
