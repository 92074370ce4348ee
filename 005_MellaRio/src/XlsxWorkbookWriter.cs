/*
 * Serializes a workbook context into a package through PackageWriter, where each axov(name) call
 * opens a new named entry and later Write calls, or an XmlTextWriter built over the same package,
 * fill that entry. SaveToStream fixes the order: raw embedded parts first, then one XML part with
 * root attributes, rows and named ranges, then the parts from WorkbookXmlWriter and
 * SharedStringsWriter, then entries for the DrawingShape items on each worksheet. Every step
 * appends NamePair2 items to the shared entries list. WriteContentTypes writes one element per
 * item, so it must run after every other writer. The writer field is shared by WriteAppProperties
 * and the methods it calls, which nest their elements inside its open root element.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds the package, the source context and the pair list for one save. entries is created once in
/// the constructor and never cleared, so a second SaveToStream call on the same instance appends to
/// the pairs left by the first.
/// </summary>
internal class XlsxWorkbookWriter
{
    /// <summary>
    /// Collects NamePair2 items from every step of a save. It is internal because WorkbookXmlWriter
    /// and SharedStringsWriter get it through WriteDocument(entries, package) and add their own
    /// pairs to it.
    /// </summary>
    internal System.Collections.ArrayList entries;

    /// <summary>
    /// Set only in SaveToStream, so every method that writes entries relies on SaveToStream having
    /// run first.
    /// </summary>
    private PackageWriter package;

    /// <summary>
    /// Source of the sheet collection (afos), the name table, and the keyed byte arrays that
    /// WriteEmbeddedParts copies.
    /// </summary>
    private WorkbookContext3 document;
    /// <summary>
    /// Built from document in the constructor. It supplies the row list abzu and the sheet owner
    /// abzo, and SaveToStream brackets the whole save with acad and acac on it.
    /// </summary>
    internal ChartModel2 context;

    /// <summary>
    /// Open only while WriteAppProperties runs; WriteBody, WriteSpreadsheet and WriteNamedRanges
    /// write into it while its root element is still open.
    /// </summary>
    private System.Xml.XmlTextWriter writer;

    /// <summary>
    /// Only wires up fields; no package exists until SaveToStream supplies a stream.
    /// </summary>
    public XlsxWorkbookWriter(WorkbookContext3 workbookContext)
    {
        this.document = workbookContext;
        context = new ChartModel2(this.document);
        entries = new System.Collections.ArrayList();
    }

    /// <summary>
    /// The order matters. WriteContentTypes reads entries when it runs, so any pair added after it
    /// would be missing from its output, and acac runs only after the package has been finished
    /// with axpr.
    /// </summary>
    internal void SaveToStream(System.IO.Stream stream)
    {
        int key = 3;

        this.package = new PackageWriter(stream);
        // These two axov overloads take enum values and run before any named entry is opened;
        // axov(string) opens the entries later on.
        this.package.axov((BuiltInNameKind)2);
        this.package.axov((CompressionLevel2)0);
        // Embedded parts go first, so their pairs lead the entries list.
        this.WriteEmbeddedParts();
        this.context.acad();
        // Both halves of this pair are built from the same literal with the same key.
        NamePair2 item = new NamePair2(RecordTableEnumerator.b(
            "Ó{³»¦£·»£§Ò\u0003Ö\u001fÙ\uffd5ÝÁæ´ì§ì§à©ß©í®Ü²", key), RecordTableEnumerator.b(
            "Ó{³»¦£·»£§Ò\u0003Ö\u001fÙ\uffd5ÝÁæ´ì§ì§à©ß©í®Ü²", key));
        entries.Add(item);
        // Adds its own pair and leaves its XML flushed into the package before the next part
        // opens.
        WriteAppProperties();
        WorkbookXmlWriter workbookXmlWriter = new WorkbookXmlWriter(context);
        workbookXmlWriter.WriteDocument(entries, package);

        SharedStringsWriter sharedStringsWriter = new SharedStringsWriter(context);
        sharedStringsWriter.WriteDocument(entries, package);
        // Walks the worksheets' shapes and adds pairs for them, so it has to come before
        // WriteContentTypes.
        this.WriteRelationships();
        this.WriteContentTypes();
        package.axpr();
        // Runs only after the package has been finished, closing the acad call made before any XML
        // was written.
        this.context.acac();
    }

    /// <summary>
    /// File.Create creates the file or truncates an existing one. The stream is closed only after
    /// SaveToStream returns normally.
    /// </summary>
    internal void SaveToFile(string fileName)
    {
        System.IO.FileStream fileStream = System.IO.File.Create(fileName);
        this.SaveToStream(fileStream);
        fileStream.Close();
    }

    /// <summary>
    /// Writes one XML part: a root element carrying a series of attributes, then whatever
    /// DocumentPropertiesWriter emits, then the body built by WriteBody.
    /// </summary>
    internal void WriteAppProperties()
    {
        int key = 5;

        // Stored in the field so the helper methods below write into the same part.
        this.writer = CreateXmlPart(RecordTableEnumerator.b(
            "×^ÍøÎxÓÍÝ¸Ø{â){°\u0012»²À©½·Ç´Û·Û´Æ»", key), package);
        // The pair for this part uses the same literal as the entry name for both First and
        // Second.
        NamePair2 item = new NamePair2(RecordTableEnumerator.b(
            "×^ÍøÎxÓÍÝ¸Ø{â){°\u0012»²À©½·Ç´Û·Û´Æ»", key), RecordTableEnumerator.b(
            "×^ÍøÎxÓÍÝ¸Ø{â){°\u0012»²À©½·Ç´Û·Û´Æ»", key));
        entries.Add(item);
        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b(
            "×^ÍøÎxÓÍÝ¸Ø{â)l±", key));
        // Each call passes a prefix, a local name, a null namespace and a value. All of them have
        // to be written before any child content, because XmlTextWriter accepts attributes only
        // while the start tag is still open.
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ", key), RecordTableEnumerator.b(
            "?²F¤ÐJñÊæ÷", key), (string)null, RecordTableEnumerator.b(
            "?´EóÏù\u0012ÿ\u000bØ\u001bØÃÀÊÅáÏãÌ\u007fßÍíËÙ", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ\"Â©õÇ¥óÍ«ù\u000bÖ¨ÞØÞ§ß¦àª±", key), RecordTableEnumerator.b(
            "?²F£Ù¯óÇ¦âÁóÓ\u0018Ï\u001dæÊîÌ\u007fâÕò\u0019Ø", key), (string)null, RecordTableEnumerator.b(
            "'³V§Ñ£ò\\µ\rÚº¼Ñ´§Í®ç¦÷³¸µÛ°ì¯\u0002", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ,¼©û\u001fýÅ\u000bÒû\u0015ìªñÎî£¢", key), RecordTableEnumerator.b(
            "-µM½Ý¦í\u0010ùÈ\u0005Ø\u0003æÔòË®Ü\u0001àãµ¬¹", key), (string)null, RecordTableEnumerator.b(
            "8¦C¹\u000bÈ÷Ï¦Ï¤\"ÀðÆÏÆì³¥", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "9¤]ýÏ÷\u0011õ\u0001áÆ²úº²£", key), (string)null, RecordTableEnumerator.b(
            "=«Qû\u0002Î¾Ý¯èÆ½÷®âÅâ", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ&¼©ÂÏû\u0002êîò\u0005×\u0007þÜûÑºÏ©¢", key), RecordTableEnumerator.b(
            "=«Q£Ù¯÷ýÙÉÜ°ð¼îÜãÃ\u0012ÈÉ", key), (string)null, RecordTableEnumerator.b(
            "5¡]®Ù£÷\u0017ØÍê½×¾Ô¥ß¢\u0001·°Ã\u000bÐÁ¿¥¹´Ë\u001b", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ7½®ðÑ\u000bÖ¨ÁûÉ®ïÒÈ°ðîÙ\u0006", key), RecordTableEnumerator.b(
            "=§Dî´æ¾ïÚóÑäÇýÜç\u0011Ý\u0000Ú", key), (string)null, RecordTableEnumerator.b(
            ",®Qá©µ\u007fîýÚ\u0014Î³»ÃîÇ\u0005¸\u001fò", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ-½®ðÑ\u000bÖ¨ÕûÃ¤æèÌÉÜ¢", key), RecordTableEnumerator.b(
            "<­Jù¦âÁÖö\u001cè÷õÔ¸³\u0001ÿüñ§£", key), (string)null, RecordTableEnumerator.b(
            "¥KÀº\u0017â¯ÛÒÜÈ½ÖÈÅ°ú§", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ7½®ðÑ", key), RecordTableEnumerator.b(
            "<­Jù¦âÁÖö\u001có°õ£³±áî®ì¯\u001f", key), (string)null, RecordTableEnumerator.b(
            "¥KÀº\u0017â¯ß¼Ý²øë´æ³Õª×¶ó¯", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "#³]´Û±\u0012Ô²½±", key), (string)null, RecordTableEnumerator.b(
            "\n¸PÀ¼ìÁÇ·ÈÚ¸ÁÌ¼", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "(´S©Ô­ò\u0003Ø", key), (string)null, RecordTableEnumerator.b(
            "?§Q¤ÖèÍ¦àºì§³Æ´±\u0015úÂýñÎø", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "$Ó^¨ÍÞ÷\u000bÜÀõ½¸®û\u0011Ü", key), (string)null, RecordTableEnumerator.b(
            "¹÷Ó¼Ø½­æÏÌ³êÙêÆýÍü", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "¦AÂ¶¹\u000bÑìÕêÙæôÜÅ\u0004ÁÚÒÏ²ì®", key), (string)null, RecordTableEnumerator.b(
            "¹÷Ó¼Ø½­æÏÌ³êÙêÆýÍü", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ)·ªðÐ÷ã¢", key), RecordTableEnumerator.b(
            "¦AÂ¶¹\u000bÜîðÒÑâôÉÔ\bÆÑÔÜÛ¦", key), (string)null, RecordTableEnumerator.b(
            "¡¦\u0007±½ò¢²ê¢¼å¸½ÚÇ", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ7½®ðÑ", key), RecordTableEnumerator.b(
            "<©Uû¾°", key), (string)null, RecordTableEnumerator.b(
            "¦AÂ¶¹\u000bÑìÕêÙæôÜÅ\u0004ÁÚÒÏ²ì®", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ&¼©ÂÏû\u0002êîò\u0005×\u0007þÜûÑºÏ©¢", key), RecordTableEnumerator.b(
            "<­Jó¹Ù°\f³÷µÿ¸÷Ô¦", key), (string)null, RecordTableEnumerator.b(
            "™¬;aª©Ü¨Ë©¥æå²ÐÒÀñ»", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ&¼©ÂÏû\u0002êîò\u0005×\u0007þÜûÑºÏ©¢", key), RecordTableEnumerator.b(
            "<­Jó¹ÒÍ½V", key), (string)null, RecordTableEnumerator.b(
            "#PÛ³®\u0011\u0010¯C$æÍ®½ç²å\u0019ÈÕÐÀÉ\u0000", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ\"Â®Üù\u0002ýÀë\b", key), RecordTableEnumerator.b(
            "-©S§¯®µúÌ×£¹ÕÌÁñ\u0019èÒ", key), (string)null, RecordTableEnumerator.b(
            "Ï£=§°¹ÆÆ¹âîºô\u0016»æéáë\u007fñæ¼î", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ7½®ðÑ", key), RecordTableEnumerator.b(
            "=«Qù£¾ÆÎ", key), (string)null, RecordTableEnumerator.b(
            "Ø", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ#¼©ÎÐò\u0014ØýÈüãÈó", key), RecordTableEnumerator.b(
            "=³H§Üó\u0019úÂý", key), (string)null, RecordTableEnumerator.b(
            ")¸S¦ÆÙ²ìÚº©", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ\"Â©õÇ¥óÍ«ùý¯ñ½Ë­òåð\u0006ï\u0005", key), RecordTableEnumerator.b(
            "<­\u0005ù¡å£ìÒÓ¬¸Æ¡Ý¯", key), (string)null, RecordTableEnumerator.b(
            "Ê¦Pó×ì¯ÆÙ¹ªÄÆÍ¥ÄÀøÔ¿é", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ&¼©ÂÏû\u0002êîò\u0005×\u0007þÜûÑºÏ©¢", key), RecordTableEnumerator.b(
            "\u007f·^ÙÄº¾¬Ê÷òäÉ\u0004ó×é×äå\u001cÏ×", key), (string)null, RecordTableEnumerator.b(
            "#À\u0005»ÖÊæÖ»úûÚé¡ôý²¯", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ-½®ðÑ\u000bÖ¡âùÀ", key), RecordTableEnumerator.b(
            "9¤UÃ¾ãÈ÷ÐÚÕ¾Ê³íò", key), (string)null, RecordTableEnumerator.b(
            "Ï£=©·Ó°ÐÜü×§ú÷þ", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ-½®ðÑ\u000bÖ¡âùÀ", key), RecordTableEnumerator.b(
            "8¦C¹\u001cè÷õÔ¸³´¶²²", key), (string)null, RecordTableEnumerator.b(
            "Ï£=©·Ó°ÐÜü×§ú÷þ", key));
        writer.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ-½®ðÑ\u000bÖ¡âùÀ", key), RecordTableEnumerator.b(
            "9§Xÿ¦Ï¿ú", key), (string)null, RecordTableEnumerator.b(
            "Ï£=©·Ó°ÐÜü×§ú÷þ", key));
        // Runs after the last root attribute, so nothing it emits can fall between those
        // attributes.
        DocumentPropertiesWriter documentPropertiesWriter = new DocumentPropertiesWriter(context);
        documentPropertiesWriter.yyz(writer);

        // The body element nests inside the root, so the root must still be open here.
        this.WriteBody();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // The XmlTextWriter buffers its output. Flushing pushes the bytes into the current package
        // entry before the next axov call opens another entry.
        writer.Flush();
    }

    /// <summary>
    /// Wraps WriteSpreadsheet in one element; the element is written even when there are no rows
    /// and no names.
    /// </summary>
    private void WriteBody()
    {
        int key = 9;

        this.writer.WriteStartElement(RecordTableEnumerator.b(
            "á©ù­å¤¼³ø¾×­\u0018Ú", key));
        this.WriteSpreadsheet();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element holding every row in context.abzu in list order, followed by the named
    /// ranges inside the same element.
    /// </summary>
    private void WriteSpreadsheet()
    {
        int key = 13;

        this.writer.WriteStartElement(RecordTableEnumerator.b(
            "¡·¦·Ñ«¯ÇÓºÀÖäöé", key));
        for (int i = 0; i < this.context.abzu.Count; i++)
        {
            // Called once before each row is written, so with three rows afps runs three times.
            this.document.afps();
            // Every item in abzu must be a Row2, or this cast throws InvalidCastException.
            RowWriter rowWriter = new RowWriter((Row2)this.context.abzu[i]);
            rowWriter.yyi(this.writer);
        }
        this.WriteNamedRanges();
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child element per entry in the sheet collection's name table, each with three
    /// attributes: the name text, a sheet reference and the formula text.
    /// </summary>
    private void WriteNamedRanges()
    {
        int key = 14;

        NameTable2 names = document.afos().tcs();
        // With an empty table, not even the wrapper element is written.
        if (names.Count == 0)
        {
            return;
        }
        this.writer.WriteStartElement(RecordTableEnumerator.b(
            "Ö¿ÍßÜ¢Ü", key));
        for (int i = 0; i < names.Count; i++)
        {
            CellReference4 name = names.qqj(i);
            this.writer.WriteStartElement(RecordTableEnumerator.b(
                "Ö¿ÍßÜ\u001cÙ", key));
            string text = name.aafj();
            byte kind = name.aafb();
            // Kinds 6, 7 and 13 all replace the name with the same literal followed by aaft(); for
            // example, kind 7 with aaft() of 2 gives that literal plus "2". Any other kind keeps
            // aafj().
            switch (kind)
            {
                case 6:
                    text = RecordTableEnumerator.b(
                        "Ú®á£·¾¿«î¤¡ãê¬", key) + name.aaft();
                    break;
                case 7:
                    text = RecordTableEnumerator.b(
                        "Ú®á£·¾¿«î¤¡ãê¬", key) + name.aaft();
                    break;
                case 13:
                    text = RecordTableEnumerator.b(
                        "Ú®á£·¾¿«î¤¡ãê¬", key) + name.aaft();
                    break;
            }
            this.writer.WriteAttributeString(RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), (string)null, text);
            // aaft() is treated as a one-based sheet number, so 3 selects sheet index 2. When it
            // is 0 or less, aafu() is used instead, and that value falls back to 0 if it lies
            // outside the range 0 to Count minus 1; for example, aafu() of 5 with three sheets
            // gives 0.
            int sheetIndex = name.aaft() - 1;
            if (sheetIndex < 0)
            {
                sheetIndex = name.aafu();
                if (sheetIndex < 0 || sheetIndex >= document.afos().Count)
                {
                    sheetIndex = 0;
                }
            }
            // The value is the chosen sheet's loo() text placed between two literals.
            this.writer.WriteAttributeString(RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), (string)null, RecordTableEnumerator.b(
                "êÿÇí", key) + document.afos().tdj(sheetIndex).loo() + RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key));
            // The leading '=' is stripped once, so "=A1:B2" becomes "A1:B2". The null and empty
            // checks come first so that text2[0] is never read on an empty string.
            string text2 = SpreadsheetTextHelper.EncodeBlobAsText(document.afos(), name);
            if (text2 != null && text2 != "" && text2[0] == '=')
            {
                text2 = text2.Substring(1);
            }
            this.writer.WriteAttributeString(RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), RecordTableEnumerator.b(
                "êÿÇíÜ¢Ü", key), (string)null, text2);
            this.writer.WriteEndElement();
        }
        this.writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one XML part whose root carries one attribute, then one child element per pair in
    /// entries, in the order the pairs were added. Duplicate pairs produce duplicate elements.
    /// </summary>
    internal void WriteContentTypes()
    {
        int key = 0;

        System.Xml.XmlTextWriter xmlTextWriter = CreateXmlPart(RecordTableEnumerator.b(
            "Ò±Ð´ÝÞ·Ù¥éì\u000f", key), package);
        xmlTextWriter.WriteStartDocument();
        xmlTextWriter.WriteStartElement(RecordTableEnumerator.b(
            "Ò±Ð´ÝÞ·Ù¥éì", key));
        xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b(
            "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢Þ", key), RecordTableEnumerator.b(
            "ôðÛÃÎÝîÿá\u0015ä", key), (string)null, RecordTableEnumerator.b(
            "ýªÒÃÏèÝ©ÍÀåò", key));
        for (int i = 0; i < entries.Count; i++)
        {
            // Every item in entries must be a NamePair2, or this cast throws.
            NamePair2 pair = (NamePair2)entries[i];
            xmlTextWriter.WriteStartElement(RecordTableEnumerator.b(
                "ìñÙÉãê×µï¬Ç", key));
            // First and Second become the two attributes of each child element, for example a pair
            // added by WriteEmbeddedParts yields its literal and the embedded part's key.
            xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b(
                "ôðÛÃÎÝîÿá\u0015ä", key), RecordTableEnumerator.b(
                "ÎÏÕ¼Ö¨ÛÖ¤âÝ¢ÞÉÎìñÏçâÍ©\u0015¸', ¯", key), (string)null, pair.First);
            xmlTextWriter.WriteAttributeString(RecordTableEnumerator.b(
                "ôðÛÃÎÝîÿá\u0015ä", key), RecordTableEnumerator.b(
                "¼½¼¶»®¯\u0014Ì²³®ÇÎ", key), (string)null, pair.Second);
            xmlTextWriter.WriteEndElement();
        }
        xmlTextWriter.WriteEndElement();
        xmlTextWriter.WriteEndDocument();
        xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
        xmlTextWriter.Flush();
    }

    /// <summary>
    /// For each worksheet, walks the shape list from lqp() and branches on GetAlignment(). Kinds 5,
    /// 6, 8 and 24 write package entries and add pairs, and every other kind is ignored.
    /// </summary>
    internal void WriteRelationships()
    {
        int key = 10;

        // The table lives for the whole call, across all worksheets. It makes sure that each
        // ItemCount or GetItemCount value writes its bytes and pair only the first time it is
        // seen.
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        // With no sheet collection, or an empty one, nothing is written and no pairs are added.
        if (context.abzo.afos() == null)
        {
            return;
        }
        if (context.abzo.afos().Count <= 0)
        {
            return;
        }
        // Enumerated by hand with a finally block, the same disposal that foreach performs.
        IEnumerator enumerator = context.abzo.afos().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Worksheet2 worksheet = (Worksheet2)enumerator.Current;
                // Sheets whose shape list is null or empty are skipped without opening the inner
                // enumerator.
                if (worksheet.lqp() == null || worksheet.lqp().Count <= 0)
                {
                    continue;
                }
                IEnumerator shapeEnumerator = worksheet.lqp().GetEnumerator();
                try
                {
                    while (shapeEnumerator.MoveNext())
                    {
                        DrawingShape shape = (DrawingShape)shapeEnumerator.Current;
                        NodeKind kind = shape.GetAlignment();
                        switch (kind)
                        {
                            case (NodeKind)5:
                                {
                                    // This one value is used for the pair names below and is also
                                    // passed to ChartStyleWriter, so the names in entries line up
                                    // with what that writer produces.
                                    string value = SpreadsheetTextHelper.FormatRowColumn((BaseRecord)shape);
                                    string text = RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key) + value;
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), text + RecordTableEnumerator.b(
                                        "\nÃîÍÐó·Ñ©´üÑ¶®½ñ²¢¿Ê°¹ëø°¿°¾åíí¦ú§§£Ö\tÁæÞ¾åíí¦ú§§£", key)));
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), text + RecordTableEnumerator.b(
                                        "\nÃîÍÐó·Ñ©´üÑ¶®½ñ²¢¿Ê°¹ëø°¿°¾åíí¦ú§§£Ö\tÁæÞ¾åíí¦ú§§£", key)));
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), text + RecordTableEnumerator.b(
                                        "\nÃîÍÐó·Ñ©´üÑ¶®½ñ²¢¿Ê°¹ëø°¿°¾åíí¦ú§§£Ö\tÁæÞ¾åíí¦ú§§£", key)));
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), text));
                                    // uvn writes its output through the same package, so it runs
                                    // between other entry writes and adds no pair itself.
                                    ChartStyleWriter chartStyleWriter = new ChartStyleWriter(package, (BaseRecord)shape, value);
                                    chartStyleWriter.uvn();
                                }
                                break;
                            case (NodeKind)6:
                                {
                                    // The bytes from obz() are written under the name obw() only
                                    // when they are non-null. The pair for obw() is added in both
                                    // cases.
                                    CellValue7 cellValue = shape.ftn();
                                    if (cellValue.obz() != null)
                                    {
                                        this.WriteEntry(cellValue.obw(), cellValue.obz());
                                    }
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), cellValue.obw()));
                                }
                                break;
                            case (NodeKind)8:
                                {
                                    PictureShape picture = (PictureShape)shape;
                                    // Only the first picture with a given ItemCount writes its
                                    // image bytes and pair. A later picture with the same count,
                                    // on any sheet, adds nothing.
                                    if (hashtable[picture.ItemCount()] == null)
                                    {
                                        this.WriteEntry(RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key) + picture.ItemCount() + RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×«±\u0018ü¯ï¥Ùê«©²ö÷°¿°¾åí¾ù«³ßç´ò¿", key) + picture.ImageFormat(), picture.ImageData());
                                        this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key), RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key) + picture.ItemCount() + RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×«±\u0018ü¯ï¥Ùê«©²ö÷°¿°¾åí¾ù«³ßç´ò¿", key) + picture.ImageFormat()));
                                        // Hashtable.Add throws on a duplicate key, which the null
                                        // check above rules out.
                                        hashtable.Add(picture.ItemCount(), true);
                                    }
                                }
                                break;
                            case (NodeKind)24:
                                {
                                    CacheItem cacheItem = (CacheItem)shape;
                                    // The name is a literal followed by aubu of akar(), and it is
                                    // used both for the bytes and for the pair.
                                    string text = RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î\u000b¾þÚíî»¶", key) + NumberFormatter2.aubu(cacheItem.akar());
                                    // If the payload is null or is not an archive that
                                    // TryWriteEmbeddedPackage accepts, the raw bytes are written
                                    // instead. WriteEntry then writes nothing when the payload is
                                    // null.
                                    if (!this.TryWriteEmbeddedPackage(text, cacheItem.Payload))
                                    {
                                        this.WriteEntry(text, cacheItem.Payload);
                                    }
                                    // The pair is added even when the payload was expanded into
                                    // several entries.
                                    this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                        "ÒÀÁí³ó¸×º²Î", key), text));
                                    // Shares the table used for pictures, so a GetItemCount value
                                    // already recorded skips this write.
                                    if (hashtable[cacheItem.GetItemCount()] == null)
                                    {
                                        this.WriteEntry(RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key) + cacheItem.GetItemCount(), cacheItem.GetPayloadBytes());
                                        this.entries.Add(new NamePair2(RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key), RecordTableEnumerator.b(
                                            "ÒÀÁí³ó¸×º²Î", key) + cacheItem.GetItemCount()));
                                        hashtable.Add(cacheItem.GetItemCount(), true);
                                    }
                                }
                                break;
                        }
                    }
                }
                finally
                {
                    // Same disposal pattern as the outer loop, applied to each sheet's shape
                    // enumerator.
                    IDisposable shapeDisposable = shapeEnumerator as IDisposable;
                    if (shapeDisposable != null)
                    {
                        shapeDisposable.Dispose();
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// Returns false when data is null or when NameValidator.bbka rejects it, so the caller can
    /// write the raw bytes. Otherwise it copies each archive entry into the package under a name
    /// built from path, and returns true even if every entry was skipped.
    /// </summary>
    private bool TryWriteEmbeddedPackage(string path, byte[] data)
    {
        int key = 19;

        if (data == null)
        {
            return false;
        }
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(data);
        if (!NameValidator.bbka(memoryStream))
        {
            return false;
        }
        RecordCollection4 archive = RecordCollection4.gnk(memoryStream);
        System.Collections.IEnumerator enumerator = archive.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArchiveEntry archiveEntry = (ArchiveEntry)enumerator.Current;
            // Entries for which gug() is true are not copied.
            if (archiveEntry.gug())
            {
                continue;
            }
            // C# string == compares values, so only an entry whose gtp() equals this literal
            // exactly is skipped.
            if (archiveEntry.gtp() == RecordTableEnumerator.b(
                ",³¸_§êýË¿ÔáæÅÅ", key))
            {
                continue;
            }
            System.IO.Stream item = archive.goa(archiveEntry);
            // The buffer is sized from gtd(), which is cast to int for the single Read call.
            byte[] array = new byte[archiveEntry.gtd()];
            item.Read(array, 0, (int)archiveEntry.gtd());
            item.Close();
            // The copied entry is named path, then a literal, then the source entry's gtp(), and
            // the same string goes into the pair below.
            ArchiveEntry targetEntry = package.axov(path + RecordTableEnumerator.b(
                "ÒÀÁí³ó¸×º²Î«ó³í£ó¶¸¶°Î", key) + archiveEntry.gtp());
            // Each copied entry is stamped with the current local time rather than the source
            // entry's time.
            targetEntry.gtc(System.DateTime.Now);
            package.Write(array, 0, array.Length);
            package.Flush();
            entries.Add(new NamePair2(RecordTableEnumerator.b(
                "ÒÀÁí³ó¸×º²Î", key), path + RecordTableEnumerator.b(
                "ÒÀÁí³ó¸×º²Î«ó³í£ó¶¸¶°Î", key) + archiveEntry.gtp()));
        }
        // The archive is released with gpd only after every entry has been copied out of it.
        memoryStream.Close();
        archive.gpd();
        return true;
    }

    /// <summary>
    /// When data is null it returns without opening an entry, so no empty entry appears in the
    /// package. Otherwise it opens the entry, stamps the time, writes every byte and flushes.
    /// </summary>
    private void WriteEntry(string name, byte[] data)
    {
        if (data == null)
        {
            return;
        }
        ArchiveEntry archiveEntry = this.package.axov(name);
        archiveEntry.gtc(System.DateTime.Now);
        this.package.Write(data, 0, data.Length);
        this.package.Flush();
    }

    /// <summary>
    /// Opens the entry before creating the writer, so every byte the writer emits lands in that
    /// entry until the next axov call. Encoding.UTF8 makes the declaration from WriteStartDocument
    /// report UTF-8.
    /// </summary>
    internal static System.Xml.XmlTextWriter CreateXmlPart(string name, PackageWriter packageWriter)
    {
        ArchiveEntry archiveEntry = packageWriter.axov(name);
        archiveEntry.gtc(System.DateTime.Now);
        System.Xml.XmlTextWriter result = new System.Xml.XmlTextWriter(packageWriter, System.Text.Encoding.UTF8);

        return result;
    }

    /// <summary>
    /// Copies each keyed byte array from afpw() into its own entry named by the key, and adds a
    /// pair of a literal and that key. Keys must be strings and values byte arrays, or the casts
    /// throw.
    /// </summary>
    internal void WriteEmbeddedParts()
    {
        int key = 4;

        // An empty dictionary adds no entries and no pairs.
        if (this.document.afpw().Count <= 0)
        {
            return;
        }
        System.Collections.IDictionaryEnumerator enumerator = this.document.afpw().GetEnumerator();
        while (enumerator.MoveNext())
        {
            byte[] array = (byte[])enumerator.Value;
            ArchiveEntry archiveEntry = this.package.axov((string)enumerator.Key);
            archiveEntry.gtc(System.DateTime.Now);
            this.package.Write(array, 0, array.Length);
            NamePair2 item = new NamePair2(RecordTableEnumerator.b(
                "ØÀÑ¹", key), (string)enumerator.Key);
            this.entries.Add(item);
        }
    }
}
