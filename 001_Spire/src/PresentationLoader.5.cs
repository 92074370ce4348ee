/*
 * Renders a JPEG thumbnail whose longer side is 256 pixels and which keeps the aspect ratio of the
 * akhx size. It is drawn from the first akhw entry, or is a blank white bitmap when akhw is empty.
 * Its bytes then go into aeqz of the PartEntry found by dgp, and one is created and added through
 * dgm when none is returned.
 */
using System;
using System.IO;
using System.Drawing;

internal sealed partial class PresentationLoader {

	private void CreateThumbnail() {
		int stringKey = 10;
		SizeF slideSize = akhx().Size;
		Size thumbSize;
		// Ties go to the else branch, so a square size yields 256 by 256, while a 960 by 540 size
		// gives width 256 and height ceil(256 × 540 / 960) = 144.
		if (slideSize.Width > slideSize.Height)
		{
			thumbSize = new Size(256, (int)Math.Ceiling(256f * slideSize.Height / slideSize.Width));
		} else {
			thumbSize = new Size((int)Math.Ceiling(256f * slideSize.Width / slideSize.Height), 256);
		}

		Bitmap thumbnail;
		if (akhw().Count > 0)
		{
			thumbnail = (akhw()[0] as SlideContext).akbo(thumbSize);
		} else {
			thumbnail = new Bitmap(thumbSize.Width, thumbSize.Height);
			thumbnail.SetResolution(96f, 96f);
			Graphics graphics = Graphics.FromImage(thumbnail);
			graphics.FillRectangle(Brushes.White, 0, 0, thumbSize.Width, thumbSize.Height);
		}

		akeh.dgg.axyd(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
		akeh.dgg.axyc(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey), Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
		PartEntry imgPart = akeh.dgp(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
		if (imgPart == null)
		{
			imgPart = new PartEntry(Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey));
			imgPart.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", stringKey);
			akeh.dgm(imgPart);
		}

		MemoryStream jpgStream = new MemoryStream();
		thumbnail.Save(jpgStream, System.Drawing.Imaging.ImageFormat.Jpeg);
		byte[] jpgData = jpgStream.ToArray();
		imgPart.aeqz = jpgData;
	}
}
