/// <summary>
/// Splits a flat token list into format sections at each separator token and chooses which section
/// formats a given number or text. When the first section's alyg() is true, the collection is
/// conditional: sections are tried in order, and one is picked when its alyg() is false or its
/// alyc() accepts the number. Otherwise, sections sit in positive, negative, zero and text
/// positions. The hasConditions flag is set once while building, and FindSection, GetZeroSection,
/// GetTextSection and FormatNumber all depend on it. Clone rebuilds the collection through the
/// private constructor, copying each section with alxz(copy).
/// </summary>
internal class CellFormatCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<FormatContext3>, MellaRio.Core.ICloneParent
  {
    private const string TooManySectionsMessage="Two many sections in format.";
    private bool hasConditions=false;
    private const int MaxConditionalSections=3;
    private const int MaxSections=4;
    private const int PositiveSection=0;
    private const int NegativeSection=1;
    private const int ZeroSection=2;
    private const int TextSection=3;
    private CellFormatCollection(ExcelObjectFactory parent,object application):base(parent,application)
      {}
    public CellFormatCollection(ExcelObjectFactory parent,object application,System.Collections.Generic.IList<FormatTokenBase> data):base(parent,application)
        {
            int id=17;
            if(data==null)
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+\n\x01\x010k",id));
            AddSections(data);
        }


    /// <summary>
    /// Parse cell value
    /// </summary>
    public MellaRio.CellFormatType GetFormatTypeForNumber(double value)
    {
        int errorCode=4;
      {
      FormatContext3 format=FindSection(value);
      if(format==null)
          throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x16\n\x01\x010\x0e3U!Ep$Ivp\0016\b!\fp\x003\x0e%Z",errorCode));
      return format.alyh();
      }
     
    }

    /// <summary>
    /// Parse Text Type
    /// </summary>
    public MellaRio.CellFormatType GetFormatTypeForText(string value)
    {
        if(!HasDateTimeSection())
            {
                  return GetSection(TextSection).alyh();
            }
        else
        {
            return MellaRio.CellFormatType.DateTime;
        }
           
    }

    /// <summary>
    /// Adds all suitable records.
    /// </summary>
    private void AddSections(System.Collections.Generic.IList<FormatTokenBase> data)
    {
        const int errorCode=1;

           if (data==null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+\n\x01\x010k",errorCode));
            System.Collections.Generic.List<FormatTokenBase> list=new System.Collections.Generic.List<FormatTokenBase>();
            for(int i=0,count=data.Count;i<count;i++)
            {
                FormatTokenBase rec=data[i];
                // A separator closes the current group as a section and starts a new one;
                // separator tokens are never stored in a section.
                if(rec.__n5feceb66ffc86f38d952786c()==TokenKind2.Separator)
                {
                    this.InnerList.Add(new FormatContext3(this.AppImplementation as ExcelObjectFactory,this,list));
                    list=new System.Collections.Generic.List<FormatTokenBase>();
                }
                else
                {
                    list.Add(rec);
                }
            }
            // The trailing group is always added, even when empty, so n separators give n+1
            // sections; "a;b;c" yields three.
            this.InnerList.Add(new FormatContext3((ExcelObjectFactory)this.ReservedHandle,this,list));
            // A conditional format allows at most three sections and returns early, so the
            // four-section limit below applies only to plain formats.
            if(this[0].alyg())
            {
                if(Count>3)
                    throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x16\0076\fp\x00012p\0% I\x003;v\x0012\x000E5!>Y,9!0e3U!Ep$Ivp\0016\b!\b3\x001K!^",errorCode));
                hasConditions=true;
                return;
            }
            if(Count>4)
                throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x16\0076\fp\x00012p\0% I\x003;v\x0012\x000E5!>Y,9!0e3U!Ep$Ivp\0016\b!\b3\x001K!^",errorCode));
    }

    public string FormatNumber(double value,bool format2007)
    {
        int id=15;
        var res=FindSection(value);
        // A conditional collection where no section accepts the number leaves FindSection with
        // null.
        if(res==null)
                throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\x1f\0043Uq0\fv\x1c",id));
        // With a plain format and a separate negative section, that section receives the
        // magnitude: -5 with two sections is formatted as 5 by section 1. With a single section,
        // the sign stays in the value.
        if(!hasConditions && value<0 && Count>1)
            value=-value;
        return res.alxz(value,format2007);

    }

    public string FormatText(string value,bool format2007)
    {
        var format=GetTextSection();
        // Conditional collections have no text section, so the text passes through unchanged.
        if(format==null)
            return value;
        return format.alxz(value,format2007);
    }

    private FormatContext3 GetSection(int index)
    {
           // The modulo wraps positions past the end: with two sections, index 3 maps to section
           // 1, and with one section, every index maps to section 0.
           return this[index%Count];
    }

      /// <summary>
      /// Returns format for specified number.
      /// </summary>
      private FormatContext3 FindSection(double number)
        {
            FormatContext3 result=null;
            FormatContext3 temp;
            // In conditional mode, the first matching section in list order wins, so section order
            // decides overlapping conditions.
            if(hasConditions)
            {
                for(int i=0,count=Count;i<count;i++)
                {
                    temp=this[i];
                    if(!temp.alyg() || temp.alyc(number))
                    {
                        result=temp;
                        break;
                    }
                }
            }
            else if(number>0)
                result=GetSection(PositiveSection);
            else if(number<0)
                result=GetSection(NegativeSection);
            else
                result=GetZeroSection();
            return result;
        }

    private FormatContext3 GetZeroSection()
    {
        const int errorCode=3;
        if(hasConditions)
            throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("+\n\x0001%3P!\vv\x1c",errorCode));
        int lastIndex=InnerList.Count-1;
        FormatContext3 result;
        // With one or two sections, zero uses the first; with four, the third; with exactly three,
        // the third unless its type is Text, in which case the first.
        if(lastIndex<2)
            result=this[0];
        else if(lastIndex>2)
            result=this[2];
        else
        {
            result=this[2];
            if(result.alyh()==MellaRio.CellFormatType.Text)
                result=this[0];
        }
        return result;
    }

    private FormatContext3 GetTextSection()
    {
        FormatContext3 temp=null;
        if(hasConditions)
            return temp;
        int lastIndex=InnerList.Count-1;
        // Four sections give a dedicated text section; otherwise the last section is used if its
        // type is Text, and the first if not, so "0;@" picks "@".
        if(lastIndex>=3)
            return this[3];
        temp=this[lastIndex];
        if(temp.alyh()!=MellaRio.CellFormatType.Text)
            temp=this[0];
        return temp;
    }

    internal bool IsSectionValid(double number)
    {
        // Negative numbers are rejected before any section lookup.
        if(number<0)
            return false;
        else
             return FindSection(number).alyd();
    }

    private bool HasDateTimeSection()
    {
      // Any DateTime section makes text report DateTime, whatever the text value is.
      foreach(FormatContext3 format in this)
        {
            if(format.alyh()==MellaRio.CellFormatType.DateTime)
            {
            return true;
            }
        }
        return false;
        
      
    }
    public override object Clone(object parent)
    {
        int id=2;
        if(parent==null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("(\n\x01\x01 2",id));
        // The copy keeps this collection's ReservedHandle but takes the new parent, and its
        // sections are rebuilt against the copy rather than shared.
        var copy=new CellFormatCollection((ExcelObjectFactory)this.ReservedHandle,parent);
        System.Collections.Generic.List<FormatContext3> innerList=this.InnerList;
        System.Collections.Generic.List<FormatContext3> newInnerList=copy.InnerList;
        for(int i=0,count=this.Count;i<count;i++)
        {
            var item=innerList[i];
            item=(FormatContext3)item.alxz(copy);
            newInnerList.Add(item);
        }
        return copy;
    }

    internal void ClearSections()
    { 
        for(int i=0,count=this.InnerList.Count;i<count;i++)
        {
            // Each section's alye() runs before its slot is nulled; the count is unchanged, so
            // later reads return null entries.
            this.InnerList[i].alye();
            this.InnerList[i]=null;
        }
    }
  }
