/*
 * Builds a merged formatting cell for a style kind and level index. Kinds below 4 go straight to
 * ResolveCell3. Other kinds first find the owning Document by walking up from the id, and return a
 * cell from the document's two-dimensional cache when one exists. Otherwise the code merges a base
 * cell under an entry from the kind's style table, applies per-level overrides from a template,
 * runs ApplyStyleFlags and caches the result.
 */
using System;
using Spire.Presentation.Charts.Entity;
internal sealed partial class CellLocator
{
 internal Cell2 ResolveCell (uint id, CellKind kind, int index, bool flag)
 {
  if ((int)kind < 4) {
   return ResolveCell3 (id, kind, index, flag);
  }

  Document document = null;
  // Climbs the parent chain through adaf and fim until a Document turns up; if none is found, adan
  // supplies the document.
  GridNode node = adaf (id);
  while (node != null) {
   if (node is Document) {
    document = (Document)node;
    break;
   }
   node = adaf (node.fim ());
  }
  if (document == null) {
   document = adan ();
  }

  Cell2[,] cache = document.aqfz;
  // This lookup uses the caller's index before any clamping, while the later store uses the
  // clamped index.
  if (cache != null && (int)kind < cache.GetLength (0) && index < cache.GetLength (1)) {
   Cell2 cached = cache[(int)kind, index];
   if (cached != null) {
    return cached;
   }
  }

  Cell2 cell = new Cell2 ();
  Cell2 source = null;

  // The Other kind reads its table from a different chain than the document's own table source.
  StyleTable table;
  if (kind != CellKind.Other) {
   table = document.aqfy.avsq (kind);
  } else {
   table = Document ().ajyd ().agqw ().__n5feceb66ffc86f38d952786c (kind);
  }

  if (table != null) {
   // An index past the end falls back to the last entry; for example, with 3 entries an index of 5
   // becomes 2. An empty table gives -1, so source stays null.
   if (table.entries.Count <= index) {
    index = table.entries.Count - 1;
   }
   if (index >= 0) {
    source = (Cell2)table.entries[index];
   }
  }

  // For Other, the base is the source entry itself. Every other kind resolves a base through
  // ResolveCell3, where CenterTitle maps to Title and every remaining kind maps to Body.
  Cell2 baseCell = source;
  if (kind != CellKind.Other) {
   baseCell = ResolveCell3 (document.__n6b86b273ff34fce19d6b804e (), kind == CellKind.CenterTitle ? CellKind.Title : CellKind.Body, index, flag);
  }

  // When no table entry is found, the whole merge is skipped and the cell keeps its defaults,
  // apart from template overrides and ApplyStyleFlags.
  if (source != null) {
   // The low 16 bits come from the source when any of the source's djr low 16 bits are set, and
   // from the base otherwise.
   cell.diq.djs = (ushort)(cell.diq.djs & -65536);
   cell.diq.djs |= (source.diq.djr & 65535u) == 0u ? (ushort)(baseCell.diq.djs & 65535) : (ushort)(source.diq.djs & 65535);
   cell.diq.djt = false;

   // Each property below follows one pattern. The base copies first and the source copies second,
   // so the source wins. A copy happens only when the property's bit is set in the djr or dir mask
   // and the value is not its unset sentinel, such as -1, -101 or a true dkd/diz.
   if ((baseCell.diq.djr & 65536u) != 0u && baseCell.diq.dju != -1) {
    cell.diq.dju = baseCell.diq.dju;
   }
   if ((source.diq.djr & 65536u) != 0u && source.diq.dju != -1) {
    cell.diq.dju = source.diq.dju;
   }

   if ((baseCell.diq.djr & 131072u) != 0u && baseCell.diq.djw != -1) {
    cell.diq.djw = baseCell.diq.djw;
   }
   if ((source.diq.djr & 131072u) != 0u && source.diq.djw != -1) {
    cell.diq.djw = source.diq.djw;
   }

   if ((baseCell.diq.djr & 262144u) != 0u && !baseCell.diq.dkd) {
    cell.diq.dka = baseCell.diq.dka;
    cell.diq.dkb = baseCell.diq.dkb;
    cell.diq.dkd = baseCell.diq.dkd;
   }
   if ((source.diq.djr & 262144u) != 0u && !source.diq.dkd) {
    cell.diq.dka = source.diq.dka;
    cell.diq.dkb = source.diq.dkb;
    cell.diq.dkd = source.diq.dkd;
   }

   if ((baseCell.diq.djr & 524288u) != 0u && baseCell.diq.djx != -101) {
    cell.diq.djx = baseCell.diq.djx;
   }
   if ((source.diq.djr & 524288u) != 0u && source.diq.djx != -101) {
    cell.diq.djx = source.diq.djx;
   }

   if ((baseCell.diq.djr & 2097152u) != 0u && baseCell.diq.djv != -1) {
    cell.diq.djv = baseCell.diq.djv;
   }
   if ((source.diq.djr & 2097152u) != 0u && source.diq.djv != -1) {
    cell.diq.djv = source.diq.djv;
   }

   if ((baseCell.diq.djr & 4194304u) != 0u && baseCell.diq.djy != -1) {
    cell.diq.djy = baseCell.diq.djy;
   }
   if ((source.diq.djr & 4194304u) != 0u && source.diq.djy != -1) {
    cell.diq.djy = source.diq.djy;
   }

   if ((baseCell.diq.djr & 8388608u) != 0u && baseCell.diq.djz != -1) {
    cell.diq.djz = baseCell.diq.djz;
   }
   if ((source.diq.djr & 8388608u) != 0u && source.diq.djz != -1) {
    cell.diq.djz = source.diq.djz;
   }

   // This repeats the 16-bit rule for the dip group with a 4-bit field: the low 4 bits come from
   // the source when the source's dir has any of those bits set.
   cell.dip.dis = (ushort)(cell.dip.dis & -16);
   cell.dip.dis |= (source.dip.dir & 15u) == 0u ? (ushort)(baseCell.dip.dis & 15) : (ushort)(source.dip.dis & 15);

   if ((baseCell.dip.dir & 16u) != 0u && baseCell.dip.diu != -1) {
    cell.dip.diu = baseCell.dip.diu;
   }
   if ((source.dip.dir & 16u) != 0u && source.dip.diu != -1) {
    cell.dip.diu = source.dip.diu;
   }

   if ((baseCell.dip.dir & 32u) != 0u && !baseCell.dip.diz) {
    cell.dip.diw = baseCell.dip.diw;
    cell.dip.diy = baseCell.dip.diy;
    cell.dip.diz = baseCell.dip.diz;
   }
   if ((source.dip.dir & 32u) != 0u && !source.dip.diz) {
    cell.dip.diw = source.dip.diw;
    cell.dip.diy = source.dip.diy;
    cell.dip.diz = source.dip.diz;
   }

   if ((baseCell.dip.dir & 64u) != 0u && baseCell.dip.div != -1) {
    cell.dip.div = baseCell.dip.div;
   }
   if ((source.dip.dir & 64u) != 0u && source.dip.div != -1) {
    cell.dip.div = source.dip.div;
   }

   if ((baseCell.dip.dir & 128u) != 0u && baseCell.dip.dit != -1) {
    cell.dip.dit = baseCell.dip.dit;
   }
   if ((source.dip.dir & 128u) != 0u && source.dip.dit != -1) {
    cell.dip.dit = source.dip.dit;
   }

   if ((baseCell.dip.dir & 256u) != 0u && baseCell.dip.dje != -1) {
    cell.dip.dje = baseCell.dip.dje;
   }
   if ((source.dip.dir & 256u) != 0u && source.dip.dje != -1) {
    cell.dip.dje = source.dip.dje;
   }

   if ((baseCell.dip.dir & 1024u) != 0u && baseCell.dip.djf != -1) {
    cell.dip.djf = baseCell.dip.djf;
   }
   if ((source.dip.dir & 1024u) != 0u && source.dip.djf != -1) {
    cell.dip.djf = source.dip.djf;
   }

   if ((baseCell.dip.dir & 2048u) != 0u && baseCell.dip.dja != -1) {
    cell.dip.dja = baseCell.dip.dja;
   }
   if ((source.dip.dir & 2048u) != 0u && source.dip.dja != -1) {
    cell.dip.dja = source.dip.dja;
   }

   if ((baseCell.dip.dir & 4096u) != 0u && baseCell.dip.djb != -1) {
    cell.dip.djb = baseCell.dip.djb;
   }
   if ((source.dip.dir & 4096u) != 0u && source.dip.djb != -1) {
    cell.dip.djb = source.dip.djb;
   }

   if ((baseCell.dip.dir & 8192u) != 0u && baseCell.dip.djc != -1) {
    cell.dip.djc = baseCell.dip.djc;
   }
   if ((source.dip.dir & 8192u) != 0u && source.dip.djc != -1) {
    cell.dip.djc = source.dip.djc;
   }

   if ((baseCell.dip.dir & 16384u) != 0u && baseCell.dip.djd != -1) {
    cell.dip.djd = baseCell.dip.djd;
   }
   if ((source.dip.dir & 16384u) != 0u && source.dip.djd != -1) {
    cell.dip.djd = source.dip.djd;
   }

   // 917504 combines bits 17, 18 and 19, so any one of them enables all three of djn, djo and djp.
   // Each of those copies only when its value is non-negative.
   if ((baseCell.dip.dir & 917504u) != 0u && baseCell.dip.djn >= 0) {
    cell.dip.djn = baseCell.dip.djn;
   }
   if ((source.dip.dir & 917504u) != 0u && source.dip.djn >= 0) {
    cell.dip.djn = source.dip.djn;
   }

   if ((baseCell.dip.dir & 917504u) != 0u && baseCell.dip.djo >= 0) {
    cell.dip.djo = baseCell.dip.djo;
   }
   if ((source.dip.dir & 917504u) != 0u && source.dip.djo >= 0) {
    cell.dip.djo = source.dip.djo;
   }

   if ((baseCell.dip.dir & 917504u) != 0u && baseCell.dip.djp >= 0) {
    cell.dip.djp = baseCell.dip.djp;
   }
   if ((source.dip.dir & 917504u) != 0u && source.dip.djp >= 0) {
    cell.dip.djp = source.dip.djp;
   }

   if ((baseCell.dip.dir & 1048576u) != 0u && baseCell.dip.djg != -1) {
    cell.dip.djg = baseCell.dip.djg;
   }
   if ((source.dip.dir & 1048576u) != 0u && source.dip.djg != -1) {
    cell.dip.djg = source.dip.djg;
   }

   if ((baseCell.dip.dir & 2097152u) != 0u && baseCell.dip.djq != -1) {
    cell.dip.djq = baseCell.dip.djq;
   }
   if ((source.dip.dir & 2097152u) != 0u && source.dip.djq != -1) {
    cell.dip.djq = source.dip.djq;
   }

   // These four fields skip the mask check and rely only on their sentinels: -2 for dji and -1 for
   // the others.
   if (baseCell.dip.dji != -2) {
    cell.dip.dji = baseCell.dip.dji;
   }
   if (source.dip.dji != -2) {
    cell.dip.dji = source.dip.dji;
   }

   if (baseCell.dip.djj != -1) {
    cell.dip.djj = baseCell.dip.djj;
   }
   if (source.dip.djj != -1) {
    cell.dip.djj = source.dip.djj;
   }

   if (baseCell.dip.djm != -1) {
    cell.dip.djm = baseCell.dip.djm;
   }
   if (source.dip.djm != -1) {
    cell.dip.djm = source.dip.djm;
   }

   if (baseCell.dip.djl != -1) {
    cell.dip.djl = baseCell.dip.djl;
   }
   if (source.dip.djl != -1) {
    cell.dip.djl = source.dip.djl;
   }
  }

  // Template values for the same level override the merged dji, djj, djm and djl, again skipping
  // sentinel values. The clamped index is used here, and a negative index skips the template.
  CellTemplate template = document.aqfy.__n5feceb66ffc86f38d952786c (kind);
  if (template != null && index >= 0 && index < template.dln.Count) {
   CellSpec spec = (CellSpec)template.dln[index];
   if (spec.ajzl () != -2) {
    cell.dip.dji = spec.ajzl ();
   }
   if (spec.ajzq () != -1) {
    cell.dip.djj = spec.ajzq ();
   }
   if (spec.ajzn () != -1) {
    cell.dip.djm = spec.ajzn ();
   }
   if (spec.ajzp () != -1) {
    cell.dip.djl = spec.ajzp ();
   }
  }

  // Flags are applied after every merge step, so they see the final merged values.
  ApplyStyleFlags (document, kind, index, cell);

  // The cell is stored under the clamped index, so a request beyond the table's end fills the slot
  // of the last entry.
  if (cache != null && (int)kind < cache.GetLength (0) && index >= 0 && index < cache.GetLength (1)) {
   cache[(int)kind, index] = cell;
  }

  return cell;
 }

}
