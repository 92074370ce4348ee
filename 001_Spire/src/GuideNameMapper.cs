/*
 * Registers a newly built element node with its document: after the base constructor runs, the
 * path is looked up in a shared table that maps names to indices 0 to 7, and the node is stored in
 * the matching one of eight fields on the document, which is cast to sprṋ. A null or unlisted path
 * leaves the document unchanged.
 */
using System.Collections.Generic;

internal class GuideNameMapper : XmlElementNode
{

	internal static readonly string[] GuideNames = { "", "", "", "", "", "", "", "", "" };

	public GuideNameMapper(string Name, string path, string guide, System.Xml.XmlDocument doc) : base(Name, path, guide, doc)
	{

		if (path != null)
		{
			Dictionary<string, int> hash = AttributeNames.adqg;

			// The table is built on first use and cached in AttributeNames.adqg, so later
			// constructions reuse the same dictionary.
			if (hash == null)
			{
				hash = new Dictionary<string, int>(8)
				{
					{ "",  0},
					{ "",  1},
					{ "",  2},
					{ "",  3},
					{ "",  4},
					{ "",  5},
					{ "",  6},
					{ "",  7}
				};
				AttributeNames.adqg = hash;
			}

			int num;
			if (hash.TryGetValue(path, out num))
			{
				// Requires doc to be an sprṋ; any other document type makes this cast throw
				// InvalidCastException.
				sprṋ owner = (sprṋ)doc;

                // A later node with the same path overwrites the earlier node in that field.
                switch (num)
                {
                    case 0:
                        owner.sva = this;
                        break;
                    case 1:
                        owner.svb = this;
                        break;
                    case 2:
                        owner.ᜂ = this;
                        break;
                    case 3:
                        owner.ᜃ = this;
                        break;
                    case 4:
                        owner.svc = this;
                        break;
                    case 5:
                        owner.ᜅ = this;
                        break;
                    case 6:
                        owner.ᜆ = this;
                        break;
                    case 7:
                        owner.ᜇ = this;
                        break;
                }

            }
		}
	}

}
