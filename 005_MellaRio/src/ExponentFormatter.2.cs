/*
 * Copies one ColorGroup into a ColumnStyle through a single method, WriteRecord. It first sets the
 * target's text from the source's main value. Then it builds one CellEntry for each value record.
 * After that it may replace entry numbers with category numbers or with 1-based indexes, and it
 * fills secondary numbers and text from the name records. It then copies per-entry properties,
 * styled elements and scalar settings. The category, name and property passes reach entries by
 * position through target.ᜋ(), so they rely on the value pass having run first, and they read the
 * shared fields hasCaption, sheet, document, isLoaded and output.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

partial class ExponentFormatter : IDisposable
{
    /// <summary>
    /// Returns early, with only the text and utc-derived setting applied, when source.usw() yields
    /// a null or empty list; in that case no category, name, property or scalar copying happens.
    /// </summary>
    private void WriteRecord(ColorGroup source, ColumnStyle target)
    {
        target.ᜀ(ValueConverter3.ᜀ(source.utc()));
        // b is never reassigned, so every entry receives false wherever b is passed.
        string val = null;
        bool b = false;
        if (source.ᜑ() != null)
        {
            // Exactly one of three sources sets the text: a string value through ᜨ(), otherwise
            // urw when hasCaption is set and urw exists, otherwise records parsed from the value's
            // bytes.
            if (source.ᜑ() is string)
            {
                target.ᜀ(source.ᜨ());
            }
            else if (this.hasCaption && source.urw != null)
            {
                target.ᜀ(source.urw);
            }
            else
            {
                bool compressResult = false;
                // Any non-null, non-string value reaching this branch is cast to byte[], so a
                // different type would throw here.
                BinaryRecordReader reader = ReaderFactory.ᜀ(source.ᜫ(), source.ᜐ());
                reader.ᜀ((byte[])source.ᜑ());
                ArrayList al = reader.ᜀ(false, this.hasCaption, ref compressResult);
                // When the reader reports compressResult, its list is ignored and the text becomes
                // urw only if urw exists; otherwise the text is left as it was.
                if (compressResult)
                {
                    if (source.urw != null)
                    {
                        target.ᜀ(source.urw);
                    }
                }
                else if (al != null && al.Count > 0)
                {
                    // Text is reset to empty and then built from the formatted records, with the
                    // separator placed only between items; for example, three records give item,
                    // separator, item, separator, item.
                    target.ᜀ("");
                    for (int i = 0; i < al.Count; i++)
                    {
                        target.ᜀ(string.Concat(target.ᜉ(), this.FormatValue((CellRecord)al[i])));
                        if (i != al.Count - 1)
                        {
                            target.ᜀ(string.Concat(target.ᜉ(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)));
                        }
                    }
                }
            }
        }

        bool flag = false;
        ArrayList values = source.usw().ᜀ(true, this.hasCaption, ref flag);
        if (values == null || values.Count == 0)
        {
            return;
        }
        for (int i = 0; i < values.Count; i++)
        {
            CellRecord record = (CellRecord)values[i];
            // When sheet.jee() is true, records whose ᜃ flag is false get no entry, so the entry
            // count can be lower than the record count.
            if (this.sheet.jee() && !record.ᜃ)
            {
                continue;
            }
            double number;
            // The return value of TryGetNumber is discarded, so the entry takes whatever the out
            // parameter holds.
            this.TryGetNumber(record, out number);
            CellEntry entry = target.ᜋ().ᜀ(number);
            entry.ᜁ(record.ffs);
            entry.ᜁ(ValueConverter3.ᜀ(record.ᜆ));
            val = record.ᜂ;
            // Null or empty record text falls back to a lookup of fft in the document table; an
            // fft of 0 skips the lookup and keeps the null or empty text.
            if ((val == null || val == "") && record.fft != 0)
            {
                val = this.document.ᜧ().ᜫ().ᜀ(record.fft);
            }
            entry.ᜁ(val);
            entry.ᜆ(b);
            if (record.ᜄ)
            {
                // Only ParseState.ᜀ and ParseState.ᜂ set flags here; any other parse state leaves
                // both unset.
                if (this.sheet.jed() == ParseState.ᜀ)
                {
                    entry.ᜀ(true);
                }
                else if (this.sheet.jed() == ParseState.ᜂ)
                {
                    entry.ᜂ(true);
                    entry.ᜀ(true);
                }
            }
            if (record.ᜆ == Alignment.Formula2)
            {
                entry.ᜄ(true);
            }
        }

        bool useIndexes = false;
        // The category pass runs only for kinds accepted by BoundsHelper.ᜇ or ᜁ; with no category
        // source, index mode is forced.
        if (BoundsHelper.ᜇ(source.ᝍ()) || BoundsHelper.ᜁ(source.ᝍ()))
        {
            if (source.usy() == null)
            {
                useIndexes = true;
            }
            else
            {
                ArrayList categories = source.usy().ᜀ(true, this.hasCaption, ref flag);
                // Categories map to entries by position and the loop stops after the last entry,
                // so surplus categories are ignored and entries without a category keep their
                // value-pass data.
                for (int i = 0; categories != null && i < categories.Count; i++)
                {
                    CellRecord record = (CellRecord)categories[i];
                    double number;
                    this.TryGetNumber(record, out number);
                    CellEntry entry = target.ᜋ().ᜀ(i);
                    entry.ᜀ(number);
                    entry.ᜀ(record.ffs);
                    entry.ᜀ(ValueConverter3.ᜀ(record.ᜆ));
                    val = record.ᜂ;
                    if ((val == null || val == "") && record.fft != 0)
                    {
                        val = this.document.ᜧ().ᜫ().ᜀ(record.fft);
                    }
                    entry.ᜀ(val);
                    entry.ᜅ(b);
                    if (record.ᜆ == Alignment.Formula2)
                    {
                        entry.ᜃ(true);
                    }
                    // These records flag the entry and skip the type switch, so they can never
                    // switch the series to index mode.
                    if (record.ᜄ && this.sheet.jed() == ParseState.ᜀ)
                    {
                        target.ᜋ().ᜀ(i).ᜁ(true);
                        continue;
                    }
                    switch (record.ᜆ)
                    {
                        case Alignment.Formula2:
                            entry.ᜁ(true);
                            break;
                        case Alignment.Number:
                        case Alignment.ᜆ:
                            // A single Number or ᜆ category is enough to renumber the whole series
                            // below.
                            useIndexes = true;
                            break;
                    }
                    if (i == target.ᜋ().Count - 1)
                    {
                        break;
                    }
                }
            }
            if (useIndexes)
            {
                // Index mode clears both flags and renumbers by position, so three entries get 1,
                // 2 and 3, discarding any category numbers.
                for (int id = 0; id < target.ᜋ().Count; id++)
                {
                    CellEntry entry = target.ᜋ().ᜀ(id);
                    entry.ᜁ(false);
                    entry.ᜃ(false);
                    entry.ᜀ((double)(id + 1));
                }
                // For ᜁ kinds, index mode also sets 1 on output.ᜆ().
                if (BoundsHelper.ᜁ(source.ᝍ()))
                {
                    this.output.ᜆ().ᜂ(1d);
                }
            }
        }

        if (BoundsHelper.ᜁ(source.ᝍ()) && source.ᜧ() != null)
        {
            target.ᜇ(source.ᝊ());
            target.ᜈ(source.ᜡ());
            target.ᜀ(ValueConverter3.ᜀ(source.ᜂ()));
            ArrayList names = source.ᜧ().ᜀ(true, this.hasCaption, ref flag);
            int position = 0;
            // A null name list counts as empty; the walk starts at position 0 and stops at the
            // first null entry or after the last entry.
            foreach (CellRecord record in names ?? new ArrayList())
            {
                int index = position;
                double number;
                this.TryGetNumber(record, out number);
                CellEntry entry = target.ᜋ().ᜀ(index);
                if (entry == null)
                {
                    break;
                }
                entry.ᜂ(number);
                val = record.ᜂ;
                if ((val == null || val == "") && record.fft != 0)
                {
                    val = this.document.ᜧ().ᜫ().ᜀ(record.fft);
                }
                entry.ᜂ(val);
                entry.ᜇ(b);
                position++;
                if (index == target.ᜋ().Count - 1)
                {
                    break;
                }
            }
        }

        if (this.IsSpecialKind(source.ᝍ()))
        {
            this.ᜀ(source.ᜉ(), target.ᜈ());
        }
        // The own source object is used when present; otherwise the fallback from source.utd() is
        // used, and if both are null nothing is copied. The same rule applies to the ust() pair
        // below.
        if (source.usr() != null)
        {
            this.ᜀ(source.usq(), target.ᜇ());
        }
        else if (source.utd().ᜧ() != null)
        {
            this.ᜀ(source.utd().ᜧ(), target.ᜇ());
        }
        if (source.ust() != null)
        {
            this.ᜀ(source.ᜇ(), target.ᜆ());
        }
        else if (source.utd().ᜊ() != null)
        {
            this.ᜀ(source.utd().ᜊ(), target.ᜆ());
        }

        // Records whether any per-entry property pass ran, which later stops the styled element
        // from also being written to each entry.
        bool hasEntries = false;
        if (source.ᜍ() != null)
        {
            hasEntries = true;
            for (int i = 0; i < target.ᜋ().Count; i++)
            {
                // The overload that takes an index receives each entry's position. For ArrowType ᜱ
                // or ᜮ, target.ᜂ() is passed Count, one past the last entry.
                this.CopyNodeProperties(source, target.ᜋ().ᜀ(i), i);
            }
            if (this.sheet.ᝅ() == ArrowType.ᜱ || this.sheet.ᝅ() == ArrowType.ᜮ)
            {
                this.CopyNodeProperties(source, target.ᜂ(), target.ᜋ().Count);
            }
        }
        else if ((source.ust() != null && !source.ᜇ().ᜩ())
            || (source.usr() != null && (int)source.usq().ᜊ() != 0)
            || (source.ute() != null && ((int)source.ᜉ().ᜄ() != 0 || (int)source.ᜉ().ᜁ().ᜮ() != 0 || (int)source.ᜉ().ᜆ().ᜊ() != 0)))
        {
            // Without ᜍ(), properties are still copied when any of the three source conditions
            // holds, using the overload without an index.
            hasEntries = true;
            for (int i = 0; i < target.ᜋ().Count; i++)
            {
                this.CopyNodeProperties(source, target.ᜋ().ᜀ(i));
            }
            if (this.sheet.ᝅ() == ArrowType.ᜱ || this.sheet.ᝅ() == ArrowType.ᜮ)
            {
                this.CopyNodeProperties(source, target.ᜂ());
            }
        }

        // Unless target.ᜈ().ᜃ() is RecordType.ᜅ, operator 62 becomes 61 and ᝀ becomes 63; all
        // other operators are kept.
        if (target.ᜈ().ᜃ() != RecordType.ᜅ)
        {
            switch (target.ᜎ())
            {
                case (OperatorKind)62:
                    target.ᜀ((OperatorKind)61);
                    break;
                case OperatorKind.ᝀ:
                    target.ᜀ((OperatorKind)63);
                    break;
            }
        }
        target.ᜀ(source.ᜩ());
        target.ᜂ(source.ᜊ());
        if (source.ᝉ() != null)
        {
            // The styled element always goes to target.ᜃ(); it goes to each entry as well only
            // when no per-entry property pass ran.
            this.WriteStyledElement(source.ᝋ(), target.ᜃ(), source.ᝍ());
            if (!hasEntries)
            {
                for (int i = 0; i < target.ᜋ().Count; i++)
                {
                    this.WriteStyledElement(source.ᝋ(), target.ᜋ().ᜀ(i).ᜈ(), source.ᝍ());
                }
            }
        }
        if (source.ᜎ() != null)
        {
            this.ᜀ(source.ᜄ(), target.ᜅ());
        }
        if (source.utj() != null)
        {
            this.ᜀ(source.uti(), target.ᜄ());
        }
        target.ᜁ(source.utb());
        target.ᜃ(source.utl());
        // Each flag is copied as is, and the matching source object is copied into its target
        // member only when the flag is true.
        if (source.utl())
        {
            this.ᜀ(source.utm(), target.__n8e460346e8391531988bbcb9());
        }
        target.ᜄ(source.ᝈ());
        if (source.ᝈ())
        {
            this.ᜀ(source.utk(), target.__ne22aa5195d3e052c35b9387e());
        }
        target.ᜆ(source.ᜣ());
        if (source.ᜣ())
        {
            this.ᜀ(source.ᜦ(), target.__n72e339a6c48df2d7f70e5ceb());
        }
        target.ᜅ(source.ᜢ());
        if (source.ᜢ())
        {
            this.ᜀ(source.utn(), target.__nf49f21b85715087a7275ff65());
            this.ᜀ(source.ᝌ(), target.__n31947bfb9e0da96472aaac41());
        }
        target.ᜂ((int)source.ᜀ());
        target.ᜃ((int)source.ᝏ());
        target.ᜄ((int)source.ᝐ());
        target.ᜅ(source.ᜌ());
        target.ᜆ((int)source.ᝀ());
        // When utq() is true, the float setting is not copied and the target keeps its current
        // value.
        if (!source.utq())
        {
            target.ᜀ((float)source.ᜟ());
        }
        // A true utp() sets ErrorCodes.ᜀ and skips copying both ᜯ() and uto().
        if (source.utp())
        {
            target.ᜀ(ErrorCodes.ᜀ);
        }
        else
        {
            target.ᜀ(ValueConverter3.ᜀ(source.ᜯ()));
            target.ᜀ(source.uto());
        }
        target.ᜇ(source.ᜁ());
        if (source.ᜁ())
        {
            this.ᜀ(source.ᜪ(), target.ᜠ());
        }
        target.ᜀ(source.uso());
        target.ᜁ(source.utu());
        // utv() is copied only while isLoaded is false.
        if (!this.isLoaded)
        {
            target.ᜉ(source.utv());
        }
        target.ᜊ(source.ᜏ());
    }
}
