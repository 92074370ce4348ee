using System;
using System.Reflection;

namespace Spire.TransKing.SearchType
{
	internal sealed class TypeMemberTypeSearchTask : TypeSearchTask
	{
		private Type _searchType;

		internal TypeMemberTypeSearchTask(Type projectData, Type searchType) : base(projectData, SearchTypeEnumerator.SearchMemberType)
		{
			_searchType = searchType;
		}

		//Use reflection on every member in every type defined in the current project and every
		//referenced assembly to determine which member, if any, contains a reference to the 
		//defining member.
		//Loop through every assembly.  Loop through every type in every assembly.  For every type,
		//loop through every member.  For every member, determine if it contains a reference to
		//the defining member.  Note that types are members too.
		protected override void PerformSearch()
		{
			Type[] members;
			Assembly assembly;
			
			int membersLength;
			int memberIndex;
			MemberInfo member;
			BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			foreach(Assembly assembly_loopVariable in assemblyList)
			{
				assembly = assembly_loopVariable;
				if (ShowNonPublicMembers)
				{
					members = assembly.GetTypes();
				}
				else
				{
					members = assembly.GetExportedTypes();
				}
				
				membersLength = members.Length;
				for(memberIndex = 0; memberIndex < membersLength; memberIndex++)
				{
					Type type = members[memberIndex];
					member = TypeMemberContainsReference(type, flags);
					if (member != null)
					{
						AddResult(member);
						if (IsCanceled)
						{
							break;
						}
					}
				}

				if (IsCanceled)
				{
					break;
				}

				SearchItemsProcessed += 1;
				PostResults(false);
			}
			
			PostResults(true);

		}

		//Uses reflection to determine if a member of "type" contains a reference to the search type.
		private MemberInfo TypeMemberContainsReference(Type type, BindingFlags flags)
		{
			MemberInfo[] members = null;
			MemberInfo member;
			ParameterInfo[] parameters;
			ParameterInfo parameter;
			MethodInfo method;
			try
			{
				members = type.GetMembers(flags);
			}
			catch
			{
			}
			
			if (members == null)
			{
				return null;
			}
            
			int memberLength;
			int memberIndex;
            memberLength= members.Length;
            for( memberIndex = 0; memberIndex <memberLength ; memberIndex++)
            {
            	member = members[memberIndex];
            	MemberTypes memberType = member.MemberType;
            	switch(memberType)
            	{
            		case MemberTypes.Constructor:
            			parameters = ((MethodBase) member).GetParameters();
            			foreach(ParameterInfo parameter_loopVariable in parameters)
            			{
            				parameter = parameter_loopVariable;
            				if (parameter.ParameterType == _searchType)
            				{
            					return member;
            				}
            			}
            			
            			break;
            			
            		case MemberTypes.Method:
            			method = (MethodInfo) member;
            			if (!method.IsSpecialName)
            			{
            				if (method.ReturnType == _searchType)
            				{
            					return member;
            				}
            			}
            			
            			break;
            			
            		case MemberTypes.Field:
            			if (((FieldInfo) member).FieldType == _searchType)
            			{
            				return member;
            			}
            			
            			break;
            			
            		case MemberTypes.Property:
            			if (((PropertyInfo) member).PropertyType == _searchType)
            			{
            				return member;
            			}
            			
            			break;
            			
            		
            		case MemberTypes.Event:
            			if (((EventInfo) member).EventHandlerType == _searchType)
            			{
            				return member;
            			}
            			
            			break;
            			
            		
            		default:
            			break;
            	}
            }
			
			return null;
		}
	}
}
