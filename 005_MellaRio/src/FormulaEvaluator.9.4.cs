/*
 * Evaluates one function-call node of a formula and returns the value as a boxed object. The
 * function name is looked up in a table shared through FunctionNameTable.Indices, which is built
 * on first use and maps each name to an integer index. A switch on that index sends the node and
 * context to one of the class's handler methods, or returns a constant directly. Names that are
 * null or absent from the table go instead to the currentRange field's Evaluate. That call gets
 * the name, an argument list and a positional parameter list holding the engine, workbook,
 * context, results and collector. Its raw result is then normalized: error strings become
 * ErrorValue, int becomes double, flat arrays are nested one level deeper, and CellRange5 results
 * are read back through ResolveCellValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator {
    /// <summary>
    /// The result comes from one of two routes: a table lookup and switch for known names, or the
    /// currentRange fallback for everything else. Each case returns at once, so at most one handler
    /// runs per call. Because the switch has no default, a name that is found but has no matching
    /// case also falls through to the fallback.
    /// </summary>
    private object Evaluate2(FormulaNode node, EvaluationContext context) {
        // A null name skips both the table build and the switch and goes straight to the fallback
        // check on currentRange.
        string name = node.GetFunctionName();
        if (name != null) {
            // The table is built on first use and then reused by every later call, including calls
            // from other FormulaEvaluator instances, because it sits on FunctionNameTable rather
            // than on this object.
            if (FunctionNameTable.Indices == null) {
                // The capacity of 352 equals the number of Add calls (indices 0 through 351), so
                // the dictionary never has to grow while it is being filled. The default string
                // comparer is ordinal and case-sensitive: "SUM" is found, but "sum" or "Sum"
                // misses and falls through to the fallback.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(352);
                // The integer stored with each name is the case label the switch below jumps to,
                // so the path is name, then index, then case. For example, "AREAS" gives 0, which
                // runs EvaluateAbs. Renumbering an entry sends that name to a different handler
                // without any other change.
                dictionary.Add("AREAS", 0);
                dictionary.Add("BAHTTEXT", 1);
                dictionary.Add("CELL", 2);
                dictionary.Add("CHAR", 3);
                dictionary.Add("CODE", 4);
                dictionary.Add("COLUMN", 5);
                dictionary.Add("COLUMNS", 6);
                dictionary.Add("CONCATENATE", 7);
                dictionary.Add("COUNTA", 8);
                dictionary.Add("COUNTBLANK", 9);
                dictionary.Add("COUNTIF", 10);
                dictionary.Add("DATEDIF", 11);
                dictionary.Add("DATESTRING", 12);
                dictionary.Add("DATEVALUE", 13);
                dictionary.Add("DAY", 14);
                dictionary.Add("DDE", 15);
                dictionary.Add("DEGREES", 16);
                dictionary.Add("DOLLAR", 17);
                dictionary.Add("ERROR", 18);
                dictionary.Add("EVEN", 19);
                dictionary.Add("FIND", 20);
                dictionary.Add("FIXED", 21);
                dictionary.Add("HLOOKUP", 22);
                dictionary.Add("HOUR", 23);
                dictionary.Add("HYPERLINK", 24);
                dictionary.Add("ISBLANK", 25);
                dictionary.Add("ISERR", 26);
                dictionary.Add("ISERROR", 27);
                dictionary.Add("ISLOGICAL", 28);
                dictionary.Add("ISNA", 29);
                dictionary.Add("ISNONTEXT", 30);
                dictionary.Add("ISNUMBER", 31);
                dictionary.Add("ISODD", 32);
                dictionary.Add("ISREF", 33);
                dictionary.Add("ISTEXT", 34);
                dictionary.Add("LEFT", 35);
                dictionary.Add("LEN", 36);
                dictionary.Add("LINEST", 37);
                dictionary.Add("LN", 38);
                dictionary.Add("LOG", 39);
                dictionary.Add("LOG10", 40);
                dictionary.Add("LOOKUP", 41);
                dictionary.Add("LOWER", 42);
                dictionary.Add("MATCH", 43);
                dictionary.Add("MAX", 44);
                dictionary.Add("MAXA", 45);
                dictionary.Add("MEDIAN", 46);
                dictionary.Add("MID", 47);
                dictionary.Add("MIN", 48);
                dictionary.Add("MINA", 49);
                dictionary.Add("MINUTE", 50);
                dictionary.Add("MIRR", 51);
                dictionary.Add("MOD", 52);
                dictionary.Add("MONTH", 53);
                dictionary.Add("N", 54);
                dictionary.Add("NA", 55);
                dictionary.Add("NPV", 56);
                dictionary.Add("ODD", 57);
                dictionary.Add("ROUND", 58);
                dictionary.Add("ROUNDDOWN", 59);
                dictionary.Add("ROUNDUP", 60);
                dictionary.Add("ROW", 61);
                dictionary.Add("ROWS", 62);
                dictionary.Add("RTD", 63);
                dictionary.Add("SEARCH", 64);
                dictionary.Add("SECOND", 65);
                dictionary.Add("SIGN", 66);
                dictionary.Add("SIN", 67);
                dictionary.Add("SINH", 68);
                dictionary.Add("SKEW", 69);
                dictionary.Add("SLOPE", 70);
                dictionary.Add("SMALL", 71);
                dictionary.Add("SQRT", 72);
                dictionary.Add("STDEV", 73);
                dictionary.Add("STDEVA", 74);
                dictionary.Add("STDEVP", 75);
                dictionary.Add("STDEVPA", 76);
                dictionary.Add("T", 77);
                dictionary.Add("TAN", 78);
                dictionary.Add("TANH", 79);
                dictionary.Add("TEXT", 80);
                dictionary.Add("TIME", 81);
                dictionary.Add("TIMEVALUE", 82);
                dictionary.Add("TODAY", 83);
                dictionary.Add("TRIM", 84);
                dictionary.Add("UPPER", 85);
                dictionary.Add("VAR", 86);
                dictionary.Add("VARA", 87);
                dictionary.Add("VARP", 88);
                dictionary.Add("VARPA", 89);
                dictionary.Add("VLOOKUP", 90);
                dictionary.Add("WEEKDAY", 91);
                dictionary.Add("YEAR", 92);
                // Keys are matched as whole strings, so the caller must supply exactly the text
                // stored here.
                dictionary.Add("CIQ", 93);
                dictionary.Add("DATABASE", 94);
                dictionary.Add("DSUM", 95);
                dictionary.Add("DCOUNT", 96);
                dictionary.Add("DCOUNTA", 97);
                dictionary.Add("DAVERAGE", 98);
                dictionary.Add("DMAX", 99);
                dictionary.Add("DMIN", 100);
                dictionary.Add("DGET", 101);
                dictionary.Add("INDEX", 102);
                dictionary.Add("REPT", 103);
                dictionary.Add("REPLACE", 104);
                dictionary.Add("FACT", 105);
                dictionary.Add("ACOS", 106);
                dictionary.Add("ACOSH", 107);
                dictionary.Add("ACOT", 108);
                dictionary.Add("ACOTH", 109);
                dictionary.Add("ARABIC", 110);
                dictionary.Add("ASIN", 111);
                dictionary.Add("ASINH", 112);
                dictionary.Add("ATAN", 113);
                dictionary.Add("ATAN2", 114);
                dictionary.Add("ATANH", 115);
                dictionary.Add("BASE", 116);
                dictionary.Add("CEILING", 117);
                dictionary.Add("COMBIN", 118);
                dictionary.Add("CONCAT", 119);
                dictionary.Add("COS", 120);
                dictionary.Add("COSH", 121);
                dictionary.Add("COT", 122);
                dictionary.Add("COTH", 123);
                dictionary.Add("CSC", 124);
                dictionary.Add("CSCH", 125);
                dictionary.Add("DECIMAL", 126);
                dictionary.Add("DEGREES", 127);
                dictionary.Add("EXP", 128);
                dictionary.Add("FLOOR", 129);
                dictionary.Add("FORMULATEXT", 130);
                dictionary.Add("GCD", 131);
                dictionary.Add("STOCKHISTORY", 132);
                dictionary.Add("INT", 133);
                dictionary.Add("IRR", 134);
                dictionary.Add("ISOWEEKNUM", 135);
                dictionary.Add("LCM", 136);
                dictionary.Add("LOOKUP", 137);
                dictionary.Add("MMULT", 138);
                dictionary.Add("MOD", 139);
                dictionary.Add("MROUND", 140);
                dictionary.Add("MULTINOMIAL", 141);
                dictionary.Add("PERMUT", 142);
                dictionary.Add("PERMUTATIONA", 143);
                dictionary.Add("PI", 144);
                dictionary.Add("POWER", 145);
                dictionary.Add("PRODUCT", 146);
                dictionary.Add("QUOTIENT", 147);
                dictionary.Add("RADIANS", 148);
                dictionary.Add("RAND", 149);
                dictionary.Add("RANDARRAY", 150);
                dictionary.Add("RANDBETWEEN", 151);
                dictionary.Add("ROMAN", 152);
                dictionary.Add("ROUND", 153);
                dictionary.Add("ROUNDDOWN", 154);
                dictionary.Add("ROUNDUP", 155);
                dictionary.Add("SEC", 156);
                dictionary.Add("SECH", 157);
                dictionary.Add("SERIESSUM", 158);
                dictionary.Add("SIGN", 159);
                dictionary.Add("SIN", 160);
                dictionary.Add("SINH", 161);
                dictionary.Add("SQRT", 162);
                dictionary.Add("SQRTPI", 163);
                dictionary.Add("SUBTOTAL", 164);
                dictionary.Add("SUM", 165);
                dictionary.Add("SUMIF", 166);
                dictionary.Add("SUMIFS", 167);
                dictionary.Add("SUMSQ", 168);
                dictionary.Add("SUMPRODUCT", 169);
                dictionary.Add("SUMX2MY2", 170);
                dictionary.Add("SUMX2PY2", 171);
                dictionary.Add("SUMXMY2", 172);
                dictionary.Add("TAN", 173);
                dictionary.Add("TANH", 174);
                dictionary.Add("TRUNC", 175);
                dictionary.Add("AND", 176);
                dictionary.Add("FALSE", 177);
                dictionary.Add("NOT", 178);
                dictionary.Add("OR", 179);
                dictionary.Add("TRUE", 180);
                dictionary.Add("XOR", 181);
                dictionary.Add("ADDRESS", 182);
                dictionary.Add("AREAS", 183);
                dictionary.Add("CHOOSE", 184);
                dictionary.Add("COLUMN", 185);
                dictionary.Add("COLUMNS", 186);
                dictionary.Add("FORMULATEXT", 187);
                dictionary.Add("HLOOKUP", 188);
                dictionary.Add("HYPERLINK", 189);
                dictionary.Add("INDEX", 190);
                dictionary.Add("INDIRECT", 191);
                dictionary.Add("FIELDVALUE", 192);
                dictionary.Add("LOOKUP", 193);
                dictionary.Add("MATCH", 194);
                dictionary.Add("OFFSET", 195);
                dictionary.Add("ROW", 196);
                dictionary.Add("ROWS", 197);
                dictionary.Add("TRANSPOSE", 198);
                dictionary.Add("VLOOKUP", 199);
                // Dotted names such as "ERROR.TYPE" are single keys. The node must return the full
                // dotted text from GetFunctionName for the lookup to succeed.
                dictionary.Add("ERROR.TYPE", 200);
                dictionary.Add("ISEMPTY", 201);
                dictionary.Add("ISERR", 202);
                dictionary.Add("ISERROR", 203);
                dictionary.Add("ISLOGICAL", 204);
                dictionary.Add("ISNA", 205);
                dictionary.Add("ISNONTEXT", 206);
                dictionary.Add("ISNUMBER", 207);
                dictionary.Add("ISODD", 208);
                dictionary.Add("ISREF", 209);
                dictionary.Add("ISTEXT", 210);
                dictionary.Add("N", 211);
                dictionary.Add("NA", 212);
                dictionary.Add("T", 213);
                dictionary.Add("DATE", 214);
                // "NETWORKDAYS.INTL" is a separate key from "NETWORKDAYS", with its own index (227
                // against 226). The two reach different cases: 227 goes to the grouped Evaluate
                // call and 226 to EvaluateDiscountedSum.
                dictionary.Add("DATEDIF", 215);
                dictionary.Add("DATESTRING", 216);
                dictionary.Add("DATEVALUE", 217);
                dictionary.Add("DAY", 218);
                dictionary.Add("DAYS360", 219);
                dictionary.Add("EDATE", 220);
                dictionary.Add("EOMONTH", 221);
                dictionary.Add("HOUR", 222);
                dictionary.Add("ISOWEEKNUM", 223);
                dictionary.Add("MINUTE", 224);
                dictionary.Add("MONTH", 225);
                dictionary.Add("NETWORKDAYS", 226);
                dictionary.Add("NETWORKDAYS.INTL", 227);
                dictionary.Add("NOW", 228);
                dictionary.Add("SECOND", 229);
                dictionary.Add("TIME", 230);
                dictionary.Add("TIMEVALUE", 231);
                dictionary.Add("TODAY", 232);
                dictionary.Add("WEEKDAY", 233);
                dictionary.Add("WEEKNUM", 234);
                dictionary.Add("WORKDAY", 235);
                dictionary.Add("WORKDAY.INTL", 236);
                dictionary.Add("YEAR", 237);
                dictionary.Add("YEARFRAC", 238);
                dictionary.Add("BASE", 239);
                dictionary.Add("BIN2DEC", 240);
                dictionary.Add("BIN2HEX", 241);
                dictionary.Add("BIN2OCT", 242);
                dictionary.Add("BITAND", 243);
                dictionary.Add("BITOR", 244);
                dictionary.Add("BITLSHIFT", 245);
                dictionary.Add("BITRSHIFT", 246);
                dictionary.Add("BITXOR", 247);
                dictionary.Add("COMPLEX", 248);
                dictionary.Add("DEC2BIN", 249);
                dictionary.Add("DEC2HEX", 250);
                dictionary.Add("DEC2OCT", 251);
                dictionary.Add("DELTA", 252);
                dictionary.Add("ERF", 253);
                dictionary.Add("ERFC", 254);
                dictionary.Add("ERF.PRECISE", 255);
                dictionary.Add("GESTEP", 256);
                dictionary.Add("HEX2BIN", 257);
                dictionary.Add("HEX2DEC", 258);
                dictionary.Add("HEX2OCT", 259);
                dictionary.Add("IMABS", 260);
                dictionary.Add("IMAGINARY", 261);
                dictionary.Add("IMARGUMENT", 262);
                dictionary.Add("IMCONJUGATE", 263);
                dictionary.Add("IMCOS", 264);
                dictionary.Add("IMDIV", 265);
                dictionary.Add("IMEXP", 266);
                dictionary.Add("IMLN", 267);
                dictionary.Add("IMLOG", 268);
                dictionary.Add("IMLOG10", 269);
                dictionary.Add("IMLOG2", 270);
                dictionary.Add("IMPOWER", 271);
                dictionary.Add("IMPRODUCT", 272);
                dictionary.Add("IMREAL", 273);
                dictionary.Add("IMSIN", 274);
                dictionary.Add("IMSQRT", 275);
                dictionary.Add("IMSUB", 276);
                dictionary.Add("IMSUM", 277);
                dictionary.Add("OCT2BIN", 278);
                dictionary.Add("OCT2DEC", 279);
                dictionary.Add("OCT2HEX", 280);
                dictionary.Add("ADD", 281);
                dictionary.Add("CHAR", 282);
                dictionary.Add("CODE", 283);
                dictionary.Add("CLEAN", 284);
                dictionary.Add("COMPARE", 285);
                dictionary.Add("CONCATENATE", 286);
                dictionary.Add("EXACT", 287);
                dictionary.Add("FIND", 288);
                dictionary.Add("FIXED", 289);
                dictionary.Add("LEFT", 290);
                dictionary.Add("LEN", 291);
                dictionary.Add("LOWER", 292);
                dictionary.Add("MID", 293);
                dictionary.Add("NUMBERSTRING", 294);
                dictionary.Add("NUMBERVALUE", 295);
                dictionary.Add("PHONETIC", 296);
                dictionary.Add("PROPER", 297);
                dictionary.Add("REPLACE", 298);
                dictionary.Add("REPT", 299);
                dictionary.Add("RIGHT", 300);
                dictionary.Add("ROMAN", 301);
                dictionary.Add("SEARCH", 302);
                dictionary.Add("SUBSTITUTE", 303);
                dictionary.Add("T", 304);
                dictionary.Add("TEXT", 305);
                dictionary.Add("TEXTJOIN", 306);
                dictionary.Add("TRIM", 307);
                dictionary.Add("UNICHAR", 308);
                dictionary.Add("UNICODE", 309);
                dictionary.Add("UPPER", 310);
                dictionary.Add("VALUE", 311);
                dictionary.Add("BESSELI", 312);
                dictionary.Add("BESSELJ", 313);
                dictionary.Add("BESSELK", 314);
                dictionary.Add("BESSELY", 315);
                dictionary.Add("DELTA", 316);
                dictionary.Add("ERF", 317);
                dictionary.Add("ERFC", 318);
                dictionary.Add("GESTEP", 319);
                dictionary.Add("ABS", 320);
                // "BETADIST" (332) and "BETA.DIST" (333) are distinct keys. Both reach
                // EvaluateFunction, but with different flag sets: false, false, true, false for
                // 332 and true, true, true, false for 333.
                dictionary.Add("ACCRINT", 321);
                dictionary.Add("ACCRINTM", 322);
                dictionary.Add("ACOT", 323);
                dictionary.Add("ACOTH", 324);
                dictionary.Add("AMORDEGRC", 325);
                // Related dotted variants each carry their own index. Adding a new one needs both
                // an Add here and a matching case label below; otherwise a found index matches no
                // case and control falls through to the fallback.
                dictionary.Add("AMORLINC", 326);
                dictionary.Add("AVEDEV", 327);
                dictionary.Add("AVERAGE", 328);
                dictionary.Add("AVERAGEA", 329);
                dictionary.Add("AVERAGEIF", 330);
                dictionary.Add("AVERAGEIFS", 331);
                dictionary.Add("BETADIST", 332);
                dictionary.Add("BETA.DIST", 333);
                dictionary.Add("BETAINV", 334);
                dictionary.Add("BETA.INV", 335);
                dictionary.Add("BINOMDIST", 336);
                dictionary.Add("BINOM.DIST", 337);
                dictionary.Add("BINOM.DIST.RANGE", 338);
                dictionary.Add("BINOM.INV", 339);
                dictionary.Add("CEILING", 340);
                dictionary.Add("CEILING.MATH", 341);
                dictionary.Add("CEILING.PRECISE", 342);
                dictionary.Add("CHIDIST", 343);
                dictionary.Add("CHIINV", 344);
                dictionary.Add("CHISQ.DIST", 345);
                dictionary.Add("CHISQ.INV", 346);
                dictionary.Add("CHISQ.INV.RT", 347);
                dictionary.Add("CHISQ.TEST", 348);
                dictionary.Add("COUNT", 349);
                dictionary.Add("COUNTA", 350);
                dictionary.Add("COUNTBLANK", 351);
                // The filled table is assigned to the shared field only after every Add has run.
                // Within one thread, a later call therefore finds either no table or the complete
                // one, never a partly filled one.
                FunctionNameTable.Indices = dictionary;
            }
            int index;
            // A miss leaves index at its default and skips the switch entirely. A hit always
            // enters the switch with a value between 0 and 351.
            if (FunctionNameTable.Indices.TryGetValue(name, out index)) {
                // Every index the table holds, 0 through 351, has a case that returns. Many labels
                // are stacked onto one return, so several names share a handler; changing that
                // shared call changes all of them.
                switch (index) {
                  // Worked trace: a node named "AREAS" looks up to 0, and this return hands the
                  // same node and context to EvaluateAbs.
                  case 0: return this.EvaluateAbs(node, context);
                  case 1:
                  // Indices 1 and 2 share one handler, so "BAHTTEXT" and "CELL" reach
                  // EvaluateVariadicArguments with identical inputs.
                  case 2: return this.EvaluateVariadicArguments(node, context);
                  case 3: return this.EvaluateFormattedText(node, context);
                  case 4: return this.EvaluateCountValues(node, context);
                  case 5: return this.EvaluateAcos(node, context);
                  case 6: return this.EvaluateAcosh(node, context);
                  case 7:
                  // Cases 7 and 8 call the two-argument Evaluate overload of this class with the
                  // unchanged node and context. The other grouped Evaluate returns below work the
                  // same way.
                  case 8: return this.Evaluate(node, context);
                  case 9: return this.CountOrOne(node, context);
                  case 10: return this.EvaluateAsin(node, context);
                  case 11: return this.EvaluateAsinh(node, context);
                  case 12: return this.EvaluateAtan(node, context);
                  case 13: return this.EvaluateAtan2(node, context);
                  case 14: return this.EvaluateAtanh(node, context);
                  // This four-flag EvaluateFunction overload is reached from several cases with
                  // different flag sets. For example, 15 passes all false, 92 passes true, true,
                  // true, false, and 288 passes false, false, true, false.
                  case 15: return this.EvaluateFunction(node, context, false, false, false, false);
                  case 16:
                  case 17: return this.EvaluateAverage(node, context);
                  case 18:
                  case 19: return this.EvaluateFunctionArguments(node, context);
                  case 20:
                  case 21: return this.ResolvePairedArgumentsWithDefault(node, context);
                  case 22:
                  case 23:
                  case 24:
                  case 25:
                  case 26:
                  case 27:
                  case 28:
                  case 29:
                  case 30:
                  // Ten indices, 22 through 31, share this single return, so names from "HLOOKUP"
                  // to "ISNUMBER" take the same path.
                  case 31: return this.Evaluate(node, context);
                  case 32: return this.EvaluateFiveArgumentsAlternate(node, context);
                  case 33: return this.EvaluateFiveArgumentsOrdered(node, context);
                  case 34: return this.EvaluateArgumentArrayWithFlag(node, context);
                  case 35: return this.EvaluateToken(node, context);
                  case 36: return this.EvaluateCeilingRatio(node, context);
                  case 37: return this.ConvertValue(node, context);
                  case 38: return this.EvaluatePairWithDouble(node, context);
                  case 39: return this.EvaluateBinaryNumeric(node, context);
                  // EvaluateArgumentList takes a trailing integer that differs per case: 2 here
                  // and at 207, and 1 at 199 and 205.
                  case 40: return this.EvaluateArgumentList(node, context, 2);
                  case 41: return this.ReadOperand(node, context);
                  case 42: return this.EvaluateBoolean(node, context);
                  case 43: return this.EvaluateText(node, context);
                  case 44:
                  case 45: return this.EvaluateRowColumnNumber(node, context);
                  case 46:
                  case 47: return this.EvaluateArrayLength(node, context);
                  case 48: return this.Evaluate(node, context);
                  case 49: return this.EvaluateTextArguments(node, context);
                  case 50: return this.ConcatenateText2(node, context);
                  case 51: return this.Evaluate(node, context);
                  case 52: return this.EvaluateThreeArguments(node, context);
                  case 53: return this.RankedCorrelation(node, context);
                  case 54: return this.EvaluateCos(node, context);
                  case 55: return this.EvaluateCosh(node, context);
                  case 56: return this.SumNumericArguments(node, context);
                  case 57: return this.CountNumericArguments(node, context);
                  case 58: return this.ConvertToNumber(node, context);
                  case 59: return this.EvaluateTwoArgumentLookup(node, context);
                  case 60:
                  case 61: return this.ResolveKeyValueArguments(node, context);
                  case 62:
                  case 63:
                  case 64:
                  case 65:
                  case 66:
                  case 67:
                  case 68:
                  case 69: return this.Evaluate(node, context);
                  // EvaluateFunctionCall is reached with a trailing 2 here and at 293 and 302 to
                  // 304, and with 1 at 206, 238, 319 and 351.
                  case 70: return this.EvaluateFunctionCall(node, context, 2);
                  case 71: return this.Evaluate(node, context);
                  // EvaluateCriteriaFunction gets true only for index 72. Indices 73 through 83
                  // share the call with false.
                  case 72: return this.EvaluateCriteriaFunction(node, context, true);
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
                  case 83: return this.EvaluateCriteriaFunction(node, context, false);
                  case 84: return this.DaysBetween(node, context);
                  case 85: return this.DateDifferenceUnits(node, context);
                  case 86: return this.InvokeWithArguments(node, context);
                  // EvaluateArrayElements takes an integer selector that varies by case: 0 here, 1
                  // at 210, 2 at 344, and 3, 4 and 5 at 326, 327 and 328.
                  case 87: return this.EvaluateArrayElements(node, context, 0);
                  case 88: return this.PeriodCalculation(node, context);
                  case 89: return this.EvaluateFourArguments(node, context);
                  case 90:
                  case 91: return this.Evaluate(node, context);
                  case 92: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 93: return this.EvaluateRangeStatistic(node, context);
                  case 94: return this.Evaluate(node, context);
                  case 95:
                  case 96: return this.FormatNumber(node, context);
                  case 97:
                  case 98: return this.Evaluate(node, context);
                  case 99: return this.Evaluate(node, context);
                  // This call passes the function name read again from the node as a third
                  // argument. Case 339 passes a fixed literal in that position instead, and cases
                  // 348 and 349 use the two-argument overload.
                  case 100: return this.EvaluateDateFunction(node, context, node.GetFunctionName());
                  case 101: return this.Evaluate(node, context);
                  case 102: return this.EvaluateCellValue(node, context);
                  case 103:
                  case 104: return this.Evaluate(node, context);
                  case 105: return this.ResolveFunction(node, context);
                  case 106: return this.EvaluateComparison(node, context);
                  case 107: return this.EvaluateExp(node, context);
                  case 108: return this.EvaluatePairArgumentArray(node, context);
                  case 109: return this.Evaluate(node, context);
                  case 110: return this.Evaluate(node, context);
                  case 111: return this.Evaluate(node, context);
                  // A constant false is returned without evaluating any argument of the node.
                  case 112: return (object)false;
                  case 113: return this.EvaluateTernaryNumeric(node, context);
                  case 114: return this.EvaluateOperands(node, context);
                  // FindText is shared by indices 115 and 116, which differ only in the boolean
                  // passed.
                  case 115: return this.FindText(node, context, false);
                  case 116: return this.FindText(node, context, true);
                  case 117: return this.EvaluateTernaryNumericAlt(node, context);
                  case 118:
                  case 119: return this.Evaluate(node, context);
                  case 120: return this.EvaluateFixed(node, context);
                  case 121: return this.EvaluateMround(node, context);
                  case 122: return this.EvaluateAffinePair(node, context);
                  case 123: return this.EvaluateFiveArguments(node, context);
                  case 124: return this.EvaluateScaledFunction(node, context);
                  case 125: return this.EvaluateFourArgumentsWithFlag(node, context);
                  case 126: return this.EvaluateThreeArguments2(node, context);
                  case 127: return this.Evaluate(node, context);
                  case 128: return this.Median(node, context);
                  case 129: return this.EvaluateMethodCall(node, context);
                  case 130: return this.EvaluateGeometricMean(node, context);
                  case 131: return this.Evaluate(node, context);
                  case 132: return this.EvaluateExponential(node, context);
                  case 133: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 134:
                  case 135:
                  // This integer overload of EvaluateFunction gets 1 for most grouped indices and
                  // 2 for 146 and 155.
                  case 136: return this.EvaluateFunction(node, context, 1);
                  // FunctionRegistry.Evaluate is a static entry point, so the evaluator itself is
                  // passed along with the node and context.
                  case 137: return FunctionRegistry.Evaluate(this, node, context);
                  case 138: return this.JoinText(node, context);
                  case 139: return this.Evaluate(node, context);
                  case 140: return this.EvaluateArgument(node, context);
                  case 141:
                  case 142:
                  case 143:
                  case 144:
                  case 145: return this.EvaluateFunction(node, context, 1);
                  case 146: return this.EvaluateFunction(node, context, 2);
                  case 147:
                  case 148:
                  case 149:
                  case 150:
                  case 151:
                  case 152:
                  case 153:
                  case 154: return this.EvaluateFunction(node, context, 1);
                  case 155: return this.EvaluateFunction(node, context, 2);
                  case 156:
                  // Indices 156 and 157 both pass the same fixed integer to
                  // CollectStringArguments.
                  case 157: return this.CollectStringArguments(node, context, 255);
                  // This two-argument form of EvaluateArrayArgument is a separate overload from
                  // the three-argument form used at 268 to 270.
                  case 158: return this.EvaluateArrayArgument(node, context);
                  case 159: return this.EvaluateLogicalArgument(node, context);
                  case 160: return this.EvaluateSingleArgument(node, context);
                  case 161: return this.EvaluateBinaryFunction(node, context, 2);
                  case 162: return this.Evaluate(node, context);
                  case 163: return this.EvaluateSixArguments2(node, context);
                  case 164: return this.EvaluateAggregate(node, context);
                  case 165: return this.IsArrayLike(node, context);
                  case 166: return this.ResolveFunction(node, context);
                  case 167: return this.BuildMaskMatrix(node, context);
                  case 168:
                  case 169: return this.SelectBranch(node, context);
                  case 170: return this.IsErrorResult(node, context);
                  case 171:
                  case 172: return this.ResolveFunction(node, context);
                  case 173: return this.IsNumericLike(node, context);
                  case 174: return this.IsEmptyArgument(node, context);
                  case 175: return this.ResolveFunction(node, context);
                  case 176: return this.Evaluate(node, context);
                  case 177: return this.IsReferenceToken(node, context);
                  case 178: return this.ResolveFunction(node, context);
                  case 179: return this.EvaluateFunction(node, context, true, true, true, false);
                  // EvaluateNode gets false here and true for index 281.
                  case 180: return this.EvaluateNode(node, context, false);
                  case 181: return this.Median(node, context);
                  // Paired indices pick a variant by boolean alone: EvaluateLeft 182/183,
                  // EvaluateMatrix 184/185, EvaluateMid 201/202, ReplaceText 262/263,
                  // EvaluateRight 265/266 and LookupText 272/273.
                  case 182: return this.EvaluateLeft(node, context, false);
                  case 183: return this.EvaluateLeft(node, context, true);
                  case 184: return this.EvaluateMatrix(node, context, false);
                  case 185: return this.EvaluateMatrix(node, context, true);
                  case 186: return this.EvaluateTableWithMatrix(node, context);
                  case 187: return this.EvaluateLog(node, context);
                  case 188: return this.Evaluate(node, context);
                  case 189: return this.EvaluateLog10(node, context);
                  case 190: return this.EvaluateLogMatrix(node, context);
                  case 191:
                  case 192: return this.Evaluate(node, context);
                  case 193: return this.ReadRangeValue(node, context);
                  // EvaluateCase gets false here and true for index 329.
                  case 194: return this.EvaluateCase(node, context, false);
                  case 195: return this.EvaluateDelegated(node, context);
                  case 196: return this.EvaluateMax(node, context);
                  case 197: return this.EvaluateFirstMatch(node, context);
                  case 198: return this.FlattenMatrix(node, context);
                  case 199: return this.EvaluateArgumentList(node, context, 1);
                  case 200: return this.Evaluate(node, context);
                  case 201: return this.EvaluateMid(node, context, false);
                  case 202: return this.EvaluateMid(node, context, true);
                  case 203: return this.EvaluateMin(node, context);
                  case 204: return this.EvaluateLastMatch(node, context);
                  case 205: return this.EvaluateArgumentList(node, context, 1);
                  case 206: return this.EvaluateFunctionCall(node, context, 1);
                  case 207: return this.EvaluateArgumentList(node, context, 2);
                  case 208: return this.EvaluateModulo(node, context);
                  case 209: return this.EvaluateNumber(node, context);
                  case 210: return this.EvaluateArrayElements(node, context, 1);
                  case 211: return this.Median(node, context);
                  case 212: return this.EvaluateMRound(node, context);
                  case 213: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 214: return this.ResolveFunction(node, context);
                  // ErrorValue.NotAvailable is returned as the result itself, not thrown. The
                  // node's arguments are not evaluated on this path.
                  case 215: return (object)ErrorValue.NotAvailable;
                  case 216: return this.Evaluate(node, context);
                  case 217: return this.EvaluateWorkDays(node, context);
                  case 218: return this.EvaluateSingleValue(node, context);
                  // DateTime.Now is read at evaluation time and includes the time of day, so two
                  // evaluations of the same node can return different values. Case 324 uses
                  // DateTime.Today, whose time part is midnight.
                  case 219: return (object)DateTime.Now;
                  case 220: return this.Evaluate(node, context);
                  case 221: return this.EvaluateRateFunction(node, context);
                  case 222: return this.EvaluateNumberUnary(node, context);
                  case 223: return this.EvaluateFourNumberFunction(node, context);
                  case 224: return this.EvaluateSingleNumber(node, context);
                  case 225: return this.EvaluateWithFiveValues(node, context);
                  case 226: return this.EvaluateDiscountedSum(node, context);
                  case 227:
                  case 228:
                  case 229:
                  case 230: return this.Evaluate(node, context);
                  case 231:
                  case 232:
                  case 233:
                  case 234: return this.Evaluate(node, context);
                  case 235: return this.EvaluateFormula(node, context);
                  case 236: return this.ContainsTrueValue(node, context);
                  case 237: return this.PairwiseArrayFunction(node, context);
                  case 238: return this.EvaluateFunctionCall(node, context, 1);
                  case 239: return this.CompareOperands(node, context);
                  case 240: return this.Evaluate(node, context);
                  // The constant π is returned as a boxed double. No argument is read.
                  case 241: return (object)3.141592653589793;
                  case 242: return this.EvaluateIntegerFunction(node, context);
                  case 243: return this.EvaluateAggregate2(node, context);
                  case 244:
                  case 245:
                  case 246: return this.Evaluate(node, context);
                  case 247: return this.EvaluateScalarArguments(node, context);
                  case 248: return this.EvaluateRangeFunction(node, context);
                  case 249: return this.ToProperCase(node, context);
                  case 250: return this.EvaluateFiveNumbersChecked(node, context);
                  case 251: return this.EvaluateSixArgumentFunction(node, context);
                  case 252: return this.EvaluateFiveNumbers(node, context);
                  case 253: return this.Evaluate(node, context);
                  case 254: return this.EvaluateTwoArguments(node, context);
                  case 255: return this.Evaluate(node, context);
                  case 256:
                    // A new Random instance is created on each evaluation. NextDouble yields a
                    // value greater than or equal to 0.0 and less than 1.0.
                    System.Random random = new System.Random();
                    return (object)random.NextDouble();
                  case 257: return this.Evaluate(node, context);
                  case 258: return this.EvaluateSortedValues(node, context);
                  case 259: return this.EvaluateStatistic(node, context);
                  case 260: return this.Evaluate(node, context);
                  case 261: return this.EvaluateTableArray(node, context);
                  case 262: return this.ReplaceText(node, context, false);
                  case 263: return this.ReplaceText(node, context, true);
                  case 264: return this.ConcatenateText(node, context);
                  case 265: return this.EvaluateRight(node, context, false);
                  case 266: return this.EvaluateRight(node, context, true);
                  case 267: return this.Evaluate(node, context);
                  // Indices 268, 269 and 270 share EvaluateArrayArgument and differ only in the
                  // integer passed: 0, -1 and 1.
                  case 268: return this.EvaluateArrayArgument(node, context, 0);
                  case 269: return this.EvaluateArrayArgument(node, context, -1);
                  case 270: return this.EvaluateArrayArgument(node, context, 1);
                  case 271: return this.EvaluateArrayPair(node, context);
                  case 272: return this.LookupText(node, context, false);
                  case 273: return this.LookupText(node, context, true);
                  case 274: return this.EvaluateArrayFunction2(node, context);
                  case 275: return this.EvaluateSign(node, context);
                  case 276: return this.EvaluateSin(node, context);
                  case 277: return this.EvaluateSinh(node, context);
                  case 278: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 279: return this.EvaluateDivision(node, context);
                  case 280: return this.EvaluateBinaryFunction(node, context, 2);
                  case 281: return this.EvaluateNode(node, context, true);
                  case 282: return this.EvaluateSqrt(node, context);
                  case 283: return this.Evaluate(node, context);
                  case 284: return this.Evaluate(node, context);
                  case 285:
                  case 286:
                  case 287: return this.SampleStandardDeviation(node, context);
                  case 288: return this.EvaluateFunction(node, context, false, false, true, false);
                  case 289:
                  case 290:
                  case 291: return this.PopulationStandardDeviation(node, context);
                  case 292: return this.EvaluateFunction(node, context, false, false, true, false);
                  case 293: return this.EvaluateFunctionCall(node, context, 2);
                  case 294: return this.EvaluateStringFunction(node, context);
                  case 295: return this.EvaluateArray(node, context);
                  case 296: return this.ResolveOperandValue(node, context);
                  case 297: return this.EvaluateFunctionArguments(node, context);
                  case 298:
                  case 299: return this.ResolvePairedArguments(node, context);
                  case 300: return this.ConcatenateBlocks(node, context);
                  case 301: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 302:
                  case 303:
                  case 304: return this.EvaluateFunctionCall(node, context, 2);
                  case 305: return this.EvaluateRatio(node, context);
                  case 306: return this.EvaluateFirstArgument(node, context);
                  case 307:
                  case 308:
                  case 309: return this.Evaluate(node, context);
                  case 310: return this.EvaluateTan(node, context);
                  case 311: return this.EvaluateTanh(node, context);
                  case 312: return this.EvaluateThreeArgumentsWithInteger(node, context);
                  case 313: return this.EvaluateScalar(node, context);
                  case 314: return this.EvaluateTimeFraction(node, context);
                  case 315: return this.FractionalDays(node, context);
                  case 316: return this.EvaluatePairArguments(node, context);
                  case 317: return this.ConvertArrayOperand(node, context);
                  case 318: return this.EvaluateArrayTrim(node, context);
                  case 319: return this.EvaluateFunctionCall(node, context, 1);
                  case 320: return this.EvaluateScaled(node, context);
                  // A constant true is returned with no argument evaluation, the counterpart of
                  // case 112.
                  case 321: return (object)true;
                  case 322: return this.EvaluateRound(node, context);
                  case 323: return this.EvaluateTypedArguments(node, context);
                  case 324: return (object)DateTime.Today;
                  case 325: return this.ResolveFunction(node, context);
                  case 326: return this.EvaluateArrayElements(node, context, 3);
                  case 327: return this.EvaluateArrayElements(node, context, 4);
                  case 328: return this.EvaluateArrayElements(node, context, 5);
                  case 329: return this.EvaluateCase(node, context, true);
                  case 330: return this.EvaluateCleanText(node, context);
                  case 331: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 332: return this.EvaluateFunction(node, context, false, false, true, false);
                  case 333: return this.EvaluateFunction(node, context, true, true, true, false);
                  case 334: return this.EvaluateFunction(node, context, false, false, true, false);
                  case 335: return this.EvaluateSixArguments(node, context);
                  // FormulaTokenEvaluator.EvaluateToken is static and receives this evaluator
                  // explicitly, like FunctionRegistry at 137.
                  case 336: return FormulaTokenEvaluator.EvaluateToken(this, node, context);
                  case 337: return this.EvaluateWeekday(node, context);
                  case 338: return this.EvaluateEndOfMonth(node, context);
                  // Unlike case 100, a fixed literal is passed here in place of the node's name.
                  case 339: return this.EvaluateDateFunction(node, context, "");
                  case 340:
                  case 341: return this.EvaluateArrayOperation(node, context);
                  case 342:
                  case 343: return this.EvaluateArrayFunction(node, context);
                  case 344: return this.EvaluateArrayElements(node, context, 2);
                  case 345:
                  case 346:
                  case 347: return this.Evaluate(node, context);
                  case 348:
                  case 349: return this.EvaluateDateFunction(node, context);
                  case 350: return this.Evaluate(node, context);
                  case 351: return this.EvaluateFunctionCall(node, context, 1);
                }
            }
        }

        // Control reaches this point for a null name, for a name missing from the table, or for a
        // found index with no case. Without a currentRange to delegate to, the call returns
        // ErrorValue.Name instead of failing.
        if (this.currentRange == null)
            return (object)ErrorValue.Name;

        // A new argument list is created for each call. It starts empty and is handed to
        // FillResults before currentRange.Evaluate receives it.
        ArrayList arguments = new ArrayList();
        ArrayList parameters = new ArrayList();
        // The parameter list is positional: engine, workbook, context, then results and collector.
        // Reordering these Add calls changes what sits at each index when the list reaches
        // currentRange.Evaluate.
        parameters.Add((object)this.Engine);
        // On this path context must be non-null, because GetWorksheet is called on it to reach the
        // workbook.
        parameters.Add((object)context.GetWorksheet().GetWorkbook());
        parameters.Add((object)context);
        ArrayList results = new ArrayList();
        // A new ArgumentCollector, constructed with false, is used for each call, so no collected
        // state carries over from one evaluation to the next.
        ArgumentCollector collector = new ArgumentCollector(false);
        // FillResults receives the node and context together with the argument list, results list
        // and collector, before any of them is passed on.
        this.FillResults(node, context, arguments, results, collector);
        parameters.Add((object)results);
        parameters.Add((object)collector);
        // The name is read again from the node. The returned value is untyped, and the checks
        // below normalize it by its runtime type in a fixed order.
        object g = this.currentRange.Evaluate(node.GetFunctionName(), arguments, parameters);

        // A null result is passed back unchanged, without any conversion.
        if (g == null)
            return g;

        // Strings are tested as error text first. When ErrorConverter.Parse sets isError, the
        // parsed ErrorValue replaces the string. Otherwise the original string is returned as is.
        if (g is string) {
            bool isError = false;
            ErrorValue error = ErrorConverter.Parse((string)g, out isError);
            if (isError)
                return (object)error;
            return g;
        }

        // A boxed int becomes a boxed double, so 7 comes back as 7.0. Only int is converted; other
        // numeric types such as long reach the final return unchanged.
        if (g is int)
            return (object)(double)(int)g;

        // Array covariance applies here: a string[] also counts as object[], and a jagged
        // object[][] or string[][] counts as object[] too. Jagged arrays are returned as they are;
        // any other matching array is nested one level deeper.
        if (g is object[]) {
            if (!(g is object[][])) {
                // For example, a flat {1, 2, 3} becomes an outer array of length 1 whose only
                // element is the original three-item array. Flat and jagged results therefore both
                // reach the caller nested two levels deep.
                object[] wrapped = new object[1];
                wrapped[0] = g;
                g = wrapped;
            }
            return g;
        }

        // A CellRange5 result is not returned directly. Its corner bounds and sheet context are
        // read out so the cells can be resolved into values.
        if (g is CellRange5) {
            CellRange5 cellRange = (CellRange5)g;
            CellRange range = cellRange.GetRange();
            SheetContext3 sheet = cellRange.GetSheetContext();
            bool arrayFormula;
            // With no context, the range is resolved as if it were not part of an array formula.
            if (context == null)
                arrayFormula = false;
            else
                arrayFormula = context.IsArrayFormula();
            // Both corners are passed. A range whose first and last rows are equal, and whose
            // first and last columns are equal, describes a single cell. The final argument is
            // always true on this path.
            return this.ResolveCellValue(node, sheet, context, range.FirstRow, range.FirstColumn, range.LastRow, range.LastColumn, arrayFormula, true);
        }

        // Any other type, such as a double, bool, DateTime or ErrorValue, is returned exactly as
        // currentRange produced it.
        return g;
    }
}
