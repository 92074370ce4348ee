/*
 * Finds one member of a type by case-insensitive name, with a method per member kind: any declared
 * member, a method or constructor, a public property, or a public event. Each method lowercases
 * the name, fetches candidates by reflection, swallows any exception from that fetch, and returns
 * the first equal name, or null.
 */
using System;
using System.Reflection;


namespace Spire.TransKing.SearchType
{
	public class TypeFinder
	{
		
		public static System.Reflection.MemberInfo TypeContainsMember(Type type, string searchName)
		{
			string searchVal = searchName.ToLower();
			// Only members declared on the type itself are listed, public or not, static or
			// instance; inherited ones are not.
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.FlattenHierarchy;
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
				MemberInfo[] memberList = members;
				for (int i = 0; i < memberList.Length; i++)
				{
					System.Reflection.MemberInfo member = memberList[i];
					
					MethodInfo valAsMethod = member as MethodInfo;
					if (valAsMethod != null)
					{
						// Accessor and operator methods such as get_Count are skipped, so a name
						// like Count resolves to the property rather than its getter.
						if (valAsMethod.IsSpecialName)
						{
							continue;
						}
					}
					
					if (member.Name.ToLower().Equals(searchVal))
					{
						return member;
					}
				}
				return null;
			}
			
			return null;
		}

		public static System.Reflection.MethodBase TypeContainsMethod(Type type, string searchName)
		{
			string searchVal = searchName.ToLower();
			System.Reflection.MethodInfo[] methods = null;
			System.Reflection.ConstructorInfo[] constructors = null;
			
			try
			{
				{
					// A search name equal to the full type name, or to its trailing dotted part
					// (StringBuilder or Text.StringBuilder for System.Text.StringBuilder), asks
					// for a constructor instead of a method.
					if (type.FullName.ToLower().Equals(searchName.ToLower()))
					{
						constructors = type.GetConstructors();
					}
					else if (type.FullName.ToLower().EndsWith("." + searchName.ToLower()))
					{
						constructors = type.GetConstructors();
					}
					else
					{
						methods = type.GetMethods();
					}
				}
			}
			catch
			{
			}
			
			if (constructors != null)
			{
				if (constructors.Length == 0)
				{
					return null;
				}
				else
				{
					// With several public constructors, only the first in the returned array is
					// given back.
					return constructors[0];
				}
			}
			if (methods != null)
			{
				MethodInfo[] methodList = methods;
				// Overloads share a name, so the first public method with that name wins.
				for (int i = 0; i < methodList.Length; i++)
				{
					MethodInfo method = methodList[i];
					if (method.Name.ToLower().Equals(searchVal))
					{
						return method;
					}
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

		public static System.Reflection.EventInfo TypeContainsEventHandler(Type type, string searchName)
		{
			System.Reflection.EventInfo[] members = null;
			
			string searchVal = searchName.ToLower();
			
			try
			{
				members = type.GetEvents();
			}
			catch
			{
			}
			if (members != null)
			{
				foreach (System.Reflection.EventInfo member in members)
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
