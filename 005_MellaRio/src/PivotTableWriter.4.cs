internal partial class PivotTableWriter
{
    /// <summary>
    /// Marks the data-fields entry in an axis field list. Because it is negative, it cannot match a
    /// position in PivotFields, which counts from zero, so the two kinds of entry stay apart.
    /// </summary>
    private const int DataFieldsIndex = -2;

    /// <summary>
    /// Writes one pivot table as a pivotTableDefinition element, or replays stored markup instead.
    /// A null writer throws ArgumentNullException named "writer" and a null pivot table throws one
    /// named "pivotTable", both before anything is written. On the generated path the root element
    /// gets its attributes first. The child writers below then run in a fixed order, and the
    /// element is closed last, so every child writer is writing inside an open
    /// pivotTableDefinition.
    /// </summary>
    public static void WritePivotTable(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        MellaRio.Core.Spreadsheet.XlsWorksheet a;
        sprᝒ c;
        string d, e;
        System.IO.Stream b;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            a = A_1.Worksheet;
            // When the worksheet holds stored pivot table streams, the first one is rewound and
            // replayed as the whole output, then removed. The method returns before any attribute
            // or child is written. Because index 0 is consumed on each call, the n-th call for
            // this worksheet replays the n-th stored stream, whichever pivot table is passed.
            if (a.PreservePivotTables.Count > 0)
            {
                b = a.PreservePivotTables[0];
                b.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, b);
                a.PreservePivotTables.RemoveAt(0);
                return;
            }
            // Precondition: Options must be a sprᝒ instance. The as cast yields null for any other
            // type, and the first read of c below would then throw NullReferenceException.
            c = A_1.Options as sprᝒ;

            A_0.WriteStartElement("pivotTableDefinition", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            A_0.WriteAttributeString("name", A_1.Name);
            // The written cache id is CacheIndex plus one, so a CacheIndex of 0 appears as "1" and
            // 2 appears as "3".
            A_0.WriteAttributeString("cacheId", (A_1.CacheIndex + 1).ToString());

            // Each flag goes through WriteBoolAttribute with its own fixed fourth argument. Each
            // value comes either from c or from a property of A_1, and the attribute names are
            // fixed here, so changing a pairing changes what a reader finds under that name.
            WriteBoolAttribute(A_0, "autoFormatId", c.ᜨ(), true);
            WriteBoolAttribute(A_0, "applyNumberFormats", c.ᜣ(), true);
            WriteBoolAttribute(A_0, "applyBorderFormats", c.ᜢ(), true);
            WriteBoolAttribute(A_0, "applyFontFormats", c.ᜉ(), true);
            WriteBoolAttribute(A_0, "applyPatternFormats", c.hpg(), true);
            WriteBoolAttribute(A_0, "applyAlignmentFormats", c.hph(), false);
            WriteBoolAttribute(A_0, "grandTotalCaption", A_1.IsColumnGrand, true);
            WriteBoolAttribute(A_0, "errorCaption", A_1.IsRowGrand, true);
            WriteBoolAttribute(A_0, "showError", c.ᜊ(), false);

            // missingCaption is written only for a non-null, non-empty value. c.ᜧ() is called once
            // for the test and again for the value written, so both calls must return the same
            // text for the test to hold.
            d = c.ᜧ();
            if (d != null)
            {
                if (d.Length > 0)
                {
                    A_0.WriteAttributeString("missingCaption", c.ᜧ());
                }
            }

            // Same rule for errorCaption: null or empty text writes nothing, and the text is
            // fetched a second time for the write.
            e = c.__n7e6de8310002e8a3b1672ab1();
            if (e != null)
            {
                if (e.Length > 0)
                {
                    A_0.WriteAttributeString("errorCaption", c.__n7e6de8310002e8a3b1672ab1());
                }
            }

            // Three cases decide how many attributes follow. The enum's zero value writes two,
            // Outline writes four, and any other layout writes two. A new layout member falls into
            // the last branch.
            if (c.ᜐ() == default(MellaRio.PivotTableLayoutType))
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            else if (c.ᜐ() == MellaRio.PivotTableLayoutType.Outline)
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            else
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }

            // XmlConvert.ToString formats these values culture-invariantly, so the output does not
            // depend on the thread's culture.
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), System.Xml.XmlConvert.ToString(c.hpj()));
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), System.Xml.XmlConvert.ToString(c.hpk()));
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), System.Xml.XmlConvert.ToString(c.hpl()));
            WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), c.ᜇ(), true);
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), c.ᜃ());
            // This is the same flag that WriteRowFields and WriteColumnFields use to choose which
            // axis may receive the data-fields entry.
            WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), A_1.ShowDataFieldInRow, false);

            // Only a positive value is written; zero or a negative value leaves the attribute out.
            if (c.hpm() > 0)
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), System.Xml.XmlConvert.ToString(c.hpm()));
            }

            // The written flag is the negation of c's value, so a true result from c is passed as
            // false.
            WriteBoolAttribute(A_0, "useAutoFormatting", !c.__n6235e2d6b703075f237d6e78(), false);
            WriteBoolAttribute(A_0, "indent", c.__ndaa8f60f065c43639695d66b( ), false);
            WriteBoolAttribute(A_0, "compact", A_1.EnableDrilldown, false);
            WriteBoolAttribute(A_0, "outline", c.__n9ba8e90e2376b82eff7294a5(), false);
            WriteBoolAttribute(A_0, "outlineData", A_1.EnableWizard, false);
            WriteBoolAttribute(A_0, "compactData", c.hpi(), false);
            WriteBoolAttribute(A_0, "gridDropZones", c.ᜑ(), false);
            WriteBoolAttribute(A_0, "dataCaption", c.ᜀ(), false);
            WriteBoolAttribute(A_0, "showCalcMbrs", A_1.ShowDrillIndicators, true);
            WriteBoolAttribute(A_0, "visualTotals", c.ᜅ(), false);
            WriteBoolAttribute(A_0, "showDrill", c.__n956e6de7a9f35b6174829277(), true);
            WriteBoolAttribute(A_0, "printDrill", A_1.RepeatItemsOnEachPrintedPage, false);
            // Unlike the flags around it, this attribute bypasses WriteBoolAttribute and is
            // written on every call, whatever its value.
            A_0.WriteAttributeString("showHeaders", System.Xml.XmlConvert.ToString(c.ᜍ()));
            WriteBoolAttribute(A_0, "showItems", A_1.DisplayFieldCaptions, true);
            CellTypes.ᜁ(A_0, "pageOverThenDown", c.ᜡ(), 0);
            WriteBoolAttribute(A_0, "jsonTable", c.ᜌ(), true);
            WriteBoolAttribute(A_0, "repeatLabels", c.ᜥ(), false);

            // Written only when the page field order is OverThenDown; any other order adds nothing
            // here.
            if (c.ᜤ() == MellaRio.PivotPageAreaFieldsOrderType.OverThenDown)
            {
                CellTypes.ᜀ(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), true, false);
            }

            WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), c.ᜆ(), true);

            // tag is written only for non-empty text. Unlike the captions above there is no null
            // test, so c.ᜦ() must not return null, or reading Length throws
            // NullReferenceException.
            if (c.ᜦ().Length > 0)
            {
                A_0.WriteAttributeString("tag", c.ᜦ());
            }

            WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), c.ᜈ(), false);

            // As with tag, the value must be non-null, and pageStyle is written only when it is
            // non-empty.
            if (c.__n31947bfb9e0da96472aaac41().Length > 0)
            {
                A_0.WriteAttributeString("pageStyle", c.__n31947bfb9e0da96472aaac41());
            }

            WriteBoolAttribute(A_0, "applyWidthHeightFormats", c.ᜋ(), true);

            // Both attributes below are gated by the same c.ᜁ() test, so they appear together or
            // not at all.
            if (c.ᜁ())
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
            if (c.ᜁ())
            {
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }

        // These calls run only on the generated path, and their order fixes the order of the child
        // elements inside pivotTableDefinition, so moving a call reorders the output.
        WriteLocation(A_0, A_1);
        // Every pivot field, page fields included, is written here before WritePageFields lists
        // the page fields by their positions.
        WritePivotFields(A_0, A_1);
        WriteRowFields(A_0, A_1);
        WriteColumnFields(A_0, A_1);
        WritePageFields(A_0, A_1);
        WriteDataFields(A_0, A_1);
        // Each WritePreserved call replays a stream stored in PreservedElements under a fixed key,
        // and writes nothing when the key is absent.
        WritePreservedPreference(A_0, A_1);
        WritePreservedFormats(A_0, A_1);
        WritePreservedConditionalFormats(A_0, A_1);
        WritePreservedExtensions(A_0, A_1);
        WriteStyleInfo(A_0, A_1);
        WritePreservedLocation(A_0, A_1);
        WritePreservedChartFormats(A_0, A_1);

        // Each child writer must close every element it opens; otherwise this call closes the
        // wrong element.
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Replays the stream stored under "conditionalFormattings"; with no such key nothing is
    /// written. Null arguments throw ArgumentNullException with the names "writer" and
    /// "pivotTable".
    /// </summary>
    private static void WritePreservedConditionalFormats(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("conditionalFormattings") == true)
            {
                a = A_1.PreservedElements["conditionalFormattings"];
                // The stream is rewound so the replay starts from its first byte, even if the
                // stream was read or written before. The same reset precedes every replay in this
                // class.
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Replays the stream stored under "preferenceXlsPivotTable", with the same null checks and
    /// rewind as the conditional formats writer.
    /// </summary>
    private static void WritePreservedPreference(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("preferenceXlsPivotTable") == true)
            {
                a = A_1.PreservedElements["preferenceXlsPivotTable"];
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Replays the stream stored under "chartFormats"; it is the last child written by
    /// WritePivotTable.
    /// </summary>
    private static void WritePreservedChartFormats(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("chartFormats") == true)
            {
                a = A_1.PreservedElements["chartFormats"];
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Replays the stream stored under "formats"; a pivot table without that key gets no formats
    /// markup from this class.
    /// </summary>
    private static void WritePreservedFormats(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("formats") == true)
            {
                a = A_1.PreservedElements["formats"];
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Writes a wrapper element with one pageField per field on the page axis. Neither argument is
    /// null-checked, so a null A_1 throws NullReferenceException on the first property read. The
    /// field source is chosen first. For workbooks other than Version97to2003, PivotPageFields is
    /// used when its count equals the count of the list returned by A_1.ᜀ(AxisTypes.Page).
    /// Otherwise the loop walks PivotFields, limited to its first PageFields.Count entries.
    /// </summary>
    private static void WritePageFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        int d, e;
        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField g;
        bool a, b;
        int c;

        // a stays true until the wrapper is opened, so the wrapper is written at the first
        // page-axis field and closed at the end only if it was opened. With no page fields,
        // nothing at all is written.
        a = true;
        b = false;
        c = A_1.PageFields.Count;

        if (A_1.Workbook.Version != MellaRio.ExcelVersion.Version97to2003)
        {
            if (A_1.ᜀ(MellaRio.AxisTypes.Page).Count == A_1.PivotPageFields.Count)
            {
                b = true;
                c = A_1.PivotPageFields.Count;
            }
        }

        d = 0;
        e = c;

        while (d < e)
        {
            if (b == true)
            {
                // The as cast gives null for an entry of another type, and reading Axis on it
                // below would then throw.
                g = A_1.PivotPageFields[d] as MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField;
            }
            else
            {
                g = A_1.PivotFields[d] as MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField;
            }

            // Entries not on the page axis are skipped, and d still advances so the loop ends.
            if (g.Axis != MellaRio.AxisTypes.Page)
            {
                d++;
                continue;
            }

            if (a)
            {
                A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
                a = false;
            }

            A_0.WriteStartElement("pageField");
            // fld is always the field's position in PivotFields, even when the loop walks
            // PivotPageFields. The pageField elements therefore follow PivotPageFields order while
            // their numbers point into PivotFields. For example, a field third in PivotFields but
            // first in PivotPageFields is written first, with fld "2".
            A_0.WriteAttributeString("fld", A_1.PivotFields.IndexOf(g as MellaRio.PivotField).ToString());

            // item is written only for an ItemIndex of zero or more; -1 leaves it out.
            if (g.ItemIndex > -1)
            {
                A_0.WriteAttributeString("item", g.ItemIndex.ToString());
            }

            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            A_0.WriteEndElement();

            d++;
        }

        if (!a)
        {
            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the pivotTableStyleInfo element. The name attribute comes from
    /// BuiltInStyle.ToString() and is left out when BuiltInStyle is null. The five show flags
    /// follow through WriteBoolAttribute, and null arguments throw ArgumentNullException.
    /// </summary>
    private static void WriteStyleInfo(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            A_0.WriteStartElement("pivotTableStyleInfo");

            if (A_1.BuiltInStyle != null)
            {
                A_0.WriteAttributeString("name", A_1.BuiltInStyle.ToString());
            }

            WriteBoolAttribute(A_0, "showRowHeaders", A_1.ShowRowHeaderStyle, false);
            WriteBoolAttribute(A_0, "showColHeaders", A_1.ShowColHeaderStyle, false);
            WriteBoolAttribute(A_0, "showRowStripes", A_1.ShowRowStripes, true);
            WriteBoolAttribute(A_0, "showColStripes", A_1.ShowColStripes, true);
            WriteBoolAttribute(A_0, "showLastColumn", A_1.ShowLastCol, false);

            A_0.WriteEndElement();
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Row axis: the data-fields entry may go here only when ShowDataFieldInRow is true.
    /// </summary>
    private static void WriteRowFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        WriteAxisFields(A_0, A_1, MellaRio.AxisTypes.Row, "rowFields", "rowItems", A_1.ShowDataFieldInRow);
    }

    /// <summary>
    /// The column flag is the negation of the row one, so exactly one axis is eligible for the
    /// data-fields entry. For example, with ShowDataFieldInRow false and three data fields, the
    /// column list ends in DataFieldsIndex and the row list does not.
    /// </summary>
    private static void WriteColumnFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        WriteAxisFields(A_0, A_1, MellaRio.AxisTypes.Column, "colFields", "colItems", !A_1.ShowDataFieldInRow);
    }

    /// <summary>
    /// Writes one axis as a list element named A_3 holding field children, then its items element
    /// named A_4 through WriteAxisItems. The field list holds the PivotFields position of each
    /// field in the list returned by A_1.ᜀ(A_2), optionally followed by DataFieldsIndex. When that
    /// list ends up empty, neither element is written. Null arguments throw ArgumentNullException.
    /// </summary>
    private static void WriteAxisFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1, MellaRio.AxisTypes A_2, string A_3, string A_4, bool A_5)
    {
        System.Collections.Generic.List<int> a;
        MellaRio.PivotTableFields b;
        System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField> c;
        int d, e;
        MellaRio.Core.Spreadsheet.PivotTables.PivotDataFields i;

        int[] l;
        int o, r;
        MellaRio.PivotField g;
        int s;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            a = new System.Collections.Generic.List<int>();
            b = A_1.PivotFields;
            c = A_1.ᜀ(A_2);
            d = 0;
            e = c.Count;

            while (d < e)
            {
                g = (MellaRio.PivotField)c[d];
                // Each entry is the field's position in PivotFields, kept in the order of the axis
                // list.
                a.Add(b.IndexOf(g));
                d++;
            }

            if (A_5)
            {
                i = A_1.DataFields;
                // The data-fields entry is added only when there is more than one data field; with
                // one or none, the list holds pivot fields only.
                if (i.Count > 1)
                {
                    a.Add(DataFieldsIndex);
                }
            }

            // Only the axis whose list name matches this string is reordered, and only for
            // workbooks other than Version97to2003 with a non-empty list. Other axes keep the
            // order built above.
            if (A_3 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
            {
                if (A_1.Workbook.Version != MellaRio.ExcelVersion.Version97to2003)
                {
                    if (a.Count > 0)
                    {
                        // The current entries are copied to l before the list is cleared.
                        // MergeDataFieldIndexes needs that copy to restore the data-fields entry
                        // after the list is rebuilt.
                        l = new int[a.Count];
                        a.CopyTo(l, 0);

                        a.Clear();

                        // The rebuilt list follows PivotRowFields order, and each entry is again a
                        // position in PivotFields.
                        foreach (MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField j in A_1.PivotRowFields)
                        {
                            a.Add(b.IndexOf(j as MellaRio.PivotField));
                        }

                        MergeDataFieldIndexes(a, l);
                    }
                }
            }

            o = a.Count;

            if (o > 0)
            {
                A_0.WriteStartElement(A_3);

                r = 0;

                while (r < o)
                {
                    s = a[r];

                    A_0.WriteStartElement("field");
                    // Each field child carries one position, or -2 for the data-fields entry.
                    A_0.WriteAttributeString("x", s.ToString());
                    A_0.WriteEndElement();

                    r++;
                }

                A_0.WriteEndElement();

                // The items element is written right after the field list and only when that list
                // is non-empty. The same list is passed, and its length sets the number of
                // generated items.
                WriteAxisItems(A_0, a, A_4, A_1);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Restores data-fields entries after a list rebuild. It does nothing when A_0 and A_1 have the
    /// same length. Otherwise it appends one DataFieldsIndex to the end of A_0 for each
    /// DataFieldsIndex found in A_1, after A_0's rebuilt field order. For example, A_0 [4] and A_1
    /// [4, -2] become [4, -2].
    /// </summary>
    private static void MergeDataFieldIndexes(System.Collections.Generic.List<int> A_0, int[] A_1)
    {
        int a;

        if (A_0.Count != A_1.Length)
        {
            if (A_0.Count == 0)
            {
                if (A_1.Length != 0)
                {
                    A_0.AddRange(A_1);
                }
            }

            a = 0;

            while (a < A_1.Length)
            {
                if (A_1[a] == DataFieldsIndex)
                {
                    A_0.Add(DataFieldsIndex);
                }

                a++;
            }
        }
    }

    /// <summary>
    /// Writes an items element named A_2. For "rowItems" or "colItems" with a stored stream on A_3,
    /// that stream is rewound and replayed instead and nothing is generated. Otherwise one i
    /// element holding an empty x element is written per entry of A_1, so three entries give three
    /// i elements. A null A_1 throws ArgumentNullException before either path.
    /// </summary>
    private static void WriteAxisItems(System.Xml.XmlWriter A_0, System.Collections.Generic.List<int> A_1, string A_2, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_3)
    {
        int a, b;

        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        // The element name chooses which stored stream applies; any other name always takes the
        // generated path.
        if (A_2 == "rowItems")
        {
            if (A_3.RowItemsStream != null)
            {
                A_3.RowItemsStream.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, A_3.RowItemsStream);
                return;
            }
        }
        else if (A_2 == "colItems")
        {
            if (A_3.ColumnItemsStream != null)
            {
                A_3.ColumnItemsStream.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, A_3.ColumnItemsStream);
                return;
            }
        }

        A_0.WriteStartElement(A_2);

        a = 0;
        b = A_1.Count;

        while (a < b)
        {
            A_0.WriteStartElement("i");
            A_0.WriteStartElement("x");
            A_0.WriteEndElement();
            A_0.WriteEndElement();

            a++;
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes the data fields. The list a holds each PivotFields entry flagged DataField at least
    /// once, and once per data field whose cache field index equals that entry's position. So a
    /// field used by three data fields appears three times, and one used by one or none appears
    /// once. Entry i of a is written together with DataFields[i], so DataFields must have at least
    /// as many entries as a. Nothing is written when no pivot field is flagged DataField.
    /// </summary>
    private static void WriteDataFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        int c, d, e, g, i;
        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField l;
        string n;
        int o;
        System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField> a;
        int b;

        a = new System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField>();
        b = 0;

        while (b < A_1.PivotFields.Count)
        {
            c = 0;

            if (A_1.PivotFields[b].DataField)
            {
                a.Add(A_1.PivotFields[b]);
                d = 0;

                while (d < A_1.DataFields.Count)
                {
                    // This compares a cache field index with the position b in PivotFields, so the
                    // count depends on the two orders lining up.
                    if (A_1.DataFields[d].Field.CacheField.Index == b)
                    {
                        c++;
                    }

                    d++;
                }

                // The first copy was already added above, so only c − 1 more are added; for c of 3
                // the loop runs with e at 1 and 2.
                if (c > 1)
                {
                    e = 1;

                    while (e < c)
                    {
                        a.Add(A_1.PivotFields[b]);
                        e++;
                    }
                }
            }

            b++;
        }

        g = a.Count;

        if (g > 0)
        {
            A_0.WriteStartElement("pivotFields");
            // count is the length of a, repeated copies included.
            A_0.WriteAttributeString("count", g.ToString());

            i = 0;

            while (i < g)
            {
                A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                l = a[i];
                n = l.Name;
                o = l.CacheField.Index;

                // When the paired names differ, the name and field index come from the data field
                // rather than the pivot field. For example, a[1] named "Region" paired with
                // DataFields[1] named "Sum of Sales" writes "Sum of Sales" and that data field's
                // cache field index.
                if (l.Name != A_1.DataFields[i].Name)
                {
                    n = A_1.DataFields[i].Name;
                    o = A_1.DataFields[i].Field.CacheField.Index;
                }

                A_0.WriteAttributeString("name", n);
                A_0.WriteAttributeString("fld", o.ToString());
                // WriteSubtotalType writes nothing for SubtotalTypes.Default or the zero value.
                WriteSubtotalType(A_0, A_1.DataFields[i].Subtotal);

                // showDataAs is written here only for a non-Normal type when ᜂ() is false. When
                // ᜂ() is true, the same ᜀ(ShowDataAs) text is written inside the nested elements
                // further down instead, whatever the type.
                if (A_1.DataFields[i].ShowDataAs != MellaRio.PivotFieldFormatType.Normal)
                {
                    if (!A_1.DataFields[i].ᜂ())
                    {
                        A_0.WriteAttributeString("showDataAs", A_1.DataFields[i].ᜀ(A_1.DataFields[i].ShowDataAs));
                    }
                }

                // These three attributes are written for every data field, whatever their values.
                A_0.WriteAttributeString("baseField", A_1.DataFields[i].BaseField.ToString());
                A_0.WriteAttributeString("baseItem", A_1.DataFields[i].BaseItem.ToString());
                A_0.WriteAttributeString("numFmtId", A_1.DataFields[i].Field.NumberFormatIndex.ToString());

                if (A_1.DataFields[i].ᜂ())
                {
                    // Three nested elements are opened here and closed by the three
                    // WriteEndElement calls below, innermost first. This leaves the writer inside
                    // the data field element again.
                    A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
                    A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_1.DataFields[i].ᜀ(A_1.DataFields[i].ShowDataAs));
                    A_0.WriteEndElement();
                    A_0.WriteEndElement();
                    A_0.WriteEndElement();
                }

                A_0.WriteEndElement();
                i++;
            }

            A_0.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the subtotal attribute unless the value is SubtotalTypes.Default or the enum's zero
    /// value. The value is cast by number to PivotSubtotalTypes2007, so both enums must give the
    /// same number to the same subtotal. A number with no matching member is written in whatever
    /// form Enum.ToString produces.
    /// </summary>
    internal static void WriteSubtotalType(System.Xml.XmlWriter A_0, MellaRio.SubtotalTypes A_1)
    {
        MellaRio.PivotSubtotalTypes2007 a;

        if (A_1 != MellaRio.SubtotalTypes.Default && A_1 != default(MellaRio.SubtotalTypes))
        {
            a = (MellaRio.PivotSubtotalTypes2007)A_1;
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), a.ToString());
        }
    }

    /// <summary>
    /// Writes a wrapper element with one child per entry of PivotFields, in PivotFields order,
    /// through WritePivotField. It returns the page-axis fields in that same order, and both
    /// arguments are null-checked first.
    /// </summary>
    private static System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField> WritePivotFields(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        MellaRio.PivotTableFields a;
        System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField> b;
        int c, d;
        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField e;

        if (A_0 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        a = A_1.PivotFields;
        b = new System.Collections.Generic.List<MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField>();
        c = 0;
        d = a.Count;

        while (c < d)
        {
            e = a[c];
            if (e.Axis == MellaRio.AxisTypes.Page)
            {
                b.Add(e);
            }
            WritePivotField(A_0, e, A_1);
            c++;
        }

        A_0.WriteEndElement();
        return b;
    }

    /// <summary>
    /// Writes one pivot field element with its attributes, then its items if the field is on an
    /// axis. A null writer or field throws ArgumentNullException; A_2 is not checked and is read
    /// for its row layout.
    /// </summary>
    private static void WritePivotField(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField A_1, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_2)
    {
        MellaRio.AxisTypes a;
        MellaRio.PivotAxisTypes2007 b;
        MellaRio.PivotTableLayoutType c;
        string d;

        if (A_0 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        if (A_1 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));

        // The field's own name is written only when it differs from its cache field's name, so a
        // field that keeps the cache name gets no name attribute.
        if (A_1.Name != A_1.CacheField.Name)
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.Name);
        }

        if (!string.IsNullOrEmpty(A_1.SubtotalCaption))
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.SubtotalCaption);
        }

        a = A_1.Axis;
        // The axis is written only for a non-zero axis other than Data. It is cast by number to
        // PivotAxisTypes2007, so the two enums must share a number for each axis.
        if (a != default(MellaRio.AxisTypes) && a != MellaRio.AxisTypes.Data)
        {
            b = (MellaRio.PivotAxisTypes2007)a;
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), b.ToString());
        }

        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsAutoShow, false);
        // The table's row layout decides the extra attributes: Outline writes one, Tabular writes
        // two, and any other layout writes none.
        c = A_2.Options.RowLayout;

        if (c == MellaRio.PivotTableLayoutType.Outline)
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        else if (c == MellaRio.PivotTableLayoutType.Tabular)
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }

        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.CanDragOff, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.CanDragToColumn, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.CanDragToData, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.CanDragToPage, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.CanDragToRow, true);
        // Written negated: a true ShowNewItemsOnRefresh is passed as false.
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), !A_1.ShowNewItemsOnRefresh, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowNewItemsInFilter, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowBlankRow, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowPageBreak, false);
        CellTypes.ᜁ(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ItemsPerPage, 10);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsMeasureField, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsMultiSelected, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsShowAllItems, true);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowDropDown, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowPropAsCaption, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.ShowToolTip, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsDefaultDrill, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsDataSourceSorted, false);
        WriteBoolAttribute(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.IsAllDrilled, false);

        // SortType is nullable; it is written, lowercased, only when it has a value.
        if (A_1.SortType.HasValue)
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.SortType.ToString().ToLower());
        }

        d = A_1.Caption;
        // Caption is written only when it is non-null and non-empty.
        if (d != null && d.Length > 0)
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), d);
        }

        CellTypes.ᜁ(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), A_1.NumberFormatIndex, 0);

        // Only fields flagged DataField reach this call, so WriteDataFieldAttribute always passes
        // true from here.
        if (A_1.DataField)
        {
            WriteDataFieldAttribute(A_0, A_1);
        }

        // Subtotal attributes are written for every field, whatever its axis.
        WriteSubtotalAttributes(A_0, A_1.Subtotals);

        // This is the same test as for the axis attribute above, so items are written exactly for
        // the fields that also got an axis attribute.
        if (a != MellaRio.AxisTypes.Data && a != default(MellaRio.AxisTypes))
        {
            WriteItems(A_0, A_1);
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes a field's subtotal flag attributes. SubtotalTypes.Default writes nothing, and the
    /// zero value writes one attribute through CellTypes.ᜀ with false and true. Any other value
    /// writes eleven attributes, one per named subtotal, each set from its own bit.
    /// WriteSubtotalItems treats these two special values the other way round: there the zero value
    /// writes nothing and Default writes one item. A null writer throws ArgumentNullException.
    /// </summary>
    private static void WriteSubtotalAttributes(System.Xml.XmlWriter A_0, MellaRio.SubtotalTypes A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }

        if (A_1 == MellaRio.SubtotalTypes.Default)
        {
            return;
        }

        if (A_1 == default(MellaRio.SubtotalTypes))
        {
            CellTypes.ᜀ(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), false, true);
            return;
        }

        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Sum, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Counta, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Average, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Max, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Min, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Product, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Count, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Stdev, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Stdevp, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Var, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        WriteSubtotalFlag(A_0, A_1, MellaRio.SubtotalTypes.Varp, false, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    }

    /// <summary>
    /// Tests whether A_1 shares any bit with A_2 and passes the result, with A_3, to CellTypes.ᜀ.
    /// For example, an A_1 of Sum|Max gives true for Sum and Max and false for the other nine calls
    /// in WriteSubtotalAttributes.
    /// </summary>
    private static void WriteSubtotalFlag(System.Xml.XmlWriter A_0, MellaRio.SubtotalTypes A_1, MellaRio.SubtotalTypes A_2, bool A_3, string A_4)
    {
        bool a;

        a = (A_1 & A_2) != 0;
        CellTypes.ᜀ(A_0, A_4, a, A_3);
    }

    /// <summary>
    /// Forwards the field's DataField value, with false as the last argument.
    /// </summary>
    private static void WriteDataFieldAttribute(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField A_1)
    {
        CellTypes.ᜀ(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), A_1.DataField, false);
    }

    /// <summary>
    /// Writes a field's items inside a wrapper element, followed by its subtotal items and any
    /// stored auto sort. The cache items are first ordered by GetSortedItems. When ItemOptions has
    /// entries, one child is written per dictionary entry. Otherwise one child is written per cache
    /// item in sorted order, numbered by the item's original cache index.
    /// </summary>
    private static void WriteItems(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField A_1)
    {
        System.Collections.Generic.SortedList<SortKey, object> a;
        System.Collections.Generic.Dictionary<int, PivotItemOption> b;
        PivotItemOption d;
        int c, g;

        a = GetSortedItems(A_1.CacheField);
        b = A_1.ItemOptions;

        if (b == null)
        {
            c = 0;

            while (c < a.Count)
            {
                A_1.ItemOptions.Add(a.Keys[c].Index, null);
                c++;
            }

            d = new PivotItemOption();
            d.ᜀ(MellaRio.PivotItemType.Default);
            A_1.ItemOptions.Add(-1, d);
        }

        if (b.Count > 0)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

            foreach (System.Collections.Generic.KeyValuePair<int, PivotItemOption> e in b)
            {
                A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

                // Key -1 gets no index attribute; its option carries only an item type, through
                // WriteItemAttributes.
                if (e.Key != -1)
                {
                    A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), e.Key.ToString());
                }

                // A null option yields an item carrying only its index.
                if (e.Value != null)
                {
                    WriteItemAttributes(A_0, e.Key, e.Value);
                }

                A_0.WriteEndElement();
            }
        }
        else if (a.Count > 0)
        {
            A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

            g = 0;

            while (g < a.Count)
            {
                A_0.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                // The number written is Index, the item's position in the cache field. Sorting
                // changes which item comes first but not the numbers: values "b" and "a" at
                // indexes 0 and 1 are written as 1, then 0.
                A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), a.Keys[g].Index.ToString());
                A_0.WriteEndElement();
                g++;
            }
        }

        // Subtotal items and the auto sort stream go inside the same wrapper, after the item
        // children.
        WriteSubtotalItems(A_0, A_1.Subtotals);
        WritePreservedAutoSort(A_0, A_1);
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Rewinds and replays the field's stored auto sort stream; a null stream writes nothing. A
    /// null writer or field throws ArgumentNullException.
    /// </summary>
    private static void WritePreservedAutoSort(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            a = A_1.PreservedAutoSort;
            if (a != null)
            {
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
                return;
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotField");
        }
    }

    /// <summary>
    /// Writes the attributes of one item. Key -1 gets only its item type, through WriteItemType.
    /// Any other key gets each single-letter flag as "1" only when its test on A_2 is true, and n
    /// only for a non-null value. It then always gets one of two final attributes: bc="1" when
    /// A_2.ᜀ() is true, otherwise the attribute in the else branch.
    /// </summary>
    private static void WriteItemAttributes(System.Xml.XmlWriter A_0, int A_1, PivotItemOption A_2)
    {
        if (A_1 == -1)
        {
            WriteItemType(A_0, A_2.ᜁ());
            return;
        }

        if (A_2.ᜄ())
        {
            A_0.WriteAttributeString("x", "1");
        }

        if (A_2.ᜆ())
        {
            A_0.WriteAttributeString("m", "1");
        }

        if (A_2.ᜈ())
        {
            A_0.WriteAttributeString("h", "1");
        }

        if (A_2.ᜂ())
        {
            A_0.WriteAttributeString("f", "1");
        }

        if (A_2.ᜅ())
        {
            A_0.WriteAttributeString("d", "1");
        }

        if (A_2.ᜃ())
        {
            A_0.WriteAttributeString("c", "1");
        }

        if (A_2.ᜉ() != null)
        {
            A_0.WriteAttributeString("n", A_2.ᜉ());
        }

        if (A_2.ᜇ())
        {
            A_0.WriteAttributeString("s", "1");
        }

        if (A_2.ᜀ())
        {
            A_0.WriteAttributeString("bc", "1");
        }
        else
        {
            A_0.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
    }

    /// <summary>
    /// The item type is cast by number to XLSXPivotItemType, so both enums must share numbers. The
    /// member named defaults is written as the text "default"; every other member is written under
    /// its own name.
    /// </summary>
    private static void WriteItemType(System.Xml.XmlWriter A_0, MellaRio.PivotItemType A_1)
    {
        MellaRio.XLSXPivotItemType a;

        a = (MellaRio.XLSXPivotItemType)A_1;
        if (a == MellaRio.XLSXPivotItemType.defaults)
        {
            A_0.WriteAttributeString("t", "default");
        }
        else
        {
            A_0.WriteAttributeString("t", a.ToString());
        }
    }

    /// <summary>
    /// Writes one item child per subtotal. The zero value writes nothing, and SubtotalTypes.Default
    /// writes a single item of type default. Any other value is cast by number to
    /// PivotSubtotalItems2007. Every non-zero member sharing a bit with it then writes one item
    /// named after that member, in the order Enum.GetValues returns them, sorted by unsigned value.
    /// So a value holding the bits of two members writes two items.
    /// </summary>
    private static void WriteSubtotalItems(System.Xml.XmlWriter A_0, MellaRio.SubtotalTypes A_1)
    {
        MellaRio.PivotSubtotalItems2007[] a;
        MellaRio.PivotSubtotalItems2007 b, e;
        int c, d;

        if (A_1 == default(MellaRio.SubtotalTypes))
        {
            return;
        }

        if (A_1 == MellaRio.SubtotalTypes.Default)
        {
            A_0.WriteStartElement("item");
            A_0.WriteAttributeString("t", "default");
            A_0.WriteEndElement();
            return;
        }

        // The as cast succeeds because Enum.GetValues returns an array typed to the enum.
        a = System.Enum.GetValues(typeof(MellaRio.PivotSubtotalItems2007)) as MellaRio.PivotSubtotalItems2007[];
        b = (MellaRio.PivotSubtotalItems2007)A_1;

        c = 0;
        d = a.Length;
        while (c < d)
        {
            e = a[c];

            // A member sharing any bit with b is written; members sharing none are skipped.
            if (e == default(MellaRio.PivotSubtotalItems2007) || (b & e) == 0)
            {
                c++;
                continue;
            }

            A_0.WriteStartElement("item");
            A_0.WriteAttributeString("t", e.ToString());
            A_0.WriteEndElement();

            c++;
        }
    }

    /// <summary>
    /// Builds a sorted list with one SortKey per cache item, holding the item's value and index,
    /// with null stored as every value. Because ties in value fall back to the index, repeated
    /// values still get one entry each. For example, values "b", "a", "b" at indexes 0, 1, 2 sort
    /// as (a,1), (b,0), (b,2). An ItemCount of zero gives an empty list.
    /// </summary>
    private static System.Collections.Generic.SortedList<SortKey, object> GetSortedItems(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotCacheField A_0)
    {
        object key;
        System.Collections.Generic.SortedList<SortKey, object> a;
        int b, c;
        SortKey e;

        a = new System.Collections.Generic.SortedList<SortKey, object>();

        b = 0;
        c = A_0.ItemCount;
        while (b < c)
        {
            key = A_0.GetValue(b);

            e = new SortKey();
            e.Key = key;
            e.Index = b;

            // Setting through the indexer would replace an equal key rather than throw. Keys
            // within one field never compare equal, since their indexes differ.
            a[e] = null;

            b++;
        }

        return a;
    }

    /// <summary>
    /// Writes the location element. ref is always written from Location.RangeAddressLocal. The five
    /// counts and positions go through CellTypes.ᜁ with 0, 0, -1, -1 and -1 as their last
    /// arguments. Null arguments throw ArgumentNullException.
    /// </summary>
    private static void WriteLocation(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            A_0.WriteStartElement("location");
            A_0.WriteAttributeString("ref", A_1.Location.RangeAddressLocal);

            CellTypes.ᜁ(A_0, "colPageCount", A_1.ColumnsPerPage, 0);
            CellTypes.ᜁ(A_0, "rowPageCount", A_1.RowsPerPage, 0);
            CellTypes.ᜁ(A_0, "firstHeaderRow", A_1.FirstHeaderRow, -1);
            CellTypes.ᜁ(A_0, "firstDataRow", A_1.FirstDataRow, -1);
            CellTypes.ᜁ(A_0, "firstDataCol", A_1.FirstDataCol, -1);

            A_0.WriteEndElement();
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Replays the stream stored under "extLst"; it is written after the conditional formats and
    /// before the style info element.
    /// </summary>
    private static void WritePreservedExtensions(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("extLst") == true)
            {
                a = A_1.PreservedElements["extLst"];
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Replays the stream stored under "Location", with a capital L. This is separate from the
    /// location element that WriteLocation writes first, so a table with this key gets both.
    /// </summary>
    private static void WritePreservedLocation(System.Xml.XmlWriter A_0, MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_1)
    {
        System.IO.Stream a;
        if (A_0 == null)
        {
            throw new System.ArgumentNullException("writer");
        }

        if (A_1 != null)
        {
            if (A_1.PreservedElements.ContainsKey("Location") == true)
            {
                a = A_1.PreservedElements["Location"];
                a.Position = 0;
                MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.WriteNodeFromStream(A_0, a);
            }
        }
        else
        {
            throw new System.ArgumentNullException("pivotTable");
        }
    }

    /// <summary>
    /// Forwards all four arguments unchanged to CellTypes.ᜀ; a change here changes every flag
    /// written through it in this class.
    /// </summary>
    internal static void WriteBoolAttribute(System.Xml.XmlWriter A_0, string A_1, bool A_2, bool A_3)
    {
        CellTypes.ᜀ(A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// These four helpers always write the attribute, formatting the number through XmlConvert,
    /// which is culture-invariant.
    /// </summary>
    internal static void WriteByteAttribute(System.Xml.XmlWriter A_0, string A_1, byte A_2)
    {
        A_0.WriteAttributeString(A_1, System.Xml.XmlConvert.ToString(A_2));
    }

    internal static void WriteUShortAttribute(System.Xml.XmlWriter A_0, string A_1, ushort A_2)
    {
        A_0.WriteAttributeString(A_1, System.Xml.XmlConvert.ToString(A_2));
    }

    internal static void WriteUIntAttribute(System.Xml.XmlWriter A_0, string A_1, uint A_2)
    {
        A_0.WriteAttributeString(A_1, System.Xml.XmlConvert.ToString(A_2));
    }

    internal static void WriteIntAttribute(System.Xml.XmlWriter A_0, string A_1, int A_2)
    {
        A_0.WriteAttributeString(A_1, System.Xml.XmlConvert.ToString(A_2));
    }

    /// <summary>
    /// Returns true at the first pivot field flagged DataField, and false when none is, including
    /// for a table with no pivot fields. A null argument throws NullReferenceException when
    /// PivotFields is read.
    /// </summary>
    internal static bool HasDataField(MellaRio.Core.Spreadsheet.PivotTables.XlsPivotTable A_0)
    {
        int a, b;
        MellaRio.Core.Spreadsheet.PivotTables.XlsPivotField c;

        a = 0;
        b = A_0.PivotFields.Count;

        while (a < b)
        {
            c = A_0.PivotFields[a];

            if (!c.DataField)
            {
                a++;
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Sort key for cache items. It orders by value through KeyComparer and, for equal values, by
    /// the item's index, so no two keys of one field compare equal. Every key creates its own
    /// KeyComparer, and CompareTo uses the one on the left operand.
    /// </summary>
    private class SortKey : System.IComparable
    {
        public object Key;
        public int Index;
        public System.Collections.IComparer Comparer = new KeyComparer();

        public int CompareTo(object A_0)
        {
            SortKey a;
            int b;

            a = A_0 as SortKey;
            // Comparing with null or a non-SortKey returns 1, which places this key after it.
            b = 1;

            if (a != null)
            {
                b = Comparer.Compare(Key, a.Key);
                if (b == 0)
                {
                    // The indexes are boxed and compared by the same comparer; distinct ints never
                    // compare equal.
                    b = Comparer.Compare(Index, a.Index);
                }
            }

            return b;
        }

        /// <summary>
        /// Compares two values with Comparer&lt;object&gt;.Default and, when that throws, by the
        /// difference of their hash codes instead. The fallback covers values of different types.
        /// For example, comparing a string with a double makes string.CompareTo throw, because the
        /// argument is not a string.
        /// </summary>
        private class KeyComparer : System.Collections.IComparer
        {
            private System.Collections.IComparer defaultComparer = System.Collections.Generic.Comparer<object>.Default;

            public int Compare(object A_0, object A_1)
            {
                int a;
                try
                {
                    a = defaultComparer.Compare(A_0, A_1);
                }
                catch
                {
                    a = A_0.GetHashCode() - A_1.GetHashCode();
                }

                return a;
            }
        }
    }
}
