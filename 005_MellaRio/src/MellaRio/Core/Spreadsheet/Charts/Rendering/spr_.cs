/*
 * Holds the state for emitting one run of text and pictures: a font (ᜈ), pending text (ᜇ), page
 * dimensions in points, and six sprⲏ handlers, each built with a reference back to this instance.
 * Parsing hands the input string to the current handler (ᜆ, first set to pkb) and then flushes any
 * pending text to ᜏ with a fitted font. Picture output finds a drawing for ᜏ's mode, loads its
 * image through a per-index stream cache shared via the constructor's Hashtable, and passes it to
 * ᜏ with its size scaled by pkg.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts.Rendering
{
internal class sprᯱ {
    public sprⲏ pkb;
    public sprⲏ pkc;
    public sprⲏ pkd;
    public sprⲏ pke;
    public sprⲏ pkf;
    public sprⲏ ᜅ;
    public sprⲏ ᜆ;

    public string ᜇ;

    public sprⅭ ᜈ;

    public ln ᜉ;

    public int ᜊ;

    public int ᜋ;

    public float ᜌ;

    public float ᜍ;

    public float ᜎ;
    public ui ᜏ;
    public double[] pkg;


    private Hashtable imageCache;
    private aeu drawingSheet;

    /// <summary>
    /// Text before the first comma becomes the font name; with no comma, the whole string is the
    /// name and no flags change. Each space-separated word after the comma is looked up in a
    /// seven-entry table: two entries set one flag on ᜈ, two set the other, one sets both, and two
    /// clear both.
    /// </summary>
    public void ᜀ(string A_0) {
		if (A_0.IndexOf(',') != -1) {
			ᜈ.ᜃ(A_0.Substring(0, A_0.IndexOf(',')));
			if (ᜈ.ᜃ().StartsWith("")) {
				ᜈ.ᜃ(ᜉ.ᜧ().olc().ᜤ().ᜃ());
			}
		}
		else {
			ᜈ.ᜃ(A_0);
			return;
		}
		string[] array = A_0.Substring(A_0.IndexOf(',') + 1).Split(' ');
		for (int i = 0; i < array.Length; i++) {
			string key;
			if ((key = array[i]) != null) {
				// Built once and shared through a static field; words not in the table are
				// skipped.
				if (spr៝.ᢳ == null) {
					spr៝.ᢳ = new Dictionary<string, int>(7) { [""] = 0, [""] = 1, [""] = 2, [""] = 3, [""] = 4, [""] = 5, [""] = 6 };
				}
				if (spr៝.ᢳ.TryGetValue(key, out var value)) {
					switch (value) {
					case 0:
					case 1:
						ᜈ.ᜄ(true);
						break;
					case 2:
					case 3:
						ᜈ.ᜃ(true);
						break;
					case 4:
						ᜈ.ᜄ(true);
						ᜈ.ᜃ(true);
						break;
					case 5:
					case 6:
						ᜈ.ᜃ(false);
						ᜈ.ᜄ(false);
						break;
					}
				}
			}
		}
	}

    /// <summary>
    /// Each call may consume part of A_0 through the ref parameter; the loop ends when the input is
    /// empty or the result differs from sprᶞ.ᜀ. An exception returns the last result and skips the
    /// flush, so ᜇ keeps its text.
    /// </summary>
    public sprᶞ ᜀ(ref string A_0) {
		sprᶞ result = sprᶞ.ᜀ;
		try {
			while (A_0.Length > 0 && result == sprᶞ.ᜀ) {
				result = ᜆ.ᜀ(ref A_0);
			}
		}
		catch {
			return result;
		}
		if (ᜇ.Length > 0) {
			ᜂ();
		}
		return result;
	}

    public void ᜁ() {
	}

    public void ᜄ() {
		ᜏ.ᜂ();
	}

    /// <summary>
    /// ᜇ() is taken as one-based, hence the minus one; a width of 100 with pkg[0] of 1.5 becomes
    /// 150.
    /// </summary>
    public void ᜃ() {
		rf drawing = FindDrawing();
		ᜏ.ᜀ(GetImageStream(drawing.ᜇ() - 1), new SizeF((float)((double)drawing.ᜬ() * pkg[0]), (float)((double)drawing.ᝁ() * pkg[1])));
	}

    /// <summary>
    /// The lia() value is scaled by pkg[1] with a floor of 1, so 10 × 0.5 gives 5 while 10 × 0.05
    /// gives 1 rather than 0.
    /// </summary>
    public void ᜂ() {
		yr yr2 = new yr();
		yr2.ᜁ = new sprⅭ(ᜉ.ᜯ(), null);
		yr2.ᜁ.ᜀ(ᜈ);
		yr2.ᜁ.ᜄ(Math.Max(1, (int)((double)yr2.ᜁ.lia() * pkg[1])));
		yr2.jhv = ᜇ;
		// When biu.ᜀ rejects the name for this text, the workbook default font is tried, then a
		// configured name, then bvq.ᜀ.
		if (!biu.ᜀ(yr2.ᜁ.ᜃ(), yr2.ᜁ.lig(), yr2.jhv)) {
			sprⅭ defaultFont = ᜉ.ᜧ().olc().ᜤ();
			if (biu.ᜀ(defaultFont.ᜃ(), yr2.ᜁ.lig(), yr2.jhv)) {
				yr2.ᜁ.ᜃ(defaultFont.ᜃ());
			}
			else if (ᜉ.ᜧ().ᜇ().gmh != null && ᜉ.ᜧ().ᜇ().gmh.Length > 0) {
				yr2.ᜁ.ᜃ(ᜉ.ᜧ().ᜇ().gmh);
			}
			else {
				yr2.ᜁ.ᜃ(bvq.ᜀ);
			}
		}
		ᜏ.ᜁ(yr2);
		// Cleared so a later flush cannot emit the same text twice.
		ᜇ = "";
	}

    public sprᯱ(ui A_0, ln A_1, Hashtable A_2, int A_3, int A_4) {
		// The handlers are created first because each needs this instance.
		pkb = new sprⲦ(this);
		pkc = new sprᮬ(this);
		pkd = new pi(this);
		pke = new kc(this);
		ᜅ = new sprᢣ(this);
		pkf = new bhp(this);
		ᜉ = A_1;
		ᜈ = new sprⅭ(A_1.ᜯ(), null);
		ᜈ.ᜀ(ᜉ.ᜧ().olc().ᜤ());
		ᜆ = pkb;
		imageCache = A_2;
		ᜏ = A_0;
		ᜊ = A_3;
		ᜋ = A_4;
		pkg = ᜏ.ᜅ;
		drawingSheet = ᜉ.ᝇ();
		ᜇ = "";
		amv.ᜀ(A_1.ᝇ(), out var value, out var value2);
		// Both values are multiplied by 72, so 8.5 and 11 become 612 and 792; ᜎ is 80% of ᜌ in
		// three modes and stays 0 otherwise.
		ᜌ = (float)value * 72f;
		ᜍ = (float)value2 * 72f;
		switch (ᜏ.ᜆ) {
		case bwj.ᜇ:
		case bwj.ᜈ:
			ᜎ = ᜌ * 0.8f;
			break;
		case bwj.ᜁ:
			ᜎ = ᜌ * 0.8f;
			break;
		}
		if (ᜉ.ᝏ() == sprẠ.ᜂ) {
			drawingSheet = ᜉ.gwg().ᜂ(0).ᜋ();
		}
		ᜁ();
	}
    private MemoryStream GetImageStream(int A_0) {
		// Cached streams are rewound because an earlier caller may have read them to the end.
		if (imageCache[A_0] != null) {
			MemoryStream memoryStream = (MemoryStream)imageCache[A_0];
			memoryStream.Seek(0L, SeekOrigin.Begin);
			return memoryStream;
		}
		if (ᜉ.ᜧ().ola().jvp().ᜂ()
			.Count > A_0)
		{
			sprᰇ imageData = bo.ᜀ(ᜉ.ᜧ().ola().jvp().ᜂ()
				.ᜀ(A_0));
			ᜉ.ᜧ().ola().jvp().ᜂ()
				.ᜀ(A_0);
			MemoryStream memoryStream2 = new MemoryStream();
			if (imageData.ᜀ() == null) {
				return new MemoryStream();
			}
			memoryStream2.Write(imageData.ᜀ(), 0, imageData.ᜀ().Length);
			memoryStream2.Seek(0L, SeekOrigin.Begin);
			Image image = Image.FromStream(memoryStream2);
			sprᢑ crop = drawingSheet.kvi().ᜇ(A_0).ᜡ();
			double num = crop.ᜂ();
			double num2 = crop.ᜄ();
			double num3 = crop.ᜃ();
			double num4 = crop.ᜁ();
			// num and num2 are fractions cut from the horizontal edges and num3 and num4 from the
			// vertical ones. A width of 200 with num 0.1 and num2 0.2 starts at x 20 and keeps 140
			// pixels; the half-pixel margin widens the drawn area.
			if (num > 0.0 || num2 > 0.0 || num3 > 0.0 || num4 > 0.0) {
				float num5 = (float)(image.Size.Width * num);
				float num6 = (float)(image.Size.Height * num3);
				float num7 = (float)((double)image.Size.Width * (1.0 - num - num2));
				float num8 = (float)((double)image.Size.Height * (1.0 - num3 - num4));
				int x = num > 0.0 ? Convert.ToInt32(image.Size.Width * num) : 0;
				int y = Convert.ToInt32(image.Size.Height * num3);
				RectangleF destRect = new RectangleF(num5 - 0.5f, num6 - 0.5f, num7 + 1f, num8 + 1f);
				Bitmap bitmap = new Bitmap((int)num7, (int)num8, PixelFormat.Format24bppRgb);
				Graphics graphics = Graphics.FromImage(bitmap);
				graphics.TranslateTransform(0f - num5, 0f - num6);
				graphics.DrawImage(image, destRect, new Rectangle(x, y, (int)(num7 + 1f), (int)(num8 + 1f)), GraphicsUnit.Pixel);
				image = bitmap;
			}
			// Only an uncropped metafile reaches this; its original bytes are returned and not
			// cached.
			if (image is Metafile) {
				return memoryStream2;
			}
			MemoryStream memoryStream3 = new MemoryStream();
			// Images of at least 8×8 pixels go through aas.ᜂ, then aas.ᜀ with 90; smaller ones go
			// through aas.ᜁ.
			if (image.Width >= 8 && image.Height >= 8) {
				image = aas.ᜂ(image);
				aas.ᜀ(image, memoryStream3, 90L);
				memoryStream3.Seek(0L, SeekOrigin.Begin);
			}
			else {
				aas.ᜁ(image, memoryStream3);
			}
			imageCache[A_0] = memoryStream3;
			memoryStream3.Seek(0L, SeekOrigin.Begin);
			return memoryStream3;
		}
		return new MemoryStream();
	}

    private rf FindDrawing() {
		rf result = null;
		// Resetting drawingSheet here means the crop lookup in GetImageStream uses ᜉ.ᝇ() even when
		// the constructor chose another sheet.
		drawingSheet = ᜉ.ᝇ();
		sprᩰ sprᩰ2 = drawingSheet.kvj();
		int num = 0;
		switch (ᜏ.ᜆ) {
		case bwj.ᜁ:
			num = 1;
			break;
		case bwj.ᜈ:
			num = 2;
			break;
		default:
			num = 0;
			break;
		}
		bool flag = true;
		// A zero ᜏ.ᜇ selects false; any other value selects true.
		if ((int)ᜏ.ᜇ == 0) {
			flag = false;
		}
		if (sprᩰ2 == null) {
			return result;
		}
		int num2 = drawingSheet.ᜁ(flag, num);
		// A negative index or a missing entry yields null.
		if (num2 < 0) {
			return null;
		}
		sprẤ val = sprᩰ2.ᜇ(num2);
		if (val == null) {
			return result;
		}
		result = (rf)val;
		return result;
	}
}
}
