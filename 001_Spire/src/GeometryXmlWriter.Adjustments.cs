internal partial class GeometryXmlWriter
    {
        /// <summary>
        /// Passes seven values from the mapping to sgb, then fills Adjustments by index from ankd
        /// when it is present.
        /// </summary>
        internal void FillAdjustments(Mapping A_0)
        {
            this.sgb(A_0.ankf, A_0.ankg, A_0.aonk(), A_0.aonj(), A_0.aonm(), A_0.aonn(), A_0.aonl());
            if (A_0.ankd != null)
            {
                for (int i = 0; i < A_0.ankd.Length; i++)
                {
                    // Each value is divided by 21600, multiplied by 100000 and truncated to long,
                    // so 10800 becomes 50000; the name appends the index to a fixed prefix.
                    this.Adjustments[i] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7) + i, (long)(A_0.ankd[i] / 21600.0 * 100000.0));
                }
            }
        }
    }
