internal partial class PathRenderer {
    /// <summary>
    /// The expression is the z component of the cross product of (p1 - p0) and (p2 - p0), so it is
    /// twice the signed area of the triangle. For example, (0,0), (1,0), (0,1) gives 0*(0-1) +
    /// 1*(1-0) + 0*(0-0) = 1, which returns true. Collinear points give 0, which returns false.
    /// </summary>
    internal static bool IsPositiveTurn(float x0, float y0, float x1, float y1, float x2, float y2) { return x0 * (y1 - y2) + x1 * (y2 - y0) + x2 * (y0 - y1) > 0; }
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual ShapeEntry[] Vertices() { return DefaultVertices; }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.PointF[] TransformedPoints() {
        System.Drawing.PointF[] source;
        // If RawPoints gives null or an empty array, the result is EmptyPath and the loop is
        // skipped.
        if ((source = RawPoints()) == null || source.Length == 0) return EmptyPath;
        System.Drawing.PointF[] result = new System.Drawing.PointF[source.Length];
        for (int i = 0; i < source.Length; i++) {
            // Each point becomes (ComputeYaw() + x*ComputeRoll(), ComputeTilt() +
            // y*ComputePitch()). For example, with yaw 10 and roll 2, a raw X of 3 maps to 16. All
            // four Compute calls are made again on every iteration.
            result[i] = new System.Drawing.PointF(ComputeYaw() + source[i].X * ComputeRoll(), ComputeTilt() + source[i].Y * ComputePitch());
        }
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Point[] RoundedPoints() {
        System.Drawing.PointF[] points = TransformedPoints();
        if (points.Length == 0) return EmptyPixels;
        System.Drawing.Point[] result = new System.Drawing.Point[points.Length];
        // Math.Round rounds half to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
        for (int i = 0; i < points.Length; i++) result[i] = new System.Drawing.Point((int)System.Math.Round(points[i].X), (int)System.Math.Round(points[i].Y));
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int PointCount() {
        // Each call builds the whole transformed array again just to read its length.
        return TransformedPoints().Length;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Point[] BuildOutline() {
        System.Drawing.Point[] points;
        // BuildOutline starts from the rounded points and hands them to CameraUtil.fgu, then
        // returns that same array. The factor from the camera overload is ignored. An empty array
        // skips the camera step.
        points = RoundedPoints();
        if (points.Length > 0) {
            System.Collections.ArrayList shapes;
            float factor;
            shapes = CollectShapes();
            Camera camera;
            camera = this.__n5feceb66ffc86f38d952786c(shapes, out factor);
            CameraUtil.fgu(camera, points);
        }
        return points;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual System.Drawing.PointF[] RawPoints() { return null; }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasNoPoints() { return RawPoints() == null; }
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual PointKind[] Items() { return null; }
    internal virtual void CollectVertices(System.Collections.ArrayList target, Filter filter) {
        ShapeEntry[] vertices;
        vertices = Vertices();
        if (vertices.Length == 0) return;
        float factor;
        Camera camera;
        camera = BuildTransform(CollectShapes(), out factor);
        Camera derived;
        derived = camera.__n9400f1b21cb527d7fa3d3eab();
        derived = CameraUtil.fgv(derived);
        int start;
        // CollectVertices only appends to target. Recording the count first lets the final loop
        // stamp only the entries this call added, and leaves earlier entries untouched.
        start = target.Count;
        ClipRegion clip;
        clip = null;
        for (int index = 0; index < vertices.Length; index++) {
            ShapeEntry vertex;
            vertex = vertices[index];
            // Entries with arvk set are left out of the clip pass. The fallback below still adds
            // them.
            if (vertex.arvk) continue;
            // clip starts as null and is passed by ref, so each vertex can build or extend it.
            this.__n5feceb66ffc86f38d952786c(camera, vertex.arvt(), filter, ref clip);
        }
        bool handled;
        // The overload reports through handled whether it filled target from clip. If not, every
        // vertex is added as it is, including the ones skipped above.
        this.__n5feceb66ffc86f38d952786c(target, clip, out handled);
        if (!handled) {
            for (int index = 0; index < vertices.Length; index++) {
                ShapeEntry vertex;
                vertex = vertices[index];
                target.Add(vertex);
            }
        }
        for (int index = start; index < target.Count; index++) {
            ShapeEntry entry;
            entry = (ShapeEntry)target[index];
            // Every newly added entry gets the same camera and factor from BuildTransform.
            entry.arvs(camera);
            entry.arvq = factor;
            entry.arvr = camera;
        }
    }
    /// <summary>
    /// A null filter is replaced with Filter.ajuz inside GetVertices.
    /// </summary>
    public ShapeEntry[] GetAllVertices() { return this.GetVertices((Filter)null); }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.Rectangle Bounds() {
        // ApplyAlignment runs before the four Compute values are read.
        ApplyAlignment();
        int left = ComputeYaw();
        int top = ComputeTilt();
        // Right and bottom are inclusive edges. For example, left 10 and roll 5 give right 16.
        int right = left + ComputeRoll() + 1;
        int bottom = top + ComputePitch() + 1;
        System.Drawing.Point[] corners = new System.Drawing.Point[] {
new System.Drawing.Point(left, top), new System.Drawing.Point(right, top) , new System.Drawing.Point(left, bottom), new System.Drawing.Point(right, bottom)};
        Camera camera = this.__n5feceb66ffc86f38d952786c(CollectShapes());
        CameraUtil.fgu(camera, corners);
        int minX;
        int maxX;
        int minY;
        int maxY;
        // Min and max both start at the first corner, so a later value cannot be both below min
        // and above max. This makes the else-if safe.
        minX = maxX = corners[0].X;
        minY = maxY = corners[0].Y;
        int index;
        for (index = 1; index < corners.Length; index++) {
            int x, y;
            x = corners[index].X;
            y = corners[index].Y;
            if (x < minX) minX = x;
            else if (x > maxX) maxX = x;
            if (y < minY) minY = y;
            else if (y > maxY) maxY = y;
        }
        // The +1 keeps the size inclusive. Corner x values of 10 and 16 with no camera change give
        // a width of 7.
        return new System.Drawing.Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
    }
    public ShapeEntry[] GetVertices(Filter filter) {
        System.Collections.ArrayList list;
        // A new list means the start index in CollectVertices is 0, so every returned entry is
        // stamped.
        list = new System.Collections.ArrayList();
        if (filter == null) filter = Filter.ajuz;
        this.CollectVertices(list, filter);
        return (ShapeEntry[])list.ToArray(typeof(ShapeEntry));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual LeafNode Owner() { return (LeafNode)fjk; }
    [System.Runtime.CompilerServices.SpecialName]
    internal virtual void SetOwner(LeafNode owner) { fjk = owner; }
    [System.Runtime.CompilerServices.SpecialName]
    public Encoder2 Sink() { return NotifierSlot; }
    [System.Runtime.CompilerServices.SpecialName]
    internal ContextSource RootView() { return NotifierSlot as ContextSource; }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual int ChildIndex() {
        // With no Parent the index is 0.
        if (Parent != null) return Parent.rmj(this);
        return 0;
    }
    public virtual void OnChanged(ChangeArgs args) {
        // NotifierSlot is notified first, with a null source, and then Parent.rmi is called with
        // the same args.
        NotifierSlot.__n5feceb66ffc86f38d952786c((EventSource)null, this, args);
        Parent.rmi(this, args);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Label() {
        string text;
        text = "";
        if (Owner() != null && Owner().atyx() != null) {
            StringRecord record;
            // The record is decoded as UTF-16 little-endian, which is the default for
            // UnicodeEncoding. If there is no owner, block or record, the result is "".
            record = Owner().atyx().dyy()[897] as StringRecord;
            if (record != null) {
                char[] chars;
                chars = new System.Text.UnicodeEncoding().GetChars(record.admu());
                if (chars != null) {
                    // Only one trailing NUL is removed. For example, the bytes 41 00 00 00 decode
                    // to 'A', '\0' and give "A".
                    if (chars.Length > 0 && chars[chars.Length - 1] == 0) text = new string(chars, 0, chars.Length - 1);
                    else text = new string(chars);
                }
            }
        }
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetLabel(string value) {
        if (Owner() != null && Owner().atyx() != null) {
            System.Text.UnicodeEncoding encoding;
            encoding = new System.Text.UnicodeEncoding();
            byte[] bytes, data;
            // A null value is replaced with an empty string, as in SetTitle.
            bytes = encoding.GetBytes(value == null ? "" : value);
            data = new byte[bytes.Length + 2];
            System.Array.Copy(bytes, 0, data, 0, bytes.Length);
            data[data.Length - 1] = 0;
            data[data.Length - 2] = 0;
            StringRecord record;
            record = new StringRecord(897, true, data.Length);
            record.__n5feceb66ffc86f38d952786c(data);
            // Any existing record under 897 is replaced. Nothing is written when there is no owner
            // or no block.
            Owner().atyx().dyy()[897] = record;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual string Title() {
        string text;
        text = "";
        if (Owner() != null && Owner().atyx() != null) {
            StringRecord record;
            // Decoding works the same way as in Label, but against key 896. An empty char array
            // leaves the result as "".
            record = Owner().atyx().dyy()[896] as StringRecord;
            if (record != null) {
                char[] chars;
                chars = new System.Text.UnicodeEncoding().GetChars(record.admu());
                if (chars.Length > 0)
                    if (chars[chars.Length - 1] == 0) text = new string(chars, 0, chars.Length - 1);
                    else text = new string(chars);
            }
        }
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetTitle(string value) {
        if (Owner() != null) {
            if (Owner().atyx() != null) {
                System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
                byte[] bytes, data;
                bytes = encoding.GetBytes(value == null ? "" : value);
                data = new byte[bytes.Length + 2];
                System.Array.Copy(bytes, 0, data, 0, bytes.Length);
                data[data.Length - 1] = 0;
                data[data.Length - 2] = 0;
                StringRecord record;
                // This is the same encoding as SetLabel, with one trailing NUL char, stored under
                // key 896.
                record = new StringRecord(896, true, data.Length);
                record.__n5feceb66ffc86f38d952786c(data);
                Owner().atyx().dyy()[896] = record;
            }
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual bool IsHidden() {
        bool hidden;
        hidden = false;
        if (Owner() != null && Owner().atyx() != null) {
            Cell2 cell;
            cell = Owner().atyx().dyy()[959] as Cell2;
            // Only the 2 bit of the cell value decides the result. A missing cell reads as not
            // hidden.
            if (cell != null) hidden = (cell.azog() & 2) != 0;
        }
        return hidden;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual void SetHidden(bool hidden) {
        // Any exception, including one from a null Owner or block, goes to ErrorLogger.aepy and is
        // not rethrown.
        try {
            Block block;
            block = Owner().atyx();
            Cell2 cell;
            cell = block.dyy()[959] as Cell2;
            if (cell != null) {
                uint bits;
                bits = cell.azog();
                // All bits of 131074 are set or cleared together, and every other bit in the cell
                // is kept. IsHidden tests only the 2 bit, which 131074 includes.
                if (hidden) bits |= 131074;
                else bits &= unchecked((uint)~131074);
                Cell2 updated;
                // A new Cell2 replaces the old one rather than changing it.
                updated = new Cell2(959, false, bits);
                block.dyy()[959] = updated;
            } else if (hidden) {
                Cell2 created;
                created = new Cell2(959, false, 131074);
                block.dyy()[959] = created;
            }
        } catch (System.Exception ex) {
            ErrorLogger.aepy(ex);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public virtual StyleFlags Flags() {
        StyleFlags result;
        result = 0;
        if (Owner() != null && Owner().atyx() != null) {
            Cell2 cell;
            cell = Owner().atyx().dyy()[127] as Cell2;
            if (cell != null) {
                uint bits;
                bits = cell.azog();
                int mask, values;
                // The high 16 bits act as a mask and the low 16 bits hold the values. A flag is
                // set only when both its mask bit and its value bit are set, and only the ten
                // flags from 1 to 512 are checked. For example, bits 0x00030001 give mask 3 and
                // values 1, so the result is 1: flag 2 is in the mask, but its value bit is 0.
                mask = (int)(bits >> 16);
                values = (int)(bits & 65535);
                if ((mask & 1) != 0) result |= (StyleFlags)(uint)((values & 1) != 0 ? 1 : 0);
                if ((mask & 2) != 0) result |= (StyleFlags)(uint)((values & 2) != 0 ? 2 : 0);
                if ((mask & 4) != 0) result |= (StyleFlags)(uint)((values & 4) != 0 ? 4 : 0);
                if ((mask & 8) != 0) result |= (StyleFlags)(uint)((values & 8) != 0 ? 8 : 0);
                if ((mask & 16) != 0) result |= (StyleFlags)(uint)((values & 16) != 0 ? 16 : 0);
                if ((mask & 32) != 0) result |= (StyleFlags)(uint)((values & 32) != 0 ? 32 : 0);
                if ((mask & 64) != 0) result |= (StyleFlags)(uint)((values & 64) != 0 ? 64 : 0);
                if ((mask & 128) != 0) result |= (StyleFlags)(uint)((values & 128) != 0 ? 128 : 0);
                if ((mask & 256) != 0) result |= (StyleFlags)(uint)((values & 256) != 0 ? 256 : 0);
                if ((mask & 512) != 0) result |= (StyleFlags)(uint)((values & 512) != 0 ? 512 : 0);
            }
        }
        return result;
    }
}
