/*
 * Rebuilds a function call in formulaBuilder from a byte record, using operand text that is
 * already in the builder. The record's first byte is an argument count and the next two bytes are
 * a function index. The positions list works as a stack of builder offsets, one for where each
 * pending operand's text begins. ParseFormula reads the index and either passes the record to
 * WriteArgumentList or places commas between the top operands itself. It then writes a name at the
 * first operand's start and pops the merged entries, so the call counts as one operand afterwards.
 */
using System;
using System.Collections;

internal partial class FormulaParser3 {
private void WriteArgumentList (byte[] data, int offset, ArrayList positions)
{
int position;
// This joins one operand fewer than the count byte, so a count of 3 gives two operands with one
// comma between them.
int argumentCount = data[offset] - 1;
// Commas go in from the topmost operand downward, because an insert only shifts the text after it
// and so leaves the offsets still to be used valid.
for (int i = 1; i < argumentCount; i++) {
position = (int)positions[positions.Count - i];
formulaBuilder.Insert(position, ',');
}
int index = positions.Count - argumentCount;
// When there are no operands to join, index is at least Count, and the current end of the builder
// is pushed as a new operand start.
if (index < positions.Count) {
position = (int)positions[index];
}
else {
position = formulaBuilder.Length;
positions.Add(position);
}
formulaBuilder.Insert(position, "");
if (data[offset] - 1 > 0) {
// With positions [0,5,9,14] and a count of 3, a comma goes in at 14 and the name at 9, then
// entries 2 and 3 are removed, leaving [0,5].
positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
}
formulaBuilder.Append("");
}
private void ParseFormula (byte[] data, int offset, ArrayList positions)
{
int position;
// BitConverter reads the two bytes after the count in the machine's byte order.
ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
// Records with index 255 take the shorter join in WriteArgumentList instead of the table below.
if (functionIndex == 255) {
WriteArgumentList(data, offset, positions);
return;
}
// For count n, each of the last n-1 operand starts gets a comma, so n=3 on [0,5,9,14] puts commas
// at 14 and then at 9.
for (int i = 1; i < data[offset]; i++) {
position = (int)positions[positions.Count - i];
formulaBuilder.Insert(position, ',');
}
// The first argument starts at positions[Count-n], which is 5 in that example; a count of 0 pushes
// the builder end instead, so a call with no arguments becomes a new operand.
int index = positions.Count - data[offset];
if (index < positions.Count) {
position = (int)positions[index];
}
else {
position = formulaBuilder.Length;
positions.Add(position);
}
switch (functionIndex) {
case 0:
formulaBuilder.Insert(position, "");
break;
case 1:
formulaBuilder.Insert(position, "");
break;
case 4:
formulaBuilder.Insert(position, "");
break;
case 5:
formulaBuilder.Insert(position, "");
break;
case 6:
formulaBuilder.Insert(position, "");
break;
case 7:
formulaBuilder.Insert(position, "");
break;
case 8:
formulaBuilder.Insert(position, "");
break;
case 9:
formulaBuilder.Insert(position, "");
break;
case 11:
formulaBuilder.Insert(position, "");
break;
case 12:
formulaBuilder.Insert(position, "");
break;
case 13:
formulaBuilder.Insert(position, "");
break;
case 14:
formulaBuilder.Insert(position, "");
break;
case 28:
formulaBuilder.Insert(position, "");
break;
case 29:
formulaBuilder.Insert(position, "");
break;
case 36:
formulaBuilder.Insert(position, "");
break;
case 37:
formulaBuilder.Insert(position, "");
break;
case 46:
formulaBuilder.Insert(position, "");
break;
case 49:
formulaBuilder.Insert(position, "");
break;
case 50:
formulaBuilder.Insert(position, "");
break;
case 51:
formulaBuilder.Insert(position, "");
break;
case 52:
formulaBuilder.Insert(position, "");
break;
case 56:
formulaBuilder.Insert(position, "");
break;
case 57:
formulaBuilder.Insert(position, "");
break;
case 59:
formulaBuilder.Insert(position, "");
break;
case 62:
formulaBuilder.Insert(position, "");
break;
case 64:
formulaBuilder.Insert(position, "");
break;
case 70:
formulaBuilder.Insert(position, "");
break;
case 78:
formulaBuilder.Insert(position, "");
break;
case 82:
formulaBuilder.Insert(position, "");
break;
case 100:
formulaBuilder.Insert(position, "");
break;
case 101:
formulaBuilder.Insert(position, "");
break;
case 102:
formulaBuilder.Insert(position, "");
break;
case 109:
formulaBuilder.Insert(position, "");
break;
case 115:
formulaBuilder.Insert(position, "");
break;
case 116:
formulaBuilder.Insert(position, "");
break;
case 120:
formulaBuilder.Insert(position, "");
break;
case 124:
formulaBuilder.Insert(position, "");
break;
case 125:
formulaBuilder.Insert(position, "");
break;
case 144:
formulaBuilder.Insert(position, "");
break;
case 148:
formulaBuilder.Insert(position, "");
break;
case 169:
formulaBuilder.Insert(position, "");
break;
case 183:
formulaBuilder.Insert(position, "");
break;
case 193:
formulaBuilder.Insert(position, "");
break;
case 194:
formulaBuilder.Insert(position, "");
break;
case 197:
formulaBuilder.Insert(position, "");
break;
case 204:
formulaBuilder.Insert(position, "");
break;
case 216:
formulaBuilder.Insert(position, "");
break;
case 219:
formulaBuilder.Insert(position, "");
break;
case 220:
formulaBuilder.Insert(position, "");
break;
case 227:
formulaBuilder.Insert(position, "");
break;
case 228:
formulaBuilder.Insert(position, "");
break;
case 269:
formulaBuilder.Insert(position, "");
break;
case 270:
formulaBuilder.Insert(position, "");
break;
case 272:
formulaBuilder.Insert(position, "");
break;
case 317:
formulaBuilder.Insert(position, "");
break;
case 318:
formulaBuilder.Insert(position, "");
break;
case 319:
formulaBuilder.Insert(position, "");
break;
case 320:
formulaBuilder.Insert(position, "");
break;
case 321:
formulaBuilder.Insert(position, "");
break;
case 322:
formulaBuilder.Insert(position, "");
break;
case 323:
formulaBuilder.Insert(position, "");
break;
case 324:
formulaBuilder.Insert(position, "");
break;
case 329:
formulaBuilder.Insert(position, "");
break;
case 330:
formulaBuilder.Insert(position, "");
break;
case 336:
formulaBuilder.Insert(position, "");
break;
case 344:
formulaBuilder.Insert(position, "");
break;
case 345:
formulaBuilder.Insert(position, "");
break;
case 354:
formulaBuilder.Insert(position, "");
break;
case 358:
formulaBuilder.Insert(position, "");
break;
case 359:
formulaBuilder.Insert(position, "");
break;
case 361:
formulaBuilder.Insert(position, "");
break;
case 363:
formulaBuilder.Insert(position, "");
break;
case 364:
formulaBuilder.Insert(position, "");
break;
case 366:
formulaBuilder.Insert(position, "");
break;
case 367:
formulaBuilder.Insert(position, "");
break;
default:
// Indexes that are not in the table are looked up with FormulaToken2.akpm, and its akor text is
// placed at the call's start.
FormulaToken2 token = FormulaToken2.akpm(functionIndex);
// On a null lookup the method returns before popping, so the commas already inserted stay in the
// builder and every argument entry remains on the stack.
if (token == null) {
return;
}
formulaBuilder.Insert(position, token.akor + "");
break;
}
if (data[offset] - 1 > 0) {
// Popping the top n-1 entries leaves the first argument's offset as the start of the whole call,
// so [0,5,9,14] with n=3 becomes [0,5].
positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
}
formulaBuilder.Append("");
}
}
