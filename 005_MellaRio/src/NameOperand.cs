/// <summary>
/// Represents a rectangular area that can span several sheets and treats it as one tall column of
/// rows, with each sheet's anqy rows stacked after the previous sheet's. A cell lookup or row slice
/// maps a flat row index to a sheet and a local row. Row and column slicing return new single-row
/// or single-column NameOperand instances.
/// </summary>
internal class NameOperand : RangeBase {
public NameOperand(FormulaContext context, CellArea2 area) {
anqz = context;
anqw = area.acsi();
anqx = area.acsl();
anqy = area.acso() - anqw + 1;
gua = area.acsq() - anqx + 1;
anra = area.acsh();
// If jur through jus covers 3 sheets and anqy is 4, gtz is 12 stacked rows.
if (anra.jur < anra.jus) {
gtz = anqy * (anra.jus - anra.jur + 1);
return;
}
gtz = anqy;
}

[System.Runtime.CompilerServices.SpecialName]
public override ValueKind2 __n5feceb66ffc86f38d952786c() {
return ValueKind2.Area;
}
public override Cell __n5feceb66ffc86f38d952786c(int row, int column) {
// An area that is one row or one column wide repeats that row or column for every index.
if (gtz == 1) {
row = 0;
}
if (gua == 1) {
column = 0;
}
int sheet = anra.jur;
// With anqy 4, row 9 maps to sheet jur+2 and local row 1.
if (row >= anqy) {
sheet = anra.jur + row / anqy;
row %= anqy;
}
return FormulaEvaluator2.asvc(RangeFactory.juf(anqz.gwe(), (int)anra.juq, sheet, anqw + row, anqx + column), anqz);
}
public override Expression __n5feceb66ffc86f38d952786c(int index) {
if (gtz == 1) {
return this;
}
CellAddress address = anra;
if (gtz > anqy) {
ushort sheet = (ushort)(anra.jur + index / anqy);
address = new CellAddress(anra.juq, sheet, sheet);
index %= anqy;
}
int row = anqw + index;
return new NameOperand(anqz, new CellArea2(address, row, anqx, row, anqx + gua - 1));
}
public override Expression Row(int index) {
if (gua == 1) {
return this;
}
int column = anqx + index;
return new NameOperand(anqz, new CellArea2(anra, anqw, column, anqw + anqy - 1, column));
}
}
