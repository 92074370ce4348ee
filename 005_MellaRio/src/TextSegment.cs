/*
 * Splits a chart object's text into formatted segments by walking its run table four bytes at a
 * time, each run giving a start index and a format number. A run's segment ends where the next run
 * starts, and the last one reaches the end of the text. Text before the first run takes the
 * default format passed in, and format numbers are resolved against a list from the evaluation
 * context.
 */
using System.Collections;

internal class TextSegment
{
    internal string Text;

    internal CellData3 Format;

    internal TextFlags Kind = (TextFlags)8;

    internal int Offset;

    internal static ArrayList Split(ChartObject A_0, CellData3 A_1, EvaluationContext A_2)
    {
        string text = A_0.akdo;
        byte[] runs = A_0.aonp();
        ArrayList arrayList = new ArrayList();
        int start = -1;
        int format = -1;
        for (int pos = 0; pos < runs.Length; pos += 4)
        {
            int index = ValueFormatter.angb(runs, pos);
            int runFormat = ValueFormatter.angb(runs, pos + 2);
            // A first run that starts after 0 leaves leading text, which gets the default format;
            // if that start lies past the text, a single segment with the run's format is emitted
            // and parsing stops.
            if (pos == 0 && index != 0)
            {
                if (index > text.Length)
                {
                    AddSegment(arrayList, text, 0, text.Length - 1, runFormat, A_2);
                    return arrayList;
                }

                AddSegment(arrayList, text, 0, index, A_1, A_2);
            }

            // Each new run closes the previous one, from the previous start up to this start with
            // the previous format.
            if (start != -1)
            {
                AddSegment(arrayList, text, start, index, format, A_2);
            }

            start = index;
            format = runFormat;
        }

        // The last run extends to the end of the text; a start at or past the end adds nothing.
        if (start != -1 && start < text.Length)
        {
            AddSegment(arrayList, text, start, text.Length, format, A_2);
        }

        return arrayList;
    }

    /// <summary>
    /// Takes an already resolved format. Equal bounds still add an empty segment, and reversed
    /// bounds add none.
    /// </summary>
    internal static void AddSegment(ArrayList A_0, string A_1, int A_2, int A_3, CellData3 A_4, EvaluationContext A_5)
    {
        if (A_3 >= A_2)
        {
            TextSegment segment = new TextSegment();
            segment.Text = A_1.Substring(A_2, A_3 - A_2);
            segment.Format = A_4;
            A_0.Add(segment);
        }
    }

    /// <summary>
    /// Drops reversed bounds or a start past the text, and clips the end to the text length.
    /// </summary>
    private static void AddSegment(ArrayList A_0, string A_1, int A_2, int A_3, int A_4, EvaluationContext A_5)
    {
        if (A_2 > A_3 || A_2 >= A_1.Length)
        {
            return;
        }

        if (A_3 > A_1.Length)
        {
            A_3 = A_1.Length;
        }

        TextSegment segment = new TextSegment();
        segment.Text = A_1.Substring(A_2, A_3 - A_2);
        // A negative number gives no format. Numbers above 4 shift down by one, so 5 maps to list
        // index 4, and an index past the list falls back to entry 0.
        if (A_4 < 0)
        {
            segment.Format = null;
        }
        else
        {
            if (A_4 > 4)
            {
                A_4--;
            }

            if (A_4 < A_5.afnx().tbm().Count)
            {
                segment.Format = (CellData3)A_5.afnx().tbm()[A_4];
            }
            else
            {
                segment.Format = (CellData3)A_5.afnx().tbm()[0];
            }
        }

        A_0.Add(segment);
    }

    public TextSegment()
    {
    }
}
