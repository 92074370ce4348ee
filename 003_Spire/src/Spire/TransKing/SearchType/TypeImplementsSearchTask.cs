/*
 * Collects the types in the scanned assemblies that can be assigned to a given type, meaning the
 * type itself, its subclasses and its implementers, adding each as a result and posting progress
 * after each assembly.
 */
using System;
using System.Reflection;


using System.Collections;

namespace Spire.TransKing.SearchType
{
	
	internal sealed class TypeImplementsSearchTask : TypeSearchTask
	{
		
		private Type _searchType;
		
		public TypeImplementsSearchTask(System.Type projectData, System.Type searchType):base(projectData)
		{
			
			_searchType = searchType;
		} //New
		
		
		protected override void PerformSearch()
		{
			System.Type[] typeList;
			Assembly item;
			int typeListCount;
			int typeIndex;
			
			IEnumerator enu = assemblyList.GetEnumerator();
			try
			{
				while (enu.MoveNext())
				{
					item = (Assembly) enu.Current;
					// Non-public types are scanned only when ShowNonPublicMembers is set;
					// otherwise only exported types are.
					if (ShowNonPublicMembers)
						typeList = item.GetTypes();
					else
						typeList = item.GetExportedTypes();
					
					typeListCount = typeList.Length;
					typeIndex = 0;
					while (typeIndex < typeListCount)
					{
						System.Type type = typeList[typeIndex];
						// Types outside any namespace are never added.
						if (type.Namespace != null)
						{
							if (_searchType.IsAssignableFrom(type))
							{
								AddResult(type);
								
								if (IsCanceled)
								{
									break;
								}
							}
						}
						
						typeIndex++;
					}
					
					if (IsCanceled)
					{
						break;
					}
					
					// Increase search count and report results
					SearchItemsProcessed = SearchItemsProcessed + 1;
					PostResults(false);
				}
			}
			finally
			{
				// Disposes the enumerator as foreach would, even after a cancel break or an
				// exception.
				IDisposable disposable = enu as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			
			PostResults(true);
		} //PerformSearch
		
	}
}
