// The files name one relationship entry Relation, RelationEntry, PackageRelationship and
// PackageRelationship2: these are one class (RelationsCollection hands out RelationEntry).
global using Relation = MellaRio.Core.Spreadsheet.XmlSerialization.RelationEntry;
global using PackageRelationship = MellaRio.Core.Spreadsheet.XmlSerialization.RelationEntry;
global using PackageRelationship2 = MellaRio.Core.Spreadsheet.XmlSerialization.RelationEntry;

namespace MellaRio.Core.Spreadsheet.XmlSerialization
{
	/// <summary>One relationship of a package part: its target and its type; external targets lie outside the package.</summary>
	internal class RelationEntry
	{
		private string target;
		private string type;
		private bool isExternal;

		public RelationEntry(string target, string type)
			: this(target, type, false)
		{
		}

		public RelationEntry(string target, string type, bool isExternal)
		{
			this.target = target;
			this.type = type;
			this.isExternal = isExternal;
		}

		public string Target
		{
			get { return target; }
			set { target = value; }
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public bool IsExternal
		{
			get { return isExternal; }
			set { isExternal = value; }
		}

		public string GetTarget()
		{
			return target;
		}
	}
}
