/// <summary>
/// Keeps a presentation's table styles as SlideWrapper objects, held both in an ordered list and in
/// a table keyed by their SlideId GUID. Load reads them from an XML part, GetStyle returns a known
/// style or lazily copies one from the shared built-in set, and Save rebuilds the part's root from
/// the list. A static registry maps each TableStylePreset to a fixed GUID and back. The shared
/// built-in collection is loaded once from PresentationPackage.jp, and both GetStyle and Save
/// consult it. Call Load (or use the loading constructor) before Save, or Save will first create a
/// new part.
/// </summary>
internal class TableStyleCollection : System.Collections.IEnumerable, Spire.Presentation.IActiveSlide
{
	private const string TableStylesPath = "/ppt/tableStyles.xml";

	/// <summary>
	/// Backing XML part; stays null when built by the context-only constructor until Save creates
	/// one.
	/// </summary>
	internal XmlPart StylesPart;

	/// <summary>
	/// Written out by Save as the root's default-style value; Load replaces it with the stored
	/// value, falling back to Guid.Empty.
	/// </summary>
	internal System.Guid DefaultStyleId;

	/// <summary>
	/// Owning presentation context; it is null for the shared built-in collection.
	/// </summary>
	private PresentationContext context;

	/// <summary>
	/// Styles in load order, followed by any added later by GetStyle; Save writes them in this
	/// order.
	/// </summary>
	private System.Collections.ArrayList styles = new System.Collections.ArrayList();

	/// <summary>
	/// Same SlideWrapper objects as the list, keyed by SlideId; a missing key gives null from the
	/// Hashtable indexer, which GetStyle and CopyStyleFrom rely on.
	/// </summary>
	private System.Collections.IDictionary stylesById = new System.Collections.Hashtable();

	/// <summary>
	/// Maps a boxed preset GUID to its TableStylePreset; filled only by RegisterPreset in the
	/// static constructor.
	/// </summary>
	private static readonly System.Collections.Hashtable presetsById;

	/// <summary>
	/// Reverse of presetsById, mapping a TableStylePreset to its GUID.
	/// </summary>
	private static readonly System.Collections.Hashtable idsByPreset;

	/// <summary>
	/// Built-in styles shared by every instance: the source GetStyle copies from and the reference
	/// Save compares against.
	/// </summary>
	private static readonly TableStyleCollection defaultStyles;

	/// <summary>
	/// Empty collection with no part: no styles are loaded and StylesPart stays null, so the first
	/// Save creates the part.
	/// </summary>
	internal TableStyleCollection(PresentationContext A_0)
	{
		context = A_0;
		// Parses the default style id from a string; new Guid throws FormatException if that
		// string is not in a GUID format.
		DefaultStyleId = new System.Guid(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10));
	}

	/// <summary>
	/// Builds the collection from an existing part; the default id and styles come entirely from
	/// Load.
	/// </summary>
	internal TableStyleCollection(PresentationContext A_0, XmlPart A_1)
	{
		context = A_0;
		Load(A_1);
	}

	/// <summary>
	/// Fills the collection from the part's root element and remembers the part for Save. It does
	/// not clear existing entries, so calling it twice on one instance reuses the same ids and
	/// fails on the first duplicate.
	/// </summary>
	internal void Load(XmlPart A_0)
	{
		byte b = 13;
		// Stored before reading, so a later Save writes back into this same part.
		StylesPart = A_0;
		ElementNode node = A_0.hs();
		// Reads the default style id from the root through bbg, with Guid.Empty as the fallback
		// value.
		DefaultStyleId = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", b), "", System.Guid.Empty);
		using System.Collections.IEnumerator enumerator = node.GetEnumerator();
		// Walks the root's direct children; the enumerator was taken before node is reassigned
		// below, so reusing the variable does not change what is walked.
		while (enumerator.MoveNext())
		{
			// The cast throws for a child that is not an XmlNode; the as-cast then leaves node
			// null for XmlNodes that are not ElementNode, and the null check skips those.
			node = (System.Xml.XmlNode)enumerator.Current as ElementNode;
			if (node != null && node.LocalName == Spire.Presentation.Collections.AnimationEffectCollection.b("", b))
			{
				// Each matching element becomes one SlideWrapper owned by this collection.
				SlideWrapper style = new SlideWrapper(this, node);
				// Hashtable.Add throws ArgumentException if two elements share a SlideId, so
				// duplicate ids in the part stop the load partway.
				stylesById.Add(style.SlideId, style);
				styles.Add(style);
			}
		}
	}

	/// <summary>
	/// Rewrites the whole part from the in-memory state: first the default id, then each style in
	/// list order. A_0.Overrides is indexed by style id, and a null result counts as no override.
	/// </summary>
	internal void Save(PropertyBag A_0)
	{
		int b = 17;
		// Creates and registers a new part at a path from b only when none exists, so a collection
		// that was loaded writes back into its original part.
		if (StylesPart == null)
		{
			StylesPart = new EffectListRecord2(context.nge);
			context.nge.LoadXmlPartFromPath(StylesPart, null, Spire.Presentation.Collections.AnimationEffectCollection.b("", b), Spire.Presentation.Collections.AnimationEffectCollection.b("", b), null);
		}
		// Clearing the root drops every old child and attribute, so the part holds only what is
		// written below and nothing is left over from the load.
		ElementNode root = StylesPart.hs();
		root.RemoveAll();
		// Writes DefaultStyleId through bbi under the same name key that was used to build the
		// path above.
		root.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", b), "", DefaultStyleId);
		// Explicit enumerator with a finally block so it is disposed even if appending a style
		// throws.
		System.Collections.IEnumerator enumerator = styles.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SlideWrapper style = (SlideWrapper)enumerator.Current;
				// A style is skipped only when it is both a built-in style and present in the
				// overrides. For example, a built-in id found in Overrides is not written, a
				// built-in id absent from Overrides is written, and a custom id not among the
				// built-ins is always written.
				if (defaultStyles.stylesById[style.SlideId] == null || A_0.Overrides[style.SlideId] == null)
				{
					style.AppendSlideChildren(root);
				}
			}
		}
		finally
		{
			// ArrayList enumerators need not implement IDisposable, so disposal is conditional.
			if (enumerator is System.IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Returns the style for id A_0 from this collection if present; otherwise copies the built-in
	/// style with that id into this collection and returns the copy. It returns null when the id is
	/// in neither place, provided Create returns null for a null source.
	/// </summary>
	internal SlideWrapper GetStyle(System.Guid A_0)
	{
		// A missing key yields null rather than throwing, which sends control to the built-in
		// lookup.
		SlideWrapper style = (SlideWrapper)stylesById[A_0];
		if (style == null)
		{
			// Passes null to Create when the id is not a built-in style either.
			style = SlideWrapper.Create((SlideWrapper)defaultStyles.stylesById[A_0], this);
			// Registers only a successful copy, so a later call for the same id is answered from
			// stylesById without copying again.
			if (style != null)
			{
				stylesById.Add(style.SlideId, style);
				styles.Add(style);
			}
		}
		return style;
	}

	/// <summary>
	/// Ensures style A_0 of collection A_1 is represented here. A_1.GetStyle may itself copy the
	/// style from the built-in set into A_1 before it is passed to Create with this collection.
	/// </summary>
	internal void CopyStyleFrom(System.Guid A_0, TableStyleCollection A_1)
	{
		// Nothing happens when this collection already holds a style with that id.
		if (stylesById[A_0] == null)
		{
			SlideWrapper source = A_1.GetStyle(A_0);
			SlideWrapper.Create(source, this);
		}
	}

	/// <summary>
	/// Maps a style GUID to its preset; for example, passing the GUID registered for
	/// MediumStyle2Accent1 returns MediumStyle2Accent1.
	/// </summary>
	internal static Spire.Presentation.TableStylePreset GetPreset(System.Guid A_0)
	{
		object obj = presetsById[A_0];
		if (obj == null)
		{
			// Any GUID not in the registry, including Guid.Empty, is reported as Custom.
			return Spire.Presentation.TableStylePreset.Custom;
		}
		return (Spire.Presentation.TableStylePreset)obj;
	}

	/// <summary>
	/// Reverse lookup from preset to GUID; GetPreset(GetPresetId(p)) returns p for every registered
	/// preset.
	/// </summary>
	internal static System.Guid GetPresetId(Spire.Presentation.TableStylePreset A_0)
	{
		object obj = idsByPreset[A_0];
		if (obj == null)
		{
			// Unregistered presets, including Custom, which is never registered, give Guid.Empty.
			return System.Guid.Empty;
		}
		return (System.Guid)obj;
	}

	/// <summary>
	/// Runs once before first use. Both maps are created before any RegisterPreset call, and the
	/// built-in collection is loaded from PresentationPackage.jp with a null context.
	/// </summary>
	static TableStyleCollection()
	{
		presetsById = new System.Collections.Hashtable();
		idsByPreset = new System.Collections.Hashtable();
		// Built with a null context, so this instance's Presentation getter wraps a null context.
		defaultStyles = new TableStyleCollection(null, PresentationPackage.jp);
		// Each call adds one preset and its fixed GUID to both maps; the Hashtable.Add calls would
		// throw if a preset or GUID were repeated, which would fail type initialisation.
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent1, new System.Guid(1545753674u, 32486, 17218, 176, 72, 133, 189, 201, 253, 28, 58), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2, new System.Guid(121245098u, 27379, 17323, 133, 136, 206, 193, 208, 108, 114, 185), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.NoStyleNoGrid, new System.Guid(760920870u, 1415, 19504, 137, 153, 146, 248, 31, 208, 48, 124), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent1, new System.Guid(1009777245u, 34740, 17770, 152, 33, 29, 80, 36, 104, 207, 15), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent2, new System.Guid(676217466u, 15701, 17155, 191, 128, 100, 85, 3, 110, 29, 231), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent3, new System.Guid(1774683452u, 21357, 19062, 160, 174, 221, 34, 18, 77, 85, 165), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent4, new System.Guid(2002635522u, 39864, 18429, 137, 7, 133, 199, 148, 247, 147, 186), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent5, new System.Guid(896896951u, 39621, 17746, 138, 83, 201, 24, 5, 229, 71, 250), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle1Accent6, new System.Guid(150700925u, 51239, 20218, 160, 87, 77, 5, 128, 126, 15, 124), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.NoStyleTableGrid, new System.Guid(1497392986u, 46457, 17934, 148, 209, 84, 34, 44, 99, 245, 218), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent1, new System.Guid(3507726802u, 40299, 18729, 170, 45, 242, 59, 94, 232, 203, 231), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent2, new System.Guid(408960988u, 58154, 19125, 152, 156, 8, 100, 195, 234, 210, 184), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent3, new System.Guid(812095992u, 1886, 19002, 167, 246, 127, 188, 101, 118, 241, 164), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent4, new System.Guid(3798585374u, 48178, 16457, 180, 99, 92, 96, 215, 176, 204, 210), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent5, new System.Guid(847222715u, 51251, 20407, 189, 229, 63, 112, 117, 3, 70, 144), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.ThemedStyle2Accent6, new System.Guid(1670060117u, 7029, 20414, 147, 12, 57, 139, 168, 194, 83, 198), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1, new System.Guid(2642093765u, 16647, 20460, 174, 220, 23, 22, 178, 80, 161, 239), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1Accent1, new System.Guid(994810032u, 24748, 17090, 175, 165, 181, 140, 215, 127, 161, 229), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1Accent2, new System.Guid(239066693u, 44919, 19292, 151, 21, 73, 213, 148, 189, 240, 94), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1Accent3, new System.Guid(3229869795u, 64125, 19835, 165, 149, 239, 146, 37, 175, 234, 130), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1Accent4, new System.Guid(3530621609u, 33552, 18277, 169, 53, 161, 145, 27, 0, 202, 85), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent5, new System.Guid(1511069973u, 48694, 19969, 167, 229, 4, 177, 103, 46, 173, 50), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle1Accent6, new System.Guid(1758605555u, 53120, 18521, 140, 231, 164, 62, 232, 25, 147, 181), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2, new System.Guid(2123774420u, 58338, 19764, 146, 132, 90, 33, 149, 179, 208, 215), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent1, new System.Guid(1761685197u, 20988, 16881, 170, 141, 27, 36, 131, 205, 102, 62), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent2, new System.Guid(1921202178u, 65265, 19577, 141, 93, 20, 207, 30, 175, 152, 217), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent3, new System.Guid(4074660821u, 39290, 17990, 163, 119, 71, 2, 103, 58, 114, 141), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent3, new System.Guid(4121631849u, 28379, 20468, 152, 63, 24, 189, 33, 158, 243, 34), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent4, new System.Guid(10574933u, 34071, 17066, 182, 20, 233, 185, 73, 16, 227, 147), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent5, new System.Guid(2112980608u, 57428, 16813, 139, 193, 209, 174, 247, 114, 68, 13), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent6, new System.Guid(2435615877u, 20976, 18718, 151, 116, 57, 0, 175, 239, 15, 215), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle2Accent4, new System.Guid(388573742u, 62259, 17403, 150, 33, 92, 187, 231, 253, 205, 203), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3, new System.Guid(1634574864u, 64347, 16728, 181, 224, 254, 183, 51, 244, 25, 186), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent1, new System.Guid(3163156374u, 36074, 18175, 134, 196, 76, 224, 231, 96, 152, 2), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent2, new System.Guid(568635044u, 36346, 19081, 135, 235, 73, 195, 38, 98, 175, 224), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent2, new System.Guid(1570995584u, 25652, 17616, 160, 40, 27, 34, 166, 150, 0, 111), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent3, new System.Guid(2274996795u, 60547, 18054, 179, 10, 81, 36, 19, 181, 230, 122), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent4, new System.Guid(3976739558u, 18170, 19033, 143, 176, 159, 151, 235, 16, 113, 159), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent5, new System.Guid(3183400297u, 18327, 19953, 160, 244, 106, 171, 60, 217, 130, 216), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.LightStyle3Accent6, new System.Guid(3903914796u, 59960, 20229, 186, 13, 56, 175, 255, 199, 190, 211), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1, new System.Guid(2034074063u, 38130, 16410, 186, 87, 146, 245, 167, 178, 208, 197), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent1, new System.Guid(3003234337u, 41471, 16759, 174, 231, 118, 210, 18, 25, 26, 9), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent2, new System.Guid(2647325165u, 2012, 18961, 141, 127, 87, 179, 92, 37, 104, 46), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent3, new System.Guid(535606488u, 56066, 19910, 160, 162, 79, 46, 186, 225, 220, 144), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent4, new System.Guid(504830259u, 17945, 19985, 154, 63, 247, 96, 141, 247, 95, 128), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent5, new System.Guid(4206874403u, 15209, 18063, 182, 159, 136, 246, 222, 106, 114, 242), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle1Accent6, new System.Guid(279033301u, 39833, 19509, 164, 34, 41, 146, 116, 200, 118, 99), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle2Accent6, new System.Guid(2468964368u, 43141, 19427, 163, 231, 109, 91, 238, 165, 143, 53), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3, new System.Guid(2395082293u, 41334, 16402, 188, 94, 147, 92, 255, 248, 112, 142), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent1, new System.Guid(1847977545u, 16150, 19970, 167, 51, 25, 210, 205, 191, 72, 240), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent2, new System.Guid(2243831356u, 56279, 18976, 187, 89, 170, 179, 10, 202, 166, 90), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent3, new System.Guid(3946073476u, 39675, 18814, 163, 147, 220, 51, 107, 161, 157, 46), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent4, new System.Guid(3952488885u, 30962, 16841, 134, 155, 159, 57, 6, 111, 129, 4), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent5, new System.Guid(1958848675u, 12394, 20151, 166, 177, 79, 126, 14, 185, 197, 214), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle3Accent6, new System.Guid(709395234u, 62138, 19291, 151, 72, 13, 71, 66, 113, 128, 143), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4, new System.Guid(3618389194u, 51095, 18577, 190, 2, 217, 78, 67, 66, 91, 120), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent1, new System.Guid(1775180466u, 6518, 17666, 191, 54, 63, 245, 234, 33, 136, 97), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent2, new System.Guid(2316335190u, 21844, 17147, 176, 62, 57, 245, 219, 195, 112, 186), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent3, new System.Guid(84272111u, 26602, 17259, 151, 178, 1, 36, 192, 110, 189, 36), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent4, new System.Guid(3299939690u, 14350, 20344, 189, 245, 166, 6, 168, 8, 59, 249), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent5, new System.Guid(579046383u, 35762, 17560, 132, 167, 197, 133, 31, 89, 61, 241), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.MediumStyle4Accent6, new System.Guid(383383150u, 24249, 18562, 134, 251, 220, 191, 53, 227, 195, 228), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1, new System.Guid(3892530808u, 32605, 19502, 179, 117, 252, 100, 178, 123, 201, 23), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent1, new System.Guid(308170870u, 14352, 18397, 183, 159, 103, 77, 122, 212, 12, 1), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent2, new System.Guid(936281331u, 10435, 17470, 158, 150, 153, 207, 130, 81, 43, 120), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent3, new System.Guid(3493087163u, 23911, 18795, 142, 135, 229, 97, 7, 90, 213, 92), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent4, new System.Guid(3911842292u, 19087, 17190, 161, 180, 34, 132, 151, 19, 221, 171), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent5, new System.Guid(2413052990u, 63881, 20420, 160, 200, 213, 162, 175, 31, 57, 11), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle1Accent6, new System.Guid(2942330963u, 30321, 18794, 142, 79, 223, 113, 248, 236, 145, 139), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle2, new System.Guid(1375908042u, 64596, 17558, 139, 202, 94, 246, 106, 129, 141, 41), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle2Accent1Accent2, new System.Guid(107000840u, 46031, 19092, 133, 252, 43, 30, 10, 69, 244, 162), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle2Accent3Accent4, new System.Guid(2448145356u, 56018, 17820, 190, 46, 246, 222, 53, 207, 154, 40), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
		RegisterPreset(Spire.Presentation.TableStylePreset.DarkStyle2Accent5Accent6, new System.Guid(1190695081u, 10247, 20155, 184, 29, 178, 170, 120, 236, 127, 57), Spire.Presentation.Collections.AnimationEffectCollection.b("", 2));
	}

	/// <summary>
	/// Records the pairing in both directions so GetPreset and GetPresetId stay inverse.
	/// </summary>
	private static void RegisterPreset(Spire.Presentation.TableStylePreset A_0, System.Guid A_1, string A_2)
	{
		// Guid is a value type, so the boxed keys compare by value and any equal Guid finds the
		// entry.
		presetsById.Add(A_1, A_0);
		idsByPreset.Add(A_0, A_1);
	}

	/// <summary>
	/// Enumerates the styles as SlideWrapper objects in list order; changing the collection, for
	/// example through GetStyle, while enumerating makes the ArrayList enumerator throw.
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{
		return styles.GetEnumerator();
	}

	/// <summary>
	/// Table styles have no owning slide, so this member returns null.
	/// </summary>
	Spire.Presentation.ActiveSlide Spire.Presentation.IActiveSlide.Slide
	{
		get
		{
			return null;
		}
	}

	/// <summary>
	/// Returns a new Presentation wrapper around the context on every access, so two reads give
	/// distinct objects.
	/// </summary>
	Spire.Presentation.Presentation Spire.Presentation.IActivePresentation.Presentation
	{
		get
		{
			return new Spire.Presentation.Presentation(context);
		}
	}
}
