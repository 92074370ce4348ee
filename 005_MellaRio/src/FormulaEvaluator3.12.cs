/*
 * Resolves a formula node's function name to a built-in handler and, when nothing matches, hands
 * the call to a pluggable custom-function resolver. On the first call with a non-null name it
 * fills a name-to-index dictionary held in LookupTables, whose keys come from
 * RecordTableEnumerator.Decode, and later calls reuse that dictionary. A hit selects one branch of
 * a large switch. Each branch either returns a constant (a boolean, an error value, the clock, pi
 * or a random number) or calls another evaluator, passing the same node and cell. A miss or a null
 * name builds positional ArrayLists of arguments and context for the resolver, then normalises its
 * result: error strings become ErrorValue, ints become doubles, flat arrays are wrapped, and cell
 * ranges are read out row by row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
	/// <summary>
	/// Passed to Decode for every key in the table and for the name used in case 335, so all of
	/// those names are decoded with one shared key rather than each carrying its own.
	/// </summary>
	private const int StringKey = 4;

	/// <summary>
	/// Returns the chosen handler's result unchanged, typed as object. The method has no try/catch,
	/// so an exception thrown by Decode, by a handler or by the custom resolver reaches the caller.
	/// This method produces ErrorValue.Name itself only when the name is null or absent from the
	/// table and no custom resolver is set.
	/// </summary>
	private object EvaluateBuiltInFunction(RecordNode node, Cell4 cell)
	{
		// Lookup is by exact key. The dictionary is built without a comparer, so matching is
		// ordinal and case-sensitive. A name that differs from a table key only in letter case
		// misses and goes to the custom-resolver fallback.
		string functionName = node.Name;
		// A null key would make TryGetValue throw ArgumentNullException. This check sends a null
		// name past the table to the fallback, where the resolver receives it as it is.
		if (functionName != null)
		{
			// The table is built lazily. The first call that reaches here with a non-null name
			// fills it, and every later call finds it non-null and skips straight to the lookup.
			if (LookupTables.FunctionIndexes == null)
			{
				// The capacity of 348 equals the number of entries, indexes 0 through 347, so the
				// dictionary does not resize while it is filled. The collection initializer calls
				// Add for each pair, and Add throws ArgumentException on an equal key. A new name
				// must therefore decode to text not already present, take the next index (348),
				// get a matching case below, and the capacity should follow.
				LookupTables.FunctionIndexes = new Dictionary<string, int>(348)
				{
					{ RecordTableEnumerator.Decode("", StringKey), 0 },
					{ RecordTableEnumerator.Decode("", StringKey), 1 },
					{ RecordTableEnumerator.Decode("", StringKey), 2 },
					{ RecordTableEnumerator.Decode("", StringKey), 3 },
					{ RecordTableEnumerator.Decode("", StringKey), 4 },
					{ RecordTableEnumerator.Decode("", StringKey), 5 },
					{ RecordTableEnumerator.Decode("", StringKey), 6 },
					{ RecordTableEnumerator.Decode("", StringKey), 7 },
					{ RecordTableEnumerator.Decode("", StringKey), 8 },
					{ RecordTableEnumerator.Decode("", StringKey), 9 },
					{ RecordTableEnumerator.Decode("", StringKey), 10 },
					{ RecordTableEnumerator.Decode("", StringKey), 11 },
					{ RecordTableEnumerator.Decode("", StringKey), 12 },
					{ RecordTableEnumerator.Decode("", StringKey), 13 },
					{ RecordTableEnumerator.Decode("", StringKey), 14 },
					{ RecordTableEnumerator.Decode("", StringKey), 15 },
					{ RecordTableEnumerator.Decode("", StringKey), 16 },
					{ RecordTableEnumerator.Decode("", StringKey), 17 },
					{ RecordTableEnumerator.Decode("", StringKey), 18 },
					{ RecordTableEnumerator.Decode("", StringKey), 19 },
					{ RecordTableEnumerator.Decode("", StringKey), 20 },
					{ RecordTableEnumerator.Decode("", StringKey), 21 },
					{ RecordTableEnumerator.Decode("", StringKey), 22 },
					{ RecordTableEnumerator.Decode("", StringKey), 23 },
					{ RecordTableEnumerator.Decode("", StringKey), 24 },
					{ RecordTableEnumerator.Decode("", StringKey), 25 },
					{ RecordTableEnumerator.Decode("", StringKey), 26 },
					{ RecordTableEnumerator.Decode("", StringKey), 27 },
					{ RecordTableEnumerator.Decode("", StringKey), 28 },
					{ RecordTableEnumerator.Decode("", StringKey), 29 },
					{ RecordTableEnumerator.Decode("", StringKey), 30 },
					{ RecordTableEnumerator.Decode("", StringKey), 31 },
					{ RecordTableEnumerator.Decode("", StringKey), 32 },
					{ RecordTableEnumerator.Decode("", StringKey), 33 },
					{ RecordTableEnumerator.Decode("", StringKey), 34 },
					{ RecordTableEnumerator.Decode("", StringKey), 35 },
					{ RecordTableEnumerator.Decode("", StringKey), 36 },
					{ RecordTableEnumerator.Decode("", StringKey), 37 },
					{ RecordTableEnumerator.Decode("", StringKey), 38 },
					{ RecordTableEnumerator.Decode("", StringKey), 39 },
					{ RecordTableEnumerator.Decode("", StringKey), 40 },
					{ RecordTableEnumerator.Decode("", StringKey), 41 },
					{ RecordTableEnumerator.Decode("", StringKey), 42 },
					{ RecordTableEnumerator.Decode("", StringKey), 43 },
					{ RecordTableEnumerator.Decode("", StringKey), 44 },
					{ RecordTableEnumerator.Decode("", StringKey), 45 },
					{ RecordTableEnumerator.Decode("", StringKey), 46 },
					{ RecordTableEnumerator.Decode("", StringKey), 47 },
					{ RecordTableEnumerator.Decode("", StringKey), 48 },
					{ RecordTableEnumerator.Decode("", StringKey), 49 },
					{ RecordTableEnumerator.Decode("", StringKey), 50 },
					{ RecordTableEnumerator.Decode("", StringKey), 51 },
					{ RecordTableEnumerator.Decode("", StringKey), 52 },
					{ RecordTableEnumerator.Decode("", StringKey), 53 },
					{ RecordTableEnumerator.Decode("", StringKey), 54 },
					{ RecordTableEnumerator.Decode("", StringKey), 55 },
					{ RecordTableEnumerator.Decode("", StringKey), 56 },
					{ RecordTableEnumerator.Decode("", StringKey), 57 },
					{ RecordTableEnumerator.Decode("", StringKey), 58 },
					{ RecordTableEnumerator.Decode("", StringKey), 59 },
					{ RecordTableEnumerator.Decode("", StringKey), 60 },
					{ RecordTableEnumerator.Decode("", StringKey), 61 },
					{ RecordTableEnumerator.Decode("", StringKey), 62 },
					{ RecordTableEnumerator.Decode("", StringKey), 63 },
					{ RecordTableEnumerator.Decode("", StringKey), 64 },
					{ RecordTableEnumerator.Decode("", StringKey), 65 },
					{ RecordTableEnumerator.Decode("", StringKey), 66 },
					{ RecordTableEnumerator.Decode("", StringKey), 67 },
					{ RecordTableEnumerator.Decode("", StringKey), 68 },
					{ RecordTableEnumerator.Decode("", StringKey), 69 },
					{ RecordTableEnumerator.Decode("", StringKey), 70 },
					{ RecordTableEnumerator.Decode("", StringKey), 71 },
					{ RecordTableEnumerator.Decode("", StringKey), 72 },
					{ RecordTableEnumerator.Decode("", StringKey), 73 },
					{ RecordTableEnumerator.Decode("", StringKey), 74 },
					{ RecordTableEnumerator.Decode("", StringKey), 75 },
					{ RecordTableEnumerator.Decode("", StringKey), 76 },
					{ RecordTableEnumerator.Decode("", StringKey), 77 },
					{ RecordTableEnumerator.Decode("", StringKey), 78 },
					{ RecordTableEnumerator.Decode("", StringKey), 79 },
					{ RecordTableEnumerator.Decode("", StringKey), 80 },
					{ RecordTableEnumerator.Decode("", StringKey), 81 },
					{ RecordTableEnumerator.Decode("", StringKey), 82 },
					{ RecordTableEnumerator.Decode("", StringKey), 83 },
					{ RecordTableEnumerator.Decode("", StringKey), 84 },
					{ RecordTableEnumerator.Decode("", StringKey), 85 },
					{ RecordTableEnumerator.Decode("", StringKey), 86 },
					{ RecordTableEnumerator.Decode("", StringKey), 87 },
					{ RecordTableEnumerator.Decode("", StringKey), 88 },
					{ RecordTableEnumerator.Decode("", StringKey), 89 },
					{ RecordTableEnumerator.Decode("", StringKey), 90 },
					{ RecordTableEnumerator.Decode("", StringKey), 91 },
					{ RecordTableEnumerator.Decode("", StringKey), 92 },
					{ RecordTableEnumerator.Decode("", StringKey), 93 },
					{ RecordTableEnumerator.Decode("", StringKey), 94 },
					{ RecordTableEnumerator.Decode("", StringKey), 95 },
					{ RecordTableEnumerator.Decode("", StringKey), 96 },
					{ RecordTableEnumerator.Decode("", StringKey), 97 },
					{ RecordTableEnumerator.Decode("", StringKey), 98 },
					{ RecordTableEnumerator.Decode("", StringKey), 99 },
					{ RecordTableEnumerator.Decode("", StringKey), 100 },
					{ RecordTableEnumerator.Decode("", StringKey), 101 },
					{ RecordTableEnumerator.Decode("", StringKey), 102 },
					{ RecordTableEnumerator.Decode("", StringKey), 103 },
					{ RecordTableEnumerator.Decode("", StringKey), 104 },
					{ RecordTableEnumerator.Decode("", StringKey), 105 },
					{ RecordTableEnumerator.Decode("", StringKey), 106 },
					{ RecordTableEnumerator.Decode("", StringKey), 107 },
					{ RecordTableEnumerator.Decode("", StringKey), 108 },
					{ RecordTableEnumerator.Decode("", StringKey), 109 },
					{ RecordTableEnumerator.Decode("", StringKey), 110 },
					{ RecordTableEnumerator.Decode("", StringKey), 111 },
					{ RecordTableEnumerator.Decode("", StringKey), 112 },
					{ RecordTableEnumerator.Decode("", StringKey), 113 },
					{ RecordTableEnumerator.Decode("", StringKey), 114 },
					{ RecordTableEnumerator.Decode("", StringKey), 115 },
					{ RecordTableEnumerator.Decode("", StringKey), 116 },
					{ RecordTableEnumerator.Decode("", StringKey), 117 },
					{ RecordTableEnumerator.Decode("", StringKey), 118 },
					{ RecordTableEnumerator.Decode("", StringKey), 119 },
					{ RecordTableEnumerator.Decode("", StringKey), 120 },
					{ RecordTableEnumerator.Decode("", StringKey), 121 },
					{ RecordTableEnumerator.Decode("", StringKey), 122 },
					{ RecordTableEnumerator.Decode("", StringKey), 123 },
					{ RecordTableEnumerator.Decode("", StringKey), 124 },
					{ RecordTableEnumerator.Decode("", StringKey), 125 },
					{ RecordTableEnumerator.Decode("", StringKey), 126 },
					{ RecordTableEnumerator.Decode("", StringKey), 127 },
					{ RecordTableEnumerator.Decode("", StringKey), 128 },
					{ RecordTableEnumerator.Decode("", StringKey), 129 },
					{ RecordTableEnumerator.Decode("", StringKey), 130 },
					{ RecordTableEnumerator.Decode("", StringKey), 131 },
					{ RecordTableEnumerator.Decode("", StringKey), 132 },
					{ RecordTableEnumerator.Decode("", StringKey), 133 },
					{ RecordTableEnumerator.Decode("", StringKey), 134 },
					{ RecordTableEnumerator.Decode("", StringKey), 135 },
					{ RecordTableEnumerator.Decode("", StringKey), 136 },
					{ RecordTableEnumerator.Decode("", StringKey), 137 },
					{ RecordTableEnumerator.Decode("", StringKey), 138 },
					{ RecordTableEnumerator.Decode("", StringKey), 139 },
					{ RecordTableEnumerator.Decode("", StringKey), 140 },
					{ RecordTableEnumerator.Decode("", StringKey), 141 },
					{ RecordTableEnumerator.Decode("", StringKey), 142 },
					{ RecordTableEnumerator.Decode("", StringKey), 143 },
					{ RecordTableEnumerator.Decode("", StringKey), 144 },
					{ RecordTableEnumerator.Decode("", StringKey), 145 },
					{ RecordTableEnumerator.Decode("", StringKey), 146 },
					{ RecordTableEnumerator.Decode("", StringKey), 147 },
					{ RecordTableEnumerator.Decode("", StringKey), 148 },
					{ RecordTableEnumerator.Decode("", StringKey), 149 },
					{ RecordTableEnumerator.Decode("", StringKey), 150 },
					{ RecordTableEnumerator.Decode("", StringKey), 151 },
					{ RecordTableEnumerator.Decode("", StringKey), 152 },
					{ RecordTableEnumerator.Decode("", StringKey), 153 },
					{ RecordTableEnumerator.Decode("", StringKey), 154 },
					{ RecordTableEnumerator.Decode("", StringKey), 155 },
					{ RecordTableEnumerator.Decode("", StringKey), 156 },
					{ RecordTableEnumerator.Decode("", StringKey), 157 },
					{ RecordTableEnumerator.Decode("", StringKey), 158 },
					{ RecordTableEnumerator.Decode("", StringKey), 159 },
					{ RecordTableEnumerator.Decode("", StringKey), 160 },
					{ RecordTableEnumerator.Decode("", StringKey), 161 },
					{ RecordTableEnumerator.Decode("", StringKey), 162 },
					{ RecordTableEnumerator.Decode("", StringKey), 163 },
					{ RecordTableEnumerator.Decode("", StringKey), 164 },
					{ RecordTableEnumerator.Decode("", StringKey), 165 },
					{ RecordTableEnumerator.Decode("", StringKey), 166 },
					{ RecordTableEnumerator.Decode("", StringKey), 167 },
					{ RecordTableEnumerator.Decode("", StringKey), 168 },
					{ RecordTableEnumerator.Decode("", StringKey), 169 },
					{ RecordTableEnumerator.Decode("", StringKey), 170 },
					{ RecordTableEnumerator.Decode("", StringKey), 171 },
					{ RecordTableEnumerator.Decode("", StringKey), 172 },
					{ RecordTableEnumerator.Decode("", StringKey), 173 },
					{ RecordTableEnumerator.Decode("", StringKey), 174 },
					{ RecordTableEnumerator.Decode("", StringKey), 175 },
					{ RecordTableEnumerator.Decode("", StringKey), 176 },
					{ RecordTableEnumerator.Decode("", StringKey), 177 },
					{ RecordTableEnumerator.Decode("", StringKey), 178 },
					{ RecordTableEnumerator.Decode("", StringKey), 179 },
					{ RecordTableEnumerator.Decode("", StringKey), 180 },
					{ RecordTableEnumerator.Decode("", StringKey), 181 },
					{ RecordTableEnumerator.Decode("", StringKey), 182 },
					{ RecordTableEnumerator.Decode("", StringKey), 183 },
					{ RecordTableEnumerator.Decode("", StringKey), 184 },
					{ RecordTableEnumerator.Decode("", StringKey), 185 },
					{ RecordTableEnumerator.Decode("", StringKey), 186 },
					{ RecordTableEnumerator.Decode("", StringKey), 187 },
					{ RecordTableEnumerator.Decode("", StringKey), 188 },
					{ RecordTableEnumerator.Decode("", StringKey), 189 },
					{ RecordTableEnumerator.Decode("", StringKey), 190 },
					{ RecordTableEnumerator.Decode("", StringKey), 191 },
					{ RecordTableEnumerator.Decode("", StringKey), 192 },
					{ RecordTableEnumerator.Decode("", StringKey), 193 },
					{ RecordTableEnumerator.Decode("", StringKey), 194 },
					{ RecordTableEnumerator.Decode("", StringKey), 195 },
					{ RecordTableEnumerator.Decode("", StringKey), 196 },
					{ RecordTableEnumerator.Decode("", StringKey), 197 },
					{ RecordTableEnumerator.Decode("", StringKey), 198 },
					{ RecordTableEnumerator.Decode("", StringKey), 199 },
					{ RecordTableEnumerator.Decode("", StringKey), 200 },
					{ RecordTableEnumerator.Decode("", StringKey), 201 },
					{ RecordTableEnumerator.Decode("", StringKey), 202 },
					{ RecordTableEnumerator.Decode("", StringKey), 203 },
					{ RecordTableEnumerator.Decode("", StringKey), 204 },
					{ RecordTableEnumerator.Decode("", StringKey), 205 },
					{ RecordTableEnumerator.Decode("", StringKey), 206 },
					{ RecordTableEnumerator.Decode("", StringKey), 207 },
					{ RecordTableEnumerator.Decode("", StringKey), 208 },
					{ RecordTableEnumerator.Decode("", StringKey), 209 },
					{ RecordTableEnumerator.Decode("", StringKey), 210 },
					{ RecordTableEnumerator.Decode("", StringKey), 211 },
					{ RecordTableEnumerator.Decode("", StringKey), 212 },
					{ RecordTableEnumerator.Decode("", StringKey), 213 },
					{ RecordTableEnumerator.Decode("", StringKey), 214 },
					{ RecordTableEnumerator.Decode("", StringKey), 215 },
					{ RecordTableEnumerator.Decode("", StringKey), 216 },
					{ RecordTableEnumerator.Decode("", StringKey), 217 },
					{ RecordTableEnumerator.Decode("", StringKey), 218 },
					{ RecordTableEnumerator.Decode("", StringKey), 219 },
					{ RecordTableEnumerator.Decode("", StringKey), 220 },
					{ RecordTableEnumerator.Decode("", StringKey), 221 },
					{ RecordTableEnumerator.Decode("", StringKey), 222 },
					{ RecordTableEnumerator.Decode("", StringKey), 223 },
					{ RecordTableEnumerator.Decode("", StringKey), 224 },
					{ RecordTableEnumerator.Decode("", StringKey), 225 },
					{ RecordTableEnumerator.Decode("", StringKey), 226 },
					{ RecordTableEnumerator.Decode("", StringKey), 227 },
					{ RecordTableEnumerator.Decode("", StringKey), 228 },
					{ RecordTableEnumerator.Decode("", StringKey), 229 },
					{ RecordTableEnumerator.Decode("", StringKey), 230 },
					{ RecordTableEnumerator.Decode("", StringKey), 231 },
					{ RecordTableEnumerator.Decode("", StringKey), 232 },
					{ RecordTableEnumerator.Decode("", StringKey), 233 },
					{ RecordTableEnumerator.Decode("", StringKey), 234 },
					{ RecordTableEnumerator.Decode("", StringKey), 235 },
					{ RecordTableEnumerator.Decode("", StringKey), 236 },
					{ RecordTableEnumerator.Decode("", StringKey), 237 },
					{ RecordTableEnumerator.Decode("", StringKey), 238 },
					{ RecordTableEnumerator.Decode("", StringKey), 239 },
					{ RecordTableEnumerator.Decode("", StringKey), 240 },
					{ RecordTableEnumerator.Decode("", StringKey), 241 },
					{ RecordTableEnumerator.Decode("", StringKey), 242 },
					{ RecordTableEnumerator.Decode("", StringKey), 243 },
					{ RecordTableEnumerator.Decode("", StringKey), 244 },
					{ RecordTableEnumerator.Decode("", StringKey), 245 },
					{ RecordTableEnumerator.Decode("", StringKey), 246 },
					{ RecordTableEnumerator.Decode("", StringKey), 247 },
					{ RecordTableEnumerator.Decode("", StringKey), 248 },
					{ RecordTableEnumerator.Decode("", StringKey), 249 },
					{ RecordTableEnumerator.Decode("", StringKey), 250 },
					{ RecordTableEnumerator.Decode("", StringKey), 251 },
					{ RecordTableEnumerator.Decode("", StringKey), 252 },
					{ RecordTableEnumerator.Decode("", StringKey), 253 },
					{ RecordTableEnumerator.Decode("", StringKey), 254 },
					{ RecordTableEnumerator.Decode("", StringKey), 255 },
					{ RecordTableEnumerator.Decode("", StringKey), 256 },
					{ RecordTableEnumerator.Decode("", StringKey), 257 },
					{ RecordTableEnumerator.Decode("", StringKey), 258 },
					{ RecordTableEnumerator.Decode("", StringKey), 259 },
					{ RecordTableEnumerator.Decode("", StringKey), 260 },
					{ RecordTableEnumerator.Decode("", StringKey), 261 },
					{ RecordTableEnumerator.Decode("", StringKey), 262 },
					{ RecordTableEnumerator.Decode("", StringKey), 263 },
					{ RecordTableEnumerator.Decode("", StringKey), 264 },
					{ RecordTableEnumerator.Decode("", StringKey), 265 },
					{ RecordTableEnumerator.Decode("", StringKey), 266 },
					{ RecordTableEnumerator.Decode("", StringKey), 267 },
					{ RecordTableEnumerator.Decode("", StringKey), 268 },
					{ RecordTableEnumerator.Decode("", StringKey), 269 },
					{ RecordTableEnumerator.Decode("", StringKey), 270 },
					{ RecordTableEnumerator.Decode("", StringKey), 271 },
					{ RecordTableEnumerator.Decode("", StringKey), 272 },
					{ RecordTableEnumerator.Decode("", StringKey), 273 },
					{ RecordTableEnumerator.Decode("", StringKey), 274 },
					{ RecordTableEnumerator.Decode("", StringKey), 275 },
					{ RecordTableEnumerator.Decode("", StringKey), 276 },
					{ RecordTableEnumerator.Decode("", StringKey), 277 },
					{ RecordTableEnumerator.Decode("", StringKey), 278 },
					{ RecordTableEnumerator.Decode("", StringKey), 279 },
					{ RecordTableEnumerator.Decode("", StringKey), 280 },
					{ RecordTableEnumerator.Decode("", StringKey), 281 },
					{ RecordTableEnumerator.Decode("", StringKey), 282 },
					{ RecordTableEnumerator.Decode("", StringKey), 283 },
					{ RecordTableEnumerator.Decode("", StringKey), 284 },
					{ RecordTableEnumerator.Decode("", StringKey), 285 },
					{ RecordTableEnumerator.Decode("", StringKey), 286 },
					{ RecordTableEnumerator.Decode("", StringKey), 287 },
					{ RecordTableEnumerator.Decode("", StringKey), 288 },
					{ RecordTableEnumerator.Decode("", StringKey), 289 },
					{ RecordTableEnumerator.Decode("", StringKey), 290 },
					{ RecordTableEnumerator.Decode("", StringKey), 291 },
					{ RecordTableEnumerator.Decode("", StringKey), 292 },
					{ RecordTableEnumerator.Decode("", StringKey), 293 },
					{ RecordTableEnumerator.Decode("", StringKey), 294 },
					{ RecordTableEnumerator.Decode("", StringKey), 295 },
					{ RecordTableEnumerator.Decode("", StringKey), 296 },
					{ RecordTableEnumerator.Decode("", StringKey), 297 },
					{ RecordTableEnumerator.Decode("", StringKey), 298 },
					{ RecordTableEnumerator.Decode("", StringKey), 299 },
					{ RecordTableEnumerator.Decode("", StringKey), 300 },
					{ RecordTableEnumerator.Decode("", StringKey), 301 },
					{ RecordTableEnumerator.Decode("", StringKey), 302 },
					{ RecordTableEnumerator.Decode("", StringKey), 303 },
					{ RecordTableEnumerator.Decode("", StringKey), 304 },
					{ RecordTableEnumerator.Decode("", StringKey), 305 },
					{ RecordTableEnumerator.Decode("", StringKey), 306 },
					{ RecordTableEnumerator.Decode("", StringKey), 307 },
					{ RecordTableEnumerator.Decode("", StringKey), 308 },
					{ RecordTableEnumerator.Decode("", StringKey), 309 },
					{ RecordTableEnumerator.Decode("", StringKey), 310 },
					{ RecordTableEnumerator.Decode("", StringKey), 311 },
					{ RecordTableEnumerator.Decode("", StringKey), 312 },
					{ RecordTableEnumerator.Decode("", StringKey), 313 },
					{ RecordTableEnumerator.Decode("", StringKey), 314 },
					{ RecordTableEnumerator.Decode("", StringKey), 315 },
					{ RecordTableEnumerator.Decode("", StringKey), 316 },
					{ RecordTableEnumerator.Decode("", StringKey), 317 },
					{ RecordTableEnumerator.Decode("", StringKey), 318 },
					{ RecordTableEnumerator.Decode("", StringKey), 319 },
					{ RecordTableEnumerator.Decode("", StringKey), 320 },
					{ RecordTableEnumerator.Decode("", StringKey), 321 },
					{ RecordTableEnumerator.Decode("", StringKey), 322 },
					{ RecordTableEnumerator.Decode("", StringKey), 323 },
					{ RecordTableEnumerator.Decode("", StringKey), 324 },
					{ RecordTableEnumerator.Decode("", StringKey), 325 },
					{ RecordTableEnumerator.Decode("", StringKey), 326 },
					{ RecordTableEnumerator.Decode("", StringKey), 327 },
					{ RecordTableEnumerator.Decode("", StringKey), 328 },
					{ RecordTableEnumerator.Decode("", StringKey), 329 },
					{ RecordTableEnumerator.Decode("", StringKey), 330 },
					{ RecordTableEnumerator.Decode("", StringKey), 331 },
					{ RecordTableEnumerator.Decode("", StringKey), 332 },
					{ RecordTableEnumerator.Decode("", StringKey), 333 },
					{ RecordTableEnumerator.Decode("", StringKey), 334 },
					{ RecordTableEnumerator.Decode("", StringKey), 335 },
					{ RecordTableEnumerator.Decode("", StringKey), 336 },
					{ RecordTableEnumerator.Decode("", StringKey), 337 },
					{ RecordTableEnumerator.Decode("", StringKey), 338 },
					{ RecordTableEnumerator.Decode("", StringKey), 339 },
					{ RecordTableEnumerator.Decode("", StringKey), 340 },
					{ RecordTableEnumerator.Decode("", StringKey), 341 },
					{ RecordTableEnumerator.Decode("", StringKey), 342 },
					{ RecordTableEnumerator.Decode("", StringKey), 343 },
					{ RecordTableEnumerator.Decode("", StringKey), 344 },
					{ RecordTableEnumerator.Decode("", StringKey), 345 },
					{ RecordTableEnumerator.Decode("", StringKey), 346 },
					{ RecordTableEnumerator.Decode("", StringKey), 347 }
				};
			}

			// Holds the table index for the name, and is only meaningful when TryGetValue returns
			// true.
			int functionIndex;
			// On a miss the switch is skipped entirely and control falls to the custom-resolver
			// code below. An unknown name is not treated as an error until that code finds no
			// resolver.
			if (LookupTables.FunctionIndexes.TryGetValue(functionName, out functionIndex))
			{
				// Every index from 0 to 347 has a case, and every case returns, so a name found in
				// the table never reaches the fallback. Several indexes share one handler, for
				// example 1 and 2, or 73 through 83. Such a handler gets the same node for each of
				// those names, so any behaviour that must differ between them has to come from the
				// node itself.
				switch (functionIndex)
				{
					case 0:
						return EvaluateAbs(node, cell);
					case 1:
					case 2:
						return EvaluateRateArguments(node, cell);
					case 3:
						return EvaluateText(node, cell);
					case 4:
						return EvaluateCountValues(node, cell);
					case 5:
						return EvaluateAcos(node, cell);
					case 6:
						return EvaluateAcosh(node, cell);
					case 7:
					case 8:
						// Evaluate is the shared handler for the largest group of indexes,
						// including 7, 8, 22 to 31, 48, 51, 62 to 69 and many later ones. It
						// receives only node and cell, like most branches.
						return Evaluate(node, cell);
					case 9:
						return GetArgumentCount(node, cell);
					case 10:
						return EvaluateAsin(node, cell);
					case 11:
						return EvaluateAsinh(node, cell);
					case 12:
						return EvaluateAtan(node, cell);
					case 13:
						return EvaluateAtan2(node, cell);
					case 14:
						return EvaluateAtanh(node, cell);
					case 15:
						// BuildArgumentArray is reached from many indexes and differs only in its
						// four flags. Index 15 passes all false. Indexes 92, 133, 179, 213, 278,
						// 297, 327 and 329 pass true, true, true, false. Indexes 286, 288, 328 and
						// 330 pass false, false, true, false.
						return BuildArgumentArray(node, cell, false, false, false, false);
					case 16:
					case 17:
						return EvaluateAverage(node, cell);
					case 18:
					case 19:
						// BuildLookupTable is shared by indexes 18, 19, 59 and 293, with no extra
						// argument to tell them apart.
						return BuildLookupTable(node, cell);
					case 20:
					case 21:
						return EvaluatePositionalArguments(node, cell);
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
						return Evaluate(node, cell);
					case 32:
						return EvaluateFiveArgumentFunctionWithRef(node, cell);
					case 33:
						return EvaluateFiveArgumentFunctionAlt(node, cell);
					case 34:
						return EvaluateArrayFourArguments(node, cell);
					case 35:
						return EvaluateExpression(node, cell);
					case 36:
						return EvaluateDivision2(node, cell);
					case 37:
						return CoerceValue(node, cell);
					case 38:
						return EvaluateCountedPair(node, cell);
					case 39:
						return EvaluateCountedPairReversed(node, cell);
					case 40:
						// EvaluateArgumentList gets 2 here and at index 207, and 1 at indexes 199
						// and 205. That number is the only thing distinguishing those calls.
						return EvaluateArgumentList(node, cell, 2);
					case 41:
						return EvaluateFunctionCall(node, cell);
					case 42:
						return EvaluateScalarArgument(node, cell);
					case 43:
						return EvaluateCharCode(node, cell);
					case 44:
					case 45:
						return EvaluateRowIndex(node, cell);
					case 46:
					case 47:
						return EvaluateSingleArgument(node, cell);
					case 48:
						return Evaluate(node, cell);
					case 49:
						return EvaluateTextArguments(node, cell);
					case 50:
						return ConcatenateArguments(node, cell);
					case 51:
						return Evaluate(node, cell);
					case 52:
						return EvaluateMixedArguments(node, cell);
					case 53:
						return EvaluateArrayPair(node, cell);
					case 54:
						return EvaluateCos(node, cell);
					case 55:
						return EvaluateCosh(node, cell);
					case 56:
						return SumArguments(node, cell);
					case 57:
						return CountArguments(node, cell);
					case 58:
						return EvaluateNumericArgument(node, cell);
					case 59:
						return BuildLookupTable(node, cell);
					case 60:
					case 61:
						return EvaluateNamedArguments(node, cell);
					case 62:
					case 63:
					case 64:
					case 65:
					case 66:
					case 67:
					case 68:
					case 69:
						return Evaluate(node, cell);
					case 70:
						// EvaluateFunction is called with the number 2 (indexes 70, 161, 280, 289,
						// 298 to 300), with 1 (206, 238, 315, 347), or with false or true (201,
						// 202). Those last arguments are the only difference between the calls.
						return EvaluateFunction(node, cell, 2);
					case 71:
						return Evaluate(node, cell);
					case 72:
						// EvaluateArray gets true only for index 72. Indexes 73 through 83 all
						// pass false.
						return EvaluateArray(node, cell, true);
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
						return EvaluateArray(node, cell, false);
					case 84:
						return EvaluateDateArgument(node, cell);
					case 85:
						return DateDifference(node, cell);
					case 86:
						return BuildArrayResult(node, cell);
					case 87:
						return FindText(node, cell, 0);
					case 88:
						return EvaluateWithDefaults(node, cell);
					case 89:
						return EvaluateNumericArguments4(node, cell);
					case 90:
					case 91:
						return Evaluate(node, cell);
					case 92:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 93:
						return EvaluateNumericArguments(node, cell);
					case 94:
						return Evaluate(node, cell);
					case 95:
					case 96:
						return FormatNumberText(node, cell);
					case 97:
					case 98:
						return Evaluate(node, cell);
					case 99:
						return Evaluate(node, cell);
					case 100:
						// Passes the node's own name string as the third argument. Indexes 134 to
						// 136 and 141 to 155 pass the number 1 or 2 instead, and index 335 passes
						// a decoded constant name.
						return EvaluateNamedFunction(node, cell, node.Name);
					case 101:
						return Evaluate(node, cell);
					case 102:
						return EvaluateDateOffset(node, cell);
					case 103:
					case 104:
						return Evaluate(node, cell);
					case 105:
						return LookupStringArgument(node, cell);
					case 106:
						return EvaluateCondition(node, cell);
					case 107:
						return EvaluateExp(node, cell);
					case 108:
						return EvaluateArrayThreeArguments(node, cell);
					case 109:
						return Evaluate(node, cell);
					case 110:
						return Evaluate(node, cell);
					case 111:
						return Evaluate(node, cell);
					case 112:
						// Returns a boxed false without reading node or cell. Index 317 likewise
						// returns true, so arguments written after either name are never
						// evaluated.
						return false;
					case 113:
						return EvaluateTripleValues(node, cell);
					case 114:
						return EvaluatePair(node, cell);
					case 115:
						// FindText is reached with numbers 0 to 5 (indexes 87, 210, 340, 322, 323,
						// 324) and with false or true (indexes 115, 116). These calls differ only
						// in that last argument.
						return FindText(node, cell, false);
					case 116:
						return FindText(node, cell, true);
					case 117:
						return EvaluateTripleValuesAlternate(node, cell);
					case 118:
					case 119:
						return Evaluate(node, cell);
					case 120:
						return EvaluateBuiltin1(node, cell);
					case 121:
						return EvaluateMod(node, cell);
					case 122:
						return EvaluateTwoArrayFormula(node, cell);
					case 123:
						return EvaluateFiveArgumentFunction(node, cell);
					case 124:
						return EvaluateOperand2(node, cell);
					case 125:
						return EvaluateFourArgumentFunction(node, cell);
					case 126:
						return EvaluateThreeArgumentFunction(node, cell);
					case 127:
						return EvaluateMedian(node, cell);
					case 128:
						// EvaluateMedian is shared by indexes 127, 128, 181 and 211, with no extra
						// argument.
						return EvaluateMedian(node, cell);
					case 129:
						return EvaluateFunctionArguments(node, cell);
					case 130:
						return GeometricMean(node, cell);
					case 131:
						return Evaluate(node, cell);
					case 132:
						return EvaluateLogMatrix(node, cell);
					case 133:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 134:
					case 135:
					case 136:
						return EvaluateNamedFunction(node, cell, 1);
					case 137:
						// Delegates to FunctionEvaluator, passing this evaluator together with the
						// node and cell. Index 332 does the same with FormulaLookupEvaluator.
						return FunctionEvaluator.EvaluateFunction(this, node, cell);
					case 138:
						return EvaluateText2(node, cell);
					case 139:
						return Evaluate(node, cell);
					case 140:
						return EvaluateArray3(node, cell);
					case 141:
					case 142:
					case 143:
					case 144:
					case 145:
						return EvaluateNamedFunction(node, cell, 1);
					case 146:
						return EvaluateNamedFunction(node, cell, 2);
					case 147:
					case 148:
					case 149:
					case 150:
					case 151:
					case 152:
					case 153:
					case 154:
						return EvaluateNamedFunction(node, cell, 1);
					case 155:
						return EvaluateNamedFunction(node, cell, 2);
					case 156:
					case 157:
						// Both indexes 156 and 157 pass the same fixed 255 to EvaluateStringList.
						return EvaluateStringList(node, cell, 255);
					case 158:
						return EvaluateBuiltin2(node, cell);
					case 159:
						return EvaluateBuiltin3(node, cell);
					case 160:
						return EvaluateBuiltin4(node, cell);
					case 161:
						return EvaluateFunction(node, cell, 2);
					case 162:
						return Evaluate(node, cell);
					case 163:
						return EvaluateNumericArguments2(node, cell);
					case 164:
						return EvaluateArrayArguments2(node, cell);
					case 165:
						return IsArrayOrNumericArgument(node, cell);
					case 166:
					case 167:
						// LookupStringArgument serves indexes 105, 166, 167, 172, 175, 178, 214
						// and 321, each with only node and cell.
						return LookupStringArgument(node, cell);
					case 168:
						return EvaluateMatrixArgument(node, cell);
					case 169:
					case 170:
						return EvaluateSelectedArgument(node, cell);
					case 171:
						return IsValueTwo(node, cell);
					case 172:
						return LookupStringArgument(node, cell);
					case 173:
						return IsNonTextArgument(node, cell);
					case 174:
						return IsNullArgument(node, cell);
					case 175:
						return LookupStringArgument(node, cell);
					case 176:
						return Evaluate(node, cell);
					case 177:
						return IsReferenceArgument(node, cell);
					case 178:
						return LookupStringArgument(node, cell);
					case 179:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 180:
						return EvaluateRankedValue(node, cell, false);
					case 181:
						return EvaluateMedian(node, cell);
					case 182:
						// EvaluateAtan2 and EvaluateAtan are also called without a flag, for
						// indexes 13 and 12. The calls at 182 to 185 add false or true.
						return EvaluateAtan2(node, cell, false);
					case 183:
						return EvaluateAtan2(node, cell, true);
					case 184:
						return EvaluateAtan(node, cell, false);
					case 185:
						return EvaluateAtan(node, cell, true);
					case 186:
						return EvaluateTableFormula(node, cell);
					case 187:
						return EvaluateLog(node, cell);
					case 188:
						return Evaluate(node, cell);
					case 189:
						return EvaluateLog10(node, cell);
					case 190:
						return EvaluateMatrixFormula(node, cell);
					case 191:
					case 192:
						return Evaluate(node, cell);
					case 193:
						return EvaluateLookup(node, cell);
					case 194:
						return FormatTextCase(node, cell, false);
					case 195:
						return EvaluateBuiltin5(node, cell);
					case 196:
						return EvaluateBuiltin6(node, cell);
					case 197:
						return EvaluateBuiltin7(node, cell);
					case 198:
						return EvaluateMatrixAsArray(node, cell);
					case 199:
						return EvaluateArgumentList(node, cell, 1);
					case 200:
						return Evaluate(node, cell);
					case 201:
						return EvaluateFunction(node, cell, false);
					case 202:
						return EvaluateFunction(node, cell, true);
					case 203:
						return EvaluateBuiltin8(node, cell);
					case 204:
						return EvaluateBuiltin9(node, cell);
					case 205:
						return EvaluateArgumentList(node, cell, 1);
					case 206:
						return EvaluateFunction(node, cell, 1);
					case 207:
						return EvaluateArgumentList(node, cell, 2);
					case 208:
						return EvaluateBuiltin10(node, cell);
					case 209:
						return EvaluateValueArgument(node, cell);
					case 210:
						return FindText(node, cell, 1);
					case 211:
						return EvaluateMedian(node, cell);
					case 212:
						return EvaluateBuiltin11(node, cell);
					case 213:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 214:
						return LookupStringArgument(node, cell);
					case 215:
						// Returns the not-available error directly, without evaluating any
						// argument, so an error inside an argument of this function is not
						// reported for it.
						return ErrorValue.NotAvailable;
					case 216:
						return Evaluate(node, cell);
					case 217:
						return EvaluateBuiltin12(node, cell);
					case 218:
						return EvaluateTruthiness(node, cell);
					case 219:
						// Reads the clock on each call, so the value changes from one
						// recalculation to the next. Index 320 returns DateTime.Today, the same
						// local date with its time set to midnight. Both return a DateTime, not a
						// number.
						return DateTime.Now;
					case 220:
						return Evaluate(node, cell);
					case 221:
						return EvaluateTripleNumericFunction(node, cell);
					case 222:
						return EvaluateSingleNumericFunctionAlt(node, cell);
					case 223:
						return EvaluateFlaggedNumericFunction(node, cell);
					case 224:
						return EvaluateSingleNumericFunction(node, cell);
					case 225:
						return EvaluateFiveNumericFunctionThird(node, cell);
					case 226:
						return EvaluateNetPresentValue(node, cell);
					case 227:
					case 228:
					case 229:
					case 230:
						return Evaluate(node, cell);
					case 231:
					case 232:
					case 233:
					case 234:
						return Evaluate(node, cell);
					case 235:
						return EvaluateOperand4(node, cell);
					case 236:
						return ContainsTrueValue(node, cell);
					case 237:
						return EvaluateVectorPair(node, cell);
					case 238:
						return EvaluateFunction(node, cell, 1);
					case 239:
						return EvaluateBinaryOperation(node, cell);
					case 240:
						return Evaluate(node, cell);
					case 241:
						// Returns Math.PI as a boxed double and ignores any arguments.
						return Math.PI;
					case 242:
						return EvaluateQuadNumericFunction(node, cell);
					case 243:
						return EvaluateSum2(node, cell);
					case 244:
					case 245:
					case 246:
						return Evaluate(node, cell);
					case 247:
						return EvaluateNumericArguments3(node, cell);
					case 248:
						return EvaluateValues(node, cell);
					case 249:
						return ConvertTextCase(node, cell);
					case 250:
						return EvaluateFiveNumericFunctionAlt(node, cell);
					case 251:
						return EvaluateSeriesStatistic(node, cell);
					case 252:
						return EvaluateFiveNumericFunction(node, cell);
					case 253:
						return Evaluate(node, cell);
					case 254:
						return EvaluateTwoArguments(node, cell);
					case 255:
						return Evaluate(node, cell);
					case 256:
						// A new Random is created on each call and a single NextDouble value is
						// returned. That value is at least 0 and below 1, and no generator state
						// is kept between calls.
						Random random = new Random();
						return random.NextDouble();
					case 257:
						return Evaluate(node, cell);
					case 258:
						return EvaluateStatistic(node, cell);
					case 259:
						return EvaluateMoments(node, cell);
					case 260:
						return Evaluate(node, cell);
					case 261:
						return BuildMatrix(node, cell);
					case 262:
						return ReplaceText(node, cell, false);
					case 263:
						return ReplaceText(node, cell, true);
					case 264:
						return RepeatText(node, cell);
					case 265:
						return EvaluateSqrt(node, cell, false);
					case 266:
						return EvaluateSqrt(node, cell, true);
					case 267:
						return Evaluate(node, cell);
					case 268:
						// ResolveArgumentReferences receives 0, -1 or 1 for indexes 268, 269 and
						// 270 respectively.
						return ResolveArgumentReferences(node, cell, 0);
					case 269:
						return ResolveArgumentReferences(node, cell, -1);
					case 270:
						return ResolveArgumentReferences(node, cell, 1);
					case 271:
						return EvaluateArrayPair2(node, cell);
					case 272:
						return SearchTextUpper(node, cell, false);
					case 273:
						return SearchTextUpper(node, cell, true);
					case 274:
						return EvaluateInterpolation(node, cell);
					case 275:
						return EvaluateSign(node, cell);
					case 276:
						return EvaluateSin(node, cell);
					case 277:
						return EvaluateSinh(node, cell);
					case 278:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 279:
						return EvaluateDivision(node, cell);
					case 280:
						return EvaluateFunction(node, cell, 2);
					case 281:
						return EvaluateRankedValue(node, cell, true);
					case 282:
						return EvaluateSqrt(node, cell);
					case 283:
						return Evaluate(node, cell);
					case 284:
						return Evaluate(node, cell);
					case 285:
						return SampleStandardDeviation(node, cell);
					case 286:
						return BuildArgumentArray(node, cell, false, false, true, false);
					case 287:
						return PopulationStandardDeviation(node, cell);
					case 288:
						return BuildArgumentArray(node, cell, false, false, true, false);
					case 289:
						return EvaluateFunction(node, cell, 2);
					case 290:
						return SubstituteText(node, cell);
					case 291:
						return EvaluateFunction2(node, cell);
					case 292:
						return SumNumericValues(node, cell);
					case 293:
						return BuildLookupTable(node, cell);
					case 294:
					case 295:
						// BuildNamedArguments is shared by indexes 294 and 295.
						return BuildNamedArguments(node, cell);
					case 296:
						return EvaluateTensor(node, cell);
					case 297:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 298:
					case 299:
					case 300:
						return EvaluateFunction(node, cell, 2);
					case 301:
						return EvaluateSeriesTerm(node, cell);
					case 302:
						return EvaluateSingleArgument2(node, cell);
					case 303:
					case 304:
					case 305:
						return Evaluate(node, cell);
					case 306:
						return EvaluateTan(node, cell);
					case 307:
						return EvaluateTanh(node, cell);
					case 308:
						return EvaluateThreeArgumentIntFunction(node, cell);
					case 309:
						return ConvertOperand(node, cell);
					case 310:
						return EvaluateTimeFraction(node, cell);
					case 311:
						return CoerceDateValue(node, cell);
					case 312:
						return EvaluateOptionalPair(node, cell);
					case 313:
						return EvaluateArrayArgument(node, cell);
					case 314:
						return TrimArrayStrings(node, cell);
					case 315:
						return EvaluateFunction(node, cell, 1);
					case 316:
						return EvaluateScaledMatrix(node, cell);
					case 317:
						return true;
					case 318:
						return EvaluateRounding(node, cell);
					case 319:
						return EvaluateStatisticsFormula(node, cell);
					case 320:
						return DateTime.Today;
					case 321:
						return LookupStringArgument(node, cell);
					case 322:
						return FindText(node, cell, 3);
					case 323:
						return FindText(node, cell, 4);
					case 324:
						return FindText(node, cell, 5);
					case 325:
						return FormatTextCase(node, cell, true);
					case 326:
						return NormalizeValue(node, cell);
					case 327:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 328:
						return BuildArgumentArray(node, cell, false, false, true, false);
					case 329:
						return BuildArgumentArray(node, cell, true, true, true, false);
					case 330:
						return BuildArgumentArray(node, cell, false, false, true, false);
					case 331:
						return EvaluateDistribution(node, cell);
					case 332:
						return FormulaLookupEvaluator.EvaluateFormula(this, node, cell);
					case 333:
						return EvaluateBuiltin13(node, cell);
					case 334:
						return EvaluateBuiltin14(node, cell);
					case 335:
						// The name given to EvaluateNamedFunction here is decoded on every call,
						// with the same StringKey used for the table, and is not taken from the
						// node.
						return EvaluateNamedFunction(node, cell, RecordTableEnumerator.Decode("", StringKey));
					case 336:
					case 337:
						return ComputeMatrixResult(node, cell);
					case 338:
					case 339:
						return EvaluateArrayArguments(node, cell);
					case 340:
						return FindText(node, cell, 2);
					case 341:
					case 342:
					case 343:
						return Evaluate(node, cell);
					case 344:
					case 345:
						return EvaluateBuiltin15(node, cell);
					case 346:
						return Evaluate(node, cell);
					case 347:
						return EvaluateFunction(node, cell, 1);
					// No stored index lands here, because each one has a case above. The break
					// only closes the switch before control would reach the fallback.
					default:
						break;
				}
			}
		}

		// Fallback for a null name or a name not in the table. Without a resolver the result is
		// the name error, and nothing below runs.
		if (customFunctionResolver == null)
		{
			return ErrorValue.Name;
		}

		// Starts empty and is passed to CollectArrayResults together with results and rules, then
		// given to the resolver as its argument list.
		ArrayList arguments = new ArrayList();
		// An untyped list whose entries are identified only by position. Five entries go in, in
		// this order: application context, the workbook of the cell's sheet, the cell, results,
		// rules. Inserting or reordering an entry shifts every position after it.
		ArrayList context = new ArrayList();
		context.Add(applicationContext);
		// The workbook is reached through the cell's owning sheet, so this line dereferences cell.
		context.Add(cell.OwnerSheet().GetParentBook());
		context.Add(cell);
		// Both results and rules are created fresh on each fallback call, so nothing collected for
		// one call carries over to the next.
		ArrayList results = new ArrayList();
		RuleCollection rules = new RuleCollection();
		// Runs before the two Add calls below, so results and rules already hold whatever it
		// collected when they enter context. They are added as references, so the resolver sees
		// those same list objects.
		CollectArrayResults(node, cell, arguments, results, rules);
		context.Add(results);
		context.Add(rules);
		// The resolver receives the raw name rather than an index, so it alone decides how names
		// outside the table behave. Its return value is normalised by the type checks that follow.
		object retValue = customFunctionResolver.Calculate(node.Name, arguments, context);

		// A null result is passed through as null rather than turned into an error or an empty
		// value.
		if (retValue == null)
		{
			return retValue;
		}

		// Strings are checked for an error code before being returned as plain text.
		if (retValue is string)
		{
			bool isError = false;
			// TryParseKind sets isError and returns an ErrorValue. When the text is recognised as
			// an error, that ErrorValue is returned; otherwise the original string comes back
			// unchanged.
			ErrorValue error = CodeConverter.TryParseKind((string)retValue, out isError);
			if (isError)
			{
				return error;
			}
			return retValue;
		}

		// Only int is widened. For example, a boxed 7 becomes 7.0 as a double, while long, float
		// and decimal results pass through unchanged at the later checks.
		if (retValue is int)
		{
			return (double)(int)retValue;
		}

		// Through array covariance, a jagged object[][] and arrays such as string[] also pass this
		// test. The next check is what separates jagged arrays from flat ones.
		if (retValue is object[])
		{
			// A jagged array is taken to be already shaped as rows and is returned as it is.
			if (retValue is object[][])
			{
				return retValue;
			}
			// A flat array such as {1, 2, 3} is wrapped, so the caller receives an object[] of
			// length 1 whose single item is the original array.
			object[] wrapped = new object[1];
			wrapped[0] = retValue;
			return wrapped;
		}

		// Any other result that is not a cell range, such as a bool or a double, is returned as it
		// is.
		if (!(retValue is CellRange3))
		{
			return retValue;
		}

		// A range result is not returned as a reference. Its cells are read out below.
		CellRange3 range = (CellRange3)retValue;
		// Bounds supplies the four edges, which the call below passes in the order left, top,
		// right, bottom.
		CellBounds bounds = range.Bounds();
		// With no cell the flag defaults to false. Otherwise it comes from the calling cell, not
		// from the range.
		bool hasStyleFlag = cell != null ? cell.HasStyleFlag() : false;
		// Passes range.Workbook() rather than the book taken from the cell above. The final
		// argument is fixed to true for every call made from here.
		return ReadRangeRows(node, range.Workbook(), cell, bounds.Left, bounds.Top, bounds.Right, bounds.Bottom, hasStyleFlag, true);
	}
}
