/*
 * Searches the scanned assemblies for types with a member whose name contains the search text,
 * ignoring case, and adds at most one matching member per type as a result, posting progress after
 * each assembly and once more at the end. The search text is lowercased once in the constructor
 * and read by the private substring matcher; the static helpers repeat TypeFinder's exact-name
 * lookups for members, methods and properties and use no instance state.
 */
using System;
using System.Reflection;


using System.Collections;

namespace Spire.TransKing.SearchType
{
	
	internal sealed class TypeMemberNameSearchTask : TypeSearchTask
	{
		
		public TypeMemberNameSearchTask(Type projectData, string searchValue):base(projectData, SearchType.MemberName)
		{
			
			// Stored lowercased so each comparison only needs to lowercase the member name.
			_searchValue = searchValue.ToLower();
		} //New
		
		
		protected override void PerformSearch()
		{
			System.Type[] typeList;
			Assembly item;
			int typeListCount;
			int typeIndex;
			MemberInfo member;
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.FlattenHierarchy;
			
			IEnumerator enu = assemblyList.GetEnumerator();
			try
			{
				while (enu.MoveNext())
				{
					item = (Assembly) enu.Current;
					if (ShowNonPublicMembers)
						typeList = item.GetTypes();
					else
						typeList = item.GetExportedTypes();
					
					typeListCount = typeList.Length;
					typeIndex = 0;
					while (typeIndex < typeListCount)
					{
						System.Type type = typeList[typeIndex];
						// Resolves to the private substring overload below, since flags is a
						// BindingFlags, not a string.
						member = TypeContainsMember(type, flags);
						if ((member != null))
						{
							AddResult(member);
							
							// Cancellation is checked only after a match is added, and the outer
							// check then stops the assembly loop before its progress post.
							if (IsCanceled)
							{
								break;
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
				System.IDisposable disposable = enu as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			
			// Runs even after a cancel, so the final post happens unless an exception escapes.
			PostResults(true);
		}
		
		
		
		/// <summary>
		/// Any exception from GetMembers leaves members null, so the type counts as having no
		/// match.
		/// </summary>
		private MemberInfo TypeContainsMember(System.Type type, BindingFlags flags)
		{
			System.Reflection.MemberInfo[] members = null;
			
			try
			{
				members = type.GetMembers(flags);
			}
			catch
			{
			}
			if (members != null)
			{
				foreach (System.Reflection.MemberInfo member in members)
				{
					MethodInfo valAsMethod = member as MethodInfo;
					if (valAsMethod != null)
					{
						if (valAsMethod.IsSpecialName)
							continue;
					}
					
					// Substring match: a search for name matches both Name and GetFullName, and
					// the first such member in the array is the one returned for this type.
					if (member.Name.ToLower().IndexOf(_searchValue) >= 0)
						return member;
				}
				return null;
			}
			
			return null;
		}
		
		public static System.Reflection.MemberInfo TypeContainsMember(Type type, string searchName)
		{
			System.Reflection.MemberInfo[] members = null;
			
			string searchVal = searchName.ToLower();
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.FlattenHierarchy;
			
			try
			{
				members = type.GetMembers(flags);
			}
			catch
			{
			}
			if (members != null)
			{
				foreach (System.Reflection.MemberInfo member in members)
				{
					MethodInfo valAsMethod = member as MethodInfo;
					if (valAsMethod != null)
					{
						if (valAsMethod.IsSpecialName)
							continue;
					}
					
					if (member.Name.ToLower().Equals(searchVal))
						return member;
				}
				return null;
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Unlike TypeFinder.TypeContainsMethod, this never falls back to constructors; the name is
		/// matched only against public methods.
		/// </summary>
		public static System.Reflection.MethodInfo TypeContainsMethod(Type type, string searchName)
		{
			System.Reflection.MethodInfo[] members = null;
			
			string searchVal = searchName.ToLower();
			
			try
			{
				members = type.GetMethods();
			}
			catch
			{
			}
			
			if (members != null)
			{
				
				foreach (System.Reflection.MethodInfo member in members)
				{
					if (member.Name.ToLower().Equals(searchVal))
						return member;
				}
				return null;
			}
			
			return null;
		}
		
		public static System.Reflection.PropertyInfo TypeContainsProperty(Type type, string searchName)
		{
			System.Reflection.PropertyInfo[] members = null;
			
			string searchVal = searchName.ToLower();
			
			try
			{
				members = type.GetProperties();
			}
			catch
			{
			}
			if (members != null)
			{
				foreach (System.Reflection.PropertyInfo member in members)
				{
					if (member.Name.ToLower().Equals(searchVal))
						return member;
				}
				
				return null;
			}
			
			return null;
		}
		
	}
}
