/*
 * Reads one XML element that describes a cell format into a CellBinder, walking its child elements
 * with a forward-only XmlTextReader and choosing a branch by each child's local name. ReadElement
 * resolves the binder from A_1 and registers it in pendingItems through an ElementWrapper. It then
 * copies child values into the binder or into wrapper fields, handing some children to
 * ReadSheetBody, ReadItem or ReadChildren. ReadChildren reads a nested list that can recurse back
 * into ReadElement. Both methods start on a start tag and finish past its matching end tag.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
   /// <summary>
   /// Returns the binder that ResolveFormat gives for A_1, filled from the child elements. Callers
   /// here only reach it after checking IsEmptyElement, because it reads past the start tag and
   /// then loops until an end tag.
   /// </summary>
   private CellBinder ReadElement(XmlTextReader A_0, string A_1)
   {
      int key = 18;
      CellBinder cell = this.ResolveFormat(A_1);
      cell.kbf = A_1;
      // The wrapper joins pendingItems before any child is read, so an outer element's wrapper
      // comes before those added by nested ReadElement calls.
      ElementWrapper item = new ElementWrapper();
      item.ᜀ = cell;
      pendingItems.Add(item);
      // Each branch below must move the reader past its child; a branch that did not advance would
      // repeat forever on the same node.
      A_0.Read();
      while (A_0.NodeType != XmlNodeType.EndElement)
      {
         A_0.MoveToContent();
         if (A_0.NodeType != XmlNodeType.Element)
         {
            // Text and other non-element nodes between children are skipped.
            A_0.Skip();
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            item.ᜂ = this.ReadAttributeValue(A_0);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            this.ReadCellAttributes(A_0, cell);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            // The value is only checked when workbook.ᝅ() passes one of the two FlagHelper tests;
            // otherwise it is read and dropped.
            if (FlagHelper.ᜇ(workbook.ᝅ()) || FlagHelper.ᜁ(workbook.ᝅ()))
            {
               if (text == RecordTableEnumerator.b("", key) || text == RecordTableEnumerator.b("", key))
               {
                  cell.ᜀ(CellKind3.ᜀ);
               }
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key) && !A_0.IsEmptyElement)
         {
            // These values are set on cell.ᜰ() before ReadSheetBody reads the child's content into
            // the same object. For CellType.ᜆ, A_1 chooses 90 or 0.
            cell.ᜰ().ᜂ(true);
            if (workbook.ᝅ() == CellType.ᜆ)
            {
               if (A_1 == RecordTableEnumerator.b("", key))
               {
                  cell.ᜰ().ᜄ(90);
               }
               else if (A_1 == RecordTableEnumerator.b("", key))
               {
                  cell.ᜰ().ᜄ(0);
               }
            }
            this.ReadSheetBody(A_0, cell.ᜰ(), false);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            AttributeSet2 attributes = cell.ᜐ();
            // attributes is fetched before the call; when TryReadOptionalElement returns false it
            // is marked NodeOption.ᜀ.
            if (!this.TryReadOptionalElement(A_0, cell.ᜀ()))
            {
               attributes.ᜀ(NodeOption.ᜀ);
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            AttributeSet2 attributes = cell.kdp();
            if (!this.TryReadOptionalElement(A_0, cell.ᜋ()))
            {
               attributes.ᜀ(NodeOption.ᜀ);
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            // This child carries its data in two attributes, which are read without moving the
            // reader, hence the Skip at the end. A missing attribute leaves its property
            // unchanged.
            string text = A_0.GetAttribute(RecordTableEnumerator.b("", key));
            if (text != null)
            {
               cell.ᜁ().ᜀ(text);
            }
            text = A_0.GetAttribute(RecordTableEnumerator.b("", key));
            if (text != null)
            {
               CellValueSource source = cell.ᜁ();
               // The flag is true when the attribute differs from the compared string.
               source.ᜁ(text != RecordTableEnumerator.b("", key));
            }
            A_0.Skip();
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            // ᜅ receives true only when the value equals the compared string.
            cell.ᜅ(text == RecordTableEnumerator.b("", key));
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜀ(ValueConverter2.sbc(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜁ(ValueConverter2.sbc(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜀ(ValueConverter2.sbd(text));
               // The first entry of workbook.jee is changed only when all four conditions hold.
               // The Count check keeps ᜀ(0) from running on an empty list.
               if (text == RecordTableEnumerator.b("", key)
                  && ValueConverter2.ᜂ(workbook.ᝅ())
                  && cell.kcx() == 0
                  && workbook.jee.Count > 0)
               {
                  workbook.jee.ᜀ(0).ᜍ(false);
               }
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key) && !A_0.IsEmptyElement)
         {
            // The returned binder is discarded here. The nested result is reachable through the
            // wrapper that the recursive call adds to pendingItems.
            this.ReadElement(A_0, cell.ᜪ());
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            ParsedValue parsed = this.ReadItem(A_0);
            // The parsed value is applied to cell.ᜁ() using the workbook and the shared string
            // table.
            parsed.ᜀ(cell.ᜁ(), workbook, stringTable);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            item.ᜃ = this.ReadAttributeValue(A_0);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            item.ᜄ = this.ReadAttributeValue(A_0);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            item.ᜅ = this.ReadAttributeValue(A_0);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            // Example: a matching value gives DataKind.ᜀ; otherwise a matching A_1 gives ᜂ;
            // anything else gives ᜁ. kck becomes true whenever a value is present, whichever kind
            // is chosen.
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               if (text == RecordTableEnumerator.b("", key))
               {
                  cell.ᜀ(DataKind.ᜀ);
               }
               else if (A_1 == RecordTableEnumerator.b("", key))
               {
                  cell.ᜀ(DataKind.ᜂ);
               }
               else
               {
                  cell.ᜀ(DataKind.ᜁ);
               }
               cell.kck = true;
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜁ().ᜀ(ValueConverter2.ᝑ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜂ(ValueConverter2.ᝃ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               double number = ValueConverter2.ᝍ(text);
               // A zero result is not applied, so ᜄ keeps whatever it held before.
               if (number != 0d)
               {
                  cell.ᜄ(number);
               }
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜅ(ValueConverter2.ᝃ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜆ(ValueConverter2.ᝍ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜄ(ValueConverter2.ᝃ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜁ().ᜀ(ValueConverter2.ᝌ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜂ(ValueConverter2.ᝌ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string text = this.ReadAttributeValue(A_0);
            if (text != null)
            {
               cell.ᜁ(ValueConverter2.ᝌ(text));
            }
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            item.ᜆ = this.ReadAttributeValue(A_0);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            // ᜌ is cleared first; ReadChildren sets it back to true only when it reads a nested
            // element.
            cell.ᜌ(false);
            this.ReadChildren(A_0, cell);
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            cell.ᜊ(this.ReadAttributeValue(A_0) == RecordTableEnumerator.b("", key));
         }
         else
         {
            A_0.Skip();
         }
      }
      // Consumes the end tag that stopped the loop, leaving the reader on the next sibling of this
      // element.
      A_0.ReadEndElement();
      return cell;
   }

   /// <summary>
   /// Reads the children of one list element into A_1. An empty element is skipped at once, so
   /// A_1.ᜌ keeps the false set by ReadElement.
   /// </summary>
   private void ReadChildren(XmlTextReader A_0, CellBinder A_1)
   {
      int key = 8;
      if (A_0.IsEmptyElement)
      {
         A_0.Skip();
         return;
      }
      // Moves past the start tag. The loop then runs until this element's end tag.
      A_0.Read();
      while (A_0.NodeType != XmlNodeType.EndElement)
      {
         A_0.MoveToContent();
         if (A_0.NodeType != XmlNodeType.Element)
         {
            A_0.Skip();
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key))
         {
            string a = this.ReadAttributeValue(A_0);
            // The text is converted by ValueConverter2.sbt and applied through A_1.ᜀ.
            A_1.ᜀ(ValueConverter2.sbt(a));
         }
         else if (A_0.LocalName == RecordTableEnumerator.b("", key) && !A_0.IsEmptyElement)
         {
            // Only a non-empty child recurses, because ReadElement does not handle an empty start
            // tag. ᜌ(true) records that a nested element was read.
            this.ReadElement(A_0, A_1.ᜈ());
            A_1.ᜌ(true);
         }
         else
         {
            A_0.Skip();
         }
      }
      // Consumes this element's end tag so the caller's loop continues on the next sibling.
      A_0.ReadEndElement();
   }
}
