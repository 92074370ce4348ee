using System;
using System.Collections;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.XmlSerialization
{
	/// <summary>
	/// The relationships of one package part (its .rels), by relationship id ("rId1", "rId2"...).
	/// ItemPath is the part they belong to.
	/// </summary>
	internal class RelationsCollection : IEnumerable<KeyValuePair<string, RelationEntry>>
	{
		public const string DEF_NULL_VALUE = null;

		private const string IdPrefix = "rId";

		private readonly Dictionary<string, RelationEntry> relations = new Dictionary<string, RelationEntry>();

		private string itemPath;

		public RelationEntry this[string id]
		{
			get
			{
				RelationEntry relation;
				return id != null && relations.TryGetValue(id, out relation) ? relation : null;
			}
			set
			{
				if (value == null)
				{
					relations.Remove(id);
				}
				else
				{
					relations[id] = value;
				}
			}
		}

		public int Count
		{
			get { return relations.Count; }
		}

		public string ItemPath
		{
			get { return itemPath; }
			set { itemPath = value; }
		}

		/// <summary>The first id of the form rIdN (N from Count + 1 on) that no relationship has.</summary>
		public string GenerateRelationId()
		{
			int number = relations.Count + 1;
			while (relations.ContainsKey(IdPrefix + number))
			{
				number++;
			}
			return IdPrefix + number;
		}

		/// <summary>Adds the relationship under a new id and returns the id.</summary>
		public string Add(RelationEntry relation)
		{
			string id = GenerateRelationId();
			relations[id] = relation;
			return id;
		}

		public string AddRelation(RelationEntry relation)
		{
			return Add(relation);
		}

		public void Remove(string id)
		{
			relations.Remove(id);
		}

		public bool Contains(string id)
		{
			return relations.ContainsKey(id);
		}

		/// <summary>The id of the first relationship with the target, or null.</summary>
		public string FindRelationByTarget(string target)
		{
			foreach (KeyValuePair<string, RelationEntry> pair in relations)
			{
				if (pair.Value.Target == target)
				{
					return pair.Key;
				}
			}
			return null;
		}

		/// <summary>The first relationship of the type, with its id; null when there is none.</summary>
		public RelationEntry FindRelationByType(string type, out string id)
		{
			foreach (KeyValuePair<string, RelationEntry> pair in relations)
			{
				if (pair.Value.Type == type)
				{
					id = pair.Key;
					return pair.Value;
				}
			}
			id = null;
			return null;
		}

		public RelationEntry FindRelation(string type, out string id)
		{
			return FindRelationByType(type, out id);
		}

		public RelationEntry bek(string type, out string id)
		{
			return FindRelationByType(type, out id);
		}

		public RelationEntry bbur(string type, out string id)
		{
			return FindRelationByType(type, out id);
		}

		public IEnumerator<KeyValuePair<string, RelationEntry>> GetEnumerator()
		{
			return relations.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
