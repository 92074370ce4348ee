/*
 * Holds the base class for language converters. Its helpers resolve names found in converted
 * source either to runtime reflection types or to declarations inside the CodeDOM compile units
 * stored in bestCompileUnit. A lookup usually starts with SearchTypeByName, which yields a
 * ReturnDataType, and then chains through SearchMethodByName, SearchPropertyByName or
 * SearchEventHandlerByName, each taking the previous result and returning the next one. The shared
 * typeNameSearch task and the CodeDOM walkers (namespace, then type, then member) are the two
 * sources every step falls back on. Small string helpers split dotted names and rewrite call text,
 * and EventHandlerClassCreation maps event names to delegate construction text.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Text;
using System.CodeDom.Compiler;
using System.Collections;
using System.Windows.Forms;
using Spire.TransKing.SearchType;
using System.Reflection;
using Spire.TransKing;

namespace Spire.TransKing.Project.Converter
{
    #region Converter Class

    /// <summary>
    /// Language converter base class
    /// </summary>
	public class LanguageConverter
	{
		#region Properties and Some Variables
        //--------------------- Properties and some variables ---------------

        public VBCSMessageHandler myVBCSMessageHandler;

        // Property : each converter should maintain its target language name
        public virtual string TargetLanguageName
        {
            // The base converter has no target language, so it returns an empty string; each
            // concrete converter overrides this with its own language name.
            get{ return string.Empty; }
        }

        // List for class handled
        protected ArrayList m_arrayClassList = new ArrayList();
        // Table for full parser information
        protected System.Collections.Hashtable projectParsers;

        // List for fields used in class
        protected System.Collections.Hashtable    fieldListTable           = new System.Collections.Hashtable();
        // Compile units by name
        public Hashtable                          bestCompileUnit;
        // Log buffer
        protected StringBuilder                   conversionLog;
        // SearchType Task
        internal Spire.TransKing.SearchType.TypeNameSearchTask     typeNameSearch = new Spire.TransKing.SearchType.TypeNameSearchTask();
        // If it has already extended the Main method
        protected bool                            hasExtendMainMethod = false;
        #endregion

        /// <summary>
        /// Carries a resolved type in one of two forms: sysType when a runtime Type was found, or
        /// sysTypeName when the type exists only as a CodeDOM declaration. The Search* methods that
        /// clear one field when they set the other keep at most one of the two filled, and callers
        /// test sysType first.
        /// </summary>
        public struct ReturnDataType
        {
            public Type sysType;
            /// <summary>
            /// Either a dotted CodeDOM type name or a simple type name, depending on which Search*
            /// method produced it; string.Empty means nothing was resolved in CodeDOM.
            /// </summary>
            public string sysTypeName;
            /// <summary>
            /// Only SearchMethodByName sets this, so it stays null on results from the type,
            /// property and event searches.
            /// </summary>
            public MethodBase FoundMethodInfo;
        }

        /// <summary>
        /// Callback signature for reporting a message of some kind against a file and line number.
        /// </summary>
        public delegate void VBCSMessageHandler(int msgType, string FileName, int LineNo, string Message);

		/// <summary>
		/// Looks up an event declared on the CodeDOM type named by searchData.ContextKind, in the
		/// namespace named by searchData.ContextName. It returns the event's name as declared, or
		/// null when the namespace, the type or the event is not found.
		/// </summary>
		protected string GetDelegateFromCodeUnit(Spire.VBParser.EvaluationContext searchData, CodeCompileUnit codeCompileUnit, string findName)
		{
            CodeNamespace codeNamespace = GetCodeNampespaceFromCodeUnit(searchData.ContextName, codeCompileUnit);
            if (codeNamespace != null)
            {
                CodeTypeDeclaration codeType = GetCodeTypeFromCodeUnit( codeNamespace, searchData.ContextKind, codeCompileUnit );
                if (codeType != null)
                {
                    foreach(CodeTypeMember curMember in codeType.Members )
                    {
                        CodeMemberEvent curDelegate = curMember as CodeMemberEvent;
                        if( curDelegate != null )
                        {
                            // The comparison ignores case, so a lookup for "click" against a
                            // declared "Click" event returns "Click", which gives the caller the
                            // declared spelling.
                            if (findName.ToLower().Equals(curDelegate.Name.ToLower()))
                            {
                                return curDelegate.Name;
                            }
                        }
                    }
                    return null;
                }
                return null;
            }
            else
                return null;
		}

		// search the code for method and return the return type
        protected string GetTypeFromCodeUnit(Spire.VBParser.EvaluationContext searchData, CodeCompileUnit codeCompileUnit, string findName)
        {
            // Resolves findName within the type given by ContextName and ContextKind, returning a
            // type name string, or null when the namespace, the type or the member cannot be
            // found.
            CodeNamespace codeNamespace = GetCodeNampespaceFromCodeUnit(searchData.ContextName, codeCompileUnit);
            if (codeNamespace == null)
                return null;
            CodeTypeDeclaration codeType = GetCodeTypeFromCodeUnit(codeNamespace, searchData.ContextKind, codeCompileUnit);
            if (codeType == null)
                return null;

            // search the method
            if (!searchData.ContextFlags.Equals(string.Empty))
            {
                // A non-empty ContextFlags is treated as a method name. Every method with exactly
                // that name is checked, so across overloads the first one whose UserData has a key
                // equal to findName wins, and the value stored under that key is returned as text.
                foreach (CodeTypeMember curMember in codeType.Members)
                {
                    CodeMemberMethod curMethod = curMember as CodeMemberMethod;
                    if (curMethod != null)
                    {
                        if (searchData.ContextFlags.Equals(curMethod.Name))
                        {
                            foreach (string str in curMethod.UserData.Keys)
                            {
                                if (str.Equals(findName))
                                    return curMethod.UserData[str].ToString();                                    
                            }
                        }
                    }
                }
            }
            // This runs when the method search found nothing or was not attempted. Properties and
            // fields are checked in declaration order with exact, case-sensitive names, so the
            // first member named findName supplies its type's BaseType.
            foreach (CodeTypeMember curMember in codeType.Members)
            {
                    if (curMember as CodeMemberProperty != null)
                    {
                        if (((CodeMemberProperty)curMember).Name.Equals(findName))
                        {
                            return ((CodeMemberProperty)curMember).Type.BaseType;
                        }
                    }
                    else if (curMember as CodeMemberField != null)
                    {
                        if (((CodeMemberField)curMember).Name.Equals(findName))
                        {
                            return ((CodeMemberField)curMember).Type.BaseType;
                        }
                    }
            }
            return null;
        }

        #region Studying CodeDom
        //---------------------- Get some specify information from CodeCompileUnit ----------------
        protected CodeNamespace GetCodeNampespaceFromCodeUnit( string Namespace, CodeCompileUnit codeCompileUnit )
        {
            CodeNamespace curNamespace;
            CodeNamespace theNamespace = null;
            // Returns the first namespace in declaration order whose name equals Namespace
            // exactly. When Namespace is empty, a namespace with the fixed fallback name also
            // matches, so an unqualified type is found there even though its own namespace name
            // differs. A null Namespace throws at the Length check as soon as the first namespace
            // fails to match.
            foreach( CodeNamespace codeNamespace in codeCompileUnit.Namespaces )
            {
                curNamespace = codeNamespace;
                if ( curNamespace.Name.Equals( Namespace ) ) 
                {
                    // namespace fit
                    theNamespace = curNamespace;
                    break;
                }
                //second search, Main method is in the first name space already, no name space
                if ( Namespace.Length == 0 )
                    if ( curNamespace.Name.Equals( "TransformationKing" ) )
                    {
                        // namespace fit
                        theNamespace = curNamespace;
                        break;
                    }
            }
            return theNamespace;
        }

        /// <summary>
        /// Returns the first type in the namespace whose name matches typeName exactly and
        /// case-sensitively, or null if none does.
        /// </summary>
        protected CodeTypeDeclaration GetCodeTypeFromCodeUnit(CodeNamespace codeNamespace, string typeName, CodeCompileUnit codeCompileUnit)
        {
            CodeTypeDeclaration curType;
            CodeTypeDeclaration theType = null;
            foreach (CodeTypeDeclaration codeType in codeNamespace.Types)
            {
                curType = codeType;
                if ( curType.Name.Equals(typeName) )
                {
                    theType = curType;
                    break;
                }
            }
            return theType;

        }

        /// <summary>
        /// Searches every compile unit in bestCompileUnit for the type. That table must be assigned
        /// before this is called, because enumerating a null table throws.
        /// </summary>
        protected CodeTypeDeclaration GetCodeTypeFromCodeUnit(string codeNamespace, string typeName)
        {
            CodeCompileUnit cuResult = null;
            // Hashtable enumeration order is unspecified, so if several compile units declare the
            // same namespace and type, which declaration is returned is not fixed.
            foreach ( string name in bestCompileUnit.Keys )
            {
                if (bestCompileUnit.Contains(name))
                    cuResult = bestCompileUnit[name] as CodeCompileUnit;
                if (cuResult == null)
                    continue;
                CodeNamespace theNamespace = GetCodeNampespaceFromCodeUnit(codeNamespace, cuResult);
                if (theNamespace != null)
                {
                    CodeTypeDeclaration theType = GetCodeTypeFromCodeUnit(theNamespace, typeName, cuResult);
                    if (theType != null)
                    {
                        return theType;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the return type's BaseType text for the first method named methodName, so when
        /// overloads exist, the one declared first decides.
        /// </summary>
        protected string GetCodeMethodFromCodeUnit(string codeNamespace, string typeName, string methodName)
        {
            CodeTypeDeclaration codeType = GetCodeTypeFromCodeUnit( codeNamespace, typeName );
            string returnValue;
            if ( codeType != null )
            {
                foreach ( CodeTypeMember curMember in codeType.Members )
                {
                    CodeMemberMethod curMethod = curMember as CodeMemberMethod;
                    if ( curMethod != null )
                    {
                        if ( curMethod.Name.Equals( methodName ) )
                        {
                            returnValue = curMethod.ReturnType.BaseType;
                            return returnValue;
                        }
                    }
                }
                // Unlike GetTypeFromCodeUnit, this returns string.Empty rather than null when the
                // method is missing, and SearchMethodByName relies on that when it compares
                // against string.Empty.
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Despite the parameter name, methodName is the member name to find. It may name a field
        /// or a property.
        /// </summary>
        protected string GetCodePropertyFromCodeUnit(string codeNamespace, string typeName, string methodName)
        {
            CodeTypeDeclaration codeType = GetCodeTypeFromCodeUnit( codeNamespace, typeName );
            string returnValue;

            if ( codeType != null )
            {
                foreach ( CodeTypeMember curMember in codeType.Members )
                {
                    // Fields are searched in a full pass before any property, so if a field and a
                    // property share the name, the field's type is returned.
                    if ( curMember as CodeMemberField != null )
                    {
                        if ( ( curMember as CodeMemberField).Name.Equals( methodName ) )
                        {
                           returnValue = ( curMember as CodeMemberField).Type.BaseType;
                           return returnValue;
                        }
                    }
                }
                // Reached only when no field matched. A missing property, like a missing type,
                // yields string.Empty.
                foreach ( CodeTypeMember curMember in codeType.Members )
                {
                    if ( curMember as CodeMemberProperty != null )
                    {
                        if ( ( curMember as CodeMemberProperty).Name.Equals( methodName ) )
                        {
                            returnValue = ( curMember as CodeMemberProperty).Type.BaseType;
                            return returnValue;
                        }
                    }
                }
                return string.Empty;
            }
            else
            {
                return string.Empty;
            }

        }

		#endregion


        #region Function bodies that modify syntax
        /// <summary>
        /// Returns how many characters run from an opening parenthesis through the final ")" when
        /// only whitespace lies between them, and 0 otherwise. For example, "Foo()" gives 2 and
        /// "Foo( )" gives 3, while "Foo(x)" gives 0.
        /// </summary>
        protected int CheckIsEmptyParameter( string express )
        {
            int i;
            int count = 0;
            char curChar;
            // The count starts at 1 for the closing parenthesis, and each examined character adds
            // one before it is tested.
            if ( express.EndsWith(")") )
            {
                count++;
                // The loop stops before index 0, so text whose "(" sits at index 0, such as "()",
                // is never matched and returns 0.
                for ( i = express.Length - 2; i > 0; i-- )
                {
                    count++;
                    curChar = express[i];
                    if ( Char.IsWhiteSpace( curChar ) )
                        continue;
                    if ( curChar.Equals( '(' ) )
                        return count;
                    else
                        return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Turns a call written with parentheses into an indexer written with brackets, so
        /// "Item(1)" becomes "Item[1]".
        /// </summary>
        protected string ModifyMethodToProperty( string express )
        {
            int i;
            char curChar;
            StringBuilder builder = new StringBuilder(express);
            if ( express.EndsWith(")") )
            {
                // The final ")" is always the one replaced. The opening bracket is the nearest "("
                // found scanning backwards from just before it.
                builder.Replace(')', ']', builder.Length - 1, 1);
                // The scan reaches index 0, so a "(" at the very start is also converted.
                for ( i = express.Length - 2; i >= 0; i-- )
                {
                    curChar = express[i];
                    if ( curChar.Equals( '(' ) )
                    {
                        builder.Replace('(', '[', i , 1);
                        return builder.ToString();
                    }
                }
                // Without any "(", the partly edited builder is discarded and the input is
                // returned unchanged.
                return express;
            }
            else
            {
                return express;
            }            
        }

        /// <summary>
        /// Returns everything before the last dot, so "Ns.Sub.Form1" gives "Ns.Sub". A name without
        /// a dot, or whose only dot is at index 0, gives string.Empty.
        /// </summary>
        protected string GetNamespaceFromString( string typeName )
        {
            int lastDotPosition;
            lastDotPosition = typeName.LastIndexOf(".");
            // Only a dot at index 1 or later counts, so ".Form1" yields an empty namespace.
            if (lastDotPosition > 0)
                return typeName.Substring(0, lastDotPosition);
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the part after the last dot, the counterpart of GetNamespaceFromString:
        /// "Ns.Sub.Form1" gives "Form1", and "Form1" comes back unchanged.
        /// </summary>
        protected string GetSystemTypeFromString( string typeName )
        {
            int interstion = 1;
            int lastDotPosition;
            lastDotPosition = typeName.LastIndexOf(".");
            // A leading dot at index 0 fails this test, so ".Form1" is returned whole, dot
            // included.
            if (lastDotPosition > 0)
                return typeName.Substring(lastDotPosition + interstion);
            else
                return typeName;

        }

        //--------------------- SearchTypeTask Call and get the result --------------------
        protected Type SearchTypeBaseType( string typeName )
        {
            string ResultType = string.Empty; // default is string
            string namespaceStr;
            string methodTypeStr;
            CodeTypeDeclaration codeType;


            // The dotted name is split at its last dot into a namespace and a simple type name,
            // which are then looked up across all compile units.
            namespaceStr = GetNamespaceFromString(typeName);
            methodTypeStr = GetSystemTypeFromString(typeName);
            codeType = GetCodeTypeFromCodeUnit( namespaceStr, methodTypeStr );

            if ( ( codeType != null ) && ( codeType.BaseTypes.Count > 0 ) )
            {
                string result = codeType.BaseTypes[0].BaseType;
                return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Resolves a type name to a runtime Type through typeNameSearch, or failing that to a
        /// CodeDOM declaration. When neither exists, the result has a null sysType and an empty
        /// sysTypeName.
        /// </summary>
        protected ReturnDataType SearchTypeByName( string typeName )
        {
            ReturnDataType Result = new ReturnDataType();
            Result.sysType = null;
            Result.sysTypeName = string.Empty; // default is string
            string namespaceStr;
            string methodTypeStr;
            CodeTypeDeclaration codeType;

            //First search in the cache with the typeName
            typeNameSearch.SearchType = typeName;
            // typeNameSearch is shared state: SearchType is set, PerformTask runs, and ResultList
            // must be read before another search overwrites SearchType. Only the first result
            // entry is used.
            typeNameSearch.PerformTask();
            if (typeNameSearch.ResultList != null)
            {
                if ( typeNameSearch.ResultList.Count > 0 )
                {
                    Result.sysType = typeNameSearch.ResultList[0] as Type;
                    return Result;
                }
            }

            // Reached only when the task produced no runtime type; the compile units are then
            // searched using the namespace and simple name taken from the dotted name.
            namespaceStr = GetNamespaceFromString(typeName);
            methodTypeStr = GetSystemTypeFromString(typeName);
            codeType = GetCodeTypeFromCodeUnit( namespaceStr, methodTypeStr );

            if ( codeType != null )
            {
                typeNameSearch.SearchType = typeName;
                typeNameSearch.PerformTask();
                if ( typeNameSearch.ResultList != null && typeNameSearch.ResultList.Count > 0 )
                {
                    Result.sysType = typeNameSearch.ResultList[0] as Type;
                }
                else
                {
                    // Only the declaration's simple name is stored. A later SearchMethodByName on
                    // this result therefore splits out an empty namespace, which
                    // GetCodeNampespaceFromCodeUnit matches to an unnamed namespace or the fixed
                    // fallback one.
                    Result.sysTypeName = codeType.Name;
                }
            }
            
            return Result;
        }

        /// <summary>
        /// Gives the type a call produces. A method yields its return type, and a constructor
        /// yields the type it was reflected from, so a "new X(...)" call resolves to X. Any other
        /// MethodBase gives null.
        /// </summary>
        private Type GetReturnTypeFromMethodBase( MethodBase methodBase )
        {
            MethodInfo methodInfo = methodBase as MethodInfo;
            ConstructorInfo constructorInfo = methodBase as ConstructorInfo;
            if ( methodInfo != null )
                return methodInfo.ReturnType;
            if ( constructorInfo != null )
                return constructorInfo.ReflectedType;
            return null;
        }

        /// <summary>
        /// Resolves the type returned by calling methodName on the type in Searchdata, which lets a
        /// caller walk a chain such as a.B().C() one member at a time.
        /// </summary>
        protected ReturnDataType SearchMethodByName( ReturnDataType Searchdata, string methodName )
        {
            ReturnDataType Result = new ReturnDataType();
            Result.sysType = null;
            Result.sysTypeName = string.Empty;

            // With a runtime type, reflection through TypeFinder decides. The matching MethodBase
            // is kept in FoundMethodInfo, and a miss returns a result with a null sysType and an
            // empty sysTypeName.
            if ( Searchdata.sysType != null)
            {
                MethodBase mB = TypeFinder.TypeContainsMethod( Searchdata.sysType, methodName );
                if ( mB != null)
                {
                    Result.sysType = GetReturnTypeFromMethodBase( mB );
                    Result.FoundMethodInfo = mB;
                    return Result;
                }
                else
                    return Result; //method not found
            }
            else
            {
                string nameSpaceString;
                string methodTypeString;
                nameSpaceString = GetNamespaceFromString(Searchdata.sysTypeName);
                methodTypeString = GetSystemTypeFromString(Searchdata.sysTypeName);

                // Without a runtime type, sysTypeName is split and the CodeDOM method's declared
                // return type name is read. For example, "Ns.Sub.Form1" with "Load" looks up type
                // "Form1" in namespace "Ns.Sub".
                Result.sysTypeName = GetCodeMethodFromCodeUnit( nameSpaceString, methodTypeString, methodName );

                // A declared return type name is then tried against typeNameSearch to see whether
                // it is a runtime type, so the next step in a chain can use reflection.
                if ( !Result.sysTypeName.Equals(string.Empty) )
                {
                    //Then search the return type in the cache
                    typeNameSearch.SearchType = Result.sysTypeName;
                    typeNameSearch.PerformTask();
                    if (typeNameSearch.ResultList != null)
                    {
                        if ( typeNameSearch.ResultList.Count > 0 )
                        {
                            Result.sysType = typeNameSearch.ResultList[0] as Type;
                            // sysTypeName is cleared when a runtime type is found, so only one of
                            // the two fields is filled; otherwise the CodeDOM name stays for the
                            // next lookup.
                            Result.sysTypeName = string.Empty;
                        }
                    }
                }
                return Result;
            }

        }

        /// <summary>
        /// Mirrors SearchMethodByName for properties, but never sets FoundMethodInfo. With a
        /// runtime type it returns the property's PropertyType.
        /// </summary>
        protected ReturnDataType SearchPropertyByName( ReturnDataType sysType, string methodName )
        {
            ReturnDataType Result = new ReturnDataType();
            Result.sysType = null;
            Result.sysTypeName = string.Empty;

            if ( sysType.sysType != null)
            {
                // A null result from TypeFinder leaves both fields empty, and callers read that as
                // "not found".
                PropertyInfo pI = TypeFinder.TypeContainsProperty( sysType.sysType, methodName );
                if ( pI != null)
                {
                    Result.sysType = pI.PropertyType;
                    return Result;
                }
                else
                    return Result; //property not found
            }
            else
            {
                string nameSpaceString;
                string methodTypeString;
                nameSpaceString = GetNamespaceFromString(sysType.sysTypeName);
                methodTypeString = GetSystemTypeFromString(sysType.sysTypeName);

                // In the CodeDOM path a field of that name takes precedence over a property,
                // because GetCodePropertyFromCodeUnit scans fields first.
                Result.sysTypeName = GetCodePropertyFromCodeUnit( nameSpaceString, methodTypeString, methodName );

                if ( !Result.sysTypeName.Equals(string.Empty) )
                {
                    //Then search the property type in the cache
                    typeNameSearch.SearchType = Result.sysTypeName;
                    typeNameSearch.PerformTask();
                    if (typeNameSearch.ResultList != null)
                    {
                        if ( typeNameSearch.ResultList.Count > 0 )
                        {
                            Result.sysType = typeNameSearch.ResultList[0] as Type;
                            Result.sysTypeName = string.Empty;
                        }
                    }
                }
                return Result;
            }

        }

        // build the event handler creation expression for an event name
        protected string EventHandlerClassCreation( string eventName, string eventHandler )
        {
            string returnValue;
            try
            {
                // The name is upper-cased invariantly, then the text after the last dot is kept,
                // so "frm.FormLoad" and "FORMLOAD" hit the same case. The result is
                // delegate-construction text without "new", such as "System.EventHandler(h)".
                eventName = GetSystemTypeFromString( eventName.ToUpperInvariant() );
                switch (eventName)
                {
                    case ("ABORT"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("AFTERRESIZE"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("AFTERTEXT"): 
                        returnValue = "C1.Win.C1TrueDBGrid.AfterTextEventHandler(" + eventHandler + ")";
                        break;
                    case ("AFTERACTIVATEFORM"): 
                        returnValue = "Spire.Framework.XP.Server.Connection.ActivateFormEventHandler(" + eventHandler + ")";
                        break;
                    case ("BEFORESEARCH"): 
                        returnValue = "Spire.Components.Wrapper.GridEventHandler(" + eventHandler + ")";
                        break;
                    case ("BORDERSTYLECHANGED"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("CANCEL"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("DATASOURCECHANGED"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("ENTER"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("ERROR"): 
                        returnValue = "System.Windows.Forms.ErrorEventHandler(" + eventHandler + ")";
                        break;
                    case ("ERRORINFO"): 
                        returnValue = "System.Windows.Forms.ErrorEventHandler(" + eventHandler + ")";
                        break;
                    case ("ERRORSINGLECOLUMN"): 
                        returnValue = "C1.Win.C1TrueDBGrid.ErrorEventHandler(" + eventHandler + ")";
                        break;
                    case ("EXIT"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FILLCELL"):
                        returnValue = "C1.Win.C1TrueDBGrid.FillCellEventHandler(" + eventHandler + ")";
                        break;
                    case ("FIRSTROWCHANGED"): 
                        returnValue = "C1.Win.C1TrueDBGrid.FirstRowChangedEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMACTIVATED"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMCLOSED"): 
                        returnValue = "Form.FormClosedEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMCLOSING"): 
                        returnValue = "System.Windows.Forms.FormClosingEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMDEACTIVATE"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMLOAD"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMRESIZE"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMKEYDOWN"): 
                        returnValue = "System.Windows.Forms.KeyEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMKEYUP"): 
                        returnValue = "System.Windows.Forms.KeyEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMPAINT"): 
                        returnValue = "System.Windows.Forms.PaintEventHandler(" + eventHandler + ")";
                        break;
                    case ("GOTFOCUS"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("INITIALIZE"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("ITEMTOOLTIPPING"):
                        returnValue = "Spire.Components.Wrapper.ItemTooltippingEventHandler(" + eventHandler + ")";
                        break;
                    case ("KEYDOWN"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("KEYUP"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("LOADDATASET"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("LOSTFOCUS"): 
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("MOUSEDOWN"): 
                        returnValue = "System.Windows.Forms.MouseEventHandler(" + eventHandler + ")";
                        break;
                    case ("MOUSEMOVE"):
                        returnValue = "System.Windows.Forms.MouseEventHandler(" + eventHandler + ")";
                        break;
                    case ("MOUSEUP"): 
                        returnValue = "System.Windows.Forms.MouseEventHandler(" + eventHandler + ")";
                        break;
                    case ("PAINT"):
                        returnValue = "System.Windows.Forms.PaintEventHandler(" + eventHandler + ")";
                        break;
                    case ("RESIZED"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("ROWCOLCHANGE"):
                        returnValue = "C1.Win.C1TrueDBGrid.RowColChangeEventHandler(" + eventHandler + ")";
                        break;
                    case ("SCROLLY"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("TEXTCHANGED"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("TIMERTICK"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("UNLOAD"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("UNPARENTING"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("ACTIVATE"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("BEFORECLOSE"):
                        returnValue = "Form.BeforeCloseEventHandler(" + eventHandler + ")";
                        break;
                    case ("BEFOREFORMACTION"):
                        returnValue = "Spire.Framework.XP.FrameworkEvents.BeforeFormActionEventHandler(" + eventHandler + ")";
                        break;
                    case ("BEFOREMENUSHOW"):
                        returnValue = "Spire.NewUI.CustomSQLAssist.BeforeMenuShowEventHandler(" + eventHandler + ")";
                        break;
                    case ("COLUMNCHANGE"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("DEACTIVATE"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("FETCHROWSTYLE"):
                        returnValue = "C1.Win.C1TrueDBGrid.FetchRowStyleEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMDATALOADED"):
                        returnValue = "Spire.Framework.FrameworkEvents.FormDataLoadedEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMINITIALIZED"):
                        returnValue = "Spire.Framework.FrameworkEvents.FormInitializedEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMKEYPRESS"):
                        returnValue = "System.Windows.Forms.KeyPressEventHandler(" + eventHandler + ")";
                        break;
                    case ("FORMSHOW"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("GENERICCRITERIACREATED"):
                        returnValue = "Spire.Framework.XP.GenericCriteriaCreatedEventHandler(" + eventHandler + ")";
                        break;
                    case ("ITEMERROR"):
                        returnValue = "Spire.Components.Wrapper.ItemErrorEventHandler(" + eventHandler + ")";
                        break;
                    case ("KEYPRESS"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("MASKEDTEXTBOXBEFORECHANGE"):
                        returnValue = "Infragistics.Win.UltraWinMaskedEdit.MaskInputHandler(" + eventHandler + ")";
                        break;
                    case ("MOUSEDOUBLECLICK"):
                        returnValue = "System.Windows.Forms.MouseEventHandler(" + eventHandler + ")";
                        break;
                    case ("PROCESSGENERICCRITERIASETTING"):
                        returnValue = "Spire.Framework.XP.ProcessGenericCriteriaSettingEventHandler(" + eventHandler + ")";
                        break;
                    case ("RESIZE"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    case ("SHOW"):
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                    // Any event name not listed falls back to the general System.EventHandler
                    // wrapper.
                    default:
                        returnValue = "System.EventHandler(" + eventHandler + ")";
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception, such as a null eventName failing at ToUpperInvariant, also yields
                // the System.EventHandler wrapper, so the method always returns some text.
                returnValue = "System.EventHandler(" + eventHandler + ")";
            }
            return returnValue;
        }


        /// <summary>
        /// Resolves the delegate type of the event eventName on the type held in sysType, and
        /// leaves both result fields empty when nothing is found.
        /// </summary>
        protected ReturnDataType SearchEventHandlerByName( ReturnDataType sysType, string eventName )
        {
            ReturnDataType Result = new ReturnDataType();
            Result.sysType = null;
            Result.sysTypeName = string.Empty;

            EventInfo eI;

            // With a runtime type, the delegate type comes from the EventInfo that TypeFinder
            // returns.
            if ( sysType.sysType != null)
            {
                eI = TypeFinder.TypeContainsEventHandler( sysType.sysType, eventName );
                if ( eI != null)
                {
                    Result.sysType = eI.EventHandlerType;
                    return Result;
                }
                else
                    return Result; //EventHandler not found
            }
            else
            {
                //First search if it has the BaseTypes in the system
                Type lookFor = SearchTypeBaseType( sysType.sysTypeName );
                if( lookFor != null )
                {
                    eI = TypeFinder.TypeContainsEventHandler( lookFor, eventName );
                    if ( eI != null )
                    {
                        Result.sysType = eI.EventHandlerType;
                        return Result;
                    }
                    else
                        return Result; //EventHandler not found
                }
                else
                {
                    return Result;
                }
            }

        }
        #endregion
    }

#endregion
    
}
