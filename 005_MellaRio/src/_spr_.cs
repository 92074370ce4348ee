/*
 * Two formula functions live here: mqc shifts a reference's row and column bounds by computed
 * offsets, can resize the area, and returns either the adjusted range or the values it covers; mqd
 * combines up to 30 arguments into a logical OR. Both check how many arguments the call node A_0
 * has, evaluate each argument through ឫ with context A_1, and hand back any bfg result at once
 * instead of going on.
 */
using System;

internal partial class sprᮦ
	{
	private object mqc(wt A_0,abs A_1)
		{
		// Fewer than three or more than five arguments throws xl before anything is evaluated, so
		// the indexing at [0], [1] and [2] below is always in range.
		if(A_0.ᜃ()==null) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+A_1.ᝀ());
		if(A_0.ᜃ().Count<3) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+A_1.ᝀ());
		if(A_0.ᜃ().Count>5) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)+A_1.ᝀ());

		wt referenceArgument=(wt )A_0.ᜃ()[0];
		object reference=ឫ(referenceArgument,A_1);
		if(reference is bfg)
			{
			return reference;
			}
		A_0.ᜁ("");
		wt rowsArgument=(wt )A_0.ᜃ()[1];
		object rows=ឫ(rowsArgument,A_1);
		if(rows is bfg)
			{
			return rows;
			}
		wt columnsArgument=(wt )A_0.ᜃ()[2];
		object columns=ឫ(columnsArgument,A_1);
		// The column argument has already been evaluated by this point, even when the reference
		// turns out not to be a sprᵗ and null is returned.
		if(!(reference is sprᵗ))
			{
			A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
			return null;
			}

		// The area bounds are nwb..ᜁ for rows and ᜂ..ᜃ for columns, as the resize and swap steps
		// below show.
		sprᵗ range=(sprᵗ)reference;
		aqd area=range.ᜃ;

		int rowOffset=0;
		if(rows!=null)
			{
			// A DateTime offset is first turned into a number by bpo.ᜀ. Every offset is then cast
			// to int, which truncates toward zero, so the text "2.9" gives 2 and "-1.5" gives -1.
			switch(Type.GetTypeCode(rows.GetType()))
				{
				case TypeCode.Double:
					rowOffset=(int)hr.ᜃ(rows);
					break;
				case TypeCode.DateTime:
					rowOffset=(int)bpo.ᜀ((DateTime)rows,mpo.ᜧ().mcx());
					break;
				case TypeCode.String:
					string rowsText=(string)rows;
					// Text must pass bxg.ᜈ before parsing. Failed validation, a parse failure, or
					// any other value type all return bfg.ᜈ.
					if(!bxg.ᜈ(rowsText))
						{
						A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
						return bfg.ᜈ;
						}
					try
						{
						rowOffset=(int)double.Parse(rowsText);
						}
					catch
						{
						A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
						return bfg.ᜈ;
						}
					break;
				default:
					A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
					return bfg.ᜈ;
				}
			}

		int columnOffset=0;
		if(columns!=null)
			{
			// An error in the columns argument is only checked here, inside the non-null branch,
			// and is returned unchanged.
			if(columns is bfg)
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				return columns;
				}
			switch(Type.GetTypeCode(columns.GetType()))
				{
				case TypeCode.Double:
					columnOffset=(int)hr.ᜃ(columns);
					break;
				case TypeCode.DateTime:
					columnOffset=(int)bpo.ᜀ((DateTime)columns,mpo.ᜧ().mcx());
					break;
				case TypeCode.String:
					string columnsText=(string)columns;
					// Column text is checked with bxg.ᜇ, not with the bxg.ᜈ used for rows.
					if(!bxg.ᜇ(columnsText))
						{
						A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
						return bfg.ᜈ;
						}
					try
						{
						columnOffset=(int)double.Parse(columnsText);
						}
					catch
						{
						A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
						return bfg.ᜈ;
						}
					break;
				default:
					A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
					return bfg.ᜈ;
				}
			}

		// Both ends of each axis move by the same offset, so the area keeps its size. For example,
		// rows 3..4 with an offset of 2 become 5..6.
		area.nwb+=rowOffset;
		area.ᜁ+=rowOffset;
		area.ᜃ+=columnOffset;
		area.ᜂ+=columnOffset;

		if(A_0.ᜃ().Count>3)
			{
			wt heightArgument=(wt )A_0.ᜃ()[3];
			object height=bbc.ᜁ(ឫ(heightArgument,A_1),mpo.ᜧ().mcx());
			if(!(height is double))
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				return height;
				}
			int heightValue=(int)hr.ᜃ(height);
			// A height of zero gives bfg.ᜆ. A positive height counts down from the first row: with
			// nwb=5 and height 3, ᜁ becomes 7. A negative height extends upward: with a single row
			// 10 and height -3, nwb becomes 8, giving rows 8..10.
			if(heightValue==0)
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				return bfg.ᜆ;
				}
			if(heightValue>0)
				{
				area.ᜁ=area.nwb+heightValue-1;
				}
			else
				{
				area.nwb+=heightValue+1;
				}
			}

		if(A_0.ᜃ().Count>4)
			{
			wt widthArgument=(wt )A_0.ᜃ()[4];
			object width=bbc.ᜁ(ឫ(widthArgument,A_1),mpo.ᜧ().mcx());
			if(!(width is double))
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				return width;
				}
			// Width follows the same rules as height, but on the columns ᜂ..ᜃ.
			int widthValue=(int)hr.ᜃ(width);
			if(widthValue==0)
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				return bfg.ᜆ;
				}
			if(widthValue>0)
				{
				area.ᜃ=area.ᜂ+widthValue-1;
				}
			else
				{
				area.ᜂ+=widthValue+1;
				}
			}

		// Bounds are checked after shifting and resizing, so an offset or size that leaves columns
		// 0..255 or rows 0..65535 gives bfg.ᜆ.
		if(area.ᜂ<0||area.ᜂ>255||area.ᜃ<0||area.ᜃ>255||
				area.nwb<0||area.nwb>65535||area.ᜁ<0||area.ᜁ>65535)
			{
			A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
			return bfg.ᜆ;
			}

		// The bounds are swapped so that the first row and column are never greater than the last.
		if(area.nwb>area.ᜁ)
			{
			int firstRow=area.nwb;
			area.nwb=area.ᜁ;
			area.ᜁ=firstRow;
			}
		if(area.ᜂ>area.ᜃ)
			{
			int firstColumn=area.ᜂ;
			area.ᜂ=area.ᜃ;
			area.ᜃ=firstColumn;
			}

		// Returning the range itself, rather than its values, happens when there is no ᜅ() and no
		// context, when ᜅ() has kind sprᫀ.ᜃ and one of four names, or when its ᜁ() starts with 17.
		if(A_0.ᜅ()==null)
			{
			if(A_1==null)
				{
				range.ᜃ=area;
				return range;
				}
			}
		else if(A_0.ᜅ().ᜄ()==sprᫀ.ᜃ)
			{
			string name=A_0.ᜅ().ᜀ();
			if(name!=null&&
					(name==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)||
					name==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)||
					name==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)||
					name==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9)))
				{
				range.ᜃ=area;
				return range;
				}
			}
		else if(A_0.ᜅ().ᜁ()!=null&&A_0.ᜅ().ᜁ()[0]==17)
			{
			range.ᜃ=area;
			return range;
			}

		// A single-cell area is read through ᜀ using the sheet found from range.ᜁ. A larger area
		// goes to ᜃ with all four bounds.
		if(area.nwb==area.ᜁ&&area.ᜂ==area.ᜃ)
			{
			// This can still return the range when ᜅ() has kind sprᫀ.ᜃ with an unmatched name, but
			// its ᜁ() starts with 17.
			if(A_0.ᜅ()!=null&&A_0.ᜅ().ᜁ()!=null&&A_0.ᜁ().Length>0&&A_0.ᜅ().ᜁ()[0]==17)
				{
				A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
				range.ᜃ=area;
				return range;
				}
			object cellValue=ᜀ(A_0,mpo.oku().ᜊ(range.ᜁ),A_1,area.nwb,area.ᜂ);
			A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
			return cellValue;
			}

		object rangeValue=ᜃ(A_0,mpo.oku().ᜊ(range.ᜁ),A_1,area.nwb,area.ᜁ,area.ᜂ,area.ᜃ);
		A_0.ᜁ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",9));
		return rangeValue;
		}

	private object mqd(wt A_0,abs A_1)
		{
		// One to thirty arguments are accepted. Anything outside that range throws xl.
		if(A_0.ᜃ()==null) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+A_1.ᝀ());
		if(A_0.ᜃ().Count==0) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+A_1.ᝀ());
		if(A_0.ᜃ().Count>30) throw new xl(bse.ᜅ,
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+
				A_1.kch().ous().ᜮ()+
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",18)+A_1.ᝀ());

		// This stays true until at least one Boolean, or a number that counts as a logical value,
		// is seen. If it is still true at the end, the result is bfg.ᜈ rather than false.
		bool noLogicalValue=true;
		// The scan stops at the first true, error or string. So for (true, "x") the result is
		// true, but for ("x", true) it is bfg.ᜈ.
		for(int index=0;index<A_0.ᜃ().Count;index++)
			{
			wt argument=(wt )A_0.ᜃ()[index];
			object value=ឫ(argument,A_1);
			if(value==null)
				{
				continue;
				}
			if(value is bfg)
				{
				return value;
				}
			TypeCode typeCode=Type.GetTypeCode(value.GetType());
			if(typeCode==TypeCode.Boolean)
				{
				if((Boolean)value)
					{
					return true;
					}
				noLogicalValue=false;
				}
			else if(typeCode==TypeCode.Double)
				{
				// double.Epsilon is the smallest positive double, so any nonzero number counts as
				// true.
				if(Math.Abs((double)value)>=double.Epsilon)
					{
					return true;
					}
				noLogicalValue=false;
				}
			else if(typeCode==TypeCode.String)
				{
				return bfg.ᜈ;
				}
			else if(value is Array)
				{
				// Arrays are scanned one nested level deep, and only Boolean elements count.
				// Numbers and strings inside arrays are skipped, so an array holding only 1 leaves
				// noLogicalValue true.
				Array values=(Array)value;
				for(int itemIndex=0;itemIndex<values.Length;itemIndex++)
					{
					object item=values.GetValue(itemIndex);
					if(item==null)
						{
						continue;
						}
					if(item is Array)
						{
						Array innerValues=(Array)item;
						for(int innerIndex=0;innerIndex<innerValues.Length;innerIndex++)
							{
							object innerItem=innerValues.GetValue(innerIndex);
							if(innerItem==null||!(innerItem is Boolean))
								{
								continue;
								}
							if((Boolean)innerItem)
								{
								return true;
								}
							noLogicalValue=false;
							}
						}
					else if(item is Boolean)
						{
						if((Boolean)item)
							{
							return true;
							}
						noLogicalValue=false;
						}
					}
				}
			}
		if(noLogicalValue)
			{
			return bfg.ᜈ;
			}
		return false;
		}
	}
