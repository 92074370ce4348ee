/*
 * Constant strings used for conversion warnings: a comment prefix, topic page names paired with
 * readable descriptions, pieces of a page path and a default project-list file name, plus one
 * shared mutable flag.
 */
using System;
using System.IO;

namespace Spire.TransKing.VBCS
{
	public class ReportMessage
	{
		/// <summary>
		/// Public, static and writable, so every caller in the process sees the same value; it is
		/// false until something sets it.
		/// </summary>
		public static bool IsInVB6toVB7 = false;
		
		public const System.String SoftwareName = "TransKing 2.3.1";
		public const System.String SoftwareHelpName = "Transking_Help";
		
		/// <summary>
		/// WARNING below equals this prefix followed by "Warning".
		/// </summary>
		public const System.String VBtoCS_PREFIX = "//TransKing WARNING: ";
		public const System.String HTM = ".htm";
		/// <summary>
		/// Page path pieces combine with a topic name, so ERRORS + REDIM + HTM gives
		/// "Errors/ReDim.htm".
		/// </summary>
		public const System.String ERRORS = "Errors/";
		
		public const System.String RESUME_NEXT = "Resume_Next";
		public const System.String ARRAY_DCLNS = "Array_Declarations";
		public const System.String FILE_IO = "File_IO";
		public const System.String FUNCT_DCLNS = "Function_Declarations";
		public const System.String NESTED_FOR = "Nested_For_Statements";
		public const System.String ONELINEIFELSE = "One_Line_If_Else";
		public const System.String REDIM = "ReDim";
		
		public const System.String PLEASE_SEE = "Please see http://www.vendor.example/";
		public const System.String WARNING = "//TransKing WARNING: Warning";
		public const System.String CASE_STATEMENT = "Case Statement Keyword ";
        public const System.String NOT_SUPPORTED = "Not Supported";
		
		/// <summary>
		/// Each message describes the topic constant with the matching name above, so REDIM_MSG
		/// goes with REDIM and NESTED_FOR_MSG with NESTED_FOR.
		/// </summary>
		public const System.String RESUME_NEXT_MSG = "Resume Next";
		public const System.String ARRAY_DCLNS_MSG = "Array Declarations";
		public const System.String FILE_IO_OPERATIONS_MSG = "File IO Operations";
		public const System.String FUNCTION_DECLARATIONS_MSG = "Function Declarations (if with parameters)";
		public const System.String NESTED_FOR_MSG = "Nested For statements";
		public const System.String ONELINEIFELSE_MSG = "Else in a one line If Statement";
		public const System.String REDIM_MSG = "ReDim Statement";
		
		public const System.String DEFAULT_XML_FILENAME = "ProjectList.xml";
	}
}
