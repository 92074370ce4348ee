/*
 * Evaluates a formula function-call node by turning the node's function name into an index and
 * running the evaluator bound to that index. Names are resolved through a static dictionary in
 * LookupTables2, built on the first call that has a non-null name and then reused; a switch on the
 * index passes the node and the current cell to the matching method. A few indexes produce their
 * value directly: a boxed constant, the current time or date, an error value, or a random double
 * drawn under a lock. A null or unmatched name falls through to a custom-function path. That path
 * needs a current context, builds a positional parameter list, calls the context, and normalizes
 * what it returns (error text, int, flat array, cell range) into the forms the evaluator uses.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System;
using System.Collections.Generic;
using static MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class FormulaEvaluator2
{
	/// <summary>
	/// Process-wide generator shared by every evaluator instance; System.Random is not thread-safe,
	/// so the shown code reads it only while holding randomLock.
	/// </summary>
	private static readonly Random randomGenerator = new Random();

	/// <summary>
	/// Lock object whose only use here is to serialize NextDouble calls on randomGenerator.
	/// </summary>
	private static readonly object randomLock = new object();

	/// <summary>
	/// Returns the value of a function call as a boxed object: a number, bool, string, DateTime,
	/// ErrorValue, array or whatever a handler or custom function yields. Each built-in name that
	/// is found returns from inside the switch. Only null or unknown names reach the
	/// custom-function code at the end, which returns ErrorValue.Name when no current context is
	/// set.
	/// </summary>
	private object EvaluateFunctionCall(FormulaNode node, CellValue8 cell)
	{
		// This key is passed to DecodeString for every dictionary key and for the name argument in
		// index 335, so changing it changes every name the table can match.
		int stringKey = 15;
		// A null name skips the table completely and goes straight to the custom-function path
		// below.
		string functionName = node.GetFunctionName();
		int functionIndex;
		if (functionName != null)
		{
			// The table is built only when the shared field is still null, so later calls with any
			// evaluator instance reuse the same dictionary.
			if (LookupTables2.FunctionIndexes == null)
			{
				// The capacity of 348 equals the number of entries, indexes 0 through 347. The
				// collection initializer uses Add, which throws ArgumentException if two decoded
				// keys are equal. The default string comparer is ordinal and case-sensitive, so a
				// name matches only if it equals a key character for character. Each key's
				// position is its index, and the switch below depends on that numbering, so adding
				// or reordering an entry means renumbering the matching cases.
				LookupTables2.FunctionIndexes = new Dictionary<string, int>(348)
				{
					{ DecodeString("", stringKey), 0 },
					{ DecodeString("", stringKey), 1 },
					{ DecodeString("", stringKey), 2 },
					{ DecodeString("", stringKey), 3 },
					{ DecodeString("", stringKey), 4 },
					{ DecodeString("", stringKey), 5 },
					{ DecodeString("", stringKey), 6 },
					{ DecodeString("", stringKey), 7 },
					{ DecodeString("", stringKey), 8 },
					{ DecodeString("", stringKey), 9 },
					{ DecodeString("", stringKey), 10 },
					{ DecodeString("", stringKey), 11 },
					{ DecodeString("", stringKey), 12 },
					{ DecodeString("", stringKey), 13 },
					{ DecodeString("", stringKey), 14 },
					{ DecodeString("", stringKey), 15 },
					{ DecodeString("", stringKey), 16 },
					{ DecodeString("", stringKey), 17 },
					{ DecodeString("", stringKey), 18 },
					{ DecodeString("", stringKey), 19 },
					{ DecodeString("", stringKey), 20 },
					{ DecodeString("", stringKey), 21 },
					{ DecodeString("", stringKey), 22 },
					{ DecodeString("", stringKey), 23 },
					{ DecodeString("", stringKey), 24 },
					{ DecodeString("", stringKey), 25 },
					{ DecodeString("", stringKey), 26 },
					{ DecodeString("", stringKey), 27 },
					{ DecodeString("", stringKey), 28 },
					{ DecodeString("", stringKey), 29 },
					{ DecodeString("", stringKey), 30 },
					{ DecodeString("", stringKey), 31 },
					{ DecodeString("", stringKey), 32 },
					{ DecodeString("", stringKey), 33 },
					{ DecodeString("", stringKey), 34 },
					{ DecodeString("", stringKey), 35 },
					{ DecodeString("", stringKey), 36 },
					{ DecodeString("", stringKey), 37 },
					{ DecodeString("", stringKey), 38 },
					{ DecodeString("", stringKey), 39 },
					{ DecodeString("", stringKey), 40 },
					{ DecodeString("", stringKey), 41 },
					{ DecodeString("", stringKey), 42 },
					{ DecodeString("", stringKey), 43 },
					{ DecodeString("", stringKey), 44 },
					{ DecodeString("", stringKey), 45 },
					{ DecodeString("", stringKey), 46 },
					{ DecodeString("", stringKey), 47 },
					{ DecodeString("", stringKey), 48 },
					{ DecodeString("", stringKey), 49 },
					{ DecodeString("", stringKey), 50 },
					{ DecodeString("", stringKey), 51 },
					{ DecodeString("", stringKey), 52 },
					{ DecodeString("", stringKey), 53 },
					{ DecodeString("", stringKey), 54 },
					{ DecodeString("", stringKey), 55 },
					{ DecodeString("", stringKey), 56 },
					{ DecodeString("", stringKey), 57 },
					{ DecodeString("", stringKey), 58 },
					{ DecodeString("", stringKey), 59 },
					{ DecodeString("", stringKey), 60 },
					{ DecodeString("", stringKey), 61 },
					{ DecodeString("", stringKey), 62 },
					{ DecodeString("", stringKey), 63 },
					{ DecodeString("", stringKey), 64 },
					{ DecodeString("", stringKey), 65 },
					{ DecodeString("", stringKey), 66 },
					{ DecodeString("", stringKey), 67 },
					{ DecodeString("", stringKey), 68 },
					{ DecodeString("", stringKey), 69 },
					{ DecodeString("", stringKey), 70 },
					{ DecodeString("", stringKey), 71 },
					{ DecodeString("", stringKey), 72 },
					{ DecodeString("", stringKey), 73 },
					{ DecodeString("", stringKey), 74 },
					{ DecodeString("", stringKey), 75 },
					{ DecodeString("", stringKey), 76 },
					{ DecodeString("", stringKey), 77 },
					{ DecodeString("", stringKey), 78 },
					{ DecodeString("", stringKey), 79 },
					{ DecodeString("", stringKey), 80 },
					{ DecodeString("", stringKey), 81 },
					{ DecodeString("", stringKey), 82 },
					{ DecodeString("", stringKey), 83 },
					{ DecodeString("", stringKey), 84 },
					{ DecodeString("", stringKey), 85 },
					{ DecodeString("", stringKey), 86 },
					{ DecodeString("", stringKey), 87 },
					{ DecodeString("", stringKey), 88 },
					{ DecodeString("", stringKey), 89 },
					{ DecodeString("", stringKey), 90 },
					{ DecodeString("", stringKey), 91 },
					{ DecodeString("", stringKey), 92 },
					{ DecodeString("", stringKey), 93 },
					{ DecodeString("", stringKey), 94 },
					{ DecodeString("", stringKey), 95 },
					{ DecodeString("", stringKey), 96 },
					{ DecodeString("", stringKey), 97 },
					{ DecodeString("", stringKey), 98 },
					{ DecodeString("", stringKey), 99 },
					{ DecodeString("", stringKey), 100 },
					{ DecodeString("", stringKey), 101 },
					{ DecodeString("", stringKey), 102 },
					{ DecodeString("", stringKey), 103 },
					{ DecodeString("", stringKey), 104 },
					{ DecodeString("", stringKey), 105 },
					{ DecodeString("", stringKey), 106 },
					{ DecodeString("", stringKey), 107 },
					{ DecodeString("", stringKey), 108 },
					{ DecodeString("", stringKey), 109 },
					{ DecodeString("", stringKey), 110 },
					{ DecodeString("", stringKey), 111 },
					{ DecodeString("", stringKey), 112 },
					{ DecodeString("", stringKey), 113 },
					{ DecodeString("", stringKey), 114 },
					{ DecodeString("", stringKey), 115 },
					{ DecodeString("", stringKey), 116 },
					{ DecodeString("", stringKey), 117 },
					{ DecodeString("", stringKey), 118 },
					{ DecodeString("", stringKey), 119 },
					{ DecodeString("", stringKey), 120 },
					{ DecodeString("", stringKey), 121 },
					{ DecodeString("", stringKey), 122 },
					{ DecodeString("", stringKey), 123 },
					{ DecodeString("", stringKey), 124 },
					{ DecodeString("", stringKey), 125 },
					{ DecodeString("", stringKey), 126 },
					{ DecodeString("", stringKey), 127 },
					{ DecodeString("", stringKey), 128 },
					{ DecodeString("", stringKey), 129 },
					{ DecodeString("", stringKey), 130 },
					{ DecodeString("", stringKey), 131 },
					{ DecodeString("", stringKey), 132 },
					{ DecodeString("", stringKey), 133 },
					{ DecodeString("", stringKey), 134 },
					{ DecodeString("", stringKey), 135 },
					{ DecodeString("", stringKey), 136 },
					{ DecodeString("", stringKey), 137 },
					{ DecodeString("", stringKey), 138 },
					{ DecodeString("", stringKey), 139 },
					{ DecodeString("", stringKey), 140 },
					{ DecodeString("", stringKey), 141 },
					{ DecodeString("", stringKey), 142 },
					{ DecodeString("", stringKey), 143 },
					{ DecodeString("", stringKey), 144 },
					{ DecodeString("", stringKey), 145 },
					{ DecodeString("", stringKey), 146 },
					{ DecodeString("", stringKey), 147 },
					{ DecodeString("", stringKey), 148 },
					{ DecodeString("", stringKey), 149 },
					{ DecodeString("", stringKey), 150 },
					{ DecodeString("", stringKey), 151 },
					{ DecodeString("", stringKey), 152 },
					{ DecodeString("", stringKey), 153 },
					{ DecodeString("", stringKey), 154 },
					{ DecodeString("", stringKey), 155 },
					{ DecodeString("", stringKey), 156 },
					{ DecodeString("", stringKey), 157 },
					{ DecodeString("", stringKey), 158 },
					{ DecodeString("", stringKey), 159 },
					{ DecodeString("", stringKey), 160 },
					{ DecodeString("", stringKey), 161 },
					{ DecodeString("", stringKey), 162 },
					{ DecodeString("", stringKey), 163 },
					{ DecodeString("", stringKey), 164 },
					{ DecodeString("", stringKey), 165 },
					{ DecodeString("", stringKey), 166 },
					{ DecodeString("", stringKey), 167 },
					{ DecodeString("", stringKey), 168 },
					{ DecodeString("", stringKey), 169 },
					{ DecodeString("", stringKey), 170 },
					{ DecodeString("", stringKey), 171 },
					{ DecodeString("", stringKey), 172 },
					{ DecodeString("", stringKey), 173 },
					{ DecodeString("", stringKey), 174 },
					{ DecodeString("", stringKey), 175 },
					{ DecodeString("", stringKey), 176 },
					{ DecodeString("", stringKey), 177 },
					{ DecodeString("", stringKey), 178 },
					{ DecodeString("", stringKey), 179 },
					{ DecodeString("", stringKey), 180 },
					{ DecodeString("", stringKey), 181 },
					{ DecodeString("", stringKey), 182 },
					{ DecodeString("", stringKey), 183 },
					{ DecodeString("", stringKey), 184 },
					{ DecodeString("", stringKey), 185 },
					{ DecodeString("", stringKey), 186 },
					{ DecodeString("", stringKey), 187 },
					{ DecodeString("", stringKey), 188 },
					{ DecodeString("", stringKey), 189 },
					{ DecodeString("", stringKey), 190 },
					{ DecodeString("", stringKey), 191 },
					{ DecodeString("", stringKey), 192 },
					{ DecodeString("", stringKey), 193 },
					{ DecodeString("", stringKey), 194 },
					{ DecodeString("", stringKey), 195 },
					{ DecodeString("", stringKey), 196 },
					{ DecodeString("", stringKey), 197 },
					{ DecodeString("", stringKey), 198 },
					{ DecodeString("", stringKey), 199 },
					{ DecodeString("", stringKey), 200 },
					{ DecodeString("", stringKey), 201 },
					{ DecodeString("", stringKey), 202 },
					{ DecodeString("", stringKey), 203 },
					{ DecodeString("", stringKey), 204 },
					{ DecodeString("", stringKey), 205 },
					{ DecodeString("", stringKey), 206 },
					{ DecodeString("", stringKey), 207 },
					{ DecodeString("", stringKey), 208 },
					{ DecodeString("", stringKey), 209 },
					{ DecodeString("", stringKey), 210 },
					{ DecodeString("", stringKey), 211 },
					{ DecodeString("", stringKey), 212 },
					{ DecodeString("", stringKey), 213 },
					{ DecodeString("", stringKey), 214 },
					{ DecodeString("", stringKey), 215 },
					{ DecodeString("", stringKey), 216 },
					{ DecodeString("", stringKey), 217 },
					{ DecodeString("", stringKey), 218 },
					{ DecodeString("", stringKey), 219 },
					{ DecodeString("", stringKey), 220 },
					{ DecodeString("", stringKey), 221 },
					{ DecodeString("", stringKey), 222 },
					{ DecodeString("", stringKey), 223 },
					{ DecodeString("", stringKey), 224 },
					{ DecodeString("", stringKey), 225 },
					{ DecodeString("", stringKey), 226 },
					{ DecodeString("", stringKey), 227 },
					{ DecodeString("", stringKey), 228 },
					{ DecodeString("", stringKey), 229 },
					{ DecodeString("", stringKey), 230 },
					{ DecodeString("", stringKey), 231 },
					{ DecodeString("", stringKey), 232 },
					{ DecodeString("", stringKey), 233 },
					{ DecodeString("", stringKey), 234 },
					{ DecodeString("", stringKey), 235 },
					{ DecodeString("", stringKey), 236 },
					{ DecodeString("", stringKey), 237 },
					{ DecodeString("", stringKey), 238 },
					{ DecodeString("", stringKey), 239 },
					{ DecodeString("", stringKey), 240 },
					{ DecodeString("", stringKey), 241 },
					{ DecodeString("", stringKey), 242 },
					{ DecodeString("", stringKey), 243 },
					{ DecodeString("", stringKey), 244 },
					{ DecodeString("", stringKey), 245 },
					{ DecodeString("", stringKey), 246 },
					{ DecodeString("", stringKey), 247 },
					{ DecodeString("", stringKey), 248 },
					{ DecodeString("", stringKey), 249 },
					{ DecodeString("", stringKey), 250 },
					{ DecodeString("", stringKey), 251 },
					{ DecodeString("", stringKey), 252 },
					{ DecodeString("", stringKey), 253 },
					{ DecodeString("", stringKey), 254 },
					{ DecodeString("", stringKey), 255 },
					{ DecodeString("", stringKey), 256 },
					{ DecodeString("", stringKey), 257 },
					{ DecodeString("", stringKey), 258 },
					{ DecodeString("", stringKey), 259 },
					{ DecodeString("", stringKey), 260 },
					{ DecodeString("", stringKey), 261 },
					{ DecodeString("", stringKey), 262 },
					{ DecodeString("", stringKey), 263 },
					{ DecodeString("", stringKey), 264 },
					{ DecodeString("", stringKey), 265 },
					{ DecodeString("", stringKey), 266 },
					{ DecodeString("", stringKey), 267 },
					{ DecodeString("", stringKey), 268 },
					{ DecodeString("", stringKey), 269 },
					{ DecodeString("", stringKey), 270 },
					{ DecodeString("", stringKey), 271 },
					{ DecodeString("", stringKey), 272 },
					{ DecodeString("", stringKey), 273 },
					{ DecodeString("", stringKey), 274 },
					{ DecodeString("", stringKey), 275 },
					{ DecodeString("", stringKey), 276 },
					{ DecodeString("", stringKey), 277 },
					{ DecodeString("", stringKey), 278 },
					{ DecodeString("", stringKey), 279 },
					{ DecodeString("", stringKey), 280 },
					{ DecodeString("", stringKey), 281 },
					{ DecodeString("", stringKey), 282 },
					{ DecodeString("", stringKey), 283 },
					{ DecodeString("", stringKey), 284 },
					{ DecodeString("", stringKey), 285 },
					{ DecodeString("", stringKey), 286 },
					{ DecodeString("", stringKey), 287 },
					{ DecodeString("", stringKey), 288 },
					{ DecodeString("", stringKey), 289 },
					{ DecodeString("", stringKey), 290 },
					{ DecodeString("", stringKey), 291 },
					{ DecodeString("", stringKey), 292 },
					{ DecodeString("", stringKey), 293 },
					{ DecodeString("", stringKey), 294 },
					{ DecodeString("", stringKey), 295 },
					{ DecodeString("", stringKey), 296 },
					{ DecodeString("", stringKey), 297 },
					{ DecodeString("", stringKey), 298 },
					{ DecodeString("", stringKey), 299 },
					{ DecodeString("", stringKey), 300 },
					{ DecodeString("", stringKey), 301 },
					{ DecodeString("", stringKey), 302 },
					{ DecodeString("", stringKey), 303 },
					{ DecodeString("", stringKey), 304 },
					{ DecodeString("", stringKey), 305 },
					{ DecodeString("", stringKey), 306 },
					{ DecodeString("", stringKey), 307 },
					{ DecodeString("", stringKey), 308 },
					{ DecodeString("", stringKey), 309 },
					{ DecodeString("", stringKey), 310 },
					{ DecodeString("", stringKey), 311 },
					{ DecodeString("", stringKey), 312 },
					{ DecodeString("", stringKey), 313 },
					{ DecodeString("", stringKey), 314 },
					{ DecodeString("", stringKey), 315 },
					{ DecodeString("", stringKey), 316 },
					{ DecodeString("", stringKey), 317 },
					{ DecodeString("", stringKey), 318 },
					{ DecodeString("", stringKey), 319 },
					{ DecodeString("", stringKey), 320 },
					{ DecodeString("", stringKey), 321 },
					{ DecodeString("", stringKey), 322 },
					{ DecodeString("", stringKey), 323 },
					{ DecodeString("", stringKey), 324 },
					{ DecodeString("", stringKey), 325 },
					{ DecodeString("", stringKey), 326 },
					{ DecodeString("", stringKey), 327 },
					{ DecodeString("", stringKey), 328 },
					{ DecodeString("", stringKey), 329 },
					{ DecodeString("", stringKey), 330 },
					{ DecodeString("", stringKey), 331 },
					{ DecodeString("", stringKey), 332 },
					{ DecodeString("", stringKey), 333 },
					{ DecodeString("", stringKey), 334 },
					{ DecodeString("", stringKey), 335 },
					{ DecodeString("", stringKey), 336 },
					{ DecodeString("", stringKey), 337 },
					{ DecodeString("", stringKey), 338 },
					{ DecodeString("", stringKey), 339 },
					{ DecodeString("", stringKey), 340 },
					{ DecodeString("", stringKey), 341 },
					{ DecodeString("", stringKey), 342 },
					{ DecodeString("", stringKey), 343 },
					{ DecodeString("", stringKey), 344 },
					{ DecodeString("", stringKey), 345 },
					{ DecodeString("", stringKey), 346 },
					{ DecodeString("", stringKey), 347 }
				};
			}
			// A name that is not in the table, including one that differs only in case, leaves
			// functionIndex unused and falls through to the custom-function code.
			if (LookupTables2.FunctionIndexes.TryGetValue(functionName, out functionIndex))
			{
				// Many indexes share a handler. Handlers that take an extra int or bool argument
				// are selected by that argument, so the literal passed is part of each index's
				// behaviour.
				switch (functionIndex)
				{
				// Each case passes the same node and cell through unchanged; handlers read their
				// own arguments from the node.
				case 0:
					return this.Abs(node, cell);
				case 1:
				// Indexes 1 and 2 share EvaluateRangeFunction, so both names behave the same.
				case 2:
					return this.EvaluateRangeFunction(node, cell);
				case 3:
					// Index 3 uses the two-argument FormatText overload; indexes 194 and 325 call
					// the overload that adds a bool flag.
					return this.FormatText(node, cell);
				case 4:
					return this.EvaluateAggregate2(node, cell);
				case 5:
					return this.EvaluateAcos(node, cell);
				case 6:
					return this.Acosh(node, cell);
				case 7:
				// Indexes 7 and 8 go to EvaluateFunction2, the shared handler that many indexes
				// further down also use.
				case 8:
					return this.EvaluateFunction2(node, cell);
				case 9:
					return this.EvaluateCountOrOne(node, cell);
				case 10:
					return this.EvaluateAsin(node, cell);
				case 11:
					return this.Asinh(node, cell);
				case 12:
					return this.Atan(node, cell);
				case 13:
					return this.Atan2(node, cell);
				case 14:
					return this.Atanh(node, cell);
				case 15:
					// The four-bool EvaluateFunction overload with every flag false; later indexes
					// call the same overload with other flag combinations.
					return this.EvaluateFunction(node, cell, false, false, false, false);
				case 16:
				// Indexes 16 and 17 both use EvaluateAverage.
				case 17:
					return this.EvaluateAverage(node, cell);
				case 18:
				// ParseReferenceArray also serves indexes 59 and 293.
				case 19:
					return this.ParseReferenceArray(node, cell);
				case 20:
				case 21:
					return this.EvaluateFirstArgumentOrFallback(node, cell);
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
					// Ten consecutive indexes, 22 through 31, share EvaluateFunction2.
					return this.EvaluateFunction2(node, cell);
				case 32:
					return this.EvaluateArrayFiveArgFunction(node, cell);
				case 33:
					return this.EvaluateFiveArgRangeFunction(node, cell);
				case 34:
					return this.EvaluateArrayFourArgFunction(node, cell);
				case 35:
					return this.EvaluateFormula(node, cell);
				case 36:
					return this.EvaluateCeilingQuotient(node, cell);
				case 37:
					return this.CoerceValue(node, cell);
				case 38:
					return this.EvaluateBinaryOperator(node, cell);
				case 39:
					return this.EvaluateComparison(node, cell);
				case 40:
					// The int argument selects the EvaluateArguments variant: 2 here and for index
					// 207, 1 for indexes 199 and 205, and none for index 158.
					return this.EvaluateArguments(node, cell, 2);
				case 41:
					return this.EvaluateArguments2(node, cell);
				case 42:
					return this.EvaluateSingleArgument(node, cell);
				case 43:
					return this.ConvertToNumber(node, cell);
				case 44:
				case 45:
					// Indexes 44 and 45 share CountNonEmptyValues, and 46 and 47 share
					// CountArrayElements.
					return this.CountNonEmptyValues(node, cell);
				case 46:
				case 47:
					return this.CountArrayElements(node, cell);
				case 48:
					return this.EvaluateFunction2(node, cell);
				case 49:
					return this.EvaluateTextFunction(node, cell);
				case 50:
					return this.ConcatenateArgumentText(node, cell);
				case 51:
					return this.EvaluateFunction2(node, cell);
				case 52:
					return this.EvaluateDoubleStringFunction(node, cell);
				case 53:
					return this.EvaluateArrayLookup(node, cell);
				case 54:
					return this.EvaluateCos(node, cell);
				case 55:
					return this.EvaluateCosh(node, cell);
				case 56:
					return this.SumArgumentValues(node, cell);
				case 57:
					return this.SumNumericValues(node, cell);
				case 58:
					return this.EvaluateSingleArgument2(node, cell);
				case 59:
					return this.ParseReferenceArray(node, cell);
				case 60:
				case 61:
					// Indexes 60 and 61 share EvaluateNamedPairs, and indexes 62 to 69 all go to
					// EvaluateFunction2.
					return this.EvaluateNamedPairs(node, cell);
				case 62:
				case 63:
				case 64:
				case 65:
				case 66:
				case 67:
				case 68:
				case 69:
					return this.EvaluateFunction2(node, cell);
				case 70:
					// EvaluateArrayFunction gets 2 here and for indexes 161, 280, 289 and 298–300,
					// and 1 for indexes 206, 238, 315 and 347.
					return this.EvaluateArrayFunction(node, cell, 2);
				case 71:
					return this.EvaluateFunction2(node, cell);
				case 72:
					// Single-bool EvaluateFunction overload with true; indexes 73 to 83 call it
					// with false.
					return this.EvaluateFunction(node, cell, true);
				case 73:
				case 74:
				case 75:
				case 76:
				case 77:
				case 78:
				case 79:
				case 80:
				case 81:
				case 82:
				case 83:
					return this.EvaluateFunction(node, cell, false);
				case 84:
					return this.EvaluateDateValue2(node, cell);
				case 85:
					return this.EvaluateDateDif(node, cell);
				case 86:
					return this.EvaluateArgumentArray(node, cell);
				case 87:
					// FormatArgumentsWithArray gets 0 here, 1 at index 210, 2 at 340, 3 at 322, 4
					// at 323 and 5 at 324.
					return this.FormatArgumentsWithArray(node, cell, 0);
				case 88:
					return this.EvaluateRound2(node, cell);
				case 89:
					return this.EvaluateFivePointFunction(node, cell);
				case 90:
				case 91:
					return this.EvaluateFunction2(node, cell);
				case 92:
					// Four-bool overload with flags true, true, true, false. Indexes 133, 179,
					// 213, 278, 297, 327 and 329 use the same combination.
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 93:
					return this.EvaluateStatistic(node, cell);
				case 94:
					return this.EvaluateFunction2(node, cell);
				case 95:
				case 96:
					return this.EvaluateFormatNumber(node, cell);
				case 97:
				case 98:
					return this.EvaluateFunction2(node, cell);
				case 99:
					return this.EvaluateFunction2(node, cell);
				case 100:
					// The third argument is the node's own function name, read again from the
					// node. Index 335 calls the same method with a decoded string instead, so the
					// handler can tell the two entries apart by that parameter.
					return this.EvaluateEdate(node, cell, node.GetFunctionName());
				case 101:
					return this.EvaluateFunction2(node, cell);
				case 102:
					return this.ResolveDateValue(node, cell);
				case 103:
				case 104:
					return this.EvaluateFunction2(node, cell);
				case 105:
					return this.EvaluateNamedFunction(node, cell);
				case 106:
					return this.EvaluateReference(node, cell);
				case 107:
					return this.Exp(node, cell);
				case 108:
					return this.EvaluateArrayThreeArgFunction(node, cell);
				case 109:
					return this.EvaluateFunction2(node, cell);
				case 110:
					return this.EvaluateFunction2(node, cell);
				case 111:
					return this.EvaluateFunction2(node, cell);
				case 112:
					// Returns boxed false without reading any argument of the node.
					return (object)false;
				case 113:
					return this.EvaluateTernaryNumeric(node, cell);
				case 114:
					return this.FitModel(node, cell);
				case 115:
					// Indexes 115 and 116 share EvaluateSearch and differ only in the bool passed.
					return this.EvaluateSearch(node, cell, false);
				case 116:
					return this.EvaluateSearch(node, cell, true);
				case 117:
					return this.EvaluateTernaryAggregate(node, cell);
				case 118:
				case 119:
					return this.EvaluateFunction2(node, cell);
				case 120:
					return this.FormatNumberText(node, cell);
				case 121:
					return this.EvaluateMixedArgsFunction(node, cell);
				case 122:
					return this.InterpolateValues(node, cell);
				case 123:
					return this.EvaluateFiveArgFunction(node, cell);
				case 124:
					return this.EvaluateArrayOperand(node, cell);
				case 125:
					return this.EvaluateFourArgFunction(node, cell);
				case 126:
					return this.EvaluateThreeArgFunction(node, cell);
				case 127:
					// EvaluateMedian is bound to four indexes: 127, 128, 181 and 211.
					return this.EvaluateMedian(node, cell);
				case 128:
					return this.EvaluateMedian(node, cell);
				case 129:
					// Overload of EvaluateFunction that takes only node and cell, distinct from
					// the flagged variants above.
					return this.EvaluateFunction(node, cell);
				case 130:
					return this.GeometricMean(node, cell);
				case 131:
					return this.EvaluateFunction2(node, cell);
				case 132:
					return this.ApplyLogExpTransform(node, cell);
				case 133:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 134:
				case 135:
				case 136:
					// Int overload of EvaluateFunction with 1, also used by indexes 141–145 and
					// 147–154; indexes 146 and 155 pass 2.
					return this.EvaluateFunction(node, cell, 1);
				case 137:
					// Handled by a static helper that receives this evaluator, so it can evaluate
					// the node's arguments through it.
					return ArgumentEvaluator2.Evaluate(this, node, cell);
				case 138:
					return this.EvaluateTextArgument(node, cell);
				case 139:
					return this.EvaluateFunction2(node, cell);
				case 140:
					return this.EvaluateElementwiseArray(node, cell);
				case 141:
				case 142:
				case 143:
				case 144:
				case 145:
					return this.EvaluateFunction(node, cell, 1);
				case 146:
					return this.EvaluateFunction(node, cell, 2);
				case 147:
				case 148:
				case 149:
				case 150:
				case 151:
				case 152:
				case 153:
				case 154:
					return this.EvaluateFunction(node, cell, 1);
				case 155:
					return this.EvaluateFunction(node, cell, 2);
				case 156:
				case 157:
					// Indexes 156 and 157 both pass 255 to EvaluateStringArrayFunction.
					return this.EvaluateStringArrayFunction(node, cell, 255);
				case 158:
					return this.EvaluateArguments(node, cell);
				case 159:
					return this.EvaluateLogical(node, cell);
				case 160:
					return this.EvaluateUnaryOperand(node, cell);
				case 161:
					return this.EvaluateArrayFunction(node, cell, 2);
				case 162:
					return this.EvaluateFunction2(node, cell);
				case 163:
					return this.EvaluateSixArguments(node, cell);
				case 164:
					return this.EvaluateArrayStatistic(node, cell);
				case 165:
					return this.IsArrayOrNumber(node, cell);
				case 166:
				case 167:
					// EvaluateNamedFunction serves indexes 105, 166, 167, 172, 175, 178, 214 and
					// 321.
					return this.EvaluateNamedFunction(node, cell);
				case 168:
					return this.ConvertArrayResult(node, cell);
				case 169:
				case 170:
					return this.EvaluateSecondArgument(node, cell);
				case 171:
					return this.IsErrorCodeTwo(node, cell);
				case 172:
					return this.EvaluateNamedFunction(node, cell);
				case 173:
					return this.IsNonEmptyValue(node, cell);
				case 174:
					return this.IsNullOperand(node, cell);
				case 175:
					return this.EvaluateNamedFunction(node, cell);
				case 176:
					return this.EvaluateFunction2(node, cell);
				case 177:
					return this.IsEmptyOperand(node, cell);
				case 178:
					return this.EvaluateNamedFunction(node, cell);
				case 179:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 180:
					// EvaluateRankedValue gets false here and true at index 281.
					return this.EvaluateRankedValue(node, cell, false);
				case 181:
					return this.EvaluateMedian(node, cell);
				case 182:
					// Indexes 182 and 183 share EvaluateLeft, split by the bool. The same pairing
					// is used for EvaluateArrayTable at 184 and 185, EvaluateMid at 201 and 202,
					// EvaluateReplace at 262 and 263, and EvaluateRight at 265 and 266.
					return this.EvaluateLeft(node, cell, false);
				case 183:
					return this.EvaluateLeft(node, cell, true);
				case 184:
					return this.EvaluateArrayTable(node, cell, false);
				case 185:
					return this.EvaluateArrayTable(node, cell, true);
				case 186:
					return this.BuildTableWithHeaders(node, cell);
				case 187:
					return this.Log(node, cell);
				case 188:
					return this.EvaluateFunction2(node, cell);
				case 189:
					return this.Log10(node, cell);
				case 190:
					return this.ApplyLogTransform(node, cell);
				case 191:
				case 192:
					return this.EvaluateFunction2(node, cell);
				case 193:
					return this.EvaluateLookup(node, cell);
				case 194:
					// Bool overload of FormatText with false; index 325 passes true.
					return this.FormatText(node, cell, false);
				case 195:
					return this.EvaluateDelegated(node, cell);
				case 196:
					return this.ComputeMaximum(node, cell);
				case 197:
					return this.ComputeMaximumOfArray(node, cell);
				case 198:
					return this.EvaluateMatrixResult(node, cell);
				case 199:
					return this.EvaluateArguments(node, cell, 1);
				case 200:
					return this.EvaluateFunction2(node, cell);
				case 201:
					return this.EvaluateMid(node, cell, false);
				case 202:
					return this.EvaluateMid(node, cell, true);
				case 203:
					return this.ComputeMinimum(node, cell);
				case 204:
					return this.ComputeMinimumOfArray(node, cell);
				case 205:
					return this.EvaluateArguments(node, cell, 1);
				case 206:
					return this.EvaluateArrayFunction(node, cell, 1);
				case 207:
					return this.EvaluateArguments(node, cell, 2);
				case 208:
					return this.EvaluateNumeric(node, cell);
				case 209:
					return this.EvaluateUnaryValue(node, cell);
				case 210:
					return this.FormatArgumentsWithArray(node, cell, 1);
				case 211:
					return this.EvaluateMedian(node, cell);
				case 212:
					return this.EvaluateMultipleRound(node, cell);
				case 213:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 214:
					return this.EvaluateNamedFunction(node, cell);
				case 215:
					// Returns the not-available error value directly, ignoring the node's
					// arguments.
					return (object)ErrorValue.NotAvailable;
				case 216:
					return this.EvaluateFunction2(node, cell);
				case 217:
					return this.EvaluateWorkDays(node, cell);
				case 218:
					return this.CoerceToBoolean(node, cell);
				case 219:
					// Local clock time read on each evaluation, so two evaluations give different
					// values; index 320 returns only the date part.
					return (object)DateTime.Now;
				case 220:
					return this.EvaluateFunction2(node, cell);
				case 221:
					return this.EvaluateTripleOperands(node, cell);
				case 222:
					return this.EvaluateUnaryOperand2(node, cell);
				case 223:
					return this.EvaluateQuadrupleOperands(node, cell);
				case 224:
					return this.EvaluateSingleOperand(node, cell);
				case 225:
					return this.EvaluateFivePartSimple(node, cell);
				case 226:
					return this.SumDiscountedValues(node, cell);
				case 227:
				case 228:
				case 229:
				case 230:
					return this.EvaluateFunction2(node, cell);
				case 231:
				case 232:
				case 233:
				case 234:
					return this.EvaluateFunction2(node, cell);
				case 235:
					return this.EvaluateArgument(node, cell);
				case 236:
					return this.ArrayContainsTrue(node, cell);
				case 237:
					return this.EvaluatePairwiseArrays(node, cell);
				case 238:
					return this.EvaluateArrayFunction(node, cell, 1);
				case 239:
					return this.EvaluateBinaryOperation(node, cell);
				case 240:
					return this.EvaluateFunction2(node, cell);
				case 241:
					// Constant pi from System.Math, returned as a boxed double.
					return (object)Math.PI;
				case 242:
					return this.EvaluateRoundedOperands(node, cell);
				case 243:
					return this.EvaluateSum(node, cell);
				case 244:
				case 245:
				case 246:
					return this.EvaluateFunction2(node, cell);
				case 247:
					return this.EvaluateForecast(node, cell);
				case 248:
					return this.EvaluateProduct(node, cell);
				case 249:
					return this.SwapLetterCase(node, cell);
				case 250:
					return this.EvaluateFivePartAlternate(node, cell);
				case 251:
					return this.EvaluateVariance(node, cell);
				case 252:
					return this.EvaluateFivePartFunction(node, cell);
				case 253:
					return this.EvaluateFunction2(node, cell);
				case 254:
					return this.EvaluatePairOperation(node, cell);
				case 255:
					return this.EvaluateFunction2(node, cell);
				case 256:
					// NextDouble gives a value in [0, 1). The lock stops concurrent evaluations
					// from reading the shared generator at the same moment, which would corrupt
					// its state.
					lock (randomLock)
					{
						return (object)randomGenerator.NextDouble();
					}
				case 257:
					return this.EvaluateFunction2(node, cell);
				case 258:
					return this.EvaluateRank(node, cell);
				case 259:
					return this.EvaluateStatistics(node, cell);
				case 260:
					return this.EvaluateFunction2(node, cell);
				case 261:
					return this.BuildMatrixReport(node, cell);
				case 262:
					return this.EvaluateReplace(node, cell, false);
				case 263:
					return this.EvaluateReplace(node, cell, true);
				case 264:
					return this.RepeatText(node, cell);
				case 265:
					return this.EvaluateRight(node, cell, false);
				case 266:
					return this.EvaluateRight(node, cell, true);
				case 267:
					return this.EvaluateFunction2(node, cell);
				case 268:
					// EvaluateArrayOperation takes the mode value 0 here, -1 at index 269 and 1 at
					// index 270.
					return this.EvaluateArrayOperation(node, cell, 0);
				case 269:
					return this.EvaluateArrayOperation(node, cell, -1);
				case 270:
					return this.EvaluateArrayOperation(node, cell, 1);
				case 271:
					return this.EvaluateSumProduct(node, cell);
				case 272:
					// Indexes 272 and 273 share EvaluateCriteriaRange, split by the bool.
					return this.EvaluateCriteriaRange(node, cell, false);
				case 273:
					return this.EvaluateCriteriaRange(node, cell, true);
				case 274:
					return this.EvaluateStatisticFunction(node, cell);
				case 275:
					return this.Sign(node, cell);
				case 276:
					return this.EvaluateSin(node, cell);
				case 277:
					return this.EvaluateSinh(node, cell);
				case 278:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 279:
					return this.EvaluateDifferenceRatio(node, cell);
				case 280:
					return this.EvaluateArrayFunction(node, cell, 2);
				case 281:
					return this.EvaluateRankedValue(node, cell, true);
				case 282:
					return this.Sqrt(node, cell);
				case 283:
					return this.EvaluateFunction2(node, cell);
				case 284:
					return this.EvaluateFunction2(node, cell);
				case 285:
					return this.SampleStandardDeviation(node, cell);
				case 286:
					// Four-bool overload with flags false, false, true, false, shared with indexes
					// 288, 328 and 330.
					return this.EvaluateFunction(node, cell, false, false, true, false);
				case 287:
					return this.PopulationStandardDeviation(node, cell);
				case 288:
					return this.EvaluateFunction(node, cell, false, false, true, false);
				case 289:
					return this.EvaluateArrayFunction(node, cell, 2);
				case 290:
					return this.EvaluateTextReplace(node, cell);
				case 291:
					return this.CollectArguments(node, cell);
				case 292:
					return this.SumOperands(node, cell);
				case 293:
					return this.ParseReferenceArray(node, cell);
				case 294:
				case 295:
					return this.BuildArgumentList(node, cell);
				case 296:
					return this.ConvertToTensor(node, cell);
				case 297:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 298:
				case 299:
				case 300:
					return this.EvaluateArrayFunction(node, cell, 2);
				case 301:
					return this.EvaluateSeriesFormula(node, cell);
				case 302:
					return this.EvaluateFirstArgumentText(node, cell);
				case 303:
				case 304:
				case 305:
					return this.EvaluateFunction2(node, cell);
				case 306:
					return this.Tan(node, cell);
				case 307:
					return this.Tanh(node, cell);
				case 308:
					return this.EvaluateThreeArgRangeFunction(node, cell);
				case 309:
					return this.EvaluateExtendedFunction(node, cell);
				case 310:
					return this.EvaluateTime(node, cell);
				case 311:
					return this.EvaluateTimeValue(node, cell);
				case 312:
					return this.EvaluateBinaryNumeric(node, cell);
				case 313:
					return this.BuildMatrix(node, cell);
				case 314:
					return this.TrimArrayValues(node, cell);
				case 315:
					return this.EvaluateArrayFunction(node, cell, 1);
				case 316:
					return this.BuildFeatureTable(node, cell);
				case 317:
					// Returns boxed true without reading any argument of the node.
					return (object)true;
				case 318:
					return this.EvaluateRound(node, cell);
				case 319:
					return this.ComputeInterpolation(node, cell);
				case 320:
					// DateTime.Today is midnight of the current local date.
					return (object)DateTime.Today;
				case 321:
					return this.EvaluateNamedFunction(node, cell);
				case 322:
					return this.FormatArgumentsWithArray(node, cell, 3);
				case 323:
					return this.FormatArgumentsWithArray(node, cell, 4);
				case 324:
					return this.FormatArgumentsWithArray(node, cell, 5);
				case 325:
					return this.FormatText(node, cell, true);
				case 326:
					return this.ConvertOrDefault(node, cell);
				case 327:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 328:
					return this.EvaluateFunction(node, cell, false, false, true, false);
				case 329:
					return this.EvaluateFunction(node, cell, true, true, true, false);
				case 330:
					return this.EvaluateFunction(node, cell, false, false, true, false);
				case 331:
					return this.EvaluateSevenArgFunction(node, cell);
				case 332:
					// Delegated to a second static helper that also receives this evaluator,
					// separate from the one at index 137.
					return ArgumentEvaluator.EvaluateFunctionArguments(this, node, cell);
				case 333:
					return this.FormatArrayValues(node, cell);
				case 334:
					return this.EvaluateDateValue(node, cell);
				case 335:
					// The name passed here is decoded with the same key as the table keys, not
					// read from the node as at index 100.
					return this.EvaluateEdate(node, cell, DecodeString("", stringKey));
				case 336:
				case 337:
					return this.EvaluateExtendedFunction2(node, cell);
				case 338:
				case 339:
					return this.EvaluateExtendedFunction3(node, cell);
				case 340:
					return this.FormatArgumentsWithArray(node, cell, 2);
				case 341:
				case 342:
				case 343:
					return this.EvaluateFunction2(node, cell);
				case 344:
				case 345:
					// Indexes 344 and 345 share EvaluateYearFraction; index 347 is the last entry
					// in the table.
					return this.EvaluateYearFraction(node, cell);
				case 346:
					return this.EvaluateFunction2(node, cell);
				case 347:
					return this.EvaluateArrayFunction(node, cell, 1);
				}
			}
		}
		// Only null or unknown names get here. Without a current context no custom function can be
		// resolved, so the result is the name error.
		if (this.currentContext == null)
		{
			return (object)ErrorValue.Name;
		}
		// arguments is filled by the collector and passed separately. parameters is positional:
		// context, workbook, cell, argument references, sink, in that order, and
		// CalculateCustomFunction receives it in that order.
		ArrayList arguments = new ArrayList();
		ArrayList parameters = new ArrayList();
		parameters.Add(this.Context);
		// This dereferences cell, so this path needs a non-null cell.
		parameters.Add(cell.Sheet().GetWorkbook());
		parameters.Add(cell);
		ArrayList argumentReferences = new ArrayList();
		// A new sink per call, so records gathered for one custom call are not shared with
		// another.
		RecordSink2 sink = new RecordSink2();
		// The collector fills arguments, argumentReferences and sink in place. The last two are
		// added to parameters afterwards, at positions 3 and 4, so the callee sees them filled.
		this.CollectCustomFunctionArguments(node, cell, arguments, argumentReferences, sink);
		parameters.Add(argumentReferences);
		parameters.Add(sink);
		object result = this.currentContext.CalculateCustomFunction(node.GetFunctionName(), arguments, parameters);
		// A null result is passed back unchanged rather than mapped to an error.
		if (result == null)
		{
			return result;
		}
		if (result is string)
		{
			bool isError = false;
			// String results are checked against the error codes. When ParseRecordKind reports a
			// match, the matching ErrorValue is returned instead of the text; otherwise the string
			// itself is the result.
			ErrorValue error = RecordCodeLookup.ParseRecordKind((string)result, out isError);
			if (isError)
			{
				return (object)error;
			}
			return result;
		}
		// Int results are widened to double, so 5 becomes 5.0 and matches the evaluator's numeric
		// form; other numeric types such as long or float are returned unchanged by the final
		// line.
		if (result is int)
		{
			return (object)(double)(int)result;
		}
		if (result is object[])
		{
			// Array covariance makes an object[][] also an object[], so this inner test is needed
			// to tell jagged results from flat ones.
			if (!(result is object[][]))
			{
				// A flat array is wrapped as the single element of a new object[]. For example,
				// {1, 2, 3} becomes a one-element array whose element is {1, 2, 3}, so it is
				// treated as one row.
				object[] wrapped = new object[1];
				wrapped[0] = result;
				result = wrapped;
			}
			return result;
		}
		// A range result is not returned as is: it is evaluated again over the range's own sheet
		// and bounds, from first row and column to last row and column.
		if (result is CellRange3)
		{
			CellRange3 range = (CellRange3)result;
			CellRange4 bounds = range.Bounds;
			// The span flag is false whenever cell is null.
			bool hasSpan = cell != null && cell.HasSpan();
			return this.EvaluateFunction(node, range.Sheet, cell, bounds.FirstRow, bounds.FirstColumn, bounds.LastRow, bounds.LastColumn, hasSpan, true);
		}
		// Any other type, such as double, bool or DateTime, is returned exactly as the custom
		// function produced it.
		return result;
	}
}
