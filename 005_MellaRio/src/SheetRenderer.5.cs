internal partial class SheetRenderer
{
	/// <summary>
	/// Writes one layout into the sheet. It reads the workbook through
	/// context.Book.tkz.lof().afos(), asks LabelFactory for each CellStyle2 from that workbook, and
	/// passes the styles to the shared writers in this order: grid columns and rows, column
	/// section, last record, the eleven-slot region, the single-style region, then rows. Of the
	/// five Apply methods here, this is the only one that calls RenderRows.
	/// </summary>
	private void ApplyPrimaryBindings()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 gridStyle = LabelFactory.atln(workbook);
		// One gridStyle object is passed to both WriteGridColumns and WriteGridRows, so grid
		// columns and rows get the same style instance.
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.atlo(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.atlp(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 part1 = LabelFactory.atlq(workbook);
		CellStyle2 part2 = LabelFactory.atlr(workbook);
		CellStyle2 part3 = LabelFactory.atls(workbook);
		CellStyle2 part4 = LabelFactory.atlt(workbook);
		CellStyle2 part5 = LabelFactory.atlu(workbook);
		CellStyle2 part6 = LabelFactory.atlv(workbook);
		CellStyle2 part7 = LabelFactory.atlw(workbook);
		CellStyle2 part8 = LabelFactory.atlx(workbook);
		// RenderRegion takes its eleven styles by position. This variant fills eight slots and
		// passes null in slots five, ten and eleven.
		RenderRegion(part1, part2, part3, part4, null, part5, part6, part7, part8, null, null);
		CellStyle2 regionStyle = LabelFactory.atlz(workbook);
		// The one-argument RenderRegion overload comes after the eleven-slot call. Every Apply
		// method here keeps this order.
		RenderRegion(regionStyle);
		CellStyle2 rowStyle = LabelFactory.atma(workbook);
		RenderRows(rowStyle);
	}
	/// <summary>
	/// This variant starts with WriteRowAndColumnCells, which only it calls, and adds the
	/// three-style WriteRowLabeledRecords between the last record and the region. It ends after the
	/// single-style region and has no RenderRows step.
	/// </summary>
	private void ApplyExtendedBindings()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 cellStyle = LabelFactory.atmm(workbook);
		WriteRowAndColumnCells(cellStyle);
		CellStyle2 gridStyle = LabelFactory.atmb(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.atmc(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.atmd(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 label1 = LabelFactory.atmn(workbook);
		CellStyle2 label2 = LabelFactory.atmo(workbook);
		CellStyle2 label3 = LabelFactory.atmp(workbook);
		// The three label styles go to WriteRowLabeledRecords by position.
		WriteRowLabeledRecords(label1, label2, label3);
		CellStyle2 part1 = LabelFactory.atme(workbook);
		CellStyle2 part2 = LabelFactory.atmf(workbook);
		CellStyle2 part3 = LabelFactory.atmg(workbook);
		CellStyle2 part4 = LabelFactory.atmh(workbook);
		CellStyle2 part5 = LabelFactory.atmi(workbook);
		CellStyle2 part6 = LabelFactory.atmj(workbook);
		CellStyle2 part7 = LabelFactory.atmk(workbook);
		// Seven styles fill slots one, four, six, seven, nine, ten and eleven. Slots two, three,
		// five and eight are null.
		RenderRegion(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
		CellStyle2 regionStyle = LabelFactory.atml(workbook);
		RenderRegion(regionStyle);
	}
	/// <summary>
	/// This variant follows the primary order without the final RenderRows, and it builds only six
	/// region styles.
	/// </summary>
	private void ApplyCompactBindings()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 gridStyle = LabelFactory.atmq(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.atmr(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.atms(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 part1 = LabelFactory.atmt(workbook);
		CellStyle2 part2 = LabelFactory.atmu(workbook);
		CellStyle2 part3 = LabelFactory.atmv(workbook);
		CellStyle2 part4 = LabelFactory.atmw(workbook);
		CellStyle2 part5 = LabelFactory.atmx(workbook);
		CellStyle2 part6 = LabelFactory.atmy(workbook);
		// Styles are reused here: part1 fills slots one and three, and part3 fills slots four and
		// six. Only slots five, ten and eleven are null.
		RenderRegion(part1, part2, part1, part3, null, part3, part4, part5, part6, null, null);
		CellStyle2 regionStyle = LabelFactory.atmz(workbook);
		RenderRegion(regionStyle);
	}
	/// <summary>
	/// This variant uses the same steps as the extended one, minus WriteRowAndColumnCells, with its
	/// own set of styles.
	/// </summary>
	private void ApplyFallbackBindings()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 gridStyle = LabelFactory.atna(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.atnb(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.atnc(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 label1 = LabelFactory.atnd(workbook);
		CellStyle2 label2 = LabelFactory.atne(workbook);
		CellStyle2 label3 = LabelFactory.atnf(workbook);
		WriteRowLabeledRecords(label1, label2, label3);
		CellStyle2 part1 = LabelFactory.atng(workbook);
		CellStyle2 part2 = LabelFactory.atnh(workbook);
		CellStyle2 part3 = LabelFactory.atni(workbook);
		CellStyle2 part4 = LabelFactory.atnj(workbook);
		CellStyle2 part5 = LabelFactory.atnk(workbook);
		CellStyle2 part6 = LabelFactory.atnl(workbook);
		// Only six styles are placed, so slots two, three, five, six and eight are null. This is
		// one more null than the extended and final variants, where slot six holds a style.
		RenderRegion(part1, null, null, part2, null, null, part3, null, part4, part5, part6);
		CellStyle2 regionStyle = LabelFactory.atnm(workbook);
		RenderRegion(regionStyle);
	}
	/// <summary>
	/// The steps and region slot pattern match the extended variant, except that
	/// WriteRowAndColumnCells is not called first.
	/// </summary>
	private void ApplyFinalBindings()
	{
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 gridStyle = LabelFactory.atnn(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.atno(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.atnp(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 label1 = LabelFactory.atnq(workbook);
		CellStyle2 label2 = LabelFactory.atnr(workbook);
		CellStyle2 label3 = LabelFactory.atns(workbook);
		WriteRowLabeledRecords(label1, label2, label3);
		CellStyle2 part1 = LabelFactory.atnt(workbook);
		CellStyle2 part2 = LabelFactory.atnu(workbook);
		CellStyle2 part3 = LabelFactory.atnv(workbook);
		CellStyle2 part4 = LabelFactory.atnw(workbook);
		CellStyle2 part5 = LabelFactory.atnx(workbook);
		CellStyle2 part6 = LabelFactory.atny(workbook);
		CellStyle2 part7 = LabelFactory.atnz(workbook);
		// The null slots are two, three, five and eight, as in the extended variant's region call.
		RenderRegion(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
		CellStyle2 regionStyle = LabelFactory.atoa(workbook);
		RenderRegion(regionStyle);
	}
}
