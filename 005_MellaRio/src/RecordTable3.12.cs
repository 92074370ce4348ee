/*
 * Resolves an index for a cell through a chain of fallbacks, and gathers the cell bounds of stored
 * fields plus the items from agps.lmn into one list.
 */
using System; using System.IO; using System.Text; using System.Collections; using System.Collections.Generic; using System.Drawing; using System.Windows.Forms; using System.ComponentModel; using System.Xml;

internal partial class RecordTable3: IEnumerable {
	/// <summary>
	/// The first source that gives an answer wins: the cell's own ordinal unless it is -1, then the
	/// row found through agpr, then the key lookup.
	/// </summary>
	internal int FindIndex(Cell4 cell, int row, int key) {
			if (cell != null && cell.Ordinal != -1) return cell.Ordinal;
			CellRow cellRow = agpr.wdc(row, true, false);
			if (cellRow != null && cellRow.akds()) return cellRow.akdr();
			int index = keyLookup.ardv(key);
			// An unknown key returns ardp(key) rather than -1.
			if (index == -1) return keyLookup.ardp(key);
			CellRecord5 record = keyLookup.ardr(index);
			// A record that fails xwe gives -1.
			if (!record.xwe()) return -1;
			return record.xvv();
		}
		
internal System.Collections.ArrayList CollectRecords() {
			System.Collections.ArrayList result = new System.Collections.ArrayList();
			if (agps.lnd != null) {
				System.Collections.Hashtable fields = agps.lnd.aypq;
				if (fields != null && fields.Count > 0) {
					System.Collections.IDictionaryEnumerator enumerator = fields.GetEnumerator();
					while (enumerator.MoveNext()) {
						FieldRecord2 field = (FieldRecord2) enumerator.Value;
						if (field == null) continue;
						CellBounds bounds = CodeTranslator.anhd(field.pga);
						result.Add(bounds);
					}
				}
			}
			if (agps.lmn != null) {
				System.Collections.ArrayList ranges = agps.lmn.tla();
				result.AddRange(ranges);
			}
			// An empty result comes back as null, not an empty list, so callers must check for
			// null.
			if (result.Count == 0) return null;
			return result;
		}
		
}
