/*
 * Prunes stale link entries and disabled labelled items from the workbook context. RefreshShapes
 * first walks every sheet's object records. For each record it builds a prefixed name and looks up
 * a link target in the part found at a path built from that record's key. It then uses those
 * targets to remove LinkEntries that match none of them, along with disabled gir items whose
 * description contains those entries' keys. Finally it removes disabled gir items of one label
 * whose description matches no collected name. The collection pass must run first, because both
 * removal passes read only its results.
 */
using System;
using System.Collections;
using System.Xml;

internal class ShapeGroupSerializer
{
   internal WorkbookContext5 Context;
   internal string ShapeName;
   internal string GroupName;
   internal string LinkName;
   internal string TargetName;
   internal string SheetName;
   internal string FilePath;
   internal string KeyText;
   internal ArrayList ShapeRecords = new ArrayList();
   internal ArrayList LinkEntries = new ArrayList();
   internal ArrayList PendingRecords = new ArrayList();
   internal ArrayList PendingNames = new ArrayList();

   internal ShapeGroupSerializer(WorkbookContext5 context)
   {
      Context = context;
   }

   /// <summary>
   /// Both lists start empty on each call, so the removal passes see only what is present now. If
   /// there are no object records, every unmatched disabled item is removed.
   /// </summary>
   internal void RefreshShapes()
   {
      ArrayList names = new ArrayList();
      ArrayList targets = new ArrayList();
      CollectLinks(names, targets);
      RemoveUnmatchedLinks(targets);
      RemoveUnmatchedItems(names);
   }

   private void CollectLinks(ArrayList names, ArrayList targets)
   {
      WorkbookContext2 sheets = Context.gip.acwy();
      for (int index = 0; index < sheets.Count; index++)
      {
         Worksheet3 sheet = sheets.rcq(index);
         // Sheets with no record table, or with an empty one, add nothing to either list.
         if (sheet.jrg == null || sheet.jrg.avny.Count == 0)
            continue;

         IDictionaryEnumerator enumerator = sheet.jrg.avny.GetEnumerator();
         while (enumerator.MoveNext())
         {
            ObjectRecord2 record = (ObjectRecord2)enumerator.Value;
            if (record == null)
               continue;

            // The same ydu-derived key feeds both the name and the path that is searched for a
            // link target.
            string key = StringKeyUtil.ydu(record.nii);
            names.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + key);
            string path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + key + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
            string target = FindLinkTarget(path, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            if (target != null)
               targets.Add(target);
         }
      }
   }

   private string FindLinkTarget(string path, string key)
   {
      // A result of -1 from fau means no part exists at this path, so no target is looked up.
      if (Context.giq.ldw.fau(path, true) == -1)
         return null;

      // The reader is closed as soon as the entry table has been built. Everything after this
      // point works on the Hashtable alone.
      XmlTextReader reader = ElementChecker.IsAtContent(Context.giq.ldw, path);
      Hashtable entries = StringListUtil.lfh(reader);
      reader.Close();

      if (entries == null || entries.Count <= 0)
         return null;

      LinkEntry entry = StringListUtil.lfh(entries, key);
      if (entry == null)
         return null;

      string target = entry.zfz;
      // When the target starts with the prefix string, its first three characters are cut off
      // before it is returned.
      if (target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)))
         target = target.Substring(3);
      return target;
   }

   private void RemoveUnmatchedLinks(ArrayList targets)
   {
      ArrayList unmatched = new ArrayList();
      for (int index = 0; index < LinkEntries.Count; index++)
      {
         LinkEntry2 link = (LinkEntry2)LinkEntries[index];
         bool matched = false;
         for (int t = 0; t < targets.Count; t++)
         {
            string target = (string)targets[t];
            // A link matches only when both the ydu part and the yds part of its apdv equal those
            // of a collected target.
            if (StringKeyUtil.ydu(target) == StringKeyUtil.ydu(link.apdv) && StringKeyUtil.yds(target) == StringKeyUtil.yds(link.apdv))
            {
               matched = true;
               break;
            }
         }
         if (!matched)
            unmatched.Add(link);
      }

      // For each removed link, keys gathers its own ydu key and, if one is found, the target read
      // from the part at a path built from that key.
      ArrayList keys = new ArrayList();
      for (int index = 0; index < unmatched.Count; index++)
      {
         LinkEntry2 link = (LinkEntry2)unmatched[index];
         LinkEntries.Remove(link);
         keys.Add(StringKeyUtil.ydu(link.apdv));
         string path = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + StringKeyUtil.ydu(link.apdv) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
         string target = FindLinkTarget(path, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
         if (target != null)
            keys.Add(target);
      }

      // Items are first gathered and then removed in a separate loop, so the indexed walk over gir
      // never sees the list shrink.
      ArrayList toRemove = new ArrayList();
      int count = Context.gir.Count;
      for (int index = 0; index < count; index++)
      {
         ItemLabel item = (ItemLabel)Context.gir[index];
         // Enabled items are never removed, in either removal pass.
         if (item.IsEnabled)
            continue;
         if (item.Label == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) || item.Label == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
         {
            if (ContainsAny(item.Description, keys))
               toRemove.Add(item);
         }
      }

      for (int index = 0; index < toRemove.Count; index++)
      {
         ItemLabel item = (ItemLabel)toRemove[index];
         Context.gir.Remove(item);
      }
   }

   private bool ContainsAny(string text, ArrayList keys)
   {
      for (int index = 0; index < keys.Count; index++)
      {
         // Each key is reduced with ydu before an ordinal substring search. With an empty key list
         // the method returns false.
         string key = StringKeyUtil.ydu((string)keys[index]);
         if (text.IndexOf(key) != -1)
            return true;
      }
      return false;
   }

   private void RemoveUnmatchedItems(ArrayList names)
   {
      ArrayList toRemove = new ArrayList();
      int count = Context.gir.Count;
      for (int index = 0; index < count; index++)
      {
         ItemLabel item = (ItemLabel)Context.gir[index];
         if (item.IsEnabled)
            continue;
         // Only disabled items with this one label are checked against the names. Disabled items
         // with any other label are kept.
         if (!(item.Label == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            continue;

         bool matched = false;
         for (int n = 0; n < names.Count; n++)
         {
            string name = (string)names[n];
            // As with links, both the ydu part and the yds part must match a collected name for
            // the item to stay.
            if (StringKeyUtil.ydu(name) == StringKeyUtil.ydu(item.Description) && StringKeyUtil.yds(name) == StringKeyUtil.yds(item.Description))
            {
               matched = true;
               break;
            }
         }
         if (!matched)
            toRemove.Add(item);
      }

      for (int index = 0; index < toRemove.Count; index++)
      {
         ItemLabel item = (ItemLabel)toRemove[index];
         Context.gir.Remove(item);
      }
   }
}
