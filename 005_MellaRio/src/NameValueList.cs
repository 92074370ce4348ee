/// <summary>
/// Holds NameValuePair items in insertion order; AddOrUpdate and the string indexer both scan for
/// the first item whose ogl() equals the name, so a repeated name updates in place.
/// </summary>
internal class NameValueList : System.Collections.CollectionBase
	{
		internal NameValueList()
		{
		}
		public int AddOrUpdate(string name, string value)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].ogl() == name)
				{
					this[i].ogn(value);
					return i;
				}
			}
			NameValuePair pair = new NameValuePair();
			pair.ogm(name);
			pair.ogn(value);
			base.InnerList.Add(pair);
			return base.InnerList.Count - 1;
		}
		public NameValuePair this[int index]
		{
			get
			{
				return (NameValuePair)base.InnerList[index];
			}
		}
		public NameValuePair this[string name]
		{
			get
			{
				for (int i = 0; i < this.Count; i++)
				{
					if (this[i].ogl() == name)
					{
						return this[i];
					}
				}
				// No match gives null rather than throwing.
				return null;
			}
		}
	}
