internal partial class PageCache
{
    /// <summary>
    /// Copied by CopyFrom together with the other flags and the stored page size.
    /// </summary>
    private bool isBusy;

    /// <summary>
    /// Null means the page list has not been built yet. The PageSize setter resets it to null, so
    /// the next read of Pages rebuilds it.
    /// </summary>
    internal PageList PageData;

    private RequestQueue requests;

    private Cell3 cell;

    private CellNumberFormat pageSize = CellNumberFormat.Default;

    private bool isEnabled = true;

    private bool isVisible = true;

    public PageList Pages
    {
        get
        {
            // On first access, builds one ColumnBuilder per request, indexed from 0 and using the
            // current pageSize. For example, 4 queued requests give builders 0, 1, 2 and 3.
            if (this.PageData == null)
            {
                int count = this.requests.Count;
                this.BuildPages(count);
            }
            return this.PageData;
        }
    }

    internal PageCache(Cell3 cell)
    {
        this.cell = cell;
        this.requests = new RequestQueue(cell);
        this.requests.aufc = true;
    }

    private void BuildPages(int count)
    {
        this.PageData = new PageList();
        int i = 0;
        while (i < count)
        {
            ColumnBuilder value = new ColumnBuilder(this.pageSize, i);
            this.PageData.bbdd(value);
            i++;
        }
    }

    /// <summary>
    /// The offsets are passed only to the request queue. PageData is replaced only when the source
    /// has a non-empty list; otherwise this cache keeps its own list.
    /// </summary>
    internal void CopyFrom(PageCache source, CopyOptions options, int rowOffset, int columnOffset)
    {
        this.isEnabled = source.isEnabled;
        this.isVisible = source.isVisible;
        this.isBusy = source.isBusy;
        this.pageSize = source.pageSize;
        this.requests.aufd(source.requests, options, rowOffset, columnOffset);
        if (source.PageData != null)
        {
            if (source.PageData.Count > 0)
            {
                this.PageData = new PageList();
                this.PageData.bbdd(source.PageData);
            }
        }
    }

    /// <summary>
    /// Unlike the bare constructor, this goes through the PageSize setter, which clears PageData
    /// and resizes the request queue to the count ValueFormatter.angb gives.
    /// </summary>
    internal static PageCache Create(Cell3 cell)
    {
        return new PageCache(cell)
        {
            PageSize = CellNumberFormat.Default
        };
    }

    /// <summary>
    /// Adds evenly spaced Percent positions starting at 0, such as 0, 33 and 67 for three. Any
    /// count other than 3, 4 or 5 adds nothing.
    /// </summary>
    private void AddRequests(int count)
    {
        if (count == 3)
        {
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 0));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 33));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 67));
            return;
        }
        if (count == 4)
        {
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 0));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 25));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 50));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 75));
            return;
        }
        if (count == 5)
        {
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 0));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 20));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 40));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 60));
            this.requests.aufd(new CellValue6(this.cell, CellKind.Percent, 80));
        }
    }

    public RequestQueue Requests
    {
        get
        {
            return this.requests;
        }
    }

    public CellNumberFormat PageSize
    {
        get
        {
            // Reports Custom whenever built pages exist, whatever value is stored in pageSize.
            if (this.HasPages)
            {
                return CellNumberFormat.Custom;
            }
            return this.pageSize;
        }
        set
        {
            this.pageSize = value;
            this.PageData = null;
            int expectedCount = ValueFormatter.angb(this.pageSize);
            int count = this.requests.Count;
            try
            {
                // The queue is rebuilt only when its size differs. A new format that maps to the
                // same count keeps the existing requests unchanged.
                if (count != expectedCount)
                {
                    // Any exception from clearing or refilling is swallowed, after pageSize and
                    // PageData have already been changed.
                    this.requests.Clear();
                    this.AddRequests(expectedCount);
                }
            }
            catch
            {
            }
        }
    }

    public bool HasPages
    {
        get
        {
            if (this.PageData != null)
            {
                // False both when the list was never built and when it was built empty.
                return this.PageData.Count != 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Sets the field only, bypassing the setter, so PageData and the request queue are left as
    /// they are.
    /// </summary>
    internal void ApplyPageSize(CellNumberFormat value)
    {
        this.pageSize = value;
    }

    public bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }

    public bool IsBusy
    {
        get
        {
            return this.isBusy;
        }
        set
        {
            this.isBusy = value;
        }
    }

    internal bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }
}
