internal partial class TableRecordReader:TableRecordBase
{
  /// <summary>
  /// Walks the record list; a record is used only when azhs is 3 and azht is 1, 10 or 0. A format
  /// 12 subtable ends the scan at once. A format 4 subtable is read and the scan goes on, so a
  /// later match overwrites its arrays. If the loop finishes without returning, it throws: a format
  /// 4 match returns only when it is the last record.
  /// </summary>
  internal TableRecordReader(BinaryReader2 reader)
  {
    // azie starts empty, so ResolveRange and BuildLookup see zero entries unless ReadFormat12
    // replaces it.
    azie=new LookupTable();
    // Record offsets are relative to this position, so it is captured before the version is read.
    int tableStart=(int)reader.ajju().Position;
    int version=reader.ajjy();
    if(version!=0)
      throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",14));
    int recordCount=reader.ajjy();
    for(int index=0;index<recordCount;index++)
    {
      azhs=reader.ajjy();
      azht=reader.ajjy();
      int offset=reader.ajjv();
      // A skipped record leaves the reader just past its own fields, so the next record is read in
      // sequence with no seek.
      if(azhs!=3||(azht!=1&&azht!=10&&azht!=0))
        continue;
      // Reading a subtable moves the stream, so the end of this record is saved to resume the list
      // afterwards.
      int recordEnd=(int)reader.ajju().Position;
      // Example: a table starting at 100 with offset 28 puts the subtable at 128.
      int subtableStart=tableStart+offset;
      reader.ajju().Position=(long)subtableStart;
      int format=reader.ajjy();
      if(format==12)
      {
        // The format value was consumed by the test; rewinding lets each reader parse the whole
        // subtable header itself.
        reader.ajju().Position=(long)subtableStart;
        ReadFormat12(reader);
        return;
      }
      if(format!=4)
        continue;
      reader.ajju().Position=(long)subtableStart;
      ReadFormat4(reader);
      if(index>=recordCount-1)
        return;
      reader.ajju().Position=(long)recordEnd;
    }
    throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",14));
  }
  
  private void ReadFormat4(BinaryReader2 reader)
  {
    int subtableStart=(int)reader.ajju().Position;
    int format=reader.ajjy();
    if(format!=4)
      throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",1));
    int length=reader.ajjy();
    azhu=reader.ajjy();
    azhv=reader.ajjy();
    azhw=reader.ajjy();
    azhx=reader.ajjy();
    azhy=reader.ajjy();
    // azhv holds twice the segment count; for example 20 gives 10 segments for each of the four
    // arrays.
    int segmentCount=azhv/2;
    azhz=ReadUInt16Array(reader, segmentCount);
    // The value between the first two arrays is read and discarded.
    reader.ajjy();
    azia=ReadUInt16Array(reader, segmentCount);
    azib=ReadInt16Array(reader, segmentCount);
    azic=ReadUInt16Array(reader, segmentCount);
    int subtableEnd=subtableStart+length;
    // The glyph array is whatever remains before subtableEnd, two bytes per entry. When at least
    // four more bytes of stream follow, two extra entries are read too. A count made negative by a
    // short length becomes zero.
    int glyphCount=(subtableEnd-(int)reader.ajju().Position)/2;
    if(subtableEnd+4<=reader.ajju().Length)
      glyphCount+=2;
    if(glyphCount<0)
      glyphCount=0;
    azid=ReadUInt16Array(reader, glyphCount);
  }
  
  private void ReadFormat12(BinaryReader2 reader)
  {
    // Four header values after the format are skipped before the group count.
    reader.ajjy();
    reader.ajjy();
    reader.ajjv();
    reader.ajjv();
    int groupCount=reader.ajjv();
    azie=new LookupTable();
    for(int group=0;group<groupCount;group++)
    {
      int startCode=reader.ajjv();
      int endCode=reader.ajjv();
      int glyph=reader.ajjv();
      // Each code from startCode to endCode gets the next consecutive glyph; group 65..67 with
      // glyph 10 maps 65→10, 66→11, 67→12.
      if(startCode>endCode||startCode<0||glyph<0||endCode>0x10FFFF)
        throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",11));
      for(int code=startCode;code<=endCode;code++)
        azie.acrb(code, (object)glyph++);
    }
    // This key 65535 with value 0 is the pair BuildLookup checks for in the tables it receives.
    azie.acrb(65535, (object)0);
  }
  
  /// <summary>
  /// Builds one range per mapped code, with metrics from context.asmt for its glyph: first every
  /// azie entry, then every code of every segment. Each range goes to avsp, and also to avsq when
  /// its jnq() is zero.
  /// </summary>
  internal CellRangeList ResolveRange(SpreadsheetContext context, string name)
  {
    CellRangeList ranges=new CellRangeList();
    if(azie!=null&&azie.acrb()>0)
    {
      for(int entry=0;entry<azie.acrb();entry++)
      {
        int code=azie.acre(entry);
        int glyph=(int)azie.acrb(entry);
        CellRecord5 metrics=context.asmt(glyph);
        CellRange4 range=new CellRange4(code, glyph, metrics.vna, metrics.vnb);
        ranges.avsp(range);
        if(range.jnq()==0)
          ranges.avsq(range);
      }
    }
    int segmentCount=azhz.Length;
    for(int segment=0;segment<segmentCount;segment++)
    {
      // A segment covers azia[segment] through azhz[segment] inclusive.
      for(int code=azia[segment];code<=azhz[segment];code++)
      {
        int glyph;
        if(code==65535)
          glyph=0;
        else if(azic[segment]==0)
        {
          // Delta mapping wraps modulo 65536: code 65 with delta -29 gives 36. A result of 65535
          // becomes glyph 0.
          glyph=code+azib[segment]&65535;
          if(glyph==65535)
            glyph=0;
        }
        else if(azic[segment]==65535)
          glyph=0;
        else
        {
          // The offset is in bytes from this segment's own azic entry. Halving it, adding the
          // distance into the segment and skipping the remaining segmentCount-segment entries
          // yields an azid index. Example: 4 segments, segment 1, azic 8, code 2 past start gives
          // 4+2-4+1=3. Indexes out of range give glyph 0.
          int glyphIndex=azic[segment]/2+(code-azia[segment])-segmentCount+segment;
          if(glyphIndex<0||glyphIndex>=azid.Length)
            glyph=0;
          else
            glyph=azid[glyphIndex];
          // The delta applies only to nonzero glyphs taken from the array.
          if(glyph!=0)
            glyph=glyph+azib[segment]&65535;
        }
        CellRecord5 metrics=context.asmt(glyph);
        int mappedCode=code;
        // When context.asmr is shorter than 255, codes above 61440 other than 65535 keep only
        // their low 12 bits: 0xF041 becomes 65.
        if(context.asmr.Length<255&&code>61440&&code!=65535)
          mappedCode&=4095;
        CellRange4 range=new CellRange4(mappedCode, glyph, metrics.vna, metrics.vnb);
        ranges.avsp(range);
        if(range.jnq()==0)
          ranges.avsq(range);
      }
    }
    return ranges;
  }
  
  /// <summary>
  /// If azie already has entries, the given lookup just replaces it. Otherwise each entry becomes a
  /// one-code segment with delta glyph-code and offset zero, which ResolveRange maps back to the
  /// same glyph.
  /// </summary>
  internal void BuildLookup(LookupTable lookup)
  {
    if(azie!=null&&azie.acrb()>0)
    {
      azie=lookup;
      return;
    }
    // The last entry must have key 65535 and value 0, otherwise this throws.
    int last=lookup.acrb()-1;
    if(lookup.acre(last)!=65535)
      throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7));
    if((int)lookup.acrb(last)!=0)
      throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7));
    int count=lookup.acrb();
    // Example: count 5 gives azhv 10, azhw 2<<2=8, azhx log2(4)=2 and azhy 10-8=2.
    azhv=count*2;
    azhw=2<<(int)System.Math.Floor(System.Math.Log((double)count)/System.Math.Log(2d));
    azhx=(int)(System.Math.Log(azhw/2d)/System.Math.Log(2d));
    azhy=2*count-azhw;
    azhz=new int[count];
    azia=new int[count];
    azib=new int[count];
    azic=new int[count];
    azid=new int[0];
    for(int index=0;index<lookup.acrb();index++)
    {
      int code=lookup.acre(index);
      int glyph=(int)lookup.acrb(index);
      azhz[index]=code;
      azia[index]=code;
      azib[index]=glyph-code;
    }
  }
  
  /// <summary>
  /// Writes 0, 1, azhs, azht and 12u, then a format 4 subtable. Data held only in azie is written
  /// only to the extent BuildLookup copied it into the segment arrays.
  /// </summary>
  internal override void WriteData(BinaryWriter2 writer)
  {
    writer.ajjr(0);
    writer.ajjr(1);
    writer.ajjr(azhs);
    writer.ajjr(azht);
    writer.ajjr(12u);
    WriteFormat4(writer);
  }
  
  private void WriteFormat4(BinaryWriter2 writer)
  {
    writer.ajjr(4);
    // A 16-byte header plus four arrays of azhv/2 two-byte entries plus the glyph array: azhv 10
    // with 3 glyphs gives 16+40+6=62, matching how ReadFormat4 measures length.
    int length=16+azhv*4+azid.Length*2;
    writer.ajjr(length);
    writer.ajjr(azhu);
    writer.ajjr(azhv);
    writer.ajjr(azhw);
    writer.ajjr(azhx);
    writer.ajjr(azhy);
    WriteArray(azhz, writer);
    // Written where ReadFormat4 discards a value.
    writer.ajjr(0);
    WriteArray(azia, writer);
    WriteArray(azib, writer);
    WriteArray(azic, writer);
    WriteArray(azid, writer);
  }
  
  private static int[] ReadUInt16Array(BinaryReader2 reader, int count)
  {
    int[] values=new int[count];
    for(int index=0;index<count;index++)
      values[index]=reader.ajjy();
    return values;
  }
  
  private static int[] ReadInt16Array(BinaryReader2 reader, int count)
  {
    int[] values=new int[count];
    for(int index=0;index<count;index++)
      values[index]=reader.ajjx();
    return values;
  }
  
  private static void WriteArray(int[] values, BinaryWriter2 writer)
  {
    int[] items=values;
    for(int index=0;index<items.Length;index++)
    {
      int value=items[index];
      writer.ajjr(value);
    }
  }
}
internal partial class ScientificFormatter:DoubleConverter
{
  internal ScientificFormatter(FormatContext2 context, string format)
    :base(context, format)
  {
    ApplySettings(ApplicationHost.aevs());
  }
  
  /// <summary>
  /// jqj fills azjk and sets azjl through the per-character overload. After an 'E', azjl is the
  /// builder length at the '.' (or at the 'E' if there is no '.'); otherwise it stays negative. For
  /// "00.0E+0", '.' at length 2 sets -4 and 'E' turns it into 2.
  /// </summary>
  protected override void __n5feceb66ffc86f38d952786c(char[] pattern, int start, int end)
  {
    azjl=-1;
    System.Text.StringBuilder builder=new System.Text.StringBuilder(end-start+1);
    jqj(pattern, start, end, builder);
    azjk=builder.ToString();
    if(azjl<=1)
      return;
    // azjn is built only when more than one character precedes that point. It is a fixed prefix
    // plus the tail of azjk, from 'E' or from '.' depending on FormatHelper.acmm().
    if(FormatHelper.acmm()<=-1)
      azjn=string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15), azjk.Substring(azjk.IndexOf('E')));
    else
      azjn=string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",15), azjk.Substring(azjk.IndexOf('.')));
  }
  
  protected override int __n5feceb66ffc86f38d952786c(char[] pattern, int position, int end, System.Text.StringBuilder builder)
  {
    char current=pattern[position];
    if(current=='.')
    {
      // A negative value of at least two marks a seen '.' while still encoding its position, so a
      // later 'E' can recover it as -azjl-2.
      if(azjl==-1)
        azjl=-builder.Length-2;
      return base.__n5feceb66ffc86f38d952786c(pattern, position, end, builder);
    }
    if(current=='E'||current=='e')
    {
      if(azjl>=0)
        return base.__n5feceb66ffc86f38d952786c(pattern, position, end, builder);
      if(azjl!=-1)
        azjl=-azjl-2;
      else
        azjl=builder.Length;
      // The pattern's 'e' is normalised to 'E', and the returned position is just past it.
      builder.Append('E');
      position++;
      return position;
    }
    return base.__n5feceb66ffc86f38d952786c(pattern, position, end, builder);
  }
  
  protected override double __n5feceb66ffc86f38d952786c(double value)
  {
    if(value==0d)
      return 0d;
    return MathHelper2.ztq(value, FormatHelper.acml());
  }
  
  internal override void __n5feceb66ffc86f38d952786c(ConvertContext context, double value, ConversionResult result)
  {
    string text=null;
    if(azjl>1&&value!=0d)
    {
      // The cast truncates toward zero: 12345 gives 4, and 0.002 gives -2.
      int exponent=(int)System.Math.Log10(System.Math.Abs(value));
      if(System.Math.Abs(exponent)<=azjl)
        text=value.ToString(azjn, (System.IFormatProvider)azjj);
    }
    if(text==null)
      text=value.ToString(azjk, (System.IFormatProvider)azjj);
    // When azjm is missing from the text, it is appended if no 'E' position was recorded,
    // otherwise it is inserted before the first 'E'.
    if(FormatHelper.acmm()>-1&&text.IndexOf(azjm)<0)
    {
      if(azjl<=-1)
        text=string.Concat(text, azjm);
      else
      {
        int exponentIndex=text.IndexOf('E');
        text=string.Concat(text.Substring(0, exponentIndex), azjm, text.Substring(exponentIndex));
      }
    }
    result.aevb(ValueKind5.Text, text);
  }
  
  /// <summary>
  /// azjj is the format provider for both ToString calls, and azjm is the marker inserted by the
  /// conversion.
  /// </summary>
  private void ApplySettings(FormatSettings settings)
  {
    azjj=settings.nyk();
    azjm=settings.nyp().ajgt();
  }
  
  public override void Configure(FormatSettings settings)
  {
    ApplySettings(settings);
  }
}
