/*
 * Picks a 12 by 12 icon for a cell value and places it inside a rectangle. LayoutItems calls
 * FindMatchIndex to compare the value with each item's threshold, can reverse the matched
 * position, and then gets the picture from GetMarkerBitmapEntry. Pictures come from a resource
 * store and go into a static cache; every instance shares both, and the first constructor call
 * creates them. The picture is then scaled and aligned within the bounds.
 */
using System;
using System.Drawing;

internal class ShapeRenderer : RenderBase {
    private static Hasher resources;
    private static System.Collections.Hashtable imageCache;

    private Sheet fills;
    private ShapeCollection markerFont;
    private PageLayout markerLine;
    private DrawingContext markerBackground;

    public ShapeRenderer(Sheet fills, ShapeCollection markerFont, 
	    PageLayout markerLine, DrawingContext markerBackground) {
        // Only the first construction builds the shared store and cache, so every later instance
        // reuses pictures already loaded.
        if (resources == null) {
            resources = Hasher.fdf(Encoder.ayat(
			"MellaRio.Properties.Resources"));
            imageCache = new System.Collections.Hashtable();
        }

        this.fills = fills;
        this.markerFont = markerFont;
        this.markerLine = markerLine;
        this.markerBackground = markerBackground;
    }

    private Picture GetMarkerBitmapEntry(ItemKind val, int index) {
        // The key joins the kind's text and the index, so kind text "X" with index 2 gives "X2".
        // The same key names both the cache slot and the resource entry.
        string key = KeyBuilder.gey(val) + string.Empty + index + 
	        string.Empty;
        Picture entry = (Picture)imageCache[key];

        lock (imageCache) {
            if (entry == null) {
                // On a miss, the entry's bytes are read whole into memory, sized by the entry's
                // length, and turned into a 12 by 12 picture at the origin, which is then cached.
                FileEntry entry1 = resources.fff(key);
                System.IO.BinaryReader b = new System.IO.BinaryReader(
		            resources.fem(entry1));
                byte[] arr = new byte[(int)entry1.fiw()];
                b.Read(arr, 0, arr.Length);
                System.IO.MemoryStream input = 
		            new System.IO.MemoryStream(arr);

                entry = Picture.__nd6d824abba4afde81129c71d(
	                new PointF(0f, 0f), 
			        new SizeF(12f, 12f), input);
                imageCache[key] = entry;
            }
        }

        return entry;
    }

    /// <summary>
    /// Returns the position of the highest threshold that the line's value passes, -1 when the
    /// value is Blank or Error or when any step throws, and 0 when no threshold matches or there
    /// are no items. Example: thresholds 0, 33 and 67 with value 50 and inl set: 67 fails, 33
    /// passes, so 1 is returned.
    /// </summary>
    private int FindMatchIndex() {
        System.Collections.ArrayList list = 
	        new System.Collections.ArrayList();

        try {
            foreach (RecordItem fill in fills.mwj()) {
                if (fill.inj() == null) {
                    continue;
                }

                object c = RenderBase.__n5feceb66ffc86f38d952786c(
		            this.markerLine, fill, 
		            this.markerBackground, this.markerFont);
                list.Add(c);
            }

            for (int j = fills.mwj().Count - 1; j >= 0; j--) {
                RecordItem fill = fills.mwj().arjw(j);
                double num3 = (double)list[j];

                if (this.markerLine.seh() == CellKind2.Blank
                        || this.markerLine.seh() == CellKind2.Error) {
                    return -1;
                }

                // With inl set the value may equal the threshold; otherwise it must be strictly
                // greater.
                if (fill.inl()) {
                    if (this.markerLine.ses() >= num3) {
                        return j;
                    }
                } else if (this.markerLine.ses() > num3) {
                    return j;
                }
            }

            return 0;
        } catch {
            return -1;
        }
    }

    public override Canvas LayoutItems(
		    RectangleF bounds, 
		    double[] scale, Alignment style) {
        Picture bitmap;
        Canvas pointMarker;
        Canvas markerIcon;
        float scaleFactor;
        float top;
        float left;
        int count = fills.mwj().Count;
        int num2 = FindMatchIndex();
        if (num2 == -1) {
            return null;
        }

        // The reverse flag flips the position, so match 0 of 3 items becomes 2.
        if (fills.mwn()) {
            num2 = count - 1 - num2;
        }

        // Built-in kinds pick the picture by the matched position, and Custom looks up a
        // per-position kind and index. NoIcons leaves no picture, so an empty canvas is returned
        // rather than null.
        if (fills.mwk() != ItemKind.Custom) {
            bitmap = GetMarkerBitmapEntry(fills.mwk(), num2);
        } else if (fills.mwi().ayfp(num2).imv() == ItemKind.NoIcons) {
            bitmap = null;
        } else {
            bitmap = GetMarkerBitmapEntry(
			    fills.mwi().ayfp(num2).imv(), 
			    fills.mwi().ayfp(num2).imu());
        }

        pointMarker = new Canvas();
        markerIcon = new Canvas();
        if (bitmap != null) {
            markerIcon.__n29db0c6782dbd5000559ef4d(bitmap);
            // The smaller of the two scales keeps the icon square. Example for Center: top 0,
            // bottom 40 and scale 2 give 20 - 12 = 8.
            scaleFactor = (float)System.Math.Min(scale[0], scale[1]);
            top = 0f;
            left = bounds.Left;
            if (style == Alignment.Center) {
                top = (bounds.Top
				    + bounds.Bottom) / 2f - 
				    6f * scaleFactor;
            } else if (style == Alignment.Top) {
                top = bounds.Top;
            } else {
                top = bounds.Bottom - 12f 
				    * scaleFactor - 1f;
            }

            // The icon is centred horizontally unless mwm is set, in which case it starts at the
            // left edge.
            if (!fills.mwm()) {
                left = bounds.Left + bounds.Width / 2f 
				    - 6f * scaleFactor;
            }

            markerIcon.__nd6d824abba4afde81129c71d(new Matrix(scaleFactor, 0f, 
                0f, scaleFactor, left, top));
            // The outer canvas takes geometry built from the bounds and holds the positioned icon
            // canvas.
            pointMarker.__nd6d824abba4afde81129c71d(
			    GeometryHelper.__n8c1f1046219ddd216a023f79(bounds));
            pointMarker.__n29db0c6782dbd5000559ef4d(markerIcon);
        }

        return pointMarker;
    }

    /// <summary>
    /// The result is the same mwm flag that keeps the icon on the left edge.
    /// </summary>
    public override bool HasContent() {
        return fills.mwm();
    }
}
