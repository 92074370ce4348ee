    /// <summary>
    /// Apply turns every packed 32-bit pixel fully opaque or fully transparent. A pixel whose alpha
    /// byte is already 255 keeps its colour, and any other pixel has its alpha cleared to 0 while
    /// its RGB stays. The pixel array is changed in place, and the same image object is returned.
    /// </summary>
    class AlphaFloorTransform : Spire.Presentation.Drawing.ImageTransformBase, sprℋ
    {
        public AlphaFloorTransform() {

        }
        
        internal AlphaFloorTransform(af reader) {

        }
        
        internal override void Save(af writer) {

        }
        
        /// <summary>
        /// Raises any alpha below 255 to 255 and keeps the RGB channels unchanged.
        /// </summary>
        private System.Drawing.Color MakeOpaque(System.Drawing.Color color, object state) {
            if(color.A < 255) {
                return System.Drawing.Color.FromArgb(255, color);
            }

            return color;
        }
        
        internal override sprḫ Apply(sprḫ image, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.dpw colorContext) {
            for(int index = 0; index < image.wdg.Length; index++) {
                int pixel = image.wdg[index];
                // The mask after the shift keeps alpha in 0..255 even though the arithmetic shift
                // of a negative int fills with ones; for example 0x80FF0000 gives 128.
                int alpha = (pixel >> 24) & ((1 << 8) - 1);
                // Continuing the example, alpha 128 is below 255, so the pixel becomes 0x00FF0000.
                image.wdg[index] = (alpha >= 255) ? (image.wdg[index] | unchecked((int)0xFF000000)) : (image.wdg[index] & 0x00FFFFFF);
            }

            return image;
        }

        Spire.Presentation.Drawing.EffectNode sprℋ.ᜀ(Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.dpw colorContext) {
            return bfm.ᜀ;
        }
    }
