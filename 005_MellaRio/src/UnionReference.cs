/*
 * Represents a call to a named item held in a FormulaContext, with an optional argument array.
 * SetItems stores the arguments and checks their count against the definition's limits. Evaluate
 * and Bind use the definition's return class, its argument classes and the parse context to decide
 * whether the call yields Area2DA, which can lead to a RangeSelection, an EmptyMatch or the first
 * operand's binding. AppendText writes the call as name(args), and Matches and FindMatchingOperand
 * compare calls by name and arguments.
 */
using System.Text;

internal partial class UnionReference : ExpressionBase
	{
		public UnionReference(FormulaContext A_0)
		{
			this.source = A_0;
		}


		public FormulaContext Source
		{
			get
			{
				return this.source;
			}
		}
		public override TokenKind Kind
		{
			get
			{
				return TokenKind.Function;
			}
		}
		public override object Value
		{
			get
			{
				return this.source;
			}
		}
		/// <summary>
		/// Returns Area2DA when the definition itself returns Area2DA, or when an argument promotes
		/// the call through HasAreaArgument. Otherwise it returns the definition's return class.
		/// </summary>
		public override BorderStyle Evaluate(ParseContext A_0)
		{
			Expression rec = this.source.GetDefinition();
			BorderStyle recFptg = ((StoreBase)rec).GetReturnClass();
			if (recFptg == BorderStyle.Area2DA)
			{
				return BorderStyle.Area2DA;
			}
			else
			{
				if (this.arguments != null && this.arguments.Length > 0 && this.HasAreaArgument(A_0))
				{
					return BorderStyle.Area2DA;
				}
				else
				{
					return recFptg;
				}

			}

		}
		
		/// <summary>
		/// True when a non-null argument evaluates to Area2DA at a position whose declared argument
		/// class is something else. Null arguments are skipped.
		/// </summary>
		private bool HasAreaArgument(ParseContext A_0)
		{
			Expression rec = this.source.GetDefinition();
			for (int i = 0; i < this.arguments.Length; i++)
			{
				ArrayElement arg = this.arguments[i];
				if (arg != null && rec.GetArgumentClass(i) != BorderStyle.Area2DA && arg.GetOperandClass(A_0) == BorderStyle.Area2DA)
				{
					return true;
				}
			}
			return false;
		}
		

		public override byte ValueClass
		{
			get
			{
				if (this.source.GetDefinition().HasFixedArgumentCount())
				{
					return 0x21;
				}
				else
				{
					return 0x22;
				}
			}

		}
		

		public int ItemCount
		{
			get
			{
				if (this.arguments != null)
				{
					return this.arguments.Length;
				}
				else
				{
					return 0;
				}

			}

		}
		

		public ArrayElement[] Items
		{
			get
			{
				return this.arguments;
			}

		}
		

		public void SetItems(ArrayElement[] A_0)
		{
			// An empty array becomes null, so ItemCount, AppendText and Bind treat "no arguments"
			// one way.
			if (A_0 != null && A_0.Length < 1)
			{
				A_0 = null;
			}

			// The array is stored before the checks, so it stays set even when an exception
			// follows.
			this.arguments = A_0;
			if (A_0 != null)
			{
				Expression rec = this.source.GetDefinition();
				// The count must lie within the definition's minimum and maximum; for example, 3
				// arguments against a maximum of 2 throws.
				if (A_0.Length > rec.GetMaxArgumentCount())
				{
					throw new FormulaException(ErrorCode2.InvalidArgument, "Argument array is too large - bad Printgs:" + this.source.GetName());
				}
				else
				{
					if (A_0.Length < rec.GetMinArgumentCount())
					{
						throw new FormulaException(ErrorCode2.InvalidArgument, "Argument array is zero length - bad Printgs:" + this.source.GetName());
					}
				}

			}
		}
		

		public override void AppendText(StringBuilder A_0, ParseContext A_1)
		{
			A_0.Append(this.source.GetName());
			A_0.Append("(");
			char a2 = ',';
			// A null context keeps the comma separator.
			if (A_1 != null && A_1.GetListStyle() == PageMeasure.Semicolon)
			{
				a2 = ';';
			}

			if (this.arguments != null)
			{
				for(int i = 0; i < this.arguments.Length; i++)
				{
					ArrayElement ptg = this.arguments[i];
					if (ptg != null)
					{
						ptg.AppendTo(A_0, A_1);
					}

					// A separator follows every argument, and a null argument leaves an empty slot
					// between separators.
					A_0.Append(a2);
				}

				if (this.arguments.Length > 0)
				{
					// Removes the trailing separator, so arguments a and b give name(a,b).
					A_0.Length = A_0.Length - 1;
				}

			}

			A_0.Append(")");
		}
		

		protected override ArrayElement ResolveOperand(ParseContext A_0)
		{
			return null;
		}
		

		public override Expression2 Bind(ParseContext A_0, BorderStyle A_1)
		{
			OperatorKind type = this.source.GetKind();
			if (type == OperatorKind.CONSTANT)
			{
				return new EmptyMatch(this);
			}
			else
			{
				// A RangeSelection is built only when all of these hold: the kind is not NAME, the
				// definition does not return Area2DA, there is at least one argument, and the
				// context is an array formula, the target is Area2DA, or an argument promotes the
				// call. Otherwise the first operand is bound.
				if (type == OperatorKind.NAME || ((StoreBase)this.source.GetDefinition()).GetReturnClass() == BorderStyle.Area2DA || this.arguments == null || this.arguments.Length <= 0 || !(IsTruthy(A_0, A_1) || this.HasAreaArgument(A_0)))
				{
					ArrayElement firstElem = this.GetFirstOperand(A_0);

					if (firstElem != null)
					{
						return firstElem.Bind(A_0, A_1);
					}
					else
					{
						return new EmptyMatch(null);
					}

				}

				return new RangeSelection(this, A_0, A_1);
			}

		}

		internal static bool IsTruthy(ParseContext A_0, BorderStyle A_1)
		{
			if (A_0.IsArrayFormula())
			{
				return true;
			}
			return A_1 == BorderStyle.Area2DA;
		}

		public override bool Matches(ArrayElement A_0)
		{
			if (A_0.GetTokenKind() != TokenKind.Function)
			{
				return false;
			}

			// The cast depends on a Function token kind meaning that the element is a
			// UnionReference.
			UnionReference other = (UnionReference)A_0;
			if (this.source.GetName() != other.source.GetName())
			{
				return false;
			}

			return ArrayComparer.AreEqual(this.arguments, other.arguments);
		}

		public override ArrayElement FindMatchingOperand(ArrayElement A_0)
		{
			if (this.Matches(A_0))
			{
				return this;
			}

			if (this.arguments != null && this.arguments.Length > 0)
			{
				for (int i = 0; i < this.arguments.Length; i++)
				{
					if (this.arguments[i] != null)
					{
						// The search is depth-first and returns the first match in argument order.
						ArrayElement found = this.arguments[i].FindOperand(A_0);
						if (found != null)
						{
							return found;
						}
					}
				}
			}

			return null;
		}
	}
