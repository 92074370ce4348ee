/*
 * Holds a shape property table as a list of 6-byte property entries, which it parses from a stream
 * and writes back. When the table is read, every fixed header comes first and the variable-length
 * payloads of complex entries follow in the same order. ParseStructure and InfillInternalData both
 * keep that layout, and InfillInternalData recomputes the length and instance from the list.
 * Entries can be edited by index, by id, or by sorted insertion. Clones rebuild the list through
 * DeepCopyHelper, and each entry's Clone copies its payload bytes.
 */
#pragma warning disable 1591
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false)]
	[MsoRecordAttribute(MsoRecords .msofbtOPT )]
	[System.Reflection.DefaultMember("Item")]
	internal partial class ShapePropertiesRecord:BiffRecordBase2 , ICloneable , RecordBase3
	{
public ShapePropertiesRecord(BiffRecordBase2 parent ):base(parent)
		{
m_properties=new List <SortableRecord >();
		}

public ShapePropertiesRecord(BiffRecordBase2 parent,Byte []data,int offset ):base(parent,data,offset)
		{
m_properties=new List <SortableRecord >();
		}

/// <summary>
/// Reads headers until the header region is used up. Each complex entry shrinks that region by its
/// payload size, because payloads sit after all headers. Example: with m_iLength 30 and a first
/// complex entry of value 12, the limit drops to 18, so three headers are read and 12 payload bytes
/// follow.
/// </summary>
public override void ParseStructure(Stream stream )
		{
			int position =0;
			int length =m_iLength;
			while (position <length)
			{
				SortableRecord property =new SortableRecord (stream);
				AddProperty(property);
				if (property.GetIsComplex ())
				{
					long available =(long)length -position -SortableRecord .GetSize();
					// A payload may not claim more bytes than remain after this header.
					if ((long)property.GetUInt32Value() >available )
					{
						throw new ArgumentOutOfRangeException ("stream");
					}

					length -=(int)property.GetUInt32Value();
				}
				position +=SortableRecord .GetSize();
			}

			// Payloads are read only after every header and in list order, which matches the order
			// InfillInternalData writes them in.
			int count =m_properties.Count ;
			for (int i =0;i <count ;i++)
			{
				SortableRecord property =m_properties[i];
				property.ReadAdditionalData(stream);
			}
		}

/// <summary>
/// Writes all headers, then each non-null payload, and rebuilds m_iLength as the total number of
/// bytes written.
/// </summary>
public override void InfillInternalData(Stream stream ,int offset ,List <int >breaks ,List <List <BiffRecordRaw >>records )
		{
			// When the instance part is zero, VersionAndInstance is first set to 51. With any
			// entries present, SetInstance then overwrites the instance.
			if (Instance ()==0)
			{
				VersionAndInstance =51;
			}

			int count =m_properties.Count ;
			if (count >0)
			{
				// instance counts the entries whose id exceeds every earlier id, plus the first
				// entry when its id is above zero. Example: ids 4, 127, 127 give 2, since the
				// repeated id does not raise it.
				int lastId =(int)m_properties[0].GetPropertyId();
				int instance =lastId >0 ?1 :0;
				int firstId =lastId ;
				for (int i =1;i <count ;i++)
				{
					SortableRecord property =m_properties[i];
					if ((int)property.GetPropertyId() >lastId )
					{
						lastId =(int)property.GetPropertyId();
						instance++;
					}
				}

				// The decrement happens only when the first id is at most 4, the count is above
				// 10, the last id exceeds 100, and either the last id exceeds 1000 or some id
				// failed to rise.
				if (firstId <=4)
				{
					int finalId =(int)m_properties[count -1].GetPropertyId();
					if (finalId >1000 ||instance !=count )
					{
						if (instance >10 &&finalId >100)
						{
							instance--;
						}
					}
				}

				SetInstance(instance);
			}

			// Headers go out before any payload so the layout matches what ParseStructure reads.
			m_iLength =0;
			for (int i =0;i <count ;i++)
			{
				SortableRecord property =m_properties[i];
				byte []data =property.GetBytes();
				int dataLength =data.Length ;
				stream.Write(data,0,dataLength);
				m_iLength +=dataLength;
			}

			// Entries without a payload contribute only their 6-byte header.
			for (int i =0;i <count ;i++)
			{
				SortableRecord property =m_properties[i];
				if (property.GetAdditionalData ()==null )
				{
					continue;
				}

				byte []data =property.GetAdditionalData ();
				int dataLength =data.Length ;
				stream.Write(data,0,dataLength);
				m_iLength +=dataLength;
			}
		}

public override object Clone2()
		{
			return CloneInternal();
		}

protected override object CloneInternal()
		{
			ShapePropertiesRecord result ;
			result=(ShapePropertiesRecord)base.CloneInternal();
			result.m_properties=DeepCopyHelper.CloneBiffRecordList<SortableRecord>(m_properties);
			return result;
		}

public SortableRecord [] GetProperties()
		{
			return m_properties.ToArray();
		}

/// <summary>
/// Valid indexes run from 0 to Count minus one; anything else throws.
/// </summary>
public SortableRecord GetItem(int index )
		{
			if (index >=0 &&index <m_properties.Count )
			{
				return m_properties[index];
			}

			throw new ArgumentOutOfRangeException (RecordTableEnumerator .b("",7),RecordTableEnumerator .b("",7));
		}

/// <summary>
/// Returns the live list, so changes made through it alter this record, whereas GetProperties
/// returns a separate array.
/// </summary>
public IList <SortableRecord >GetPropertyList()
		{
			return m_properties;
		}

public void AddProperty(SortableRecord property )
		{
			m_properties.Add(property);
		}

public void AddProperties(ICollection properties )
		{
			IEnumerator enumerator =properties.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SortableRecord property =(SortableRecord)enumerator.Current;
					AddProperty(property);
				}
			}
			finally
			{
				IDisposable disposable =enumerator as IDisposable;
				if (disposable !=null)
				{
					disposable.Dispose();
				}
			}
		}

/// <summary>
/// Relies on IndexOf returning Count when no entry has the id; otherwise it replaces the first
/// entry with that id.
/// </summary>
public void AddOrReplaceProperty(SortableRecord property )
		{
			int index =IndexOf(property);
			if (index ==m_properties.Count )
			{
				m_properties.Add(property);
				return;
			}

			m_properties[index]=property;
		}

/// <summary>
/// Keeps the order only if the list is already sorted ascending by id. It stops at the first entry
/// whose id is not smaller, then inserts before it, or replaces it when the ids match. Example: ids
/// 3, 7 with new id 5 insert at index 1.
/// </summary>
public void AddPropertySorted(SortableRecord property )
		{
			int index =0;
			int count =m_properties.Count ;
			MsoOptions id =property.GetPropertyId();
			while (index <count &&(int)m_properties[index].GetPropertyId() <(int)id)
			{
				index++;
			}

			if (index >=count )
			{
				m_properties.Add(property);
				return;
			}

			if (m_properties[index].GetPropertyId() !=id)
			{
				m_properties.Insert(index,property);
				return;
			}

			m_properties[index]=property;
		}

private int IndexOf(SortableRecord property )
		{
			return IndexOf(property.GetPropertyId());
		}

/// <summary>
/// Removes only the first entry with this id; if none matches, nothing changes.
/// </summary>
public void RemoveProperty(int id )
		{
			int count =m_properties.Count ;
			for (int i =0;i <count ;i++)
			{
				if ((int)m_properties[i].GetPropertyId() ==id)
				{
					m_properties.RemoveAt(i);
					return;
				}
			}
		}

/// <summary>
/// Linear search that returns the first matching index, or Count rather than -1 when the id is
/// absent.
/// </summary>
public int IndexOf(MsoOptions id )
		{
			int index =0;
			int count =m_properties.Count ;
			while (index <count )
			{
				if (m_properties[index].GetPropertyId ()==id)
				{
					break;
				}

				index++;
			}

			return index;
		}

		internal partial class SortableRecord:ICloneable
		{
public MsoOptions GetPropertyId()
			{
				return (MsoOptions)m_id;
			}

public void SetPropertyId (MsoOptions value )
			{
				m_id=(ushort)value;
			}

public bool GetIsBid()
			{
				return m_isBid;
			}

public void SetIsBid (bool value )
			{
				m_isBid=value;
			}

public bool GetIsComplex()
			{
				return m_isComplex;
			}

public void SetIsComplex (bool value )
			{
				m_isComplex=value;
			}

public uint GetUInt32Value()
			{
				return m_value;
			}

public void SetUInt32Value (uint value )
			{
				m_value=value;
			}

public int GetInt32Value()
			{
				return (int)m_value;
			}

public void SetInt32Value (int value )
			{
				m_value=(uint)value;
			}

public byte [] GetAdditionalData()
			{
				return m_additionalData;
			}

public void SetAdditionalData (byte []value )
			{
				m_additionalData=value;
			}

/// <summary>
/// Packs the id into the low 14 bits, bit 14 as the bid flag and bit 15 as the complex flag, then
/// appends the 32-bit value, in BitConverter's machine byte order. Example: id 4 marked complex
/// gives options 32772.
/// </summary>
public byte [] GetBytes()
			{
				byte []result =new byte [GetSize()];
				// Masking drops id bits above the 14th so they cannot set either flag.
				ushort options =(ushort)(m_id&16383);
				if (m_isBid)
				{
					options +=16384;
				}

				if (m_isComplex)
				{
					options +=32768;
				}

				BitConverter.GetBytes(options).CopyTo(result,0);
				BitConverter.GetBytes(m_value).CopyTo(result,2);
				return result;
			}

public static int GetSize()
			{
				return 6;
			}

public SortableRecord()
			{
			}

/// <summary>
/// Advances offset by six, the header size.
/// </summary>
public SortableRecord(Byte []data ,ref int offset )
			{
				ushort options ;
				options=BitConverter.ToUInt16(data,offset);
				m_id=(ushort)(options&16383);
				m_isBid=!((options&16384)==0);
				m_isComplex=!((options&32768)==0);
				offset=offset+2;
				m_value=BitConverter.ToUInt32(data,offset);
				offset=offset+4;
			}

public SortableRecord(Stream stream )
			{
				ushort options ;
				options=BiffRecordBase2.ReadUInt16(stream);
				m_id=(ushort)(options&16383);
				m_isBid=!((options&16384)==0);
				m_isComplex=!((options&32768)==0);
				m_value=BiffRecordBase2.ReadUInt32(stream);
			}

/// <summary>
/// Only for complex entries, copies value bytes starting at offset and advances offset by the same
/// amount. Throws when offset lies outside the array or the payload would run past its end.
/// </summary>
public void ReadAdditionalData(Byte []data,ref int offset)
		{
			if (GetIsComplex ())
			{
				if (offset <0 ||offset >data.Length ||GetUInt32Value () >(uint)(data.Length -offset ))
				{
					throw new ArgumentOutOfRangeException ("offset");
				}

				m_additionalData=new Byte [(long)GetUInt32Value ()];
				Array.Copy(data,offset,m_additionalData,0,(int)GetUInt32Value());
				offset=offset+(int)GetUInt32Value();
			}
		}

public void ReadAdditionalData (Stream stream )
		{
			if (GetIsComplex ())
			{
				int length ;
				// A value above int.MaxValue casts to a negative number and is rejected; the
				// remaining-length check runs only for seekable streams.
				length=(int)GetUInt32Value ();
				if (length <0 ||(stream.CanSeek &&length >stream.Length -stream.Position ))
				{
					throw new ArgumentOutOfRangeException ("stream");
				}

				m_additionalData=new byte[length];
				stream.Read(m_additionalData,0,length);
			}
		}

/// <summary>
/// MemberwiseClone would share the payload array, so the clone gets its own copy.
/// </summary>
public object Clone()
		{
			SortableRecord result ;
			result=(SortableRecord)MemberwiseClone();
			if (m_additionalData!=null )
			{
				result.m_additionalData=DeepCopyHelper.CopyByteArray(m_additionalData);
			}

			return result;
		}
	}
}
