/*
 * Resolves dotted member-access expressions against parsed compile units and reflected types, both
 * to find event-handler delegate types and to rewrite accesses that turn out to be method or
 * property calls. FixArrayExpressBydot splits an expression into segments. The first segment is
 * resolved to a type through the compile unit stored in bestCompileUnit under the context's
 * namespace, or through the import list. The remaining segments are then walked with the inherited
 * method, property and event lookups, each step's type feeding the next. FixExpressIfMethod may
 * set Resolved, IsQualified and Method on the context it is given, and GetEventHandlerByAddress
 * reads Method afterwards. typeNameSearch is shared: its ImportList and SearchType must be set
 * before PerformTask.
 */
using System;
using System.Collections;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using Spire.VBParser;
using System.Reflection;
using System.Text;
using Spire.TransKing.Project.Converter;
namespace Spire.TransKing.Project.Converter
{
	public class CSharpLanguageConverter : LanguageConverter
	{
		/// <summary>
		/// Passed as the file argument to the message handler by myErrorMsgProc.
		/// </summary>
		string fileName = string.Empty;
		public CSharpLanguageConverter()
		{

		}
		/// <summary>
		/// The column is not forwarded: the handler receives a fixed 0, the file name, the line and
		/// the message, and nothing happens when no handler is attached.
		/// </summary>
		private void myErrorMsgProc(int line, int col, string msg)
		{
			if (null != myVBCSMessageHandler) myVBCSMessageHandler (0,fileName,line, msg);
		}

		/// <summary>
		/// 根据查找表达式获得事件处理委托类型名
		/// </summary>
		/// <param name="searchData">查找表达式数据</param>
		/// <param name="Express">要查找的表达式</param>
		/// <returns>返回委托类型全名</returns>
		public string GetEventHandlerByAddress(EvaluationContext searchData, string Express)
		{
			string methodName = string.Empty;
			string exchangeExpress = string.Empty;
			CodeCompileUnit bestCompileUnit_tmp = null;
			bool isSubFixed = false;
			// The split keeps dots inside (), [] and {} within one segment, so "a(b.c).d" gives
			// {"a(b.c)", "d"}.
			string[] expressArray = FixArrayExpressBydot(searchData, Express,out isSubFixed);
			if(expressArray.Length <= 1)
			{
				foreach(string fileKey in bestCompileUnit.Keys)
				{
					bestCompileUnit_tmp = bestCompileUnit[fileKey] as CodeCompileUnit;
					methodName = GetDelegateFromCodeUnit(searchData,bestCompileUnit_tmp,Express);
					if(methodName != null)
					{
						return null;
					}
				}
				// Express is passed both as the type name and as each segment, so
				// FixExpressIfMethod looks up a member named Express on a type named Express.
				FixExpressIfMethod(Express, ref searchData, new string[]{Express, Express}, ref exchangeExpress);
			}
			else if(searchData.Expression.ToLower().StartsWith("me."))
			{
				// An expression starting with "me." (any case) takes its starting namespace and
				// segment from the two string helpers instead of the split.
				string namespaceName = GetNamespaceFromString(searchData.Expression);
				string systemTypeName = GetSystemTypeFromString(searchData.Expression);
				FixExpressIfMethod(namespaceName, ref searchData, new string[]{namespaceName, systemTypeName}, ref exchangeExpress);
			}
			else
			{
				string objectTypeName = string.Empty;
				if(bestCompileUnit.Contains(searchData.Namespace))
				{
					CodeCompileUnit ccu = bestCompileUnit[searchData.Namespace] as CodeCompileUnit;
					objectTypeName = GetTypeFromCodeUnit(searchData,ccu,expressArray[0].ToString());
				}
				// A null type means the first segment could not be resolved. An empty name, left
				// when no unit matches the namespace, still goes on to the lookup.
				if(objectTypeName == null)
				{
					return string.Empty;
				}
				FixExpressIfMethod(objectTypeName, ref searchData, expressArray, ref exchangeExpress);
			}
			// Method is only set by FixExpressIfMethod when the last segment matched a method and
			// the context was qualified.
			if(searchData.Method == null)
			{
				return string.Empty;
			}
			// The first delegate-typed parameter wins, e.g. a method taking System.EventHandler
			// yields "System.EventHandler". EventHandler derives from MulticastDelegate, which
			// derives from Delegate, so IsSubclassOf is true.
			foreach(ParameterInfo p in searchData.Method.GetParameters())
			{
				if(p.ParameterType.IsSubclassOf(typeof(System.Delegate)))
				{
					return p.ParameterType.FullName;
				}
			}
			return string.Empty;
		}


		/// <summary>
		/// 根据查找表达式获得事件处理类型名(直接进行表达式分析如：控件.事件名)
		/// </summary>
		/// <param name="searchData">查找表达式数据</param>
		/// <param name="Express">要查找的表达式</param>
		/// <returns>返回事件处理类型名</returns>
		private string GetEventHandlerByExpress(EvaluationContext searchData, string Express)
		{
			string methodName = string.Empty;
			string exchangeExpress = string.Empty;
			string[] expressArray = null;
			string objectTypeName = string.Empty;
			CodeCompileUnit ccu = null;
			exchangeExpress = Express;
			// A "ThisComponent" prefix skips type resolution: ContextKind is the starting type
			// name, and the split is on every dot, ignoring brackets.
			if(Express.StartsWith ("ThisComponent"))
			{
				expressArray = exchangeExpress.Split(new char[]{'.'});
				return GetEventHandlerByExpressArray(searchData.ContextKind,expressArray);
			}
			bool isSubFixed = false;
			expressArray = FixArrayExpressBydot(searchData,exchangeExpress,out isSubFixed);
			if(exchangeExpress == null || exchangeExpress.Length == 0)
			{
				return string.Empty;
			}
			// ccu stays null when no compile unit is stored under the context's namespace, and
			// that null is passed on to GetTypeFromCodeUnit.
			if(bestCompileUnit.Contains(searchData.Namespace))
			{
				ccu = (bestCompileUnit[searchData.Namespace] as CodeCompileUnit);
			}
			objectTypeName = GetTypeFromCodeUnit(searchData,ccu,expressArray[0].ToString());
			if(objectTypeName == null)
			{
				return string.Empty;
			}
			return GetEventHandlerByExpressArray(objectTypeName,expressArray);
		}

		/// <summary>
		/// Only typeName is used as the start; expressArray[0] is ignored. Middle segments resolve
		/// as a method, then as a property. The last resolves as an event. Example: "Form1" with
		/// {"Form1","Button1","Click"} finds Button1's type, then the type of its Click event.
		/// Fewer than two segments skip the loop and return empty.
		/// </summary>
		private string GetEventHandlerByExpressArray(string typeName,string[] expressArray)
		{
			LanguageConverter.ReturnDataType returnTypeAddress = SearchTypeByName(typeName);
			LanguageConverter.ReturnDataType tmpReturnTypeAddress;
			if(returnTypeAddress.sysType == null && returnTypeAddress.sysTypeName.Equals(string.Empty))
			{
				return string.Empty;
			}
			for(int i = 1; i < expressArray.Length;i ++)
			{
				if(i == expressArray.Length - 1)
				{
					tmpReturnTypeAddress = SearchEventHandlerByName(returnTypeAddress, expressArray[i]);
					if(tmpReturnTypeAddress.sysType == null)
					{
						// Without a reflected type, the source-level type name is returned
						// instead.
						return tmpReturnTypeAddress.sysTypeName;
					}
					return tmpReturnTypeAddress.sysType.ToString();
				}
				string methodName = expressArray[i];
				if(expressArray[i].EndsWith("()"))
				{
					// "Foo()" becomes "Foo"; arguments inside the parentheses keep the segment
					// from matching this test.
					methodName = expressArray[i].Substring(0,expressArray[i].IndexOf('('));
				}
				tmpReturnTypeAddress = SearchMethodByName(returnTypeAddress,methodName);
				if(tmpReturnTypeAddress.sysType == null && tmpReturnTypeAddress.sysTypeName.Equals(string.Empty))
				{
					tmpReturnTypeAddress = SearchPropertyByName(returnTypeAddress, methodName);
				}
				returnTypeAddress = tmpReturnTypeAddress;
				if(returnTypeAddress.sysType == null && returnTypeAddress.sysTypeName.Equals(string.Empty))
				{
					return string.Empty;
				}
			}
			return string.Empty;
		}





		/// <summary>
		/// 根据Handles注释获得事件初始化代码
		/// </summary>
		/// <param name="searchData">查找表达式数据</param>
		/// <param name="statements">初始化代码</param>
		public bool myGetInitializationEventHandler(EvaluationContext searchData, out ArrayList statements)
		{
			// ContextName selects the namespace inside each unit, and ContextKind names the type
			// whose methods are scanned.
			string eventAddress = searchData.ContextName;
			string formName = searchData.ContextKind;
			string methodName = string.Empty;
			string eventHandlerName = string.Empty;
			statements = new ArrayList();
			CodeNamespace cn = null;
			CodeTypeDeclaration ctd = null;
			CodeCompileUnit ccu = null;
			CodeMemberMethod codeMethod;
			string tmpString = string.Empty;
			// Every compile unit is searched, and statements from all matching units accumulate in
			// one list.
			foreach(string fileKey in bestCompileUnit.Keys)
			{
				ccu = bestCompileUnit[fileKey] as CodeCompileUnit;
				if(ccu == null)continue;
				cn = GetCodeNampespaceFromCodeUnit(eventAddress,ccu);
				if(cn == null)continue;
				ctd = GetCodeTypeFromCodeUnit(cn,formName,ccu);
				if(ctd == null)continue;
				// An exception abandons the remaining members of this unit only. Statements added
				// earlier are kept, and the loop moves to the next unit.
				try
				{
					foreach(CodeTypeMember codeTypeMember in ctd.Members)
					{
						codeMethod = codeTypeMember as CodeMemberMethod;
						if(codeMethod == null)continue;
						if(codeMethod.Comments ==null)continue;
						foreach(CodeCommentStatement c in codeMethod.Comments)
						{
							tmpString = c.Comment.Text;
							// Each comment on each method produces one statement. The "handles "
							// prefix test is case-insensitive, while Replace only removes the
							// lowercase form.
							if(tmpString.ToLower().StartsWith("handles "))
							{
								tmpString = tmpString.Replace("handles ","");
							}
							if(tmpString.ToLower().StartsWith("handles "))
							{
								tmpString = tmpString.Replace("handles ","");
							}
							// With a resolved handler type, the line is "\t\t\t<type>.<method>\n".
							// Otherwise EventHandlerClassCreation builds it from the expression
							// and method name.
							methodName = GetEventHandlerByExpress(searchData,tmpString);
							if(methodName.Length != 0)
							{
								eventHandlerName = "\t\t\t"+GetEventHandlerByExpress(searchData,tmpString)
									+"."+codeMethod.Name+"\n";
							}
							else
							{
								eventHandlerName = EventHandlerClassCreation(tmpString,codeMethod.Name)+"\n";
							}
							// Example: the comment "handles Button1.Click" on Button1_Click, with
							// handler type System.EventHandler, yields
							// "Button1.Click\t\t\t\t\tSystem.EventHandler.Button1_Click\n".
							statements.Add(tmpString + "\t\t" + eventHandlerName);
						}
					}
				}
				catch(Exception){}
			}
			return statements.Count>0;
		}


		/// <summary>
		/// 将EXPRESS数据返回为分晰后数据
		///  如：GetText1.text 将转化为 GetText1,text
		/// </summary>
		/// <param name="isSubFixed">
		/// 指出是否对表达式运哪额了转替后的表达式</param>
		private string[] FixArrayExpressBydot(EvaluationContext typeSearchData, string Express,out bool isSubFixed)
		{
			// Each flag marks being inside {}, [] or (). They are booleans, not depth counters, so
			// the first closing character clears a flag even when brackets are nested.
			bool isSubFixedArray = false;
			bool isSubFixedPram = false;
			bool isSubFixedIndex = false;
			StringBuilder outMethodName= new StringBuilder();
			StringBuilder idx = new StringBuilder();
			ArrayList returnMethodArray = new ArrayList();
			StringBuilder retMethod = new StringBuilder();
			EvaluationContext outTypeSerachData;
			EvaluationContext outIdxTypeSerachData;
			string outIdxName = string.Empty;
			char chArray;
			isSubFixed = false;
			for(int i=0;i<Express.Length;i++)
			{
				chArray = Express[i];
				// A dot ends the current segment only outside all three bracket kinds.
				// "GetText1.text" gives {"GetText1","text"}.
				if(chArray.Equals('.') && !isSubFixedIndex && !isSubFixedArray && !isSubFixedPram)
				{
					returnMethodArray.Add(retMethod.ToString());
					retMethod = new StringBuilder();
					continue;
				}
				if(chArray.Equals('{'))
				{
					isSubFixedIndex = true;
				}
				if(chArray.Equals('}'))
				{
					isSubFixedIndex = false;
				}
				if(chArray.Equals('['))
				{
					// outMethodName collects from the "[" itself, which Remove(0,1) strips before
					// the lookup.
					outMethodName = new StringBuilder();
					isSubFixedArray = true;
				}
				if(chArray.Equals(']'))
				{
					isSubFixedArray = false;
					// Only bracket contents containing ".item" (case-sensitive) are resolved. A
					// copy of the context is used, so the nested lookup cannot change the caller's
					// context.
					if(outMethodName.ToString().IndexOf(".item") >= 0)
					{
						outTypeSerachData = new EvaluationContext();
						string outMethName = string.Empty;
						outTypeSerachData.Expression = outMethodName.ToString().Remove(0,1);
						outTypeSerachData.Namespace = typeSearchData.Namespace;
						outTypeSerachData.IsQualified = typeSearchData.IsQualified;
						outTypeSerachData.ContextFlags = typeSearchData.ContextFlags;
						outTypeSerachData.ContextName = typeSearchData.ContextName;
						outTypeSerachData.ContextKind = typeSearchData.ContextKind;
						outTypeSerachData.Imports = typeSearchData.Imports;
						if(myCheckFieldIsMethod(ref outTypeSerachData, out outMethName))
						{
							// The bracket contents seen so far in the current segment are replaced
							// by "this" plus the rewritten form. The closing "]" is appended
							// afterwards.
							retMethod = retMethod.Replace(outMethodName.ToString(), "this" + outMethName);
							isSubFixed = true;
						}
					}
				}
				if(chArray.Equals('('))
				{
					idx = new StringBuilder();
					isSubFixedPram = true;
				}
				if(chArray.Equals(')'))
				{
					isSubFixedPram = false;
					if(idx.ToString().IndexOf(".item") >= 0)
					{
						outIdxTypeSerachData = new EvaluationContext();
						outIdxName = string.Empty;
						outIdxTypeSerachData.Expression = idx.ToString().Remove(0,1);
						outIdxTypeSerachData.Namespace = typeSearchData.Namespace;
						// Unlike the bracket case, the parenthesis lookup always runs unqualified,
						// so FixExpressIfMethod never marks it resolved or sets its Method.
						outIdxTypeSerachData.IsQualified = false;
						outIdxTypeSerachData.ContextFlags = typeSearchData.ContextFlags;
						outIdxTypeSerachData.ContextName = typeSearchData.ContextName;
						outIdxTypeSerachData.ContextKind = typeSearchData.ContextKind;
						outIdxTypeSerachData.Imports = typeSearchData.Imports;
						if(myCheckFieldIsMethod(ref outIdxTypeSerachData, out outIdxName))
						{
							retMethod = retMethod.Replace(idx.ToString(),"this"+ outIdxName);
							isSubFixed = true;
						}
					}
				}
				// Opening characters are captured because their flag is set before this point.
				// Closing characters are not, because their flag was already cleared.
				if(isSubFixedPram)
				{
					idx.Append(Express[i]);
				}
				if(isSubFixedArray)
				{
					outMethodName.Append(Express[i]);
				}
				retMethod.Append(Express[i]);
			}
			// A trailing empty segment is dropped: "a." gives {"a"}, and an empty expression gives
			// an empty array.
			if(retMethod.Length>0)
			{
				returnMethodArray.Add(retMethod.ToString());
			}
			return  (string[])returnMethodArray.ToArray(typeof(String));
		}

		/// <summary>
		/// 检查该字域是否是函数
		/// </summary>
		public bool myCheckFieldIsMethod(ref EvaluationContext searchData, out string fixExpress)
		{
			bool isMethod = false;
			bool isSubFixed = false;
			string tmpFileName = string.Empty;
			string[] expressArray = null;
			string inExpress = searchData.Expression;
			fixExpress = string.Empty;
			// The shared searcher takes this context's imports before any lookup in this call.
			typeNameSearch.ImportList = searchData.Imports ;
			if(searchData.Expression.ToLower().StartsWith("me."))
			{
				string namespaceName = GetNamespaceFromString(searchData.Expression);
				string expressInNameSpace = GetSystemTypeFromString(searchData.Expression);
				return FixExpressIfMethod(namespaceName, ref searchData, new string[]{namespaceName, expressInNameSpace}, ref fixExpress);
			}
			// The "this." prefix (case-sensitive) is stripped for the lookup but kept at the front
			// of fixExpress, so FixExpressIfMethod appends after it.
			if(searchData.Expression.StartsWith("this."))
			{
				inExpress = searchData.Expression.Remove(0,5);
				fixExpress = fixExpress+"this.";
			}
			expressArray = FixArrayExpressBydot(searchData,inExpress,out isSubFixed);
			// A rewritten bracket or parenthesis sub-expression already counts as a method access.
			if(isSubFixed)
			{
				fixExpress = string.Join(".", expressArray);
				isMethod = true;
			}
			if(inExpress == null || inExpress.Length == 0)
			{
				return false;
			}
			if(bestCompileUnit.Contains(searchData.Namespace))
			{
				CodeCompileUnit bestCompileUnit_tmp = null;
				bestCompileUnit_tmp = bestCompileUnit[searchData.Namespace] as CodeCompileUnit;
				tmpFileName  = GetTypeFromCodeUnit(searchData,bestCompileUnit_tmp, expressArray[0].ToString());
			}
			// The imports fallback runs only when GetTypeFromCodeUnit returned null. If no unit
			// matches the namespace, the empty name goes to FixExpressIfMethod instead.
			if(tmpFileName != null)
			{
				isMethod = FixExpressIfMethod(tmpFileName, ref searchData, expressArray, ref fixExpress) || isSubFixed;
				if(!isMethod)
				{
					// When nothing is a method, fixExpress reverts to the untouched original
					// expression.
					fixExpress = searchData.Expression;
				}
				return isMethod;
			}
			if(searchData.Imports == null)
			{
				return isMethod;
			}
			// Imports are tried in order. The first whose qualified name gives any result decides
			// the answer, using the first result as a Type.
			foreach (string s in searchData.Imports)
			{
				typeNameSearch.SearchType = s + "." + expressArray[0].ToString();
				typeNameSearch.PerformTask();
				if (typeNameSearch.ResultList != null)
				{
					if (typeNameSearch.ResultList.Count > 0)
					{
						isMethod = FixExpressIfMethod((typeNameSearch.ResultList[0] as Type).ToString(),
										   ref searchData,
										   expressArray, ref fixExpress) || isSubFixed;
						if(!isMethod)
						{
							fixExpress = searchData.Expression;
						}
						return isMethod;
					}
				}
			}
			return isMethod;
		}

		/// <summary>
		/// Appends the segments to any existing fixedExpress, joined by strConverterDotChar.
		/// Returns true when some segment proved to be a method, or a property written as a call.
		/// An unknown starting type returns false and leaves fixedExpress untouched.
		/// </summary>
		protected bool FixExpressIfMethod(string tyeName, ref EvaluationContext SearchData, string[] expressList, ref string fixedExpress)
		{
			bool isFound = false;
			LanguageConverter.ReturnDataType returnTypeAddress;
			LanguageConverter.ReturnDataType tmpReturnTypeAddress;
			// IsQualified is read once here, because later steps may clear it on SearchData.
			bool isVariable = SearchData.IsQualified;
			returnTypeAddress = SearchTypeByName(tyeName);
			if(returnTypeAddress.sysType == null && returnTypeAddress.sysTypeName.Equals(string.Empty))
			{
				return false;
			}
			if(fixedExpress.Length > 0)
			{
				fixedExpress = fixedExpress + CHConstVariable.strConverterDotChar + expressList[0];
			}
			else
			{
				fixedExpress = expressList[0];
			}
			// A single segment in a qualified context is treated as a resolved variable.
			if(expressList.Length == 1 && isVariable)
			{
				SearchData.Resolved = true;
				SearchData.IsQualified = false;
				return true;
			}
			for(int i = 1; i < expressList.Length; i++)
			{
				fixedExpress = fixedExpress + CHConstVariable.strConverterDotChar + expressList[i];
				if(expressList[i].EndsWith("()"))
				{
					string methodName = expressList[i].Substring(0, expressList[i].IndexOf('('));
					tmpReturnTypeAddress = SearchMethodByName(returnTypeAddress, methodName);
					if(tmpReturnTypeAddress.sysType == null && tmpReturnTypeAddress.sysTypeName.Equals(string.Empty))
					{
						tmpReturnTypeAddress = SearchPropertyByName(returnTypeAddress, methodName);
						if(tmpReturnTypeAddress.sysType != null || !tmpReturnTypeAddress.sysTypeName.Equals(string.Empty))
						{
							// A positive count removes that many trailing characters from
							// fixedExpress. Otherwise ModifyMethodToProperty rewrites the call as
							// a property access.
							int idxCount = CheckIsEmptyParameter(expressList[i]);
							if(idxCount > 0)
							{
								fixedExpress = fixedExpress.Remove(fixedExpress.Length - idxCount, idxCount);
							}
							else
							{
								fixedExpress = ModifyMethodToProperty(fixedExpress);
							}
							isFound = true;
						}
						// A property whose type implements ICollection continues the walk through
						// its "IEnumerator" property.
						if(tmpReturnTypeAddress.sysType != null && tmpReturnTypeAddress.sysType.GetInterface("ICollection") != null)
						{
							tmpReturnTypeAddress = SearchPropertyByName(tmpReturnTypeAddress, "IEnumerator");
						}
					}
				}
				else
				{
					tmpReturnTypeAddress = SearchMethodByName(returnTypeAddress, expressList[i]);
					if(tmpReturnTypeAddress.sysType != null || !tmpReturnTypeAddress.sysTypeName.Equals(string.Empty))
					{
						// The last segment in a qualified context stores the MethodInfo and
						// returns only what earlier segments found.
						if(i == expressList.Length-1 && isVariable)
						{
							SearchData.Method = tmpReturnTypeAddress.FoundMethodInfo;
							return isFound;
						}
						isFound = true;
						// A matched method gets a trailing separator. If it is the last segment,
						// the walk ends with true.
						fixedExpress = fixedExpress + CHConstVariable.strConverterDotChar;
						if(i == expressList.Length-1)
						{
							return isFound;
						}
					}
					else
					{
						tmpReturnTypeAddress = SearchPropertyByName(returnTypeAddress, expressList[i]);
						if(i == expressList.Length-1 && isVariable &&
						   (tmpReturnTypeAddress.sysType != null || !tmpReturnTypeAddress.sysTypeName.Equals(string.Empty)))
						{
							SearchData.Resolved = true;
							SearchData.IsQualified = false;
						}
					}
				}
				// The type found at this step becomes the starting type for the next segment, and
				// a failed lookup ends the walk with false.
				returnTypeAddress = tmpReturnTypeAddress;
				if(returnTypeAddress.sysType == null && returnTypeAddress.sysTypeName.Equals(string.Empty))
				{
					return false;
				}
			}
			return isFound;
		}

		/// <summary>
		/// The test is a case-insensitive match against the class names gathered by
		/// myAddClassNameHandler.
		/// </summary>
		private bool myCheckFieldIsClass(string fieldName)
		{
			foreach(object className in m_arrayClassList)
			{
				if(string.Compare(fieldName,className.ToString(),true)==0)
				{
					return true;
				}
			}
			return false;
		}

		private void myAddClassNameHandler(string className)
		{
			// Duplicates are not checked, so the same name can be added more than once.
			m_arrayClassList.Add(className);
		}

		private ArrayList GetProjectImports()
		{
			return new ArrayList();
		}

		/// <summary>
		/// Any result counts as a class. The lookup uses whatever ImportList the last caller left
		/// on the shared searcher.
		/// </summary>
		private bool myCheckExpressIsClass(string Express)
		{
			typeNameSearch.SearchType = Express;
			typeNameSearch.PerformTask();
			if(typeNameSearch.ResultList != null)
			{
				if(typeNameSearch.ResultList.Count > 0)
				{
					return true;
				}
			}
			return false;
		}
	}
}
