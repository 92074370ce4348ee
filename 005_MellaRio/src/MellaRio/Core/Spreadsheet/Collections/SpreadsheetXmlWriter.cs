using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal class SpreadsheetXmlWriter
    {
        #region Fields

        private WorkbookContext3 m_context;
        private WorkbookWriter2 m_writer;

        #endregion

        #region ctor

        internal SpreadsheetXmlWriter(WorkbookWriter2 workbookWriter)
        {
            m_context = workbookWriter.Context;
            m_writer = workbookWriter;
        }

        internal SpreadsheetXmlWriter(WorkbookContext3 context)
        {
            m_context = context;
        }

        #endregion

        #region Methods

        internal void WriteDocument(XmlTextWriter writer)
        {
            FilterItemCollection collection;

            writer.WriteStartDocument(true);
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 8));

                collection = m_context.GetSettings().GetFilterItems();

                if (collection.Tag != null && collection.Tag.Length > 0)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), null, collection.Tag);

                if (collection.Name != null)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 8), null, collection.Name);

                for (int i = 0; i < collection.Items.Count; i++)
                {
                    string fragment = (string)collection.Items[i];
                    writer.WriteRaw(fragment);
                }

                for (int i = 0; i < collection.Count; i++)
                {
                    CellFormat6 item = collection.GetItem(i);
                    WriteItem(writer, item);
                }

                writer.WriteEndElement();
            }
            writer.WriteEndDocument();
            writer.Flush();
        }

        private void WriteItem(XmlTextWriter writer, CellFormat6 item)
        {
            FormatRun run = item.Run;

            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CodeTranslator.GetAltLabel(item.Kind));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.Name);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.Value);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.Id);

            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.IsVisible ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.IsEnabled ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.IsLocked ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.IsDefault ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), item.IsSelected ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));

            if (run != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), run.IsActive ? RecordTableEnumerator.b("", 9) : RecordTableEnumerator.b("", 9));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CodeTranslator.GetAltLabel(run.Position));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CodeTranslator.ToText(run.Context));

                if (run.Label != null && run.Label.Length > 0)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), run.Label);

                if (run.TextValue != null && run.TextValue.Length > 0)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), run.TextValue);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
