/*
 * Collects style entries, each pairing a StyleKind with a value, and replays them in insertion
 * order onto a CellFormat4 through ApplyStyle. Entries for color kinds pass their OColor to akd,
 * with false, on the matching color of the format or its font. The FontScheme entries set the
 * font's Scheme, and a Rotation entry passes its value as an int.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal class FormatEntryCollection: CollectionExtended<object>
{
	/// <summary>
	/// Returns the new entry's position, Count - 1 after the append; for example, a third entry
	/// returns 2.
	/// </summary>
	public  int Add(StyleEntry2 entry)
	{
		InnerList.Add(entry);
		
		return Count - 1;	
	}
	
	
	public  int AddStyle(StyleKind kind, object value)
	{
		StyleEntry2 entry = new StyleEntry2();
		entry.ajen = kind;
		entry.ajeo = value;
		
		InnerList.Add(entry);
		
		return Count - 1;
	}
	
	
	public  void ApplyStyle(CellFormat4 format)
	{
		// The key that is passed with an empty string to RecordTableEnumerator.b when a font
		// scheme is set.
		int stringKey = 17;
		for (int index = 0; index < Count; index++)
		{
			// The explicit cast throws InvalidCastException if any item in the list is not a
			// StyleEntry2.
			StyleEntry2 entry = (StyleEntry2)this[index];
			switch (entry.ajen)
			{
				case StyleKind.BackgroundColor:
				{
					// A null value is skipped, so that color on the format is left as it was.
					if (entry.ajeo != null)
					{
						format.GetBackgroundOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.ForegroundColor:
				{
					if (entry.ajeo != null)
					{
						format.GetForegroundOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.TopBorderColor:
				{
					if (entry.ajeo != null)
					{
						format.GetTopBorderOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.BottomBorderColor:
				{
					if (entry.ajeo != null)
					{
						format.__ne629fa6598d732768f7c726b().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.LeftBorderColor:
				{
					if (entry.ajeo != null)
					{
						format.GetLeftBorderOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.RightBorderColor:
				{
					if (entry.ajeo != null)
					{
						format.GetRightBorderOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.DiagonalBorderColor:
				{
					if (entry.ajeo != null)
					{
						format.GetDiagonalBorderOColor().akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.FontColor:
				{
					if (entry.ajeo != null)
					{
						((MellaRio.Core.Spreadsheet.XlsFont)format.__n5feceb66ffc86f38d952786c()).OColor.akd((OColor)entry.ajeo, false);
					}
					break;
				}
				case StyleKind.FontScheme:
				{
					// Unboxing requires a boxed int: a null value throws NullReferenceException
					// and any other type throws InvalidCastException. Values other than 1 or 2
					// leave Scheme unchanged.
					int scheme = (int)entry.ajeo;
					if (scheme == 1)
					{
						((MellaRio.Core.Spreadsheet.XlsFont)format.__n5feceb66ffc86f38d952786c()).Scheme = RecordTableEnumerator.b("", stringKey);
					}
					else if (scheme == 2)
					{
						((MellaRio.Core.Spreadsheet.XlsFont)format.__n5feceb66ffc86f38d952786c()).Scheme = RecordTableEnumerator.b("", stringKey);
					}
					break;
				}
				case StyleKind.Rotation:
				{
					// The value must be a boxed short, which is unboxed and then widened to int;
					// for example, a boxed short of -90 passes -90, while a boxed int throws
					// InvalidCastException.
					format.__nef2d127de37b942baad06145((int)(short)entry.ajeo);
					break;
				}
			}
		}
	}

	public FormatEntryCollection()
	{
	}
}
