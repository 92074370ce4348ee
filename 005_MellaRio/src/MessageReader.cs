/*
 * Turns cell formulas and raw formula bytes into text. Each call goes to a FormulaWriter when the
 * workbook context's afpr() is true and to a FormulaDecoder otherwise. The context is captured
 * once in the constructor and re-tested on every call. Both helpers are built up front so either
 * branch is ready.
 */
using System.Text;

internal class MessageReader {
	private FormulaDecoder decoder;
	private FormulaWriter writer;
	private WorkbookContext3 context;

	/// <summary>
	/// FlushLegacy and FlushModern each reach exactly one helper, so state in the helper of the
	/// other branch is left as it was.
	/// </summary>
	internal void FlushLegacy() {
		if(this.context.afpr() != false) {
			this.writer.BuildIndexMap();
			return;
		}
		this.decoder.xob();
	}
	internal void FlushModern() {
		if(this.context.afpr() != false) {
			this.writer.Reset();
			return;
		}
		this.decoder.xoc();
	}
	internal MessageReader(Workbook2 workbook) {
		this.context = workbook.tdi();
		this.decoder = new FormulaDecoder(workbook);
		this.writer = new FormulaWriter(workbook);
	}
	internal string ReadMessage(Cell4 cell) {
		if(this.context.afpr() != false) {
			return this.writer.RenderFormula(cell);
		}
		return this.decoder.xod(cell);
	}
	internal string ReadBytes(int row, byte[] data, int offset, int length, bool flag) {
		return this.ReadBytesAt(row, -1, data, offset, length, flag);
	}
	internal string ReadBytesAt(int row, int column, byte[] data, int offset, int length, bool flag) {
		if(this.context.afpr() != false) {
			return this.writer.ConvertFormula(row, column, data, offset, length, flag);
		}
		return this.decoder.DecodeFormula(row, column, data, offset, length, flag);
	}
	internal void ReadInto(StringBuilder builder, RecordNode node, int level, int tabs, bool newlines) {
		if(this.context.afpr() != false) {
			this.writer.AppendTokens(builder, node, level, tabs, newlines);
			return;
		}
		this.decoder.AppendFormula(builder, node, level, tabs, newlines);
	}
	/// <summary>
	/// A new Formatter is built on each call; the branches differ only in agar's second argument,
	/// false when afpr() is true and true otherwise.
	/// </summary>
	internal string ReadLocated(ExternalName name) {
		if(this.context.afpr() != false) {
			Formatter formatter = new Formatter();
			return formatter.agar(name, false);
		}
		Formatter legacyFormatter = new Formatter();
		return legacyFormatter.agar(name, true);
	}
}
