/*
 * Holds a presentation's built-in document metadata in plain fields and a separate table of custom
 * named properties. Each built-in value is exposed through an explicit IDocumentProperty member
 * that reads or writes its backing field directly, with no validation or conversion. Custom
 * properties live in a case-insensitive sorted list and are reached by name through the interface
 * indexer, tested with Contains, dropped with Remove, or listed by position with Count and
 * GetPropertyName. No call order is required, since every field starts with a usable default.
 */
using System;

using System.Web;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Diagrams;

using System.Collections.Specialized;

/// <summary>
/// The interface indexer is implemented explicitly, so custom values are read and written only
/// through an IDocumentProperty reference, not through this class directly.
/// </summary>
[DefaultMember("Item")]
internal class DocumentPropertyStore : IDocumentProperty
{
    #region 变量

    internal String TitleText = "";
    internal String SubjectText = "";
    internal String AuthorName = "";
    internal String KeywordText = "";
    internal String CommentText = "";

    /// <summary>
    /// Dates start at DateTime.MinValue, which is what readers get until a real time is assigned.
    /// </summary>
    internal DateTime CreatedStamp = DateTime.MinValue;
    internal DateTime LastSavedStamp = DateTime.MinValue;
    internal DateTime LastPrintedStamp = DateTime.MinValue;

    internal String LastSavedByText = "";
    internal String CategoryText = "";
    internal String ContentStatusText = "";

    internal String ApplicationText = "";
    internal String CompanyText = "";
    internal String ManagerText = "";
    internal String FormatText = "";
    internal String TemplateText = "";

    internal String HyperlinkBaseText = string.Empty;

    /// <summary>
    /// Starts at zero and is stored exactly as assigned, with no check against negative values.
    /// </summary>
    internal int RevisionValue;

    internal bool SharedDocFlag;

    internal TimeSpan EditingDuration = TimeSpan.Zero;

    internal string ContentTypeText = "";

    /// <summary>
    /// Keys compare case-insensitively, so "Client" and "client" name one entry. Keys also stay
    /// sorted, so an entry's position changes whenever a key that sorts before it is added or
    /// removed.
    /// </summary>
    internal SortedList PropertyTable = CollectionsUtil.CreateCaseInsensitiveSortedList();

    #endregion

    /// <summary>
    /// Like the members below, this setter stores the given value as is, null included, and the
    /// getter returns it unchanged.
    /// </summary>
    string IDocumentProperty.Application
    {
        get
        {
            
            return ApplicationText;
            
        }
        set
        {
            ApplicationText = value;
        }
    }

    
    string IDocumentProperty.Company
    {
        get
        {
            
            return CompanyText;
            
        }
        set
        {
            CompanyText = value;
        }
    }

    
    string IDocumentProperty.Manager
    {
        get
        {
            
            return ManagerText;
            
        }
        set
        {
            
            ManagerText = value;
            
        }
    }

    
    string IDocumentProperty.Format
    {
        get
        {
            
            return FormatText;
            
        }
        set
        {
            
            FormatText = value;
            
        }
    }

    
    bool IDocumentProperty.SharedDoc
    {
        get
        {
            
            return SharedDocFlag;
            
        }
        set
        {
            
            SharedDocFlag = value;
            
        }
    }

    string IDocumentProperty.Template
    {
        get
        {
            
            return TemplateText;
            
        }
        set
        {
            TemplateText = value;
        }
    }

    
    TimeSpan IDocumentProperty.TotalEditingTime
    {
        get
        {
            return EditingDuration;
        }
        set
        {
            EditingDuration = value;
        }
    }

    
    string IDocumentProperty.Title
    {
        get
        {
            return TitleText;
        }
        set
        {
            TitleText = value;
        }
    }

    
    string IDocumentProperty.Subject
    {
        get
        {
            
            return SubjectText;
            
        }
        set
        {
            
            SubjectText = value;
            
        }
    }

    
    string IDocumentProperty.Author
    {
        get
        {
            
            return AuthorName;
            
        }
        set
        {
            AuthorName = value;
        }
    }

    
    string IDocumentProperty.Keywords
    {
        get
        {
            
            return KeywordText;
            
        }
        set
        {
            
            KeywordText = value;
            
        }
    }

    string IDocumentProperty.Comments
    {
        get
        {
            
            return CommentText;
            
        }
        set
        {
            CommentText = value;
        }
    }

    
    string IDocumentProperty.Category
    {
        get
        {
            return CategoryText;
        }
        set
        {
            
            CategoryText = value;
            
        }
    }

    
    DateTime IDocumentProperty.CreatedTime
    {
        get
        {
            
            return CreatedStamp;
            
        }
        set
        {
            
            CreatedStamp = value;
            
        }
    }

    
    DateTime IDocumentProperty.LastSavedTime
    {
        get
        {
            
            return LastSavedStamp;
            
        }
        set
        {
            
            LastSavedStamp = value;
            
        }
    }

    
    DateTime IDocumentProperty.LastPrinted
    {
        get
        {
            return LastPrintedStamp;
        }
        set
        {
            LastPrintedStamp = value;
        }
    }

    
    string IDocumentProperty.LastSavedBy
    {
        get
        {
            return LastSavedByText;
        }
        set
        {
            
            LastSavedByText = value;
            
        }
    }

    
    int IDocumentProperty.RevisionNumber
    {
        get
        {
            return RevisionValue;
        }
        set
        {
            RevisionValue = value;
        }
    }

    
    string IDocumentProperty.ContentStatus
    {
        get
        {
            
            return ContentStatusText;
            
        }
        set
        {
            ContentStatusText = value;
        }
    }

    
    string IDocumentProperty.ContentType
    {
        get
        {
            
            return ContentTypeText;
            
        }
        set
        {
            ContentTypeText = value;
        }
    }

    
    /// <summary>
    /// Counts only the custom entries in PropertyTable, never the built-in fields above.
    /// </summary>
    int IDocumentProperty.Count
    {
        get
        {
            
            return PropertyTable.Count;
            
        }
    }

    
    string IDocumentProperty.HyperlinkBase
    {
        get
        {
            
            return HyperlinkBaseText;
            
        }
        set
        {
            HyperlinkBaseText = value;
        }
    }

    /// <summary>
    /// Positions follow the table's sorted key order, not insertion order. For example, after
    /// adding "b" and then "A", index 0 gives "A" and index 1 gives "b". Any index outside 0 to
    /// Count - 1 throws, including 0 on an empty table.
    /// </summary>
    public string GetPropertyName(int index)
	{
	    if (index < 0 || index >= PropertyTable.Count)
		{
		    throw new ArgumentOutOfRangeException(AnimationEffectCollection.b("", 10),(object) index, AnimationEffectCollection.b("", 10));
		}
		
	    return (string) PropertyTable.GetKey(index);
	}

    

	/// <summary>
	/// Returns false and changes nothing when no key matches, ignoring case. A null name makes
	/// SortedList throw ArgumentNullException instead.
	/// </summary>
	public bool Remove(string name)
	{
		if (! PropertyTable.ContainsKey(name))
		{
			return false;
		}
		
		PropertyTable.Remove(name);
		return true;
	}

	/// <summary>
	/// Matching ignores case, so Contains("TITLE") finds an entry stored as "Title".
	/// </summary>
	public bool Contains(string name)
	{
		
		return PropertyTable.ContainsKey(name);
		
	}

	object IDocumentProperty.this[string A_0]
	{
		get
		{
			// A missing name yields null here rather than an exception, so callers cannot tell an
			// absent entry from a lookup failure without calling Contains.
			return PropertyTable[A_0];
		}

		set
		{
			
			 // Only bool, string, int, DateTime, float and double values are accepted. Others such
			 // as long or decimal are rejected, and so is null, because it fails every type test.
			 if (value is bool || value is string || value is int || value is DateTime || value is float || value is double)
			 {
			 }
			 else
			 {
			    throw new DocumentEditException(AnimationEffectCollection.b("", 12));
			 }

			// Adds a new entry or overwrites the existing one whose name matches ignoring case.
			// The stored key keeps its first spelling.
			PropertyTable[A_0] = value;
		}
	}
}
