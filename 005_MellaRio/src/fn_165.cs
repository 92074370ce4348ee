internal partial class spr᩺ : __n208eb1d30645b263f7582b5b {
    /// <summary>
    /// The resolved license type is compared with this constant; when they match, ᜀ(canvas) returns
    /// without drawing the notice.
    /// </summary>
    private const Spire.License.LicenseType LicensedType = (Spire.License.LicenseType)2;

    [System.Runtime.CompilerServices.SpecialName]
    internal Spire.License.InternalLicense ᜅ() {
        return xoj;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ᜀ(Spire.License.InternalLicense license) {
        xoj = license;
    }
    static spr᩺() {
        // Runs once for the type, so xnq is one list shared by every instance.
        xnq = new System.Collections.ArrayList();
    }
    /// <summary>
    /// Captures the source, page info, shapes and setting, then works out the page size: ᜌ and ᜍ
    /// are in inches, ᜬ holds the same size in points, and ᜎ and ᜏ hold the printable width and
    /// height in points once the margins are taken off.
    /// </summary>
    internal spr᩺(lp source, ul pageInfo, int firstIndex, int secondIndex, System.Collections.ArrayList shapes, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, sprᡢ context) {
        ᜑ = new double[2];
        xnw = -1;
        xny = -1;
        xob = new System.Collections.ArrayList();
        xoe = new System.Drawing.SizeF(0.0f, 0.0f);
        ᜬ = new double[2];
        xoh = System.Drawing.Imaging.ImageFormat.Emf;
        xoi = new bfa();
        xnr = source;
        xnt = pageInfo;
        ᜮ = xnt.ᜁ;
        ᜆ = firstIndex;
        ᜇ = secondIndex;
        xns = source.ᜧ();
        xoa = xns.omn();
        xog = xnr.gxf();
        // ᜑ holds two scale factors: index 0 scales column widths and index 1 scales row heights
        // and font sizes. It starts at 1.0 each, and ᜀ(page) replaces it with xnt.ᜂ before
        // anything is drawn.
        ᜑ = new double[2] { 1.0, 1.0 };
        xod = xns.omn().ᜏ();
        xoc = new System.Collections.Hashtable();
        ᜐ = xns.omn().jwq();
        xoc = new System.Collections.Hashtable();
        xoe = new System.Drawing.SizeF(0f, 0f);
        ᜪ = pageInfo.ᜃ;
        ᜫ = pageInfo.ᜄ;
        ᜨ = pageInfo.ᜅ;
        ᜩ = pageInfo.ᜆ;
        // The sum of the two values from omn() is negated and lowered by 2, so 3 and 4 give -9.
        xof = -(xns.omn().ᝃ() + xns.omn().ᝎ() + 2);
        ᜈ = new spr᳭(context);
        xnu = new sprḔ(xns, ᜈ);
        ᜭ = shapes;
        xob = pageInfo.ihg;
        ᜰ = setting;
        // Starts from the page setup size; the two branches below may then replace it.
        amz.ᜀ(xnr.ᝇ(), out ᜌ, out ᜍ);
        if (ᜰ != null && ᜰ.IsRegionClip) {
            // In region-clip mode the page is exactly the clip rectangle, converted from points to
            // inches: 360 pt wide gives 5 in.
            ᜌ = pageInfo.ihh.Width / 72f;
            ᜍ = pageInfo.ihh.Height / 72f;
        } else if (ᜰ != null && ᜰ.SheetFitToPage) {
            ᜌ = pageInfo.ihh.Width / 72f + (xnr.ᝇ().kwg() + xnr.ᝇ().ᜎ());
            ᜍ = pageInfo.ihh.Height / 72f + (xnr.ᝇ().ᜈ() + xnr.ᝇ().kwj());
        }
        ᜬ[0] = ᜌ * 72d;
        ᜬ[1] = ᜍ * 72d;
        // Printable width is page width minus left and right margins, in points: 8.5 in with 0.7
        // in margins gives (8.5 - 1.4) * 72 = 511.2.
        ᜎ = (ᜌ - (xnr.ᝇ().kwg() + xnr.ᝇ().ᜎ())) * 72d;
        ᜏ = (ᜍ - (xnr.ᝇ().ᜈ() + xnr.ᝇ().kwj())) * 72d;
        xnv = xnt.ᜍ;
        ᜯ = new sprⅭ((aae)null, null);
        // An existing non-empty gnp value is loaded; otherwise the default bvw.ᜀ is used. Either
        // way, the value read back from ᜯ is written into gnp.
        if (xns.ᜇ().gnp != null && xns.ᜇ().gnp.Length > 0) {
            ᜯ.ᜃ(xns.ᜇ().gnp);
        } else {
            ᜯ.ᜃ(bvw.ᜀ);
        }
        xns.ᜇ().gnp = ᜯ.ᜃ();
    }
    /// <summary>
    /// Uses the license in xoj when fx.ᜀ accepts it; otherwise it asks the LicenseManager about the
    /// Workbook type and lets fx.ᜀ classify the result. Only when the result is not LicensedType
    /// does it add a red 10-point text at (10, 20) to the canvas.
    /// </summary>
    private void ᜀ(__nfa568d461cdda4a6fbeaf05f canvas) {
        Spire.License.LicenseType licenseType;
        if (xoj != null && fx.ᜀ(xoj)) {
            licenseType = LicensedType;
        } else {
            System.ComponentModel.License license = null;
            // The boolean result is ignored; only the out license, which may be null, is passed
            // on.
            System.ComponentModel.LicenseManager.IsValid(typeof(MellaRio.Workbook), this, out license);
            licenseType = fx.ᜀ(license);
        }
        if (licenseType == LicensedType) {
            return;
        }
        int keyIndex = 1;
        __n24d7dac4d0226a4638e2d39f notice = new __n24d7dac4d0226a4638e2d39f(new sg(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), 10f, System.Drawing.FontStyle.Regular).ᜈ(), System.Drawing.Color.Red, new System.Drawing.PointF(10f, 20f), string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex), bxj.ᜁ()));
        canvas.ᜁ(notice);
    }
    /// <summary>
    /// Copies each non-null child of page.ᜂ, in order, into target when the child's ᜄ() accepts the
    /// page's media type ᜃ.
    /// </summary>
    private static void ᜀ(__n5e5106648e0da15a036b8ce9 page, __ne091590ee55907f97b31bcfa target) {
        __n030d291baa8f2b439b34b498 mediaType = page.ᜃ;
        for (int num = 0; num < page.ᜂ.Count; num++) {
            if (page.ᜂ[num] == null) continue;
            // The explicit cast throws if an element is not a group of this type.
            __ne091590ee55907f97b31bcfa p = (__ne091590ee55907f97b31bcfa)page.ᜂ[num];
            if (p == null) continue;
            if (!p.ᜄ().ᜀ(mediaType)) continue;
            target.ᜁ(p);
        }
    }
    /// <summary>
    /// Builds the row and column header grid. It fills the page's column list ᜄ and row list ᜅ with
    /// the range bounds, writes the corner cell size into headerSize, and returns the group moved
    /// by the given offsets.
    /// </summary>
    private __ne091590ee55907f97b31bcfa ᜀ(float offsetX, float offsetY, float[] headerSize) {
        for (int column = xnt.ᜁ.ᜁ; column <= xnt.ᜁ.ᜃ; column++) {
            ᜱ.ᜄ.Add(column);
        }
        for (int row = xnt.ᜁ.sde; row <= xnt.ᜁ.ᜂ; row++) {
            ᜱ.ᜅ.Add(row);
        }
        __ne091590ee55907f97b31bcfa group = new __ne091590ee55907f97b31bcfa();
        System.Drawing.SizeF cornerSize = amz.ᜀ(xnt.ᜁ.ᜂ, xns.omn().jws(), ᜑ);
        float width = cornerSize.Width;
        float height = cornerSize.Height;
        headerSize[0] = width;
        headerSize[1] = height;
        sprᶀ cell = sprᶀ.ᜀ(new System.Drawing.RectangleF(0f, 0f, width, height), true);
        cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(System.Drawing.Color.Black, 1f));
        group.ᜁ(cell);
        float x = width;
        // The header font size is scaled vertically and kept at 2 or more: size 10 at scale 0.5
        // gives 5, and at scale 0.1 it gives 2.
        sg font = new sg(xns.omn().jws().ᜃ(), (int)System.Math.Max(xns.omn().jws().ljj() * ᜑ[1], 2d), xns.omn().jws().ljp());
        for (int i = 0; i < ᜱ.ᜄ.Count; i++) {
            int column = (int)ᜱ.ᜄ[i];
            string text = bpr.ᜁ(column);
            float columnWidth = (float)(xog.ows(column) * 72d * ᜑ[0]);
            // Zero-width columns get no cell or label and do not move x, so the next column starts
            // at the same place.
            if (columnWidth <= 0.001f) continue;
            cell = sprᶀ.ᜀ(new System.Drawing.RectangleF(x, 0f, columnWidth, height), true);
            cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(System.Drawing.Color.Black, 1f));
            group.ᜁ(cell);
            float textWidth = amz.ᜀ(text, xns.omn().jws(), ᜑ[1], 0);
            // The label is centred across the column and placed up from the cell's bottom edge by
            // the scaled font metric ᜇ().
            __n24d7dac4d0226a4638e2d39f label = new __n24d7dac4d0226a4638e2d39f(font.ᜈ(), System.Drawing.Color.Black, new System.Drawing.PointF(x + (columnWidth - textWidth) / 2f, (float)(height - font.ᜇ() * ᜑ[1])), text);
            group.ᜁ(label);
            x += columnWidth;
        }
        float rowHeaderWidth = cornerSize.Width;
        float y = height;
        for (int i = 0; i < ᜱ.ᜅ.Count; i++) {
            int row = (int)ᜱ.ᜅ[i];
            // Row labels are one-based, so row index 0 is shown as "1".
            string text = (row + 1).ToString();
            float rowHeight = (float)(xog.ᜇ(row) * 72d * ᜑ[1]);
            if (rowHeight <= 0.001f) continue;
            cell = sprᶀ.ᜀ(new System.Drawing.RectangleF(0f, y, rowHeaderWidth, rowHeight), true);
            cell.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(System.Drawing.Color.Black, 1f));
            group.ᜁ(cell);
            float textWidth = amz.ᜀ(text, xns.omn().jws(), ᜑ[1], 0);
            __n24d7dac4d0226a4638e2d39f label = new __n24d7dac4d0226a4638e2d39f(font.ᜈ(), System.Drawing.Color.Black, new System.Drawing.PointF((rowHeaderWidth - textWidth) / 2f, (float)(y + rowHeight - font.ᜇ() * ᜑ[1])), text);
            group.ᜁ(label);
            y += rowHeight;
        }
        group.ᜀ(new sprⲗ(1f, 0f, 0f, 1f, offsetX, offsetY));
        return group;
    }
    /// <summary>
    /// Renders one page. It sizes the canvas, draws the background, the left and top parts,
    /// optional headers, the child elements and the clipped body, and adds the license notice last
    /// so it sits above the rest.
    /// </summary>
    public override void ᜀ(__n5e5106648e0da15a036b8ce9 page) {
        xoi.ᜀ(new aex(xns, true));
        ᜱ = page;
        // xok is false only when the page is an sprហ.
        if (ᜱ is sprហ) {
            xok = false;
        } else {
            xok = true;
        }
        __nfa568d461cdda4a6fbeaf05f canvas = null;
        if (ᜰ != null && ᜰ.IsRegionClip) {
            canvas = new __nfa568d461cdda4a6fbeaf05f(xnt.ihh.Width, xnt.ihh.Height);
        } else if (ᜰ != null && ᜰ.SheetFitToPage) {
            // Margins ihi to ihl are in centimetres and are turned into points by 72/2.54, so 2 cm
            // becomes about 56.69 pt.
            canvas = new __nfa568d461cdda4a6fbeaf05f((float)xnt.ihh.Width + (float)xnt.ihi * 72f / 2.54f + (float)xnt.ihk * 72f / 2.54f, (float)xnt.ihh.Height + (float)xnt.ihj * 72f / 2.54f + (float)xnt.ihl * 72f / 2.54f);
        } else {
            canvas = new __nfa568d461cdda4a6fbeaf05f((float)ᜬ[0], (float)ᜬ[1]);
        }
        // Both lists are cleared because the header builder adds every index in the range again.
        page.ᜄ.Clear();
        page.ᜅ.Clear();
        // In region-clip mode the output of ᜂ() is not added to the canvas.
        if (ᜰ == null || !ᜰ.IsRegionClip) {
            canvas.ᜁ(ᜂ());
        }
        xny = xnt.ᜐ;
        xnz = xnt.ᜑ;
        xnw = xnt.ᜎ;
        xnx = xnt.ᜏ;
        System.Drawing.RectangleF leftBounds = default(System.Drawing.RectangleF);
        System.Drawing.RectangleF topBounds = default(System.Drawing.RectangleF);
        ᜑ = xnt.ᜂ;
        __ne091590ee55907f97b31bcfa leftPart = ᜁ(ref leftBounds);
        // The frame is widened by half a point on each side so that a 1-point outline at the edge
        // is not clipped.
        System.Drawing.RectangleF frame = new System.Drawing.RectangleF(leftBounds.X - 0.5f, leftBounds.Y - 0.5f, leftBounds.Width + 1f, leftBounds.Height + 1f);
        leftPart.ᜀ(new sprᶀ(frame));
        canvas.ᜁ(leftPart);
        __ne091590ee55907f97b31bcfa topPart = this.ᜀ(ref topBounds);
        frame = new System.Drawing.RectangleF(topBounds.X - 0.5f, topBounds.Y - 0.5f, topBounds.Width + 1f, topBounds.Height + 1f);
        topPart.ᜀ(new sprᶀ(frame));
        canvas.ᜁ(topPart);
        float[] headerSize = new float[2];
        __ne091590ee55907f97b31bcfa headers = null;
        // When headers are off, headerSize stays at zero, so the offsets below have no room set
        // aside for headers.
        if (xnr.ᝇ().ᜅ()) {
            headers = this.ᜀ((float)xnt.ihi * 72f / 2.54f, (float)xnt.ihj * 72f / 2.54f, headerSize);
        }
        if (leftPart.ᜊ().Count > 0) {
            leftPart.ᜀ(new sprⲗ());
            leftPart.ᜀ().ᜀ((float)xnt.ihi * 72f / 2.54f + headerSize[0], (float)xnt.ihj * 72f / 2.54f + headerSize[1]);
        }
        if (topPart.ᜊ().Count > 0) {
            topPart.ᜀ(new sprⲗ());
            // The top part also moves right by the left part's width so the two do not overlap.
            topPart.ᜀ().ᜀ((float)xnt.ihi * 72f / 2.54f + leftBounds.Width + headerSize[0], (float)xnt.ihj * 72f / 2.54f + headerSize[1]);
        }
        foreach (spr᱉ child in base.ᜊ()) {
            child.ᜀ((__n208eb1d30645b263f7582b5b)canvas);
            canvas.ᜁ(child);
        }
        page.ᜃ = ᜁ();
        __ne091590ee55907f97b31bcfa body = ᜄ();
        ᜀ(ᜱ, body);
        // The body clip width is the clip rectangle width capped at xnt.ᜉ and rounded up, plus one
        // point.
        body.ᜀ(new sprᶀ(new System.Drawing.RectangleF(xnt.ihh.X - 0.5f, xnt.ihh.Y - 0.5f, (float)System.Math.Ceiling(System.Math.Min((double)xnt.ihh.Width, xnt.ᜉ)) + 1f, (float)System.Math.Ceiling((double)(xnt.ihh.Height + 1f)))));
        body.ᜀ(new sprⲗ());
        canvas.ᜁ(body);
        // When xnr.ᜡ() is true, the body is placed from the clip rectangle's right edge, measured
        // against the full page width ᜌ * 72 minus the right margin.
        if (xnr.ᜡ()) {
            body.ᜀ().ᜀ(-xnt.ihh.Right - (float)xnt.ihk * 72f / 2.54f + (float)ᜌ * 72f + leftBounds.Width + headerSize[0], -xnt.ihh.Y + (float)xnt.ihj * 72f / 2.54f + topBounds.Height + headerSize[1]);
        } else {
            body.ᜀ().ᜀ(-xnt.ihh.X + (float)xnt.ihi * 72f / 2.54f + leftBounds.Width + headerSize[0], -xnt.ihh.Y + (float)xnt.ihj * 72f / 2.54f + topBounds.Height + headerSize[1]);
        }
        if (headers != null) {
            headers.ᜀ(new sprᶀ(new System.Drawing.RectangleF(-0.5f, -0.5f, leftBounds.Width + headerSize[0] + (float)System.Math.Ceiling(System.Math.Min((double)xnt.ihh.Width, xnt.ᜉ)) + 1f, topBounds.Height + (float)System.Math.Ceiling((double)(xnt.ihh.Height + 1f)) + headerSize[1])));
            // Draws one black border around the header area, both repeated parts and the body.
            sprᶀ border = sprᶀ.ᜀ(new System.Drawing.RectangleF(0f, 0f, leftBounds.Width + headerSize[0] + (float)System.Math.Ceiling(System.Math.Min((double)xnt.ihh.Width, xnt.ᜉ)), topBounds.Height + (float)System.Math.Ceiling((double)xnt.ihh.Height) + headerSize[1]), true);
            border.ᜀ(new __n3e81639e8a0e9f582e8f8ea4(System.Drawing.Color.Black));
            headers.ᜁ(border);
            canvas.ᜁ(headers);
        }
        this.ᜀ(canvas);
        ((spr᱉)canvas).ᜀ(ᜱ);
        // After attaching, the body's clip and parent are cleared.
        body.ᜀ((sprᶀ)null);
        ((spr᱉)body).ᜀ((__n208eb1d30645b263f7582b5b)null);
    }
    /// <summary>
    /// Sets the drawing origin, gives ᜈ a fresh group in wlu, and then draws the range.
    /// </summary>
    private void ᜀ(sprḩ range, float x, float y) {
        ᜊ = x;
        ᜉ = y;
        ᜈ.wlu = new __ne091590ee55907f97b31bcfa();
        this.ᜀ(range);
    }
    private static bool ᜀ(int value, int lower, int upper) {
        // Both bounds are inclusive: (5, 1, 5) is true and (6, 1, 5) is false.
        return upper >= value && lower <= value;
    }
    private void ᜀ(sprḩ range) {
        int firstRow = range.sde;
        int lastRow = range.ᜂ;
        int firstColumn = range.ᜁ;
        int lastColumn = range.ᜃ;
        ᜋ = 0.0;
        ᜈ.wlw = firstRow;
        ᜈ.wlx = firstColumn;
        ᜈ.wly = lastRow;
        ᜈ.wlz = lastColumn;
        ᜈ.ᜟ = xnr.gxf();
        ᜈ.ᜎ();
        ᜈ.ᜂ();
        ᜈ.ᜇ();
        ᜈ.ᜄ();
        ᜈ.ᜯ = false;
        ᜈ.wmd = ᜉ;
        ᜈ.wmc = ᜊ;
        ᜈ.ᜫ = ᜑ;
        int hiddenRows = 0;
        // Of any run of zero-height rows, only the first is drawn. With heights 15, 0, 0, 0, 12,
        // rows 1, 2 and 5 are drawn, and 3 and 4 are skipped.
        for (int row = firstRow; row <= lastRow; row++) {
            float rowHeight = (float)ᜑ[1] * (float)xog.oww(row);
            if (rowHeight != 0f) {
                hiddenRows = 0;
            } else {
                hiddenRows++;
                if (hiddenRows > 1) continue;
            }
            ᜁ(row, firstRow, firstColumn, lastRow, lastColumn);
            // The vertical position moves by the scaled height, so a hidden row that is drawn does
            // not move it.
            ᜈ.wmd += rowHeight;
        }
        this.ᜀ(range, false);
        // These calls on ᜈ run after every row has been processed, all with the same origin.
        ᜈ.ᜀ(ᜊ, ᜉ, this);
        ᜈ.ᜁ(ᜊ, ᜉ, this);
        ᜈ.ᜈ();
        ᜈ.ᜁ(ᜊ, ᜉ);
        ᜈ.ᜏ();
        ᜈ.ᜌ();
    }
    private System.Collections.Generic.IEnumerable<kg> ᜀ(System.Collections.ArrayList shapes) {
        // Wraps this renderer and the shapes list in a byg object, which is returned as the
        // sequence of kg items.
        return new spr᩺.byg(-2) {
            xop = this,
            xor = shapes
        };
    }
}
