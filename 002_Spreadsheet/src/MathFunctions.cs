internal partial class MathFunctions
{
	/// <summary>
	/// Maps a function name, in the upper-cased form InvokeByName looks up, to the
	/// ArrayResultHandler delegate that evaluates it. The non-generic Hashtable stores keys and
	/// values as object, so InvokeByName casts the looked-up value back to the delegate type. A
	/// missing key makes the indexer return null rather than throw, and the null check in
	/// InvokeByName relies on that. The constructor fills the table and InvokeByName only reads it.
	/// </summary>
	private System.Collections.Hashtable handlers;

	/// <summary>
	/// One Random per MathFunctions instance, seeded once by the default clock-based constructor.
	/// System.Random is not thread-safe, so calling into this field from several threads at once
	/// needs outside locking.
	/// </summary>
	private System.Random random;

	/// <summary>
	/// Builds the name-to-handler table once per instance. Each method group is wrapped in a new
	/// ArrayResultHandler delegate, so every method passed here must match that delegate's
	/// signature. InvokeByName calls each one with the argument list and the flag and expects an
	/// object back. Hashtable.Add throws ArgumentException on a null or repeated key, and any such
	/// key aborts construction partway through. Every key produced below must therefore be distinct
	/// and non-null.
	/// </summary>
	internal MathFunctions()
	{
		// This one value is passed to every key expression in the constructor. InvokeByName uses
		// its own value, 16, for its strings.
		int stringKey = 14;
		// The default Hashtable comparer compares string keys with ordinal, case-sensitive
		// equality. Matching regardless of case comes only from InvokeByName upper-casing the
		// requested name. A stored key that is not already in the form ToUpper would produce can
		// never be found.
		handlers = new System.Collections.Hashtable();
		// Created once here rather than per call, so any draws made through this field continue
		// one sequence instead of restarting from a new clock seed each time.
		random = new System.Random();
		// Registration order has no effect on lookup, because Hashtable keeps no insertion order.
		// Entries can be reordered or regrouped freely as long as each key stays unique.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Abs));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Acos));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Acosh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Asin));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Asinh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Atan));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Atan2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Atanh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Ceiling));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Mod));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Cos));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Cosh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(CountIf));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Degrees));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Even));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Exp));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Power));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Sqrt));
		// Several methods share a base name with a numeric suffix: Mod, Mod2 and Mod3; Even and
		// Even2; Power and Power2; Round and Round2. Each is a separate delegate entry, and which
		// requested name reaches which method is set only by the key on its own line, not by the
		// method name.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Mod2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Gcd));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Lcm));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Int));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Ln));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Log));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Log10));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Mod3));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Log2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SumSquares));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Even2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Pi));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Power2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Product));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Divide));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Radians));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Rand));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(RandBetween));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Round));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(RoundDown));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(RoundUp));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SeriesSum));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Sign));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSin));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSinh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSqrt));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSqrtOfPiTimes));
		// Sum and the EvaluateSum… methods around it are distinct entries with their own keys.
		// Calling one never falls back to another, so a change to one method's behaviour affects
		// only the name registered with it.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Sum));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSumMatrixValues));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSumOfProducts));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateSumSquares));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SumX2MY2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SumX2PY2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SumXMY2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Tan));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Tanh));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Round2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Evaluate));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Count));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(CountNonEmptyText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Covariance));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(GeometricMean));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(HarmonicMean));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Intercept));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Kurtosis));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(StandardDeviation));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SlopeOfPairs));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(CollectNumbers));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Average));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(AverageA));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LargeNumber));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(SmallNumber));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Mode));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Percentile));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(PercentRank));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(RankValues));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LogicalTrue));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LogicalFalse));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LogicalNot));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Substitute));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Char));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(StripControlCharacters));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FirstCharCode));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(JoinValues));
		// FormatCurrency is added here and again on the next line as two separate entries. Add
		// rejects a repeated key, so construction completes only if the two keys differ, and then
		// both names call the same method.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FormatCurrency));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FormatCurrency));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ExactMatch));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FindText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FormatFixedNumber));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(TakeLeft));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Len));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Lower));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Mid));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Replace));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Repeat));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Right));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Search));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Substitute2));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(AsText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(FormatValue));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(TrimText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(UpperText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ParseValue));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(TranslateCharacters));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ProperCase));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(MakeDate));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(GetDay));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(GetMonth));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Year));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Hour));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Minute));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Second));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Now));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Date));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Today));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Weekday));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Max));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(MaxIncludingLogicals));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Min));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(MinA));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(Median));
		// The handlers registered from here on receive the argument list exactly as InvokeByName
		// passes it. For any name on its exemption list, that list can contain FormulaException
		// values, which the handler itself has to recognise.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ValidateErrorMatch));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IsErrorArgument));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IsNumberOrDate));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(EvaluateBoolean));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IsKnownError));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IsText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IsNotText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(BuildRangeText));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ChooseValue));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(TryParseReference));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(IndexArray));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LookupMatrix));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LookupVertical));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LookupHorizontal));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(LookupValue));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ResolveErrorCode));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(CoerceArgument));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(ValidateArgumentCount));
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(GetArgumentTypeCode));
		// Adding a function means one more Add with a distinct, upper-case key. If the new
		// function must see error arguments rather than have them returned early, its name also
		// needs a clause in InvokeByName's exemption test.
		handlers.Add((object)Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey), (object)new ArrayResultHandler(CountValues));
	}

	/// <summary>
	/// Dispatches one formula function call by name and reports failures as return values. The
	/// result is the handler's own return value, or a FormulaException for an unknown name, an
	/// error argument, or an exception thrown by the handler. The flag is forwarded unchanged to
	/// the handler. Exceptions raised before the try block, such as from a null functionName or a
	/// null argument list, still propagate to the caller.
	/// </summary>
	public object InvokeByName(string functionName, System.Collections.ArrayList arguments, bool flag, object state)
	{
		// Passed to every key expression in this method: the two pieces of the unknown-name
		// message and the nine exempt names.
		int stringKey = 16;
		// ToUpper uses the current culture, so the same input can map to different keys under
		// different cultures. Under a Turkish culture, for example, "i" becomes "İ" and may not
		// match an ASCII upper-case key. A null functionName throws NullReferenceException here,
		// outside the try. The cast itself succeeds when the key is missing, because casting null
		// to a delegate type yields null.
		ArrayResultHandler handler = (ArrayResultHandler)handlers[functionName.ToUpper()];
		// The name is checked before the arguments. An unregistered name therefore yields a Name
		// error even when one of its arguments is already a FormulaException.
		if (handler == null)
		{
			// The error is returned, not thrown. Its message is the caller's original function
			// name, not upper-cased, placed between the two key-16 strings, and its error type is
			// FormulaErrorType.Name.
			return new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.Name, Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey) + functionName + Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey));
		}
		// Recomputes the same upper-cased form the lookup used, under the same culture, so the
		// exemption test agrees with the table lookup.
		string upperName = functionName.ToUpper();
		// Only names that differ from all nine strings take the early error return below. The nine
		// exempt names go straight to their handler with any FormulaException arguments still in
		// the list. Adding a name to the exemptions means one more && clause here.
		if (upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey)
			&& upperName != Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", stringKey))
		{
			// Scans in argument order and stops at the first FormulaException, so the leftmost
			// error wins. For arguments [2, e1, e2], where e1 and e2 are FormulaException objects,
			// the loop returns e1 and the handler is never called. Only the list's own elements
			// are tested, so an error held inside an element that is itself a collection passes
			// through to the handler. A null argument list throws NullReferenceException here,
			// outside the try.
			foreach (object argument in arguments)
			{
				if (argument is FormulaException)
				{
					// Returns the argument's own error object, so the caller sees that error's
					// type and message unchanged rather than a new General error.
					return argument;
				}
			}
		}
		// Assigned on both paths of the try/catch below, so the single return always has a value.
		object result;
		// The try covers only the handler call. Failures in the lookup, in upper-casing or in the
		// argument scan are not converted into formula errors.
		try
		{
			// Runs the handler synchronously with the full argument list and the caller's flag. A
			// handler may also return a FormulaException as an ordinary result, and that object is
			// passed back unchanged without going through the catch.
			result = handler.Invoke(arguments, flag);
		}
		catch (System.Exception ex)
		{
			// Any exception the handler throws becomes a General formula error. Its message is
			// copied and the original exception is kept as the third argument. For example, an
			// InvalidCastException with message M becomes FormulaException(General, M, that
			// exception). Callers must check the returned object's type to detect failure, because
			// nothing from the handler is rethrown.
			result = new FormulaException(Spire.Spreadsheet.Forms.Formula.Operations.FormulaErrorType.General, ex.Message, ex);
		}
		// Returns either the handler's value or the General error built in the catch, both as
		// object.
		return result;
	}
}
