/*
 * Appends two-value int arrays to A_1 that mark positions along one edge of the region in asie.
 * When A_3 is true and asie is fixed, the second value steps through rows from Top while the first
 * is taken from the Right side. When A_3 is false and asie is hidden, the first value steps from
 * Left while the second is taken from Bottom. In Row or Column mode, jmo offsets gathered through
 * AppendMatches replace the single edge value, giving one pair per offset. A_2 can narrow the
 * range to a byte window or to one line.
 */
using System.Collections;

internal partial class SheetRenderer
{
	private void CollectSpans(ArrayList A_0, ArrayList A_1, LayoutOptions A_2, bool A_3)
	{
		if (A_3 && asie.IsFixed())
		{
			bool flag = false;
			ArrayList arrayList = new ArrayList();
			// Only the first list that AppendMatches fills is read here, and every jmo value in it
			// becomes an offset.
			if (asil == LayoutMode.Row)
			{
				flag = true;
				ArrayList arrayList2 = new ArrayList();
				ArrayList arrayList3 = new ArrayList();
				ArrayList arrayList4 = new ArrayList();
				AppendMatches(A_0, arrayList2, arrayList3, arrayList4);
				for (int i = 0; i < arrayList2.Count; i++)
				{
					ItemLink itemLink = (ItemLink)arrayList2[i];
					for (int j = 0; j < itemLink.jmo.Count; j++)
					{
						arrayList.Add((int)itemLink.jmo[j]);
					}
				}
			}
			if (A_2.aniw())
			{
				// byte.MaxValue in aniq means no window is set. Otherwise k runs inclusively, so
				// Top 10, aniq 0 and anir 2 visit 10, 11 and 12.
				if (A_2.aniq != byte.MaxValue)
				{
					for (int k = asie.Top + A_2.aniq; k <= asie.Top + A_2.anir; k++)
					{
						if (flag)
						{
							for (int l = 0; l < arrayList.Count; l++)
							{
								// With Right 20, apmf 3 and offset 0, the first value is 18.
								A_1.Add(new int[2]
								{
									asie.Right - asie.Fallback().apmf() + 1 + (int)arrayList[l],
									k
								});
							}
						}
						else
						{
							A_1.Add(new int[2]
							{
								asie.Right,
								k
							});
						}
					}
					return;
				}
				// Without a window, only the line at Center - 1 is emitted.
				if (!flag)
				{
					A_1.Add(new int[2]
					{
						asie.Right,
						asie.Center - 1
					});
					return;
				}
				for (int m = 0; m < arrayList.Count; m++)
				{
					A_1.Add(new int[2]
					{
						asie.Right - asie.Fallback().apmf() + 1 + (int)arrayList[m],
						asie.Center - 1
					});
				}
				return;
			}
			// This loop covers Top through Center - 1 and adds nothing when Center is not above
			// Top.
			for (int n = 0; n <= asie.Center - 1 - asie.Top; n++)
			{
				if (flag)
				{
					for (int num = 0; num < arrayList.Count; num++)
					{
						A_1.Add(new int[2]
						{
							asie.Right - asie.Fallback().apmf() + 1 + (int)arrayList[num],
							asie.Top + n
						});
					}
				}
				else
				{
					A_1.Add(new int[2]
					{
						asie.Right,
						asie.Top + n
					});
				}
			}
		}
		else
		{
			// A true A_3 with an unfixed asie also lands here and returns with nothing added.
			if (A_3 || !asie.IsHidden3())
			{
				return;
			}
			bool flag2 = false;
			ArrayList arrayList5 = new ArrayList();
			if (asil == LayoutMode.Column)
			{
				flag2 = true;
				ArrayList arrayList6 = new ArrayList();
				ArrayList arrayList7 = new ArrayList();
				ArrayList arrayList8 = new ArrayList();
				AppendMatches(A_0, arrayList6, arrayList7, arrayList8);
				// Column mode reads the second AppendMatches list, where Row mode reads the first.
				for (int num2 = 0; num2 < arrayList7.Count; num2++)
				{
					ItemLink itemLink2 = (ItemLink)arrayList7[num2];
					for (int num3 = 0; num3 < itemLink2.jmo.Count; num3++)
					{
						arrayList5.Add((int)itemLink2.jmo[num3]);
					}
				}
			}
			// The start moves one past Left unless Secondary().apmf() is zero.
			int num4 = asie.Left + 1;
			if (asie.Secondary().apmf() == 0)
			{
				num4 = asie.Left;
			}
			if (A_2.aniw())
			{
				if (A_2.anio != byte.MaxValue)
				{
					for (int num5 = num4 + A_2.anio; num5 <= num4 + A_2.anip; num5++)
					{
						if (flag2)
						{
							for (int num6 = 0; num6 < arrayList5.Count; num6++)
							{
								A_1.Add(new int[2]
								{
									num5,
									asie.Bottom - asie.Fallback().apmf() + 1 + (int)arrayList5[num6]
								});
							}
						}
						else
						{
							A_1.Add(new int[2]
							{
								num5,
								asie.Bottom
							});
						}
					}
					return;
				}
				if (!flag2)
				{
					A_1.Add(new int[2]
					{
						asie.BaseRow - 1,
						asie.Bottom
					});
					return;
				}
				for (int num7 = 0; num7 < arrayList5.Count; num7++)
				{
					A_1.Add(new int[2]
					{
						asie.BaseRow - 1,
						asie.Bottom - asie.Fallback().apmf() + 1 + (int)arrayList5[num7]
					});
				}
				return;
			}
			// This loop adds nothing when the start is greater than BaseRow - 1.
			for (int num8 = num4; num8 <= asie.BaseRow - 1; num8++)
			{
				if (flag2)
				{
					for (int num9 = 0; num9 < arrayList5.Count; num9++)
					{
						A_1.Add(new int[2]
						{
							num8,
							asie.Bottom - asie.Fallback().apmf() + 1 + (int)arrayList5[num9]
						});
					}
				}
				else
				{
					A_1.Add(new int[2]
					{
						num8,
						asie.Bottom
					});
				}
			}
		}
	}
}
