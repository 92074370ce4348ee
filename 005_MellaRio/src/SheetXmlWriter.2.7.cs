/*
 * Serializes a sheet's element tree and its document settings to XML through an XmlTextWriter,
 * closing every element it opens. WriteElement writes an element's key, calls Prepare, writes each
 * node through WriteNode, then recurses into Child, so a chain of children becomes nested
 * elements. WriteNode writes a node's id and flags, then one inner element whose shape depends on
 * the node's kind. WriteDocument reads the instance fields workbook and rows, gathers its optional
 * values first, and writes nothing at all when every one of them is default or absent.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
   /// <summary>
   /// Writes an element with its nodes and its nested element.
   /// </summary>
   internal static void WriteElement(XmlTextWriter writer, ElementNode element)
   {
      writer.WriteStartElement("");
      writer.WriteAttributeString("", element.GetKey());
      // Prepare runs after the key attribute is written and before the node list is fetched;
      // moving it below GetNodes would read the list before that call.
      element.Prepare();
      NodeItemList nodes = element.GetNodes();
      // A null or empty node list writes no node children, but the element still gets its key
      // attribute and its end tag.
      if (nodes != null && nodes.Count > 0) {
         for (int i = 0; i < nodes.Count; i++) {
            NodeItem node = nodes.GetItem(i);
            WriteNode(writer, node);
         }
      }

      // Recursion follows the Child chain one level per call; a child with no items is skipped,
      // and so is everything below it, because its own Child is never visited.
      if (element.Child != null && element.Child.GetItems().Count > 0) {
         WriteElement(writer, element.Child);
      }

      // Closes the element opened at the top only after the nodes and the child, so both nest
      // inside it.
      writer.WriteEndElement();
   }

   /// <summary>
   /// Writes a single node and its content.
   /// </summary>
   private static void WriteNode(XmlTextWriter writer, NodeItem node)
   {
      writer.WriteStartElement("");
      writer.WriteAttributeString("", ValueConverter2.FormatValue(node.GetId()));
      // The hidden and not-visible checks are independent, so a node can carry both attributes,
      // one of them, or neither.
      if (node.IsHidden()) {
         writer.WriteAttributeString("", "");
      }
      if (!node.IsVisible()) {
         writer.WriteAttributeString("", "");
      }
      // An End node gets only its id and flag attributes. It closes its own element here and
      // returns, so the closing call at the bottom is never reached; each path closes the node
      // element exactly once.
      if (node.GetKind() == NodeKind2.End) {
         writer.WriteEndElement();
         return;
      }

      // Each case casts GetContent to the type that matches the kind, so content of another type
      // throws InvalidCastException. A kind with no case writes no inner element and goes straight
      // to the final close.
      switch (node.GetKind()) {
         case NodeKind2.Style:
            StyleNode style = (StyleNode)node.GetContent();
            writer.WriteStartElement("");
            writer.WriteAttributeString("", ValueConverter2.FormatValue(style.GetValue()));
            writer.WriteAttributeString("", style.IsSet() ? "" : "");
            writer.WriteEndElement();
            break;
         case NodeKind2.Collection:
            NodeCollection collection = (NodeCollection)node.GetContent();
            writer.WriteStartElement("");
            // Both conditions must hold: a collection that reports IsMultiple but holds one item
            // gets no such attribute.
            if (collection.IsMultiple() && collection.Count > 1) {
               writer.WriteAttributeString("", "");
            }
            // Each reference becomes its own child element carrying its kind, plus its target only
            // when the target is not null.
            for (int i = 0; i < collection.Count; i++) {
               ElementRef reference = collection.GetItem(i);
               writer.WriteStartElement("");
               writer.WriteAttributeString("", ValueConverter2.FormatKind(reference.GetKind()));
               if (reference.GetTarget() != null) {
                  writer.WriteAttributeString("", ElementNode.FormatObject(reference.GetTarget()));
               }
               writer.WriteEndElement();
            }
            writer.WriteEndElement();
            break;
         case NodeKind2.Filter:
            FilterNode filter = (FilterNode)node.GetContent();
            writer.WriteStartElement("");
            writer.WriteAttributeString("", ValueConverter2.FormatKind(filter.GetKind()));
            // The first and second operands are optional independently, so a filter element can
            // have one, two or three attributes.
            if (filter.GetFirst() != null) {
               writer.WriteAttributeString("", ElementNode.FormatObject(filter.GetFirst()));
            }
            if (filter.GetSecond() != null) {
               writer.WriteAttributeString("", ElementNode.FormatObject(filter.GetSecond()));
            }
            writer.WriteEndElement();
            break;
         case NodeKind2.Group:
            ItemGroup group = (ItemGroup)node.GetContent();
            writer.WriteStartElement("");
            if (group.IsOrdered()) {
               writer.WriteAttributeString("", "");
            }
            if (group.Name != null) {
               writer.WriteAttributeString("", group.Name);
            }
            // A group can mix ValueItem entries with other objects; entries that are not ValueItem
            // are written as a single formatted attribute.
            for (int i = 0; i < group.Count; i++) {
               object item = group.GetItem(i);
               if (item is ValueItem) {
                  ValueItem value = (ValueItem)item;
                  writer.WriteStartElement("");
                  writer.WriteAttributeString("", ValueConverter2.FormatKind(value.GetKind()));
                  // The number of value attributes follows the kind: Minimal 1, Short 2, Basic 3,
                  // Extended 4, Full 5, Complete 6. Any other kind leaves the element with only
                  // its kind attribute.
                  switch (value.GetKind()) {
                     case ValueKind5.Basic:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSecond()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetThird()));
                        break;
                     case ValueKind5.Extended:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSecond()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetThird()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFourth()));
                        break;
                     case ValueKind5.Full:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSecond()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetThird()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFourth()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFifth()));
                        break;
                     case ValueKind5.Short:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSecond()));
                        break;
                     case ValueKind5.Complete:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSecond()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetThird()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFourth()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFifth()));
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetSixth()));
                        break;
                     case ValueKind5.Minimal:
                        writer.WriteAttributeString("", ValueConverter2.FormatValue(value.GetFirst()));
                        break;
                  }
                  writer.WriteEndElement();
               } else {
                  writer.WriteStartElement("");
                  writer.WriteAttributeString("", ElementNode.FormatObject(item));
                  writer.WriteEndElement();
               }
            }
            writer.WriteEndElement();
            break;
         case NodeKind2.Range:
            RangeNode range = (RangeNode)node.GetContent();
            writer.WriteStartElement("");
            // -1 means there is no index. An index of 3 writes the attribute; -1 omits it, and
            // only the mode attribute follows.
            if (range.GetIndex() != -1) {
               writer.WriteAttributeString("", ValueConverter2.FormatValue(range.GetIndex()));
            }
            writer.WriteAttributeString("", ValueConverter2.FormatMode(range.GetValue()));
            writer.WriteEndElement();
            break;
         case NodeKind2.List:
            ListNode list = (ListNode)node.GetContent();
            writer.WriteStartElement("");
            // Note the negation: the attribute is written when the list is not default.
            if (!list.IsDefault()) {
               writer.WriteAttributeString("", "");
            }
            if (list.IsLocked()) {
               writer.WriteAttributeString("", "");
            }
            writer.WriteAttributeString("", ValueConverter2.FormatValue(list.GetValue()));
            if (list.GetTarget() != null) {
               writer.WriteAttributeString("", ElementNode.FormatObject(list.GetTarget()));
            }
            writer.WriteEndElement();
            break;
      }

      // Closes the node element opened at the start of this method for every kind except End.
      writer.WriteEndElement();
   }

   /// <summary>
   /// Writes the document settings; nothing is written when all settings are default.
   /// </summary>
   private void WriteDocument(XmlTextWriter writer)
   {
      // The code name counts only when the workbook enables titles and rows has a title; otherwise
      // it stays null and is treated as absent.
      string codeName = null;
      if (workbook.IsTitleEnabled() && rows.GetTitle() != null) {
         codeName = rows.GetCodeName();
      }

      bool protectionChanged = false;
      // Protection counts as changed if either Structure or Windows is false; only when both are
      // true is nothing recorded.
      if (!rows.GetProtection().Structure || !rows.GetProtection().Windows) {
         protectionChanged = true;
      }

      string sharingName = null;
      if (rows.Sharing != null) {
         sharingName = rows.Sharing.Name;
      }

      // For both flags, a non-null string means the flag is present; null means it is absent.
      string firstFlag = null;
      if (rows.IsFlagged()) {
         firstFlag = "";
      }

      string secondFlag = null;
      if (rows.IsMarked()) {
         secondFlag = "";
      }

      // The method returns without writing even an empty element only when all seven checks pass:
      // default settings, no code name, empty cells, unchanged protection, no sharing name and
      // neither flag.
      if (rows.GetSettings().IsDefault() && codeName == null && rows.Cells.IsEmpty()
          && !protectionChanged && sharingName == null && firstFlag == null && secondFlag == null) {
         return;
      }

      writer.WriteStartElement("");
      // All attributes are written before any child content, because XmlWriter throws
      // InvalidOperationException on an attribute written after content such as the cells.
      if (sharingName != null) {
         writer.WriteAttributeString("", sharingName);
      }
      if (codeName != null) {
         writer.WriteAttributeString("", codeName);
      }
      if (firstFlag != null) {
         writer.WriteAttributeString("", firstFlag);
      }
      if (secondFlag != null) {
         writer.WriteAttributeString("", secondFlag);
      }
      if (!rows.Cells.IsEmpty()) {
         // The cells are written by CellSerializer as nested content inside the open document
         // element.
         CellSerializer.Write(writer, rows.Cells, "");
      }
      if (protectionChanged) {
         writer.WriteStartElement("");
         // Each protection setting that is false gets its own attribute. For example, Windows true
         // and Structure false writes only the second attribute.
         if (!rows.GetProtection().Windows) {
            writer.WriteAttributeString("", "");
         }
         if (!rows.GetProtection().Structure) {
            writer.WriteAttributeString("", "");
         }
         writer.WriteEndElement();
      }
      // The settings element is written only when the settings are not default.
      if (!rows.GetSettings().IsDefault()) {
         writer.WriteStartElement("");
         writer.WriteAttributeString("", "");
         writer.WriteEndElement();
      }
      // Closes the document element opened after the early-return check.
      writer.WriteEndElement();
   }
}
