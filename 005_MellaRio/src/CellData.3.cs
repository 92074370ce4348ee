internal partial class CellData {

  /// <summary>
  /// Returns null for any cell outside the Left..Right, Top..Bottom rectangle. Otherwise it starts
  /// from the range of the WholeTable cursor, which stays null if none is found. Each matching
  /// condition below then passes that range to CopyReference in order, so a later match is applied
  /// after an earlier one and the FirstHeaderCell check runs last.
  /// </summary>
  internal CellRange BuildShape(int column,int row){
    if(column < Left || column > Right) return null;
    if(row < Top || row > Bottom) return null;
    CellFormula formula = get_Formula();
    CellRange range = null;
    Cursor cursor = formula.ajft().avsg(CellReference2.WholeTable);
    if(cursor != null) range = cursor.zmm();
    if(column >= Left && column <= Left + Primary().apmf()) CopyReference(range,CellReference2.FirstColumn);
    if(row >= Top && row <= Top + Secondary().apmf()) CopyReference(range,CellReference2.HeaderRow);
    if(column == BaseRow) CopyReference(range,CellReference2.FirstRowStripe);
    if(column == BaseRow + 1) CopyReference(range,CellReference2.SecondRowStripe);
    if(column == Center) CopyReference(range,CellReference2.FirstColumnStripe);
    if(column == Center + 1) CopyReference(range,CellReference2.SecondColumnStripe);
    if(Secondary().apmf() >= 4){
      if(column == BaseRow && row >= Top + 2) CopyReference(range,CellReference2.ThirdColumnSubheading);
      if(column == BaseRow + 1 && row >= Top + 1) CopyReference(range,CellReference2.SecondColumnSubheading);
      if(column == BaseRow + 2) CopyReference(range,CellReference2.FirstColumnSubheading);
    }
    if(Secondary().apmf() >= 3){
      if(column == BaseRow + 1 && row >= Top + 1) CopyReference(range,CellReference2.SecondColumnSubheading);
      if(column == BaseRow + 2) CopyReference(range,CellReference2.FirstColumnSubheading);
    }
    if(Secondary().apmf() >= 2 && column == BaseRow + 1 && row >= Top + 1) CopyReference(range,CellReference2.FirstColumnSubheading);
    // Mirrors the column subheading tiers above, testing row against Center and column against
    // Left and counting with Primary().apmf().
    if(Primary().apmf() >= 4){
      if(row == Center && column >= Left + 2) CopyReference(range,CellReference2.ThirdRowSubheading);
      if(row == Center + 1 && column >= Left + 1) CopyReference(range,CellReference2.SecondRowSubheading);
      if(row == Center + 2) CopyReference(range,CellReference2.FirstRowSubheading);
    }
    if(Primary().apmf() >= 3){
      if(row == Center + 1 && column >= Left + 1) CopyReference(range,CellReference2.SecondRowSubheading);
      if(row == Center + 2) CopyReference(range,CellReference2.FirstRowSubheading);
    }
    if(Primary().apmf() >= 2 && row == Center + 1 && column >= Left + 1) CopyReference(range,CellReference2.FirstRowSubheading);
    // CopyReference runs once for each Columns entry whose second element is 13, so several such
    // entries repeat the call. The Rows loop for the Right column below works the same way.
    if(row == Bottom){
      System.Collections.ArrayList columns = Columns;
      for(int index = 0; index < columns.Count; index++){
        int[] item = (int[])columns[index];
        if(item[1] == 13) CopyReference(range,CellReference2.GrandTotalRow);
      }
    }
    if(column == Right){
      System.Collections.ArrayList rows = Rows;
      for(int index = 0; index < rows.Count; index++){
        int[] item = (int[])rows[index];
        if(item[1] == 13) CopyReference(range,CellReference2.GrandTotalColumn);
      }
    }
    if(column == Left && row == Top) CopyReference(range,CellReference2.FirstHeaderCell);
    return range;
  }

  /// <summary>
  /// When the source has Blobs, each byte array is deep-copied and the method returns at once,
  /// leaving geometry and every other member unset. Otherwise the source is cloned and moved
  /// sideways so its left edge lands on left.
  /// </summary>
  internal void CloneShifted(CellData source,int left){
    if(source.Blobs != null){
      Blobs = new System.Collections.ArrayList();
      System.Collections.IEnumerator l = source.Blobs.GetEnumerator();
      try{
        while(l.MoveNext()){
          byte[] a = (byte[])l.Current;
          byte[] b = new byte[a.Length];
          System.Array.Copy((System.Array)a,(System.Array)b,b.Length);
          Blobs.Add((object)b);
        }
      }
      finally{
        // Disposes the enumerator when it is disposable, as a foreach loop would.
        System.IDisposable n = l as System.IDisposable;
        if(n != null) n.Dispose();
      }
      return;
    }
    // The column-based fields move by left - source.Left, while the row fields Top, Bottom and
    // Center are kept. For example, source Left 2, Right 6 and BaseRow 3 with left 10 give Right
    // 14 and BaseRow 11.
    Left = left;
    Top = source.Top;
    Right = source.Right + left - source.Left;
    Bottom = source.Bottom;
    Center = source.Center;
    BaseRow = source.BaseRow + left - source.Left;
    AnchorRow = source.AnchorRow + left - source.Left;
    IsActivated = source.IsActivated;
    // Rows and Columns are copied only for activated data. Each int[] gets a new array, so later
    // edits to the clone do not reach the source's entries.
    if(IsActivated){
      if(source.Rows != null){
        Rows = new System.Collections.ArrayList(source.Rows.Count);
        System.Collections.IEnumerator o = source.Rows.GetEnumerator();
        try{
          while(o.MoveNext()){
            int[] c = (int[])o.Current;
            int[] d = new int[c.Length];
            System.Array.Copy((System.Array)c,(System.Array)d,d.Length);
            Rows.Add((object)d);
          }
        }
        finally{
          System.IDisposable r = o as System.IDisposable;
          if(r != null) r.Dispose();
        }
      }
      if(source.Columns != null){
        Columns = new System.Collections.ArrayList(source.Columns.Count);
        System.Collections.IEnumerator s = source.Columns.GetEnumerator();
        try{
          while(s.MoveNext()){
            int[] e = (int[])s.Current;
            int[] g = new int[e.Length];
            System.Array.Copy((System.Array)e,(System.Array)g,g.Length);
            Columns.Add((object)g);
          }
        }
        finally{
          System.IDisposable t = s as System.IDisposable;
          if(t != null) t.Dispose();
        }
      }
    }

    // Builds new Anchor, BorderSet, AttributeSet and CellStyle objects owned by this instance,
    // then loads each one from the matching source member. Block is taken from the worksheet's own
    // chain, which gets both the source Block and the worksheet.
    Cell = new Anchor(this);
    Cell.akxv(source.Cell);
    Worksheet5 i = Host.tab;
    Block = i.lfy().suu().acld(source.Block,i);
    Borders = new BorderSet(this,source.Formula());
    Borders.lnt(source.Borders);
    Attributes = new AttributeSet(this);
    Attributes.akyl(source.Attributes);
    Style = new CellStyle();
    Style.ackd(source.Style);
    Bindings.gdi(source.Bindings);
  }

  /// <summary>
  /// Same as CloneShifted, except that the move is vertical, by top - source.Top.
  /// </summary>
  internal void CopyRotated(CellData source,int top){
    if(source.Blobs != null){
      Blobs = new System.Collections.ArrayList();
      System.Collections.IEnumerator l = source.Blobs.GetEnumerator();
      try{
        while(l.MoveNext()){
          byte[] a = (byte[])l.Current;
          byte[] b = new byte[a.Length];
          System.Array.Copy((System.Array)a,(System.Array)b,b.Length);
          Blobs.Add((object)b);
        }
      }
      finally{
        System.IDisposable n = l as System.IDisposable;
        if(n != null) n.Dispose();
      }
      return;
    }
      Left = source.Left;
      Top = top;
      Right = source.Right;
      // Bottom and Center move while the column fields are kept. For example, source Top 1, Bottom
      // 5 and Center 2 with top 20 give Bottom 24 and Center 21.
      Bottom = source.Bottom + top - source.Top;
      Center = source.Center + top - source.Top;
      BaseRow = source.BaseRow;
      AnchorRow = source.AnchorRow;
      IsActivated = source.IsActivated;
    if(IsActivated){
      if(source.Rows != null){
        Rows = new System.Collections.ArrayList(source.Rows.Count);
        System.Collections.IEnumerator o = source.Rows.GetEnumerator();
        try{
          while(o.MoveNext()){
            int[] c = (int[])o.Current;
            int[] d = new int[c.Length];
            System.Array.Copy((System.Array)c,(System.Array)d,d.Length);
            Rows.Add((object)d);
          }
        }
        finally{
          System.IDisposable r = o as System.IDisposable;
          if(r != null) r.Dispose();
        }
      }
      if(source.Columns != null){
        Columns = new System.Collections.ArrayList(source.Columns.Count);
        System.Collections.IEnumerator s = source.Columns.GetEnumerator();
        try{
          while(s.MoveNext()){
            int[] e = (int[])s.Current;
            int[] g = new int[e.Length];
            System.Array.Copy((System.Array)e,(System.Array)g,g.Length);
            Columns.Add((object)g);
          }
        }
        finally{
          System.IDisposable t = s as System.IDisposable;
          if(t != null) t.Dispose();
        }
      }
    }

    Cell = new Anchor(this);
    Cell.akxv(source.Cell);
    Worksheet5 i = Host.tab;
    Block = i.lfy().suu().acld(source.Block,i);
    Borders = new BorderSet(this,source.Formula());
    Borders.lnt(source.Borders);
    Attributes = new AttributeSet(this);
    Attributes.akyl(source.Attributes);
    Style = new CellStyle();
    Style.ackd(source.Style);
    Bindings.gdi(source.Bindings);
  }

  /// <summary>
  /// Does nothing when the source has fields but no activeNode.
  /// </summary>
  public void Attach(CellData source){
    Session session = Host.tab.lfz().aeno();
    if(source.FieldCollection.Count != 0 && source.activeNode == null) return;
    // Looks up a formula in the session by the source formula's ajfs() value, fetches the formula
    // at that index and calls ajfr on it with the source formula.
    int index = session.sux().asmf(source.get_Formula().ajfs());
    CellFormula formula = session.sux().asmc(index);
    formula.ajfr(source.get_Formula());
    // Runs after ajfr, so the text and activeNode reflect the formula as ajfr left it.
    set_Text(formula.ajfs());
    activeNode = formula;
  }
}
