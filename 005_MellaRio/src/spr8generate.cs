[System.Serializable]
internal partial class ValueGrid : MellaRio.Calculation.IFormulaEngine, System.Runtime.Serialization.ISerializable
{
    internal object[,] Values = null;
    /// <summary>
    /// The separator is thread-static, so the static constructor's tab only reaches the thread that
    /// runs it; any other thread reads '\0' until it calls SetValueSeparator itself.
    /// </summary>
    [System.ThreadStatic]
    private static char valueSeparator;
    internal MellaRio.Calculation.FormulaEngine Engine;
    /// <summary>
    /// This is true only while GetObjectData runs, so that is the only time GetCaculateValue asks
    /// the engine for a computed string.
    /// </summary>
    private bool useCalculatedValues;
    /// <summary>
    /// While true, SetCellText and SetCaculateValue return at once, so no cell is stored and no
    /// event is raised.
    /// </summary>
    private bool eventsSuspended;
    /// <summary>
    /// Save writes this as the first line of the file; Load parses that line and then discards it.
    /// </summary>
    private int fileVersion;
    private MellaRio.Calculation.ValueChangedEventHandler valueChanged;
    private MellaRio.Calculation.ValueChangedEventHandler calculateValueChanged;
    /// <summary>
    /// When false, SetCellText also passes the text through the engine and raises the calculate
    /// event.
    /// </summary>
    private bool autoCalculate = true;
    private string sheetName = "";

    public ValueGrid()
    {
        Values = null;
    }

    /// <summary>
    /// The array is 0-based, but cell accessors take 1-based row and column and subtract one.
    /// </summary>
    public ValueGrid(int rowCount, int columnCount)
    {
        Values = new object[rowCount, columnCount];
    }

    /// <summary>
    /// The four values are read in the same order GetObjectData adds them: sheet name, row count,
    /// column count, then the packed cell text.
    /// </summary>
    protected ValueGrid(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        int rowCount;
        int columnCount;
        string text;
        int separatorIndex;
        int keyIndex = 14;
        sheetName = (string)info.GetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), typeof(string));
        rowCount = (int)info.GetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), typeof(int));
        columnCount = (int)info.GetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), typeof(int));
        text = (string)info.GetValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), typeof(string));
        // Each cell needs at least its trailing separator, so the text can't be shorter than rows
        // times columns. The long cast stops the product from overflowing: 50000 by 50000 gives
        // 2.5 billion, which does not fit in an int.
        if (rowCount < 0 || columnCount < 0 || text == null || (long)rowCount * columnCount > text.Length)
        {
            throw new System.Runtime.Serialization.SerializationException();
        }

        Values = new object[rowCount, columnCount];
        int position = 0;
        int row = 0;
        while (row < rowCount)
        {
            for (int column = 0; column < columnCount; column++)
            {
                // Each cell is the text from the current position up to the next separator, and
                // the position then moves past that separator. Row-major order matches the order
                // in which GetObjectData wrote the cells.
                separatorIndex = text.Substring(position).IndexOf(valueSeparator);
                Values[row, column] = text.Substring(position, separatorIndex);
                position = position + separatorIndex + 1;
            }

            row++;
        }
    }

    /// <summary>
    /// This is a lock-free add. If another thread replaced the delegate between the read and the
    /// CompareExchange, the loop combines again onto the newer value, so no concurrent subscription
    /// is lost.
    /// </summary>
    public void AddChangeListener(MellaRio.Calculation.ValueChangedEventHandler handler)
    {
        MellaRio.Calculation.ValueChangedEventHandler current = valueChanged;
        MellaRio.Calculation.ValueChangedEventHandler previous;
        do
        {
            previous = current;
            MellaRio.Calculation.ValueChangedEventHandler combined = (MellaRio.Calculation.ValueChangedEventHandler)System.Delegate.Combine(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref valueChanged, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    public void RemoveChangeListener(MellaRio.Calculation.ValueChangedEventHandler handler)
    {
        MellaRio.Calculation.ValueChangedEventHandler current = valueChanged;
        MellaRio.Calculation.ValueChangedEventHandler previous;
        do
        {
            previous = current;
            MellaRio.Calculation.ValueChangedEventHandler remaining = (MellaRio.Calculation.ValueChangedEventHandler)System.Delegate.Remove(previous, handler);
            current = System.Threading.Interlocked.CompareExchange(ref valueChanged, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// This explicit interface event uses the same compare-and-swap retry pattern as
    /// AddChangeListener and RemoveChangeListener, but on the calculate delegate.
    /// </summary>
    event MellaRio.Calculation.ValueChangedEventHandler MellaRio.Calculation.IFormulaEngine.CaculateValueChanged
    {
        add
        {
            MellaRio.Calculation.ValueChangedEventHandler current = calculateValueChanged;
            MellaRio.Calculation.ValueChangedEventHandler previous;
            do
            {
                previous = current;
                MellaRio.Calculation.ValueChangedEventHandler combined = (MellaRio.Calculation.ValueChangedEventHandler)System.Delegate.Combine(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref calculateValueChanged, combined, previous);
            }
            while ((object)current != (object)previous);
        }
        remove
        {
            MellaRio.Calculation.ValueChangedEventHandler current = calculateValueChanged;
            MellaRio.Calculation.ValueChangedEventHandler previous;
            do
            {
                previous = current;
                MellaRio.Calculation.ValueChangedEventHandler remaining = (MellaRio.Calculation.ValueChangedEventHandler)System.Delegate.Remove(previous, value);
                current = System.Threading.Interlocked.CompareExchange(ref calculateValueChanged, remaining, previous);
            }
            while ((object)current != (object)previous);
        }
    }

    public bool GetAutoCalculate()
    {
        return autoCalculate;
    }

    public void SetAutoCalculate(bool value)
    {
        autoCalculate = value;
    }

    /// <summary>
    /// This throws if Values is still null, as it is after the parameterless constructor.
    /// </summary>
    public virtual int GetColumnCount()
    {
        return Values.GetLength(1);
    }

    public static char GetValueSeparator()
    {
        return valueSeparator;
    }

    public static void SetValueSeparator(char value)
    {
        ValueGrid.valueSeparator = value;
    }

    public MellaRio.Calculation.FormulaEngine GetEngine()
    {
        return Engine;
    }

    public bool GetEventsSuspended()
    {
        return eventsSuspended;
    }

    public void SetEventsSuspended(bool value)
    {
        eventsSuspended = value;
    }

    public string GetSheetName()
    {
        return sheetName;
    }

    public void SetSheetName(string value)
    {
        sheetName = value;
    }

    public virtual int GetRowCount()
    {
        return Values.GetLength(0);
    }

    /// <summary>
    /// The read goes through the interface, so it uses 1-based indices and honours overrides of
    /// GetCaculateValue.
    /// </summary>
    public object GetCellValue(int row, int column)
    {
        return ((MellaRio.Calculation.IFormulaEngine)this).GetCaculateValue(row, column);
    }

    /// <summary>
    /// The value is stored as its ToString text, and a null value throws here.
    /// </summary>
    public void SetCellValue(int row, int column, object value)
    {
        this.SetCellText(row, column, value.ToString());
    }

    /// <summary>
    /// This returns null if opening, parsing or reading fails; the exception message is only
    /// written to the console.
    /// </summary>
    public static ValueGrid Load(string path)
    {
        ValueGrid result = null;
        try
        {
            using (System.IO.StreamReader reader = new System.IO.StreamReader(path))
            {
                string line = reader.ReadLine();
                // The first line is the version that Save writes; it must parse as an int, but its
                // value is not kept.
                int.Parse(line);
                result = Read(reader);
                reader.Close();
            }
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex.Message);
        }

        return result;
    }

    /// <summary>
    /// Rows and columns are walked 1-based because GetCaculateValue subtracts one. Each cell's
    /// value and the current thread's separator are passed as format arguments.
    /// </summary>
    public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        int keyIndex = 6;
        info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), (object)sheetName);
        info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), GetRowCount());
        info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), this.GetColumnCount());
        // Switching this on makes GetCaculateValue return engine results where they are non-empty.
        // It is switched back off after the loop, but not if an exception escapes first.
        useCalculatedValues = true;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int row = 1; row <= GetRowCount(); row++)
        {
            for (int column = 1; column <= this.GetColumnCount(); column++)
            {
                object value = ((MellaRio.Calculation.IFormulaEngine)this).GetCaculateValue(row, column);
                builder.AppendFormat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), value, (object)valueSeparator);
            }
        }

        info.AddValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, keyIndex), (object)builder.ToString());
        useCalculatedValues = false;
    }

    /// <summary>
    /// Only upper bounds are checked. A row or column past the array returns the
    /// RecordTableEnumerator.b value instead of indexing Values.
    /// </summary>
    public virtual object GetCaculateValue(int row, int column)
    {
        if (row <= Values.GetLength(0))
        {
            if (column <= Values.GetLength(1))
            {
                if (Engine != null)
                {
                    // An empty string from the engine falls through to the stored raw value.
                    if (useCalculatedValues)
                    {
                        string calculated = Engine.dsn.aiih((MellaRio.Calculation.IFormulaEngine)this, row, column);
                        if (calculated.Length > 0)
                        {
                            return calculated;
                        }
                    }
                }

                return Values[row - 1, column - 1];
            }
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, 15);
    }

    protected virtual void OnValueChanged(MellaRio.Calculation.ValueChangedEventArgs e)
    {
        if (valueChanged != null)
        {
            valueChanged(this, e);
        }
    }

    protected virtual void OnCalculateValueChanged(MellaRio.Calculation.ValueChangedEventArgs e)
    {
        if (calculateValueChanged != null)
        {
            calculateValueChanged(this, e);
        }
    }

    /// <summary>
    /// The expected layout is a row count line, a column count line, a sheet name line, then one
    /// separator-joined line per row.
    /// </summary>
    public static ValueGrid Read(System.IO.StreamReader reader)
    {
        string line = reader.ReadLine();
        int rowCount = int.Parse(line);
        line = reader.ReadLine();
        int columnCount = int.Parse(line);
        if (rowCount < 0 || columnCount < 0)
        {
            throw new System.IO.InvalidDataException();
        }

        // On a seekable stream, counts whose product exceeds the stream's byte length are rejected
        // before the array is allocated. On an unseekable stream, only the negative check applies.
        if (reader.BaseStream.CanSeek && (long)rowCount * columnCount > reader.BaseStream.Length)
        {
            throw new System.IO.InvalidDataException();
        }

        ValueGrid grid = new ValueGrid(rowCount, columnCount);
        line = reader.ReadLine();
        grid.sheetName = line;
        for (int row = 0; row < rowCount; row++)
        {
            line = reader.ReadLine();
            int column = 0;
            // Parts beyond columnCount are ignored. A short line leaves its remaining cells null.
            // For example, "a\tb" in a 3-column grid fills columns 0 and 1 only.
            string[] parts = line.Split(new char[] { valueSeparator });
            foreach (string part in parts)
            {
                if (column >= columnCount)
                {
                    break;
                }

                grid.Values[row, column] = part;
                column++;
            }
        }

        return grid;
    }

    /// <summary>
    /// Row and column are 1-based. The raw text is stored first, and only with auto-calculation off
    /// is it passed by ref to the engine. The possibly changed text is then sent to calculate
    /// listeners.
    /// </summary>
    public virtual void SetCellText(int row, int column, string text)
    {
        if (GetEventsSuspended())
        {
            return;
        }

        SetCaculateValue((object)text, row, column);
        if (!GetAutoCalculate())
        {
            GetEngine().dsn.aijj(ref text);
            MellaRio.Calculation.ValueChangedEventArgs args = new MellaRio.Calculation.ValueChangedEventArgs(row, column, text);
            OnCalculateValueChanged(args);
        }
    }

    /// <summary>
    /// Row and column are 1-based. A null value is stored, but the change event then throws on
    /// ToString if there are listeners.
    /// </summary>
    public virtual void SetCaculateValue(object value, int row, int column)
    {
        if (GetEventsSuspended())
        {
            return;
        }

        Values[row - 1, column - 1] = value;
        if (valueChanged != null)
        {
            MellaRio.Calculation.ValueChangedEventArgs args = new MellaRio.Calculation.ValueChangedEventArgs(row, column, value.ToString());
            this.OnValueChanged(args);
        }
    }

    public virtual void Reset()
    {
    }

    /// <summary>
    /// The version line comes first, followed by the table from WriteTable with calculated values.
    /// Errors are caught and printed, not rethrown.
    /// </summary>
    public void Save(string path)
    {
        try
        {
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
            {
                writer.WriteLine(fileVersion);
                this.WriteTable(writer);
                writer.Close();
            }
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// When raw is false, each cell whose engine result is non-empty is written as that result;
    /// otherwise the stored value is written. Engine is called with 1-based indices and must be
    /// set.
    /// </summary>
    public void WriteTable(System.IO.StreamWriter writer, bool raw)
    {
        int rowCount = Values.GetLength(0);
        int columnCount = Values.GetLength(1);
        writer.WriteLine(rowCount);
        writer.WriteLine(columnCount);
        writer.WriteLine(sheetName);
        for (int row = 0; row < rowCount; row++)
        {
            for (int column = 0; column < columnCount; column++)
            {
                // The separator goes only between cells, so three cells a, b, c produce "a\tb\tc"
                // with no trailing separator.
                if (column > 0)
                {
                    writer.Write(valueSeparator);
                }

                if (!raw)
                {
                    string calculated = Engine.dsn.aiih((MellaRio.Calculation.IFormulaEngine)this, row + 1, column + 1);
                    if (calculated.Length > 0)
                    {
                        writer.Write(calculated);
                        continue;
                    }
                }

                writer.Write(Values[row, column]);
            }

            writer.WriteLine(string.Empty);
        }
    }

    public void WriteTable(System.IO.StreamWriter writer)
    {
        this.WriteTable(writer, false);
    }

    /// <summary>
    /// No version line is written, so the output starts with the row count and matches Read
    /// directly rather than Load.
    /// </summary>
    public void SaveRaw(string path)
    {
        try
        {
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path))
            {
                this.WriteTable(writer, true);
                writer.Close();
            }
        }
        catch (System.Exception ex)
        {
            System.Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// This runs once per type, so only that thread's copy of the thread-static separator becomes a
    /// tab.
    /// </summary>
    static ValueGrid()
    {
        ValueGrid.valueSeparator = '\t';
    }
}
/// <summary>
/// A XlsBordersCollection whose constructor casts the factory to IWorkbookApplication for the base
/// class.
/// </summary>
internal class CellBorderCollection : MellaRio.Core.Spreadsheet.Collections.XlsBordersCollection
{
    internal CellBorderCollection(ExcelObjectFactory application, object parent, MellaRio.Core.Interfaces.IInternalAddtionalFormat format)
        : base((IWorkbookApplication)application, parent, format)
    {
    }

    /// <summary>
    /// A new CellBorder is built around the base indexer's result on each call, so repeated calls
    /// return distinct wrapper objects.
    /// </summary>
    public MellaRio.CellBorder GetBorder(MellaRio.BordersLineType lineType)
    {
        return new MellaRio.CellBorder(this[lineType]);
    }
}
