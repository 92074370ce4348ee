internal sealed partial class SlideShapeConverter {
	private void RenderThumbnail() {
		const int key = 6;
		System.Drawing.SizeF slideSize = akid().Size;
		System.Drawing.Size thumbnailSize;
		if (slideSize.Width > slideSize.Height) {
			// The longer slide side becomes 256 pixels and the shorter side is scaled by the
			// aspect ratio, then rounded up. For example, a 960x540 slide gives 256 by
			// ceil(256*540/960) = 144.
			thumbnailSize = new System.Drawing.Size(256, (int) System.Math.Ceiling((double) (256.0F * slideSize.Height / slideSize.Width)));
		} else {
			thumbnailSize = new System.Drawing.Size((int) System.Math.Ceiling((double) (256.0F * slideSize.Width / slideSize.Height)), 256);
		}

		System.Drawing.Bitmap bitmap;
		// When akic() is empty, a blank white bitmap at 96 DPI is used. Otherwise the first entry,
		// cast to SlideContainer, renders an image at the thumbnail size.
		if (akic().Count <= 0) {
			bitmap = new System.Drawing.Bitmap(thumbnailSize.Width, thumbnailSize.Height);
			bitmap.SetResolution(96.0F, 96.0F);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image) bitmap);
			graphics.FillRectangle(System.Drawing.Brushes.White, 0, 0, thumbnailSize.Width, thumbnailSize.Height);
		} else {
			bitmap = ((object) akic()[0] as SlideContainer).akbu(thumbnailSize);
		}

		aken.dgk.axyi(Acme.Presentation.Collections.TextLineFormatCollection.b("", key));
		aken.dgk.axyh(Acme.Presentation.Collections.TextLineFormatCollection.b("", key), Acme.Presentation.Collections.TextLineFormatCollection.b("", key));
		// An existing part is reused; otherwise a new one is created, given aere and added through
		// dgq before its bytes are set.
		PackagePart part = aken.dgt(Acme.Presentation.Collections.TextLineFormatCollection.b("", key));
		if (part == null) {
			part = new PackagePart(Acme.Presentation.Collections.TextLineFormatCollection.b("", key));
			part.aere = Acme.Presentation.Collections.TextLineFormatCollection.b("", key);
			aken.dgq(part);
		}

		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		// The bitmap is encoded as JPEG in memory, and those bytes become the part's aerf content.
		bitmap.Save((System.IO.Stream) stream, System.Drawing.Imaging.ImageFormat.Jpeg);
		part.aerf = stream.ToArray();
	}
}
