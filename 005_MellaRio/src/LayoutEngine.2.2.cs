/*
 * Renders one layout from a LayoutContext in fixed passes, arranging it first when needed. Cells
 * are split by border style into a Primary group and the rest, each with its own span count and
 * interpolated positions. A per-cell pass sorts shapes from the builder classes into four lists,
 * which are painted only after the line passes. Labels, boxes and the final aehg call follow in
 * that order, so later passes draw over earlier ones.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;

internal partial struct LayoutEngine{
   /// <summary>
   /// Each cell is drawn with parameters from its own group (Primary or other), unless aijx forces
   /// one group's values for all cells. The text rendering hint is switched to AntiAlias around
   /// some passes and restored from the saved value a afterwards.
   /// </summary>
   internal static void Paint(LayoutContext A_0){
      TextRenderingHint a;
      RenderContext b;
      ItemCollection4 c, d, e;
      CellRecord5 g;
      CellRecord5 i;
      CellRecord5 l;
      bool n, o;
      int r, s;
      bool t;
      Rectangle w;
      float x;
      double y;
      float @as;
      double by;
      float cr, @do, dv, id, @if, im;
      int @is;
      float on, @or;
      double tr;
      IList wb;
      ArrayList @add, @and, arg, avg;
      bool col;
      int ctr;
      CellRecord5 dbl;
      int obj, opt;
      CellRecord5 @out;
      int pcf;
      bool pre, pts;
      CellRecord5 raw;
      int @ref;
      IEnumerator rgb;
      Size @in;
      ArrayList dot, exp, @for, gap, @get, hdc, @int, key, let, log, max, min, mso, @new, @not;
      CellRecord5 old, pos;
      IDisposable row;
      ValueKind[] rtf;
      // Painting needs an arranged layout, so ArrangeLayout runs first whenever aikf is false.
      if(!A_0.aikf){
         ArrangeLayout(A_0);
      }
      // The current hint is saved here so every later AntiAlias switch can be undone with the same
      // value.
      a = A_0.__nd59eced1ded07f84c145592f().__ne629fa6598d732768f7c726b();
      LinePainter.yvz(A_0);
      b = A_0.__nd59eced1ded07f84c145592f();
      c = A_0.aiko();
      // No cells, or a zero maximum span count, means nothing to draw, so the method returns
      // before any cell output is produced.
      if(A_0.aiko().Count == 0){
         return;
      }
      if(MaxSpanCount(A_0.aiko().mzi()) == 0){
         return;
      }
      d = new ItemCollection4(A_0);
      e = new ItemCollection4(A_0);
      // The enumerator is disposed in finally only if it implements IDisposable, and the split
      // keeps the order of enumeration.
      rgb = c.GetEnumerator();
      try{
         while(rgb.MoveNext()){
            g = (CellRecord5)rgb.Current;
            if(g.aege() == BorderStyle.Primary){
               d.mzb(g);
            }else{
               e.mzb(g);
            }
         }
      }finally{
         row = rgb as IDisposable;
         if(row != null){
            row.Dispose();
         }
      }
      // When there are no Primary cells, i is a placeholder of kind BarGroup, so all later kind
      // checks on i treat the group as BarGroup.
      i = d.Count > 0 ? d.mzd(0) : new CellRecord5(A_0, null, ValueKind.BarGroup);
      // l also defaults to a BarGroup placeholder and is replaced only when the non-Primary group
      // has cells.
      l = new CellRecord5(A_0, null, ValueKind.BarGroup);
      if(e.Count > 0){
         l = (CellRecord5)e.mzb(0);
      }
      // n and o choose between the interpolation variants used below and in the label passes for
      // each group.
      n = IsResizableCategory(i.aegf());
      o = IsResizableCategory(l.aegf());
      r = MaxSpanCount(d.mzi());
      s = MaxSpanCount(e.mzi());
      // When fyi returns true, the per-cell shape loop below is skipped, but the later passes
      // still run.
      t = A_0.aikp().fyi();
      A_0.aikp().fyk();
      w = A_0.aikp().fxg;
      // x and @as are positions across w horizontally, from X and Width. cr and @do are the same
      // values down w vertically, from Y and Height.
      x = InterpolateShapeValue(A_0.aikq(), w.X, w.Width, n);
      y = A_0.aikq().__n5f9c4ab08cac7457e9111a30();
      @as = InterpolateShapeValue(A_0.aikr(), w.X, w.Width, o);
      by = A_0.aikr().__n5f9c4ab08cac7457e9111a30();
      cr = InterpolateShapeValue(A_0.aikq(), w.Y, w.Height, n);
      @do = InterpolateShapeValue(A_0.aikr(), w.Y, w.Height, o);
      // dv and id are span-based vertical positions; they are used only by the snq calls in the
      // later label pass.
      dv = InterpolateSpan(A_0.aikj(), w.Y, w.Height, n, d);
      id = InterpolateSpan(A_0.aikk(), w.Y, w.Height, o, e);
      @if = 0F;
      im = 0F;
      // For ArrowGroup and Frame the horizontal value is taken with the resizable flag inverted,
      // while other kinds use the span-based variant.
      if(i.aegf() == ValueKind.ArrowGroup || i.aegf() == ValueKind.Frame){
         @if = InterpolateShapeValue(A_0.aikj(), w.X, w.Width, !n);
      }else{
         @if = InterpolateSpan(A_0.aikj(), w.X, w.Width, n, d);
      }
      if(l.aegf() == ValueKind.ArrowGroup || l.aegf() == ValueKind.Frame){
         im = InterpolateShapeValue(A_0.aikk(), w.X, w.Width, !o);
      }else{
         im = InterpolateSpan(A_0.aikk(), w.X, w.Width, o, e);
         // When both aovd values match and are not 3, im is reduced by the width that snq measures
         // for the Primary group. For example, a span position of 120 and a width of 30 give 90.
         if(A_0.aikr().aovd != 3 && A_0.aikr().aovd == A_0.aikq().aovd){
            @in = ValueFormatter.snq(b, A_0.aikq(), i, n);
            im -= @in.Width;
         }
      }
      // Marker kinds take one sno call with the span count. Other kinds take two calls, one for
      // each related object.
      if(i.aegf() == ValueKind.MarkerPlain || i.aegf() == ValueKind.MarkerSized){
         ValueFormatter.sno(b, A_0.aikq(), w, r);
      }else{
         ValueFormatter.sno(b, A_0.aikj(), w, n, i);
         ValueFormatter.sno(b, A_0.aikq(), w, n, i);
      }
      if(l.aegf() == ValueKind.MarkerPlain || l.aegf() == ValueKind.MarkerSized){
         ValueFormatter.sno(b, A_0.aikr(), w, s);
      }else{
         ValueFormatter.sno(b, A_0.aikk(), w, o, l);
         ValueFormatter.sno(b, A_0.aikr(), w, o, l);
      }
      @is = 0;
      on = 0F;
      @or = 0F;
      tr = 0D;
      wb = c.mzj();
      @add = new ArrayList();
      @and = new ArrayList();
      arg = new ArrayList();
      avg = new ArrayList();
      col = false;
      // Cells are visited in the order c.mzj returns them. Each match adds its shapes to a list
      // and continues, so a cell is handled by the first matching branch only.
      for(ctr = 0; ctr < wb.Count && !t; ctr++){
         dbl = (CellRecord5)wb[ctr];
         if(dbl.aege() == BorderStyle.Primary){
            @is = r;
            on = x;
            tr = y;
            @or = cr;
         }else{
            @is = s;
            on = @as;
            tr = by;
            @or = @do;
         }
         // With aijx set, the group chosen by comparing aikq with aijy replaces the cell's own
         // position values, but the span count @is still comes from the cell's group.
         if(A_0.aijx){
            if(A_0.aikq() != A_0.aijy){
               on = @as;
               tr = by;
               @or = @do;
            }else{
               on = x;
               tr = y;
               @or = cr;
            }
         }
         // The kind checks are tried from top to bottom. Frame, the round kinds and the marker
         // kinds are tested with aefk, while the others use the other matching method.
         rtf = new ValueKind[]{ValueKind.BarGroup};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            dot = SegmentBuilder.amnw(b, dbl, w, @or, tr, @is);
            @add.AddRange(dot);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.BarStack};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            exp = SegmentBuilder.amnw(b, dbl, w, @is);
            @add.AddRange(exp);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.BarStackFull};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            @for = SegmentBuilder.amnx(b, dbl, w, @is);
            @add.AddRange(@for);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.TaperedGroup, ValueKind.PointedGroup};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            gap = SegmentBuilder.amnx(b, dbl, w, @or, tr, @is);
            @and.AddRange(gap);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.TaperedStack, ValueKind.PointedStack};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            @get = SegmentBuilder.amnw(b, dbl, w, @or, @is);
            @and.AddRange(@get);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.TaperedStackFull, ValueKind.PointedStackFull};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            hdc = SegmentBuilder.amnx(b, dbl, w, @or, @is);
            @and.AddRange(hdc);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.LineGroup};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            @int = TextBuilder.aryo(b, A_0, dbl, w, on, tr, @is);
            arg.AddRange(@int);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.LineStack};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            key = TextBuilder.aryp(b, A_0, dbl, w, @is);
            arg.AddRange(key);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.LineStackFull};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            let = TextBuilder.aryo(b, A_0, dbl, w, @is);
            arg.AddRange(let);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.Frame};
         if(dbl.aefk(rtf)){
            log = FrameBuilder.kwq(b, dbl, w, @or, tr, @is);
            @and.AddRange(log);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.ColumnGroup};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            max = ShapeBuilder2.aced(b, A_0, dbl, w, @or, tr, @is);
            @and.AddRange(max);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.ColumnStack};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            min = ShapeBuilder2.acee(b, A_0, dbl, w, @or, @is);
            @and.AddRange(min);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.ColumnStackFull};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            mso = ShapeBuilder2.aced(b, A_0, dbl, w, @or, @is);
            @and.AddRange(mso);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.RoundRing, ValueKind.RoundGroup};
         // Only the first round cell is drawn through avfl. The col flag makes later round cells
         // skip this branch.
         if(dbl.aefk(rtf) && !col){
            LayoutApplier.avfl(b, w, dbl);
            col = true;
            continue;
         }
         rtf = new ValueKind[]{ValueKind.MarkerPlain, ValueKind.MarkerSized};
         if(dbl.aefk(rtf)){
            @new = MarkerBuilder.aker(b, dbl, w, @is);
            avg.AddRange(@new);
            continue;
         }
         rtf = new ValueKind[]{ValueKind.ArrowGroup, ValueKind.ArrowStack};
         if(dbl.__n6b86b273ff34fce19d6b804e(rtf)){
            @not = ArrowBuilder.amob(b, dbl, w, @or, tr, @is);
            @and.AddRange(@not);
         }
      }
      obj = 0;
      // This pass runs for every cell even when t skipped the shape loop.
      while(obj < wb.Count){
         old = (CellRecord5)wb[obj];
         RoundingHelper.acdx(b, old.aefn(), old.aegf(), w);
         RoundingHelper.acdx(b, old.aefo(), old.aegf(), w);
         obj++;
      }
      opt = 0;
      while(opt < wb.Count){
         @out = (CellRecord5)wb[opt];
         if(@out.aege() == BorderStyle.Primary){
            @is = r;
            on = x;
            tr = y;
            @or = cr;
         }else{
            @is = s;
            on = @as;
            tr = by;
            @or = @do;
         }
         // Only cells with a non-empty aefu collection get this pass. Line kinds use the
         // horizontal value on, and all other kinds use the vertical value @or.
         if(@out.aefu().Count > 0){
            if(@out.aegf() == ValueKind.LineGroup || @out.aegf() == ValueKind.LineStack || @out.aegf() == ValueKind.LineStackFull){
               LinePainter.yvz(b, @out, w, on, tr);
            }else{
               LinePainter.ywa(b, @out, w, @or, tr);
            }
         }
         opt++;
      }
      // The collected lists are painted only here, after the line passes, in this order: @add,
      // @and, arg, avg. Each later list draws over the earlier ones.
      SegmentBuilder.amny(b, A_0, @add);
      SegmentBuilder.amnw(b, A_0, @and);
      TextBuilder.aryo(b, A_0, w, arg);
      MarkerBuilder.aker(b, A_0, avg);
      if(A_0.aikt().aihe()){
         A_0.aikt().__n6b86b273ff34fce19d6b804e();
      }
      if(A_0.aikl().fxw().aiic()){
         A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
      }
      if(i.aegq()){
         ValueFormatter.snq(b, d, A_0.aikj(), w);
      }else if(A_0.aikj().__n19581e27de7ced00ff1ce50b() && i.aegf() != ValueKind.MarkerPlain && i.aegf() != ValueKind.MarkerSized){
         if(n){
            ValueFormatter.sno(b, A_0.aikj(), A_0.aikq().__n2c624232cdd221771294dfbb(), x, w, r);
         }else if(i.aegf() == ValueKind.Frame || i.aegf() == ValueKind.ArrowGroup){
            ValueFormatter.sno(b, A_0.aikj(), A_0.aikq().__n2c624232cdd221771294dfbb(), cr, w, i);
         }else{
            ValueFormatter.sno(b, A_0.aikj(), A_0.aikq().__n2c624232cdd221771294dfbb(), cr, w, r, n);
         }
      }
      // The non-Primary labels mirror the Primary block above, using l, e, s, o, @as, @do and the
      // other pair of objects.
      if(l.aegq()){
         ValueFormatter.snq(b, e, A_0.aikk(), w);
      }else if(A_0.aikk().__n19581e27de7ced00ff1ce50b() && l.aegf() != ValueKind.MarkerPlain && l.aegf() != ValueKind.MarkerSized){
         if(o){
            ValueFormatter.sno(b, A_0.aikk(), A_0.aikr().__n2c624232cdd221771294dfbb(), @as, w, s);
         }else if(l.aegf() == ValueKind.Frame || l.aegf() == ValueKind.ArrowGroup){
            ValueFormatter.sno(b, A_0.aikk(), A_0.aikr().__n2c624232cdd221771294dfbb(), @do, w, l);
         }else{
            ValueFormatter.sno(b, A_0.aikk(), A_0.aikr().__n2c624232cdd221771294dfbb(), @do, w, s, o);
         }
      }
      if(A_0.aikq().__n19581e27de7ced00ff1ce50b()){
         if(n){
            ValueFormatter.snq(b, A_0.aikq(), A_0.aikj().__n2c624232cdd221771294dfbb(), dv, w, i);
         }else if(i.aegf() == ValueKind.MarkerPlain || i.aegf() == ValueKind.MarkerSized){
            ValueFormatter.sno(b, d, A_0.aikq(), w);
         }else{
            ValueFormatter.snp(b, A_0.aikq(), A_0.aikj().__n2c624232cdd221771294dfbb(), @if, w, i);
         }
      }
      if(A_0.aikr().__n19581e27de7ced00ff1ce50b()){
         if(o){
            ValueFormatter.snq(b, A_0.aikr(), A_0.aikk().__n2c624232cdd221771294dfbb(), id, w, l);
         }else if(l.aegf() == ValueKind.MarkerPlain || l.aegf() == ValueKind.MarkerSized){
            ValueFormatter.sno(b, e, A_0.aikr(), w);
         }else{
            ValueFormatter.snp(b, A_0.aikr(), A_0.aikk().__n2c624232cdd221771294dfbb(), im, w, l);
         }
      }
      if(A_0.aikl().fxw().aiic()){
         A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(a);
      }
      // Inside this loop the hint is switched per cell, and only when both fxw checks pass.
      for(pcf = 0; pcf < wb.Count; pcf++){
         if(A_0.aikl().fxw().aiic() && A_0.aikp().fxw().aiic()){
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
         }
         pos = (CellRecord5)wb[pcf];
         LinePainter.yvz(b, pos);
         if(A_0.aikl().fxw().aiic() && A_0.aikp().fxw().aiic()){
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(a);
         }
      }
      if(A_0.aikj().aowc().aihe()){
         A_0.aikj().aowc().__n6b86b273ff34fce19d6b804e();
      }
      if(A_0.aikq().aowc().aihe()){
         A_0.aikq().aowc().__n6b86b273ff34fce19d6b804e();
      }
      // The last two calls run only when there are non-Primary cells.
      if(A_0.aikk().aowc().aihe() && e.Count > 0){
         A_0.aikk().aowc().__n6b86b273ff34fce19d6b804e();
      }
      if(A_0.aikr().aowc().aihe() && e.Count > 0){
         A_0.aikr().aowc().__n6b86b273ff34fce19d6b804e();
      }
      // When pre is true, only X and Width of avgy are set and its Y is left as it was. Otherwise
      // Y is also placed at the bottom of the aikp rectangle.
      if(A_0.__n624b60c58c9d8bfb6ff1886c()){
         pre = IsArrayFormulaCandidate(A_0.aikj()) || AnyItemSelected(A_0.__n39fa9ec190eee7b6f4dff110());
         if(pre){
            A_0.__n2c624232cdd221771294dfbb().avgy.X = A_0.aikp().fxg.X;
            A_0.__n2c624232cdd221771294dfbb().avgy.Width = A_0.aikp().fxg.Width;
         }else{
            A_0.__n2c624232cdd221771294dfbb().avgy.X = A_0.aikp().fxg.X;
            A_0.__n2c624232cdd221771294dfbb().avgy.Y = A_0.aikp().fxg.Bottom;
            A_0.__n2c624232cdd221771294dfbb().avgy.Width = A_0.aikp().fxg.Width;
         }
         BackgroundPainter.avfx(b, A_0.__n2c624232cdd221771294dfbb(), A_0.__n2c624232cdd221771294dfbb().avgy.X, A_0.__n2c624232cdd221771294dfbb().avgy.Y, A_0.__n2c624232cdd221771294dfbb().avgy.Width, n);
      }
      pts = A_0.aikn().pzf;
      if(A_0.__neb1e33e8a81b697b75855af6()){
         if(A_0.aikl().fxw().aiic() && A_0.aikn().pzk().fxw().aiic()){
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
         }
         // The avfs path runs only when every cell is Primary, and either i is a round kind or pts
         // is set. Every other case uses avfu with the resizable flag.
         if(e.Count == 0 && (i.aegf() == ValueKind.RoundRing || i.aegf() == ValueKind.RoundGroup || pts)){
            raw = i;
            // From index 1 onward, raw becomes any cell whose __n4fc82b26aecb47d2868c4efb count is
            // greater than raw's aeft count. Both values must be non-null. For example, counts 3
            // then 5 against a raw count of 4 make raw the second cell.
            if(i.__n8527a891e224136950ff32ca() == ValueKind.RoundGroup || i.__n8527a891e224136950ff32ca() == ValueKind.RoundExploded){
               for(@ref = 1; @ref < A_0.aiko().Count; @ref++){
                  if(A_0.aiko().mzb(@ref).__n4fc82b26aecb47d2868c4efb() != null && raw.aeft() != null && A_0.aiko().mzb(@ref).__n4fc82b26aecb47d2868c4efb().Count > raw.aeft().Count){
                     raw = A_0.aiko().mzd(@ref);
                  }
               }
            }
            BoxPainter.avfs(b, A_0.aikn(), raw);
         }else{
            BoxPainter.avfu(b, A_0.aikn(), n, i);
         }
         if(A_0.aikl().fxw().aiic() && A_0.aikn().pzk().fxw().aiic()){
            A_0.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(a);
         }
      }
      // This is the last step, and it is called with aikl's own fxg rectangle after all drawing is
      // done.
      A_0.aikl().fxx().aehg(A_0.aikl().fxg);
   }
}
