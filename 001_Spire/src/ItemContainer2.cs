/*
 * Holds an ordered list of binary records beside a collection of paragraphs. Record lookups
 * compare exact runtime types, so a subclass never matches and the earliest match in list order
 * wins. Text and Serialize join paragraphs with a carriage return, and Serialize writes an
 * asterisk for any run that has effects. ParseLines inserts missing companion records around a
 * BindingAttribute, stops if text already exists, then flushes the style, applies effects, and
 * builds paragraphs from the binding's string when there are none.
 */
using System;
using System.Collections;
using System.Text;
using Spire.Presentation.Collections;

internal class ItemContainer2
{
    internal ArrayList Entries = new ArrayList();
    internal PartCollection Lines = new PartCollection();

    private ContainerNode container;

    internal ContainerNode Container
    {
        get { return container; }
        set { container = value; }
    }

    internal ArrayList GetItemsMatching(IItemFilter filter)
    {
        ArrayList result = new ArrayList();
        foreach (BinaryRecord record in Entries)
        {
            if (filter.__n5feceb66ffc86f38d952786c(record))
            {
                result.Add(record);
            }
        }
        // Returns null rather than an empty list when nothing matches, so callers must test for
        // null before iterating.
        if (result.Count == 0)
        {
            return null;
        }
        return result;
    }

    internal BinaryRecord FindItemOfType(Type type)
    {
        foreach (BinaryRecord record in Entries)
        {
            if (record.GetType() == type)
            {
                return record;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns -1 when absent, but ParseLines only calls this for types it has just confirmed are
    /// present.
    /// </summary>
    internal int IndexOfType(Type type)
    {
        for (int i = 0; i < Entries.Count; i++)
        {
            if (Entries[i].GetType() == type)
            {
                return i;
            }
        }
        return -1;
    }

    internal string Text
    {
        get
        {
            // Example: paragraphs building "ab" and "cd" give "ab\rcd". No paragraphs give an
            // empty string, which ParseLines treats as having no text.
            string text = "";
            for (int i = 0; i < Lines.Count; i++)
            {
                if (i > 0)
                {
                    text = text + '\r';
                }
                text += Lines.fry(i).BuildText();
            }
            return text;
        }
    }

    internal string Serialize()
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < Lines.Count; i++)
        {
            if (i > 0)
            {
                builder.Append('\r');
            }
            // Unlike Text, this reads run names directly instead of calling BuildText, and writes
            // one asterisk per run that has effects.
            foreach (ShapeStyle4 run in Lines.fry(i).Runs)
            {
                if (run.Effects == null)
                {
                    builder.Append(run.Name);
                }
                else
                {
                    builder.Append('*');
                }
            }
        }
        return builder.ToString();
    }

    internal static string ItemText(ShapeStyle4 style)
    {
        // Unlike Serialize, a run with effects yields the string from AnimationEffectCollection.b
        // instead of an asterisk.
        if (style.Effects != null)
        {
            return AnimationEffectCollection.b("", 4);
        }
        return style.Name;
    }

    internal static string JoinLines(Paragraph paragraph)
    {
        StringBuilder builder = new StringBuilder();
        foreach (ShapeStyle4 run in paragraph.Runs)
        {
            if (run.Effects == null)
            {
                builder.Append(run.Name);
            }
            else
            {
                builder.Append('*');
            }
        }
        return builder.ToString();
    }

    internal void ParseLines()
    {
        // Companion records are added only when a BindingAttribute exists and none of the seven
        // listed record types does.
        if (FindItemOfType(typeof(CounterRecord2)) == null
            && FindItemOfType(typeof(ImageItem)) == null
            && FindItemOfType(typeof(LinkRecord)) == null
            && FindItemOfType(typeof(IntegerRecord2)) == null
            && FindItemOfType(typeof(LinkRecord2)) == null
            && FindItemOfType(typeof(IntegerRecord)) == null
            && FindItemOfType(typeof(ChartItem)) == null
            && FindItemOfType(typeof(BindingAttribute)) != null)
        {
            if (FindItemOfType(typeof(ExtraData)) == null)
            {
                if (FindItemOfType(typeof(EffectNode5)) != null)
                {
                    // With an EffectNode5 present, ExtraData goes at position 1. The list is
                    // non-empty here because the BindingAttribute is in it.
                    Entries.Insert(1, new ExtraData(this));
                }
                else
                {
                    Entries.Insert(0, new ExtraData(this));
                }
            }
            if (FindItemOfType(typeof(StyleRecord)) == null)
            {
                // The binding's index is read after any ExtraData insert, so the style record
                // lands directly after the binding.
                Entries.Insert(IndexOfType(typeof(BindingAttribute)) + 1, new StyleRecord(this));
            }
            if (FindItemOfType(typeof(EffectListRecord)) == null)
            {
                if (FindItemOfType(typeof(EffectNode2)) != null)
                {
                    Entries.Insert(IndexOfType(typeof(EffectNode2)), new EffectListRecord(this));
                }
                else
                {
                    Entries.Add(new EffectListRecord(this));
                }
            }
        }

        // Non-empty text ends the method here, so the flush and effect steps below are skipped.
        if (Text.Length != 0)
        {
            return;
        }

        char[] separators = new char[] { '\r' };
        BindingAttribute binding = (BindingAttribute)FindItemOfType(typeof(BindingAttribute));
        // A binding is created only when there is none, no CounterRecord2, an ExtraData present,
        // and the container's first child, cast to ItemContainer2, has no EffectNode5.
        if (binding == null
            && FindItemOfType(typeof(CounterRecord2)) == null
            && FindItemOfType(typeof(ExtraData)) != null
            && container != null
            && ((ItemContainer2)container.tzi[0]).FindItemOfType(typeof(EffectNode5)) == null)
        {
            Entries.Insert(IndexOfType(typeof(ExtraData)) + 1, new BindingAttribute(this));
            binding = (BindingAttribute)FindItemOfType(typeof(BindingAttribute));
        }

        StyleRecord style = (StyleRecord)FindItemOfType(typeof(StyleRecord));
        if (style != null)
        {
            style.Flush();
        }

        EffectListRecord effects = (EffectListRecord)FindItemOfType(typeof(EffectListRecord));
        if (effects != null)
        {
            effects.ApplyEffects();
        }

        // Splitting runs only when there are no paragraphs and the binding supplies a non-null
        // string.
        if (Lines.Count != 0 || binding == null || binding.gxg() == null)
        {
            return;
        }

        string text = binding.gxg();
        int index;
        Paragraph paragraph;
        // Example: "ab\rcd\r" gives paragraphs "ab" and "cd", plus a final empty one from the step
        // after the loop. There is always one more paragraph than separators.
        while ((index = text.IndexOfAny(separators)) > -1)
        {
            paragraph = new Paragraph(0);
            paragraph.Runs.gyb(new ShapeStyle4(text.Substring(0, index), 0));
            Lines.frz(paragraph);
            text = text.Substring(index + 1);
        }
        paragraph = new Paragraph(0);
        paragraph.Runs.gyb(new ShapeStyle4(text, 0));
        Lines.frz(paragraph);
    }
}
