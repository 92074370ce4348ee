global using FormulaError = ErrorValue;
global using CalcError = ErrorValue;
global using ResultCode2 = ErrorValue;
global using SentinelValue = ErrorValue;

/// <summary>
/// The error values a formula can give. The numbers are the ones the callers cast to: the kinds in
/// name order, so that (ErrorValue)5 is #NUM!, (ErrorValue)6 #REF! and (ErrorValue)8 #VALUE!
/// (DateCalculations, the INDEX and lookup functions), and FormulaError.const_0 is the zero-divisor
/// error and const_8 the value error (ArithmeticHelper). The callers were written against several
/// versions and name the same kind differently; each such name stands below for the same number.
/// FormulaError is this enum under another name (const_0 ... const_8 are its numbers); so are CalcError (the
/// error constants and cell error records), ResultCode2 (the matrix functions' #NUM! and #DIV/0!) and SentinelValue
/// (the regression statistics' #NUM! in the same result cell as the matrix functions', and #DIV/0! for a constant series).
/// None, Unknown and Empty stand in the same switches as the kinds and as each other, so each has a
/// number of its own past the kinds. The obfuscated names tnt, rto, rrt and ktq are not given:
/// their callers don't show which kind they are.
/// </summary>
internal enum ErrorValue
{
	Div0 = 0,
	GettingData = 1,
	NA = 2,
	Name = 3,
	Null = 4,
	Num = 5,
	Ref = 6,
	Spill = 7,
	Value = 8,
	None = 9,
	Unknown = 10,
	Empty = 11,

	DivisionByZero = Div0,
	DivideByZero = Div0,
	NotAvailable = NA,
	errNA = NA,
	NameError = Name,
	InvalidName = Name,
	Number = Num,
	NUM = Num,
	InvalidNumber = Num,
	// Functions that find no result by iteration (the finance functions) give #NUM!.
	NoConvergence = Num,
	Reference = Ref,
	RefError = Ref,
	InvalidReference = Ref,
	ValueError = Value,
	VALUE = Value,
	Val = Value,
	InvalidValue = Value,

	// The same kinds under the names that CellPage's nibble codes (the inverse of PageCell's) give them.
	ᜀ = Div0,
	ᜁ = Unknown,
	ᜂ = NA,
	ᜃ = Name,
	ᜄ = Null,
	ᜅ = Num,
	ᜆ = Ref,
	ᜇ = GettingData,
	ᜈ = Value,

	const_0 = 0,
	const_1 = 1,
	const_2 = 2,
	const_3 = 3,
	const_4 = 4,
	const_5 = 5,
	const_6 = 6,
	const_7 = 7,
	const_8 = 8
}
