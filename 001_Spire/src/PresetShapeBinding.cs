/*
 * Element node that, when constructed, stores itself in one of eight fields of the XmlDocument it
 * is given, chosen by its local name. The name is looked up in the shared AttributeLookup.aahp
 * map, which maps strings from AnimationEffectCollection.b to the indexes 0 to 7 and is filled on
 * first use while it is null. When the name matches, the document must be a CellTextPart, or the
 * cast throws. A null or unmatched name leaves the document untouched.
 */
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;

internal class PresetShapeBinding : ElementNode
{
	internal static readonly string[] EffectNames;

	/// <summary>
	/// EffectNames is filled once for the type, before PresetShapeBinding is first used.
	/// </summary>
	static PresetShapeBinding()
	{
		string encoded = "S0KÒ";

		EffectNames = new string[] { AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9),
			AnimationEffectCollection.b(encoded, 9) };
	}

	public PresetShapeBinding(string prefix, string localName, string namespaceUri, XmlDocument document) :
		base(prefix, localName, namespaceUri, document)
	{
		string encoded = "S0KÒ";
		int key = 18;
		int index;

		if (localName == null)
		{
			return;
		}
		if (AttributeLookup.aahp == null)
		{
			Dictionary<string, int> names = new Dictionary<string, int>(8);
			names.Add(AnimationEffectCollection.b(encoded, key), 0);
			names.Add(AnimationEffectCollection.b(encoded, key), 1);
			names.Add(AnimationEffectCollection.b(encoded, key), 2);
			names.Add(AnimationEffectCollection.b(encoded, key), 3);
			names.Add(AnimationEffectCollection.b(encoded, key), 4);
			names.Add(AnimationEffectCollection.b(encoded, key), 5);
			names.Add(AnimationEffectCollection.b(encoded, key), 6);
			names.Add(AnimationEffectCollection.b(encoded, key), 7);
			AttributeLookup.aahp = names;
		}
		// A later node with the same index replaces the earlier one in that field.
		if (AttributeLookup.aahp.TryGetValue(localName, out index))
		{
			switch (index)
			{
				case 0:
					((CellTextPart)document).uvc = this;
					break;
				case 1:
					((CellTextPart)document).uvd = this;
					break;
				case 2:
					((CellTextPart)document).uve = this;
					break;
				case 3:
					((CellTextPart)document).uvf = this;
					break;
				case 4:
					((CellTextPart)document).uvg = this;
					break;
				case 5:
					((CellTextPart)document).uvh = this;
					break;
				case 6:
					((CellTextPart)document).uvi = this;
					break;
				case 7:
					((CellTextPart)document).uvj = this;
					break;
			}
		}
	}
}
