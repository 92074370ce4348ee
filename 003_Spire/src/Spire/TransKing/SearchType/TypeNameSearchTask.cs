/*
 * Resolves a single type from a typed name. It tries Type.GetType on the name as given, then with
 * each import namespace prefixed, and only after both fail builds lowercase lookup tables of the
 * types in assemblyList, keyed by short name and by full name. A dot in the search text selects
 * the full-name table.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Spire.TransKing.SearchType
{
	internal sealed class TypeNameSearchTask : TypeSearchTask
	{
		private string OriginalSearchType = System.String.Empty;
		public override string SearchType
		{
			get
			{
				return base.SearchType;
			}
			set
			{
				// The lowercased value feeds table lookups, while the original casing is kept for
				// Type.GetType, which matches names case-sensitively.
				base.SearchType = value.ToLower();
				OriginalSearchType = value;
				_useFullName = SearchType.IndexOf('.') >= 0;
			}
		}

		private Hashtable shortNameTypeList;
		private Hashtable fullNameTypeList;

		private bool _useFullName;

		internal TypeNameSearchTask(Type projectData, string searchValue) : base(projectData)
		{
			_searchValue = searchValue.ToLower();
			_useFullName = searchValue.IndexOf('.') >= 0;
		}

		internal TypeNameSearchTask(string searchValue) : base(null)
		{
			_searchValue = searchValue.ToLower();
			_useFullName = searchValue.IndexOf('.') >= 0;
		}

		internal TypeNameSearchTask() : base(null)
		{
		}

		internal void LoadAssemblyTypes()
		{
			// Tables are built once per task and reused afterwards, so assemblies added to
			// assemblyList later are not included.
			if (shortNameTypeList == null)
			{
				shortNameTypeList = new Hashtable();
				fullNameTypeList = new Hashtable();

				Type[] types;
				Assembly assembly;
				
				foreach(Assembly assembly_loopVariable in assemblyList)
				{
					assembly = assembly_loopVariable;
					if (assembly == null)
					{
						continue;
					}

					if (ShowNonPublicMembers)
					{
						types = assembly.GetTypes();
					}
					else
					{
						types = assembly.GetExportedTypes();
					}
					
					int typesLength;
					int typeIndex;
                    typesLength= types.Length;
                    for(typeIndex = 0; typeIndex < typesLength; typeIndex++)
                    {
                    	// The first type seen for a lowercase key wins; for example, "A.Foo" and
                    	// "B.Foo" share the short key "foo", so only the earlier one is kept.
                    	if (!shortNameTypeList.ContainsKey(types[typeIndex].Name.ToLower()))
                    	{
                    		shortNameTypeList.Add(types[typeIndex].Name.ToLower(), types[typeIndex]);
                    	}
                    	
                    	if (!fullNameTypeList.ContainsKey(types[typeIndex].FullName.ToLower()))
                    	{
                    		fullNameTypeList.Add(types[typeIndex].FullName.ToLower(), types[typeIndex]);
                    	}
                    }
				}
			}
		}

		protected override void PerformSearch()
		{
			Type result = default(Type);
			IsCanceled = false;
			
			// An empty name ends the search with no result and without posting.
			if (OriginalSearchType.Length == 0)
			{
				IsCanceled = false;
				return;
			}
			
			result = Type.GetType(OriginalSearchType);
			if (result != null)
			{
				AddResult(result);
				return;
			}
			
			if (ImportList != null)
			{
				foreach(string item in ImportList)
				{
					// For example, import "System.Text" and name "StringBuilder" give
					// "System.Text.StringBuilder"; the first import that resolves wins.
					result = Type.GetType(item + "." + OriginalSearchType);
					if (result != null)
					{
						AddResult(result);
						return;
					}
				}
			}
			
			LoadAssemblyTypes();
			result = null;
			// "system.text.stringbuilder" contains a dot and uses the full-name table, while
			// "stringbuilder" uses the short-name table.
			if (_useFullName)
			{
				if (fullNameTypeList.Contains(_searchValue))
				{
					result = fullNameTypeList[_searchValue] as Type;
				}
			}
			else
			{
				if (shortNameTypeList.Contains(_searchValue))
				{
					result = shortNameTypeList[_searchValue] as Type;
				}
			}
			
			if (result != null)
			{
				AddResult(result);
			}
			
			SearchItemsProcessed += 1;
			PostResults(false);
			PostResults(true);
		}
	}
}
