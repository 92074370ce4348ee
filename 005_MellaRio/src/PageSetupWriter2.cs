/*
 * Writes the workbook's property cell table as one standalone XML document into a caller-supplied
 * XmlTextWriter. The constructor caches the workbook taken from the PackageWriter. WriteSettings
 * then writes a root element with attributes, five elements that are always present, and optional
 * numeric and caption elements that depend on their values.
 */
using System.Xml;

using System;

internal class PageSetupWriter2 {
    private Workbook2 workbook;
    private PackageWriter owner;

    internal PageSetupWriter2(PackageWriter A_0) {
        this.workbook = A_0.Workbook;
        this.owner = A_0;
    }

    internal void WriteSettings(XmlTextWriter writer) {
        SheetCellTable table;
        writer.WriteStartDocument(true);
        writer.WriteStartElement("com");
        writer.WriteAttributeString("com", null, "com");
        writer.WriteAttributeString("com", "com", null, "com");
        table = this.workbook.GetProperties().GetCellTable();
        writer.WriteElementString("com", table.Detail());
        writer.WriteElementString("com", ValueConverter2.ToText(table.Length()));
        writer.WriteElementString("com", table.Remark());
        writer.WriteElementString("com", table.Hint());
        writer.WriteElementString("com", table.Version());
        // Each numeric element below is written only when its value is positive; a zero or
        // negative value leaves the element out.
        if (table.Index() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Index()));
        }

        if (table.Rank() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Rank()));
        }

        if (table.Amount() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Amount()));
        }

        if (table.Revision() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Revision()));
        }

        if (table.Capacity() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Capacity()));
        }

        // Ratio is scaled by 60 and truncated, so 1.5 becomes 90 and 0.01 becomes 0, which is
        // still written because the test uses the unscaled value.
        if (table.Ratio() > 0.0) {
            writer.WriteElementString("com", ValueConverter2.ToText((int)(table.Ratio() * 60.0)));
        }

        if (table.Width() > 0) {
            writer.WriteElementString("com", ValueConverter2.ToText(table.Width()));
        }

        if (table.Contains("com")) {
            if (table.Caption() != "") {
                writer.WriteElementString("com", table.Caption());
            }
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushes but does not close the writer, which stays with the caller.
        writer.Flush();
    }
}
