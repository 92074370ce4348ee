/// <summary>
/// Wraps a bullet image that comes from a chunk reader, metafile, bitmap, stream, file path or
/// existing picture, and passes each one to the base class. Its generated name is a prefix from
/// TextLineFormatCollection.b followed by this part's position in the shape list that
/// ShapeProvider.adbg() returns.
/// </summary>
internal sealed class BulletImagePart : PictureShape2 {
    internal BulletImagePart(EntryResolver A_0, ChunkReader A_1) : base(A_0, A_1) {
    }

    public BulletImagePart(EntryResolver A_0, System.Drawing.Imaging.Metafile A_1) : this(A_0, (ChunkReader)new MetafileImage(A_1)) {
    }

    public BulletImagePart(EntryResolver A_0, System.Drawing.Bitmap A_1) : this(A_0, (ChunkReader)new BitmapImage(A_1)) {
    }

    public BulletImagePart(EntryResolver A_0, System.IO.Stream A_1) : base(A_0, A_1) {
    }

    internal BulletImagePart(EntryResolver A_0, System.IO.Stream A_1, bool A_2) : base(A_0, A_1, A_2) {
    }

    /// <summary>
    /// The file is opened read-only with FileMode.Open, so a missing file throws before the base
    /// constructor runs.
    /// </summary>
    public BulletImagePart(EntryResolver A_0, string A_1) : this(A_0, (System.IO.Stream)new System.IO.FileStream(A_1, System.IO.FileMode.Open, System.IO.FileAccess.Read), true) {
    }

    internal BulletImagePart(EntryResolver A_0, PictureShape2 A_1) : base(A_0, A_1) {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override string __n5feceb66ffc86f38d952786c() {
        short index;
        int key = 16;

        string prefix = Spire.Presentation.Collections.TextLineFormatCollection.b("", key);
        index = FindOwnIndex();
        return string.Concat(prefix, index.ToString());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short FindOwnIndex() {
        ShapeList shapes = ShapeProvider.adbg();
        for (short index = 0; index < shapes.Count; index++) {
            // This uses a reference comparison rather than Equals, so only this exact instance
            // matches, and the first match wins.
            if ((object)shapes.dqu((int)index) == (object)this) {
                return index;
            }
        }
        // This also runs when the list is empty or does not contain this part, which gives the
        // same result as being first.
        return 0;
    }
}
