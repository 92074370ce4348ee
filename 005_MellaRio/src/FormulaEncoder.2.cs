/*
 * Converts one parsed formula node into encoded token bytes on its Data property and returns the
 * TextAlignment2 classes its children should be compiled with. CompileNode sends nameless nodes,
 * array constants, identifiers and custom functions to fixed bytes or their own helpers. Any other
 * name is looked up in a function table, and the id found selects an argument-count check followed
 * by a fixed Marker or a call to WriteNumericRecord, WriteFormatRecord or WriteHeader. Names
 * missing from the table go to ParseTokenTypes for defined functions and to EncodeFormula
 * otherwise. Both name tables are built on first use and kept on LookupTables; array constants
 * append buffers to cachedParts and advance currentIndex, and two function ids set
 * hasPrefixWritten, so a node's Children must be attached before it is compiled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
    /// <summary>
    /// Writes the token data of a formula node and returns the operand classes expected for its arguments.
    /// </summary>
    private TextAlignment2[] CompileNode(RecordNode _data, TextAlignment2 paramArg, CalcOption options)
    {
        // The same key is passed to every DecodeString call in this file, including both table
        // builders and the padding in ids 197 to 199. The tables only use it on the call that
        // first builds them, because later calls reuse the cached dictionaries.
        int stringKey = 3;
        string name = _data.Name;
        // A missing name is handled before Kind is read, so a nameless node never reaches the
        // array, identifier or custom-function helpers, whatever its kind.
        if (name == null)
        {
            // Only the fixed marker is written on this path, and the children are neither counted
            // nor inspected.
            _data.Data = Marker.EmptyName;
            return FormulaToken2.ReferenceOperands;
        }

        OperandKind2 kind = _data.Kind;
        // These three kinds are settled before the function table is consulted. An identifier or
        // custom function whose name equals a built-in function name therefore still takes its own
        // helper and never reaches the numbered cases.
        switch (kind)
        {
            case OperandKind2.ArrayConstant:
                return CompileArrayConstant(_data, paramArg);
            case OperandKind2.Identifier:
                return CompileIdentifier(_data, name, paramArg, stringKey);
            case OperandKind2.CustomFunction:
                return CompileCustomFunction(_data, paramArg);
        }

        // The table is built by the first call that finds it null and reused by every later call,
        // so the decoding is done once. Its values must stay in step with the case labels below,
        // because the id is all the switch sees.
        if (LookupTables.FunctionNames == null)
        {
            LookupTables.FunctionNames = CreateFunctionNames(stringKey);
        }

        int functionId;
        // The dictionary is created without a comparer, so this lookup is ordinal and
        // case-sensitive on the name exactly as written, unlike CompileIdentifier, which
        // uppercases first.
        if (LookupTables.FunctionNames.TryGetValue(name, out functionId))
        {
            // Every case returns, so the code after the switch runs only for names absent from the
            // table. Ids 0 to 16 write a fixed Marker, and from 17 on most ids check the child
            // count and hand a numeric code to a writer. That code is often the only thing that
            // tells two cases apart.
            switch (functionId)
            {
                case 0:
                    // Count checks throw FormulaException with InvalidArgumentCount before any
                    // assignment, so a rejected node keeps whatever Data it already had.
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function0;
                    return FormulaToken2.ReferenceOperands;
                case 1:
                    CheckArgumentCount(_data, 1, 2);
                    // The 1..2 check above guarantees Children is non-null here, so reading Count
                    // cannot fail. One child selects the unary marker and two children the binary
                    // one.
                    _data.Data = _data.Children.Count == 1 ? Marker.Function1Unary : Marker.Function1Binary;
                    return FormulaToken2.ValueOperands;
                case 2:
                    CheckArgumentCount(_data, 1, 2);
                    // Same one-or-two split as id 1, with its own pair of markers, and the
                    // children are then compiled as values.
                    _data.Data = _data.Children.Count == 1 ? Marker.Function2Unary : Marker.Function2Binary;
                    return FormulaToken2.ValueOperands;
                case 3:
                    // Ids 3 to 6 and 8 require exactly two children, as id 0 does, but id 0 and id
                    // 8 report reference operands while 3 to 6 report value operands.
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function3;
                    return FormulaToken2.ValueOperands;
                case 4:
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function4;
                    return FormulaToken2.ValueOperands;
                case 5:
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function5;
                    return FormulaToken2.ValueOperands;
                case 6:
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function6;
                    return FormulaToken2.ValueOperands;
                case 7:
                    // Ids 7 and 9 to 16 skip the count check entirely, so a null child list or any
                    // number of children is accepted for them.
                    _data.Data = Marker.Function7;
                    return FormulaToken2.ReferenceOperands;
                case 8:
                    CheckArgumentCount(_data, 2, 2);
                    _data.Data = Marker.Function8;
                    return FormulaToken2.ReferenceOperands;
                case 9:
                    _data.Data = Marker.Function9;
                    return FormulaToken2.ValueOperands;
                case 10:
                    _data.Data = Marker.Function10;
                    // Instead of a shared operand array, the caller's own class comes back. The
                    // children of this id are then compiled with whatever class this node itself
                    // was asked for.
                    return new TextAlignment2[] { paramArg };
                case 11:
                    _data.Data = Marker.Function11;
                    return FormulaToken2.ValueOperands;
                case 12:
                    _data.Data = Marker.Function12;
                    return FormulaToken2.ValueOperands;
                case 13:
                    _data.Data = Marker.Function13;
                    return FormulaToken2.ValueOperands;
                case 14:
                    _data.Data = Marker.Function14;
                    return FormulaToken2.ValueOperands;
                case 15:
                    _data.Data = Marker.Function15;
                    return FormulaToken2.ValueOperands;
                case 16:
                    _data.Data = Marker.Function16;
                    return FormulaToken2.ValueOperands;
                case 17:
                    // From here on the pattern is check, then delegate. With a 1..1 check, one
                    // child passes, while zero children, two children or a null list throw before
                    // WriteNumericRecord runs.
                    CheckArgumentCount(_data, 1, 1);
                    // The second argument is the numeric code that distinguishes this function,
                    // and the writer also receives the caller's class and the options passed into
                    // CompileNode.
                    return WriteNumericRecord(_data, 24, paramArg, options);
                case 18:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 99, paramArg, options);
                case 19:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 233, paramArg, options);
                case 20:
                    // Id 20 has no count check, so the writer receives the node with any child
                    // list, including a null one.
                    return WriteFormatRecord(_data, 219, paramArg, options);
                case 21:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 214, paramArg, options);
                case 22:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 98, paramArg, options);
                case 23:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 232, paramArg, options);
                case 24:
                    // An upper bound of int.MaxValue leaves only the minimum in force. One or more
                    // children pass, and an empty or null list throws.
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 36, paramArg, options);
                case 25:
                    CheckArgumentCount(_data, 1, 1);
                    // Ids 25 and 26 both pass code 18 but to different writers, so the id, not the
                    // code alone, decides how the node is encoded.
                    return WriteFormatRecord(_data, 18, paramArg, options);
                case 26:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 18, paramArg, options);
                case 27:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 97, paramArg, options);
                case 28:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 234, paramArg, options);
                case 29:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 269, paramArg, options);
                case 30:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 5, paramArg, options);
                case 31:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 361, paramArg, options);
                case 32:
                    // A range check: three, four or five children pass, and the writer then gets
                    // the node with the count actually supplied. Ids 33, 97, 167, 170, 178 and 185
                    // use the same range.
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 270, paramArg, options);
                case 33:
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 272, paramArg, options);
                case 34:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 273, paramArg, options);
                case 35:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 125, paramArg, options);
                case 36:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 288, paramArg, options);
                case 37:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 111, paramArg, options);
                case 38:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 274, paramArg, options);
                case 39:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 275, paramArg, options);
                case 40:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 306, paramArg, options);
                case 41:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 100, paramArg, options);
                case 42:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 162, paramArg, options);
                case 43:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 121, paramArg, options);
                case 44:
                    // The optional check lets a null child list through. With a list present, zero
                    // or one child passes and two children throw; id 200 uses the same bounds.
                    CheckOptionalArgumentCount(_data, 0, 1);
                    return WriteFormatRecord(_data, 9, paramArg, options);
                case 45:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 77, paramArg, options);
                case 46:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 276, paramArg, options);
                case 47:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 336, paramArg, options);
                case 48:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 277, paramArg, options);
                case 49:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 307, paramArg, options);
                case 50:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 16, paramArg, options);
                case 51:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 230, paramArg, options);
                case 52:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 0, paramArg, options);
                case 53:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 169, paramArg, options);
                case 54:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 347, paramArg, options);
                case 55:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 346, paramArg, options);
                case 56:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 308, paramArg, options);
                case 57:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 278, paramArg, options);
                case 58:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 65, paramArg, options);
                case 59:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 351, paramArg, options);
                case 60:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 352, paramArg, options);
                case 61:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 140, paramArg, options);
                case 62:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 42, paramArg, options);
                case 63:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 220, paramArg, options);
                case 64:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 40, paramArg, options);
                case 65:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 199, paramArg, options);
                case 66:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 67, paramArg, options);
                case 67:
                    CheckArgumentCount(_data, 4, 5);
                    return WriteFormatRecord(_data, 247, paramArg, options);
                case 68:
                    CheckArgumentCount(_data, 4, 5);
                    return WriteFormatRecord(_data, 144, paramArg, options);
                case 69:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 235, paramArg, options);
                case 70:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 343, paramArg, options);
                case 71:
                    // A strict check from 0 to int.MaxValue accepts any list, an empty one
                    // included, and rejects only a null list. Ids 101, 103, 126, 156 and 209 use
                    // the same bounds.
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 318, paramArg, options);
                case 72:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 44, paramArg, options);
                case 73:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 43, paramArg, options);
                case 74:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 204, paramArg, options);
                case 75:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 189, paramArg, options);
                case 76:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 45, paramArg, options);
                case 77:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 195, paramArg, options);
                case 78:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 41, paramArg, options);
                case 79:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 47, paramArg, options);
                case 80:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 196, paramArg, options);
                case 81:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 261, paramArg, options);
                case 82:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 279, paramArg, options);
                case 83:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 117, paramArg, options);
                case 84:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 21, paramArg, options);
                case 85:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 280, paramArg, options);
                case 86:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 184, paramArg, options);
                case 87:
                    // An optional check with bounds 0..0 accepts only a null or empty list, and
                    // any child at all throws. Ids 165, 177, 188, 241 and 246 use the same bounds.
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 35, paramArg, options);
                case 88:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 281, paramArg, options);
                case 89:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 282, paramArg, options);
                case 90:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 124, paramArg, options);
                case 91:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 205, paramArg, options);
                case 92:
                    CheckArgumentCount(_data, 1, 3);
                    return WriteFormatRecord(_data, 14, paramArg, options);
                case 93:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 285, paramArg, options);
                case 94:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 309, paramArg, options);
                case 95:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 252, paramArg, options);
                case 96:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 310, paramArg, options);
                case 97:
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 57, paramArg, options);
                case 98:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 286, paramArg, options);
                case 99:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 287, paramArg, options);
                case 100:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 271, paramArg, options);
                case 101:
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 319, paramArg, options);
                case 102:
                    // A minimum of two with no ceiling. Ids 102, 168 and 224 all require at least
                    // two children and accept any number above that.
                    CheckArgumentCount(_data, 2, int.MaxValue);
                    return WriteFormatRecord(_data, 358, paramArg, options);
                case 103:
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 320, paramArg, options);
                case 104:
                    CheckArgumentCount(_data, 3, 4);
                    return WriteFormatRecord(_data, 101, paramArg, options);
                case 105:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 71, paramArg, options);
                case 106:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 359, paramArg, options);
                case 107:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 289, paramArg, options);
                case 108:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 1, paramArg, options);
                case 109:
                    CheckArgumentCount(_data, 2, 4);
                    return WriteFormatRecord(_data, 29, paramArg, options);
                case 110:
                    {
                        CheckArgumentCount(_data, 1, 2);
                        TextAlignment2[] result = WriteFormatRecord(_data, 148, paramArg, options);
                        // The flag is set only after the writer returns, so WriteFormatRecord
                        // still sees the previous value. A throw from the check or from the writer
                        // leaves the flag unchanged, and id 170 follows the same order.
                        hasPrefixWritten = true;
                        return result;
                    }
                case 111:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteFormatRecord(_data, 244, paramArg, options);
                case 112:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 25, paramArg, options);
                case 113:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 311, paramArg, options);
                case 114:
                    // Four, five or six children pass here, and id 181 uses the same range with
                    // its own code.
                    CheckArgumentCount(_data, 4, 6);
                    return WriteFormatRecord(_data, 167, paramArg, options);
                case 115:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 62, paramArg, options);
                case 116:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 129, paramArg, options);
                case 117:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 126, paramArg, options);
                case 118:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 198, paramArg, options);
                case 119:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 3, paramArg, options);
                case 120:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 2, paramArg, options);
                case 121:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 190, paramArg, options);
                case 122:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 128, paramArg, options);
                case 123:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 350, paramArg, options);
                case 124:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 105, paramArg, options);
                case 125:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 127, paramArg, options);
                case 126:
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 322, paramArg, options);
                case 127:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 325, paramArg, options);
                case 128:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 115, paramArg, options);
                case 129:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 208, paramArg, options);
                case 130:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 32, paramArg, options);
                case 131:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 211, paramArg, options);
                case 132:
                    CheckArgumentCount(_data, 1, 4);
                    return WriteFormatRecord(_data, 49, paramArg, options);
                case 133:
                    // Ids 133, 158 and 159 go straight to WriteNumericRecord with no count check,
                    // so any child list, including null, reaches the writer.
                    return WriteNumericRecord(_data, 22, paramArg, options);
                case 134:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 109, paramArg, options);
                case 135:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 23, paramArg, options);
                case 136:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 290, paramArg, options);
                case 137:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 291, paramArg, options);
                case 138:
                    CheckArgumentCount(_data, 1, 4);
                    return WriteFormatRecord(_data, 51, paramArg, options);
                case 139:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 292, paramArg, options);
                case 140:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 28, paramArg, options);
                case 141:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 112, paramArg, options);
                case 142:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 64, paramArg, options);
                case 143:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 7, paramArg, options);
                case 144:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 362, paramArg, options);
                case 145:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 227, paramArg, options);
                case 146:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteFormatRecord(_data, 163, paramArg, options);
                case 147:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteFormatRecord(_data, 164, paramArg, options);
                case 148:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 31, paramArg, options);
                case 149:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 210, paramArg, options);
                case 150:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 6, paramArg, options);
                case 151:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 363, paramArg, options);
                case 152:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 72, paramArg, options);
                case 153:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 61, paramArg, options);
                case 154:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 165, paramArg, options);
                case 155:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 39, paramArg, options);
                case 156:
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 330, paramArg, options);
                case 157:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 68, paramArg, options);
                case 158:
                    return WriteNumericRecord(_data, 131, paramArg, options);
                case 159:
                    return WriteNumericRecord(_data, 10, paramArg, options);
                case 160:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 293, paramArg, options);
                case 161:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 294, paramArg, options);
                case 162:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 295, paramArg, options);
                case 163:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 296, paramArg, options);
                case 164:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 38, paramArg, options);
                case 165:
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 74, paramArg, options);
                case 166:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 353, paramArg, options);
                case 167:
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 58, paramArg, options);
                case 168:
                    CheckArgumentCount(_data, 2, int.MaxValue);
                    return WriteFormatRecord(_data, 11, paramArg, options);
                case 169:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 298, paramArg, options);
                case 170:
                    {
                        CheckArgumentCount(_data, 3, 5);
                        TextAlignment2[] result = WriteFormatRecord(_data, 78, paramArg, options);
                        hasPrefixWritten = true;
                        return result;
                    }
                case 171:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 37, paramArg, options);
                case 172:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 312, paramArg, options);
                case 173:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 328, paramArg, options);
                case 174:
                    CheckArgumentCount(_data, 2, 3);
                    // One of the few WriteNumericRecord cases with a range rather than a fixed
                    // count: two or three children pass.
                    return WriteNumericRecord(_data, 329, paramArg, options);
                case 175:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 299, paramArg, options);
                case 176:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 360, paramArg, options);
                case 177:
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 19, paramArg, options);
                case 178:
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 59, paramArg, options);
                case 179:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 300, paramArg, options);
                case 180:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 337, paramArg, options);
                case 181:
                    CheckArgumentCount(_data, 4, 6);
                    return WriteFormatRecord(_data, 168, paramArg, options);
                case 182:
                    CheckArgumentCount(_data, 3, 4);
                    return WriteFormatRecord(_data, 317, paramArg, options);
                case 183:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 183, paramArg, options);
                case 184:
                    // An optional 1..1 check is asymmetric. A null list passes and one child
                    // passes, but an empty list throws, because its Count of 0 is below the
                    // minimum of 1.
                    CheckOptionalArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 114, paramArg, options);
                case 185:
                    CheckArgumentCount(_data, 3, 5);
                    return WriteFormatRecord(_data, 56, paramArg, options);
                case 186:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 327, paramArg, options);
                case 187:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 342, paramArg, options);
                case 188:
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 63, paramArg, options);
                case 189:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 216, paramArg, options);
                case 190:
                    // Three to six children pass, and anything outside that range throws before
                    // the writer runs.
                    CheckArgumentCount(_data, 3, 6);
                    return WriteFormatRecord(_data, 60, paramArg, options);
                case 191:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 119, paramArg, options);
                case 192:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 207, paramArg, options);
                case 193:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 30, paramArg, options);
                case 194:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 116, paramArg, options);
                case 195:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 209, paramArg, options);
                case 196:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 354, paramArg, options);
                case 197:
                    // This first check only rejects a null list, so the Count read on the next
                    // line cannot fail.
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    // A single child is padded with a generated identifier argument so that the
                    // strict check below can pass. Example: one child becomes two and passes 2..2,
                    // while zero or three children are left as they are and throw.
                    if (_data.Children.Count == 1)
                    {
                        // The added node has Identifier kind, so if its decoded name is not null,
                        // CompileNode sends it to CompileIdentifier like any parsed identifier.
                        AddIdentifierArgument(_data, RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    // Repeated after the padding so that the final count is validated rather than
                    // the count the caller supplied.
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 27, paramArg, options);
                case 198:
                    // Same padding sequence as id 197, with a different code passed to the writer.
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    if (_data.Children.Count == 1)
                    {
                        AddIdentifierArgument(_data, RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 213, paramArg, options);
                case 199:
                    // Same padding sequence again for id 199; only the code differs from ids 197
                    // and 198.
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    if (_data.Children.Count == 1)
                    {
                        AddIdentifierArgument(_data, RecordTableEnumerator.DecodeString("", stringKey));
                    }
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 212, paramArg, options);
                case 200:
                    CheckOptionalArgumentCount(_data, 0, 1);
                    return WriteFormatRecord(_data, 8, paramArg, options);
                case 201:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 76, paramArg, options);
                case 202:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 313, paramArg, options);
                case 203:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 82, paramArg, options);
                case 204:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 206, paramArg, options);
                case 205:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 73, paramArg, options);
                case 206:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 26, paramArg, options);
                case 207:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 15, paramArg, options);
                case 208:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 229, paramArg, options);
                case 209:
                    CheckArgumentCount(_data, 0, int.MaxValue);
                    return WriteFormatRecord(_data, 323, paramArg, options);
                case 210:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 142, paramArg, options);
                case 211:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 326, paramArg, options);
                case 212:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 20, paramArg, options);
                case 213:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 297, paramArg, options);
                // Three ids share one count rule and one code, so these three names produce
                // identical encodings.
                case 214:
                case 215:
                case 216:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 12, paramArg, options);
                case 217:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 366, paramArg, options);
                // Ids 218 to 220 share code 193 in the same way that 214 to 216 share code 12.
                case 218:
                case 219:
                case 220:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 193, paramArg, options);
                case 221:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 364, paramArg, options);
                case 222:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 314, paramArg, options);
                case 223:
                    CheckArgumentCount(_data, 3, 4);
                    return WriteFormatRecord(_data, 120, paramArg, options);
                case 224:
                    CheckArgumentCount(_data, 2, int.MaxValue);
                    return WriteFormatRecord(_data, 344, paramArg, options);
                case 225:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    // Id 225 is the only one sent to WriteHeader, which receives neither a numeric
                    // code nor the options.
                    return WriteHeader(_data, paramArg);
                case 226:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 228, paramArg, options);
                case 227:
                    CheckArgumentCount(_data, 2, 3);
                    return WriteFormatRecord(_data, 345, paramArg, options);
                case 228:
                    // An optional check with a ceiling of 30. A null list passes, 0 to 30 children
                    // pass, and 31 children throw.
                    CheckOptionalArgumentCount(_data, 0, 30);
                    return WriteFormatRecord(_data, 321, paramArg, options);
                case 229:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 304, paramArg, options);
                case 230:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 305, paramArg, options);
                case 231:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 303, paramArg, options);
                case 232:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 143, paramArg, options);
                case 233:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 130, paramArg, options);
                case 234:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 17, paramArg, options);
                case 235:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 231, paramArg, options);
                case 236:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 301, paramArg, options);
                case 237:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 48, paramArg, options);
                case 238:
                    CheckArgumentCount(_data, 3, 3);
                    return WriteNumericRecord(_data, 66, paramArg, options);
                case 239:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 141, paramArg, options);
                case 240:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 332, paramArg, options);
                case 241:
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 221, paramArg, options);
                case 242:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 83, paramArg, options);
                case 243:
                    CheckArgumentCount(_data, 1, 4);
                    return WriteFormatRecord(_data, 50, paramArg, options);
                case 244:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 118, paramArg, options);
                case 245:
                    CheckArgumentCount(_data, 2, 2);
                    return WriteNumericRecord(_data, 331, paramArg, options);
                case 246:
                    CheckOptionalArgumentCount(_data, 0, 0);
                    return WriteNumericRecord(_data, 34, paramArg, options);
                case 247:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 197, paramArg, options);
                case 248:
                    CheckArgumentCount(_data, 4, 4);
                    return WriteNumericRecord(_data, 316, paramArg, options);
                case 249:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 86, paramArg, options);
                case 250:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 113, paramArg, options);
                case 251:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 33, paramArg, options);
                case 252:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 46, paramArg, options);
                case 253:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 367, paramArg, options);
                case 254:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 194, paramArg, options);
                case 255:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 365, paramArg, options);
                case 256:
                    CheckArgumentCount(_data, 1, int.MaxValue);
                    return WriteFormatRecord(_data, 222, paramArg, options);
                case 257:
                    CheckArgumentCount(_data, 3, 4);
                    return WriteFormatRecord(_data, 102, paramArg, options);
                case 258:
                    CheckArgumentCount(_data, 1, 2);
                    return WriteFormatRecord(_data, 70, paramArg, options);
                case 259:
                    CheckArgumentCount(_data, 4, 4);
                    // Id 259 is one of the few WriteFormatRecord cases with a fixed count,
                    // requiring exactly four children; ids 25, 111, 146 and 147 require exactly
                    // one.
                    return WriteFormatRecord(_data, 302, paramArg, options);
                case 260:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 215, paramArg, options);
                case 261:
                    CheckArgumentCount(_data, 1, 1);
                    return WriteNumericRecord(_data, 69, paramArg, options);
                case 262:
                    CheckArgumentCount(_data, 2, 3);
                    // Id 262 is the highest label, matching the 263 entries with values 0 to 262
                    // added by CreateFunctionNames.
                    return WriteFormatRecord(_data, 324, paramArg, options);
            }
        }

        // Reached only when the name is not in the table. A defined function that shares a
        // built-in name is therefore compiled as the built-in above.
        if (kind == OperandKind2.DefinedFunction)
        {
            return ParseTokenTypes(_data, paramArg, options);
        }
        // Every remaining node is handed to EncodeFormula, and its children are compiled as
        // values, unlike CompileIdentifier's fallback, which reports reference operands.
        EncodeFormula(_data, paramArg);
        return FormulaToken2.ValueOperands;
    }

    /// <summary>
    /// Encodes a bare name either as literal bytes from the constant table or, when the name is not
    /// found there, through EncodeFormula.
    /// </summary>
    private TextAlignment2[] CompileIdentifier(RecordNode _data, string name, TextAlignment2 paramArg, int stringKey)
    {
        // Built lazily like the function table, using the key that CompileNode passed in, and
        // reused by every later call.
        if (LookupTables.ConstantNames == null)
        {
            LookupTables.ConstantNames = CreateConstantNames(stringKey);
        }

        int constantId;
        // The name is uppercased with the current culture before lookup, while the dictionary
        // compares ordinally, so a match depends on the stored keys being in upper case.
        if (LookupTables.ConstantNames.TryGetValue(name.ToUpper(), out constantId))
        {
            // Each recognised constant gets literal bytes rather than a writer call. The values
            // are kept as they stand and must agree with whatever later reads Data.
            switch (constantId)
            {
                case 0:
                case 1:
                    // Ids 0 and 1 encode identically: a three-byte array with 23 first and two
                    // bytes left at zero from allocation.
                    _data.Data = new byte[3];
                    _data.Data[0] = 23;
                    return FormulaToken2.ValueOperands;
                case 2:
                    // Ids 2 to 8 all use 28 as the first byte and differ only in the second byte,
                    // and all of them report value operands.
                    _data.Data = new byte[] { 28, 0 };
                    return FormulaToken2.ValueOperands;
                case 3:
                    _data.Data = new byte[] { 28, 7 };
                    return FormulaToken2.ValueOperands;
                case 4:
                    _data.Data = new byte[] { 28, 15 };
                    return FormulaToken2.ValueOperands;
                case 5:
                    _data.Data = new byte[] { 28, 23 };
                    return FormulaToken2.ValueOperands;
                case 6:
                    _data.Data = new byte[] { 28, 29 };
                    return FormulaToken2.ValueOperands;
                case 7:
                    _data.Data = new byte[] { 28, 36 };
                    return FormulaToken2.ValueOperands;
                case 8:
                    _data.Data = new byte[] { 28, 42 };
                    return FormulaToken2.ValueOperands;
                case 9:
                    // Ids 9 and 10 lead with 29 and, unlike ids 2 to 8, report reference operands.
                    _data.Data = new byte[] { 29, 0 };
                    return FormulaToken2.ReferenceOperands;
                case 10:
                    _data.Data = new byte[] { 29, 1 };
                    return FormulaToken2.ReferenceOperands;
                case 11:
                    // Id 11 is a single byte and passes the caller's class through to any
                    // children, as function id 10 does.
                    _data.Data = new byte[] { 21 };
                    return new TextAlignment2[] { paramArg };
            }
        }

        // An unrecognised identifier goes to EncodeFormula and reports reference operands, unlike
        // the value operands of CompileNode's fallback.
        EncodeFormula(_data, paramArg);
        return FormulaToken2.ReferenceOperands;
    }

    /// <summary>
    /// Writes a four-byte token for a custom-function call whose bytes depend on the requested
    /// class and the argument count.
    /// </summary>
    private TextAlignment2[] CompileCustomFunction(RecordNode _data, TextAlignment2 paramArg)
    {
        // A null child list counts as zero arguments here rather than throwing, unlike
        // CheckArgumentCount.
        int argumentCount = _data.Children == null ? 0 : _data.Children.Count;
        // Up to 254 arguments are accepted so that argumentCount + 1, stored in byte 1 below,
        // still fits in a byte: 254 + 1 = 255.
        if (argumentCount > 254)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, ErrorMessage);
        }

        // All four bytes start at zero. Bytes 0 to 2 are set below and byte 3 stays zero.
        _data.Data = new byte[4];
        // The leading byte depends on the class the caller requested, and the three values are 32
        // apart. A paramArg outside these three leaves byte 0 at zero.
        switch (paramArg)
        {
            case TextAlignment2.Reference:
                _data.Data[0] = 34;
                break;
            case TextAlignment2.Value:
                _data.Data[0] = 66;
                break;
            case TextAlignment2.Array:
                _data.Data[0] = 98;
                break;
        }
        // Stores one more than the argument count. Example: three children give 4, and a null or
        // empty list gives 1.
        _data.Data[1] = (byte)(argumentCount + 1);
        _data.Data[2] = 255;
        // Whatever paramArg was, the children of a custom function are compiled as references.
        return FormulaToken2.ReferenceOperands;
    }

    /// <summary>
    /// Encodes an array constant, either as a fixed placeholder or from a grid of value nodes, and
    /// appends its payload to cachedParts.
    /// </summary>
    private TextAlignment2[] CompileArrayConstant(RecordNode _data, TextAlignment2 paramArg)
    {
        // An array constant must carry at least one child. A null or empty list throws before Data
        // or any shared state is touched.
        if (_data.Children == null || _data.Children.Count == 0)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, ErrorMessage);
        }

        // Only the first child is inspected, and any further children are not read by this method.
        object first = _data.Children[0];
        if (first == null)
        {
            // A null first child produces a placeholder: a 15-byte token whose first byte is 96
            // regardless of paramArg, and an 8-byte zero buffer. currentIndex moves by the same 8
            // bytes so that it stays in step with cachedParts.
            _data.Data = new byte[15];
            _data.Data[0] = 96;
            currentIndex += 8;
            cachedParts.Add(new byte[8]);
            return FormulaToken2.ArrayOperands;
        }

        // The as-cast yields null for any type other than a jagged RecordNode array, and the check
        // below tests for that.
        RecordNode[][] rows = first as RecordNode[][];
        if (rows == null)
        {
            return FormulaToken2.ArrayOperands;
        }

        // Fifteen bytes are allocated, but only byte 0 is set in this method; the rest stay zero.
        _data.Data = new byte[15];
        // A Value request gets 64, and every other class, Array included, gets 96, the same byte
        // the placeholder uses.
        _data.Data[0] = (byte)(paramArg == TextAlignment2.Value ? 64 : 96);

        ArrayList parts = new ArrayList();
        // The count starts at 8 to reserve the two 4-byte dimension fields written at the front of
        // the buffer.
        int size = 8;
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[row].Length; column++)
            {
                RecordNode item = rows[row][column];
                // EncodeValue must leave item.Data filled, because the part list and the running
                // size both read it immediately afterwards.
                EncodeValue(item);
                parts.Add(item.Data);
                // Example: 2 rows of 3 items, each encoding to 9 bytes, give size 8 + 6 × 9 = 62.
                size += item.Data.Length;
            }
        }

        byte[] buffer = new byte[size];
        // The buffer is registered before it is filled. Because arrays are reference types, the
        // bytes copied in below still show up in the cached entry.
        cachedParts.Add(buffer);
        // currentIndex grows by the full size, header included, just as the placeholder path adds
        // its 8 bytes.
        currentIndex += size;
        // Bytes 0 to 3 hold the column count taken from the first row and bytes 4 to 7 the row
        // count, in BitConverter's machine byte order. Example: 2 rows of 3 give 3, then 2. Rows
        // are thus expected to be of equal length, and an empty outer array makes rows[0] throw
        // IndexOutOfRangeException.
        Array.Copy(BitConverter.GetBytes(rows[0].Length), 0, buffer, 0, 4);
        Array.Copy(BitConverter.GetBytes(rows.Length), 0, buffer, 4, 4);
        // Item bytes follow the header in the same row-major order the loop above collected them,
        // so offset finishes equal to size.
        int offset = 8;
        foreach (byte[] part in parts)
        {
            Array.Copy(part, 0, buffer, offset, part.Length);
            offset += part.Length;
        }
        return FormulaToken2.ArrayOperands;
    }

    private static void AddIdentifierArgument(RecordNode _data, string name)
    {
        // Builds a fresh child with Identifier kind and attaches it through AddChild. It is used
        // to pad function ids 197 to 199 up to two arguments.
        RecordNode argument = new RecordNode();
        argument.Name = name;
        argument.Kind = OperandKind2.Identifier;
        _data.AddChild(argument);
    }

    /// <summary>
    /// Strict count check: a null child list fails even when the minimum is 0, so a minimum of 0
    /// still demands that a list exists. Example: bounds 2..3 accept 2 or 3 children and throw for
    /// 1 or 4.
    /// </summary>
    private void CheckArgumentCount(RecordNode _data, int minimum, int maximum)
    {
        // The null test comes first so that Count is never read on a null list, and short-circuit
        // evaluation stops at the first failing test.
        if (_data.Children == null || _data.Children.Count < minimum || _data.Children.Count > maximum)
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, ErrorMessage);
        }
    }

    /// <summary>
    /// Lenient count check: a null list always passes, and only an existing list is bounded.
    /// Example: bounds 0..1 accept null, 0 or 1 child and throw for 2.
    /// </summary>
    private void CheckOptionalArgumentCount(RecordNode _data, int minimum, int maximum)
    {
        // Count is read only when the list exists, because && stops as soon as the null test
        // fails.
        if (_data.Children != null && (_data.Children.Count < minimum || _data.Children.Count > maximum))
        {
            throw new FormulaException(ErrorCode3.InvalidArgumentCount, ErrorMessage);
        }
    }

    /// <summary>
    /// Builds the constant table whose values 0 to 11 are the case labels in CompileIdentifier,
    /// with an initial capacity of 12 for its 12 entries.
    /// </summary>
    private static Dictionary<string, int> CreateConstantNames(int stringKey)
    {
        Dictionary<string, int> names = new Dictionary<string, int>(12);
        // Dictionary.Add throws ArgumentException on a repeated key, so all twelve keys must
        // differ or building the table fails on first use.
        names.Add("", 0);
        // Each value is the id that CompileIdentifier switches on, so pairing a key with a
        // different value changes the bytes that name encodes to.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 1);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 2);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 3);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 4);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 5);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 6);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 7);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 8);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 9);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 10);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 11);
        return names;
    }

    /// <summary>
    /// Builds the function-name table. Its values 0 to 262 are the case labels in CompileNode, and
    /// the capacity of 263 equals the number of entries.
    /// </summary>
    private static Dictionary<string, int> CreateFunctionNames(int stringKey)
    {
        Dictionary<string, int> names = new Dictionary<string, int>(263);
        // Dictionary.Add throws on a repeated key, so every decoded name must be distinct for the
        // table to build. Ids 0 to 16 reach the fixed Marker cases.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 0);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 1);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 2);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 3);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 4);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 5);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 6);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 7);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 8);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 9);
        // Id 10 is one of two function ids whose children inherit the caller's class instead of a
        // shared operand array.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 10);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 11);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 12);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 13);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 14);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 15);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 16);
        // From id 17 onward the names map to writer calls with numeric codes rather than to fixed
        // markers.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 17);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 18);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 19);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 20);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 21);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 22);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 23);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 24);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 25);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 26);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 27);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 28);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 29);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 30);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 31);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 32);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 33);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 34);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 35);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 36);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 37);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 38);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 39);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 40);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 41);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 42);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 43);
        // Id 44 is the first name checked with the optional rule, which lets a call with no
        // argument list through.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 44);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 45);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 46);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 47);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 48);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 49);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 50);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 51);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 52);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 53);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 54);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 55);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 56);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 57);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 58);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 59);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 60);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 61);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 62);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 63);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 64);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 65);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 66);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 67);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 68);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 69);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 70);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 71);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 72);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 73);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 74);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 75);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 76);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 77);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 78);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 79);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 80);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 81);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 82);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 83);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 84);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 85);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 86);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 87);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 88);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 89);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 90);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 91);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 92);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 93);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 94);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 95);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 96);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 97);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 98);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 99);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 100);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 101);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 102);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 103);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 104);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 105);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 106);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 107);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 108);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 109);
        // Id 110 is one of two names that set hasPrefixWritten after their record is written.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 110);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 111);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 112);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 113);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 114);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 115);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 116);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 117);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 118);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 119);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 120);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 121);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 122);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 123);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 124);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 125);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 126);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 127);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 128);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 129);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 130);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 131);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 132);
        // Id 133 reaches WriteNumericRecord with no argument-count check at all.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 133);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 134);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 135);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 136);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 137);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 138);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 139);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 140);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 141);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 142);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 143);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 144);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 145);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 146);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 147);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 148);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 149);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 150);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 151);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 152);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 153);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 154);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 155);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 156);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 157);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 158);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 159);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 160);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 161);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 162);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 163);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 164);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 165);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 166);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 167);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 168);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 169);
        // Id 170 is the other name that sets hasPrefixWritten after writing.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 170);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 171);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 172);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 173);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 174);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 175);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 176);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 177);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 178);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 179);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 180);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 181);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 182);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 183);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 184);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 185);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 186);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 187);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 188);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 189);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 190);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 191);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 192);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 193);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 194);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 195);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 196);
        // Ids 197 to 199 are the names that get a generated identifier appended when they are
        // given a single argument.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 197);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 198);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 199);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 200);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 201);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 202);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 203);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 204);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 205);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 206);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 207);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 208);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 209);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 210);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 211);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 212);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 213);
        // Ids 214 to 216 are distinct keys that encode the same way, as are ids 218 to 220 further
        // down.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 214);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 215);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 216);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 217);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 218);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 219);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 220);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 221);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 222);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 223);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 224);
        // Id 225 is the name routed to WriteHeader instead of one of the code-based writers.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 225);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 226);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 227);
        // Id 228 accepts up to 30 children under the optional rule, or no argument list at all.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 228);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 229);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 230);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 231);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 232);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 233);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 234);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 235);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 236);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 237);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 238);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 239);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 240);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 241);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 242);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 243);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 244);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 245);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 246);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 247);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 248);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 249);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 250);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 251);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 252);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 253);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 254);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 255);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 256);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 257);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 258);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 259);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 260);
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 261);
        // This is the last id. A name added after it needs a matching case 263 in CompileNode, or
        // it falls through to the handling for names not found in the table.
        names.Add(RecordTableEnumerator.DecodeString("", stringKey), 262);
        return names;
    }
}
