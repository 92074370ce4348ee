/*
 * Arranges labels in groups that share the code returned by ᜅ(), handling one group per call. Each
 * call takes the first pending index and pulls every other pending index with the same code into a
 * group. It then calls the five-argument ᜀ on that group and pushes the group's first label away
 * from its neighbour in the full label list. The remaining labels are stacked one gap apart:
 * upward for codes 1 and 4, downward for codes 2 and 3. If a group's last label passes 0 or the
 * limit from area, every index of that group is added to outside, and the call then recurses on
 * what is left of pending.
 */
#pragma warning disable 1591

namespace MellaRio {
	using System;
	using System.Collections;
	using System.Drawing;

	internal partial struct spr᪴ {
		/// <summary>
		/// Each call removes the first pending index and every index with the same code, so
		/// recursion stops once pending is empty, and the depth equals the number of distinct
		/// codes. Codes other than 1 to 4 are grouped and removed, but no label is moved.
		/// </summary>
		private static void ᜁ(aul context, ArrayList pending, Rectangle bounds,
		Rectangle innerBounds, ArrayList outside)
		{
			ayr area = context.ᜯ();
			if (pending.Count < 1)
			{
				return;
			}
			// The gap from whw is used both in the three-argument overlap test and as the spacing
			// between stacked labels.
			float gap = spr᪴.whw;
			sprἢ labels = context.ᜏ();
			int firstIndex = (int)pending[0];
			bph firstLabel = labels.ᜁ(firstIndex).ᜠ();
			// The first index is removed before grouping, because the grouping helper scans only
			// pending and would otherwise add this index a second time.
			pending.RemoveAt(0);
			ArrayList group = new ArrayList();
			group.Add(firstIndex);
			spr᪴.ᜀ(context, group, pending, firstLabel);
			int position = firstLabel.ᜅ();
			if (position == 1)
			{
				if (context.ᜏ().ᜁ((int)group[0]).ᜠ().vbl >= 0d)
				{
					spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				}
				else
				{
					spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				}
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				// For codes 1 and 3, the neighbour is the label after group[0] in the full list,
				// wrapping from the last index back to 0.
				if ((int)group[0] == labels.Count - 1)
				{
					neighbour = labels.ᜁ(0).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] + 1).ᜠ();
				}
				// The separation below runs only when the three-argument ᜀ returns true. With
				// neighbour.Y 20, current.Bottom 24 and gap 2, distance is 4 and half is 3. If
				// neighbour.vbm is set, current moves up 3 and neighbour moves down 3; otherwise
				// current alone moves up 6.
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Y - current.vbg.Bottom);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y -= half;
						neighbour.vbg.Y += half;
					}
					else
					{
						current.vbg.Y -= distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					// The label ends one gap above current whatever the starting overlap. With
					// current.Y 10, next.Bottom 14 and gap 2, next.Y drops by 6.
					float offset = next.vbg.Bottom - current.vbg.Y;
					next.vbg.Y -= offset + gap;
					current = next;
				}
				// Upward stacking places each label above the one before it, so only the last
				// label's top is compared with 0. If it is negative, the whole group goes to
				// outside, not just that label.
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y < 0f)
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 3)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == labels.Count - 1)
				{
					neighbour = labels.ᜁ(0).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] + 1).ᜠ();
				}
				// Code 3 mirrors code 1 in the downward direction. With current.Y 30,
				// neighbour.Bottom 26 and gap 2, distance is 4 and half is 3, or current alone
				// moves down 6 when neighbour.vbm is false.
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Bottom - current.vbg.Y);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y += half;
						neighbour.vbg.Y -= half;
					}
					else
					{
						current.vbg.Y += distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					// With current.Bottom 30, next.Y 26 and gap 2, offset is 4 and next.Y becomes
					// 32, which is one gap below current.
					float offset = Math.Abs(current.vbg.Bottom - next.vbg.Y);
					next.vbg.Y += offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				// Downward stacking leaves the last label lowest, so its Y alone is compared with
				// the limit returned by area.__n353581f5e56762bc03effb33().
				if (last.vbg.Y > area.__n353581f5e56762bc03effb33())
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 2)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, false);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				// Codes 2 and 4 use the label before group[0] as the neighbour, wrapping from
				// index 0 to the last label.
				if ((int)group[0] == 0)
				{
					neighbour = labels.ᜁ(labels.Count - 1).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] - 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Bottom - current.vbg.Y);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y += half;
						neighbour.vbg.Y -= half;
					}
					else
					{
						current.vbg.Y += distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					// This offset has no Abs, so next lands exactly one gap below current whether
					// it starts above or below. With current.Bottom 30, next.Y 35 and gap 2,
					// offset is -5 and next.Y becomes 32.
					float offset = current.vbg.Bottom - next.vbg.Y;
					next.vbg.Y += offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y > area.__n353581f5e56762bc03effb33())
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 4)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, false);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == 0)
				{
					neighbour = labels.ᜁ(labels.Count - 1).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] - 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Y - current.vbg.Bottom);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y -= half;
						neighbour.vbg.Y += half;
					}
					else
					{
						current.vbg.Y -= distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					// With current.Y 10, next.Bottom 14 and gap 2, offset is 4, so next.Y drops by
					// 6 and next.Bottom ends at 8, one gap above current.
					float offset = Math.Abs(current.vbg.Y - next.vbg.Bottom);
					next.vbg.Y -= offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y < 0f)
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			// Pending has already lost this group, so the recursive call starts on the next code.
			spr᪴.ᜁ(context, pending, bounds, innerBounds, outside);
		}

		/// <summary>
		/// This method moves every pending index whose label has the same code as first into group,
		/// keeping their order in pending. It returns the same group list that was passed in, not a
		/// copy.
		/// </summary>
		private static ArrayList ᜀ(aul context, ArrayList group, ArrayList pending, bph first)
		{
			for (int i = 0; i < pending.Count; i++)
			{
				bph label = context.ᜏ().ᜁ((int)pending[i]).ᜠ();
				if (label.ᜅ() == first.ᜅ())
				{
					group.Add(pending[i]);
					pending.RemoveAt(i);
					// The step back is needed because RemoveAt shifts later items down. Without
					// it, of two adjacent matches at 3 and 4, the one moved to 3 would be skipped.
					i--;
				}
			}
			return group;
		}

		/// <summary>
		/// This method splits indices into four lists by code: slot 0 holds code 1, slot 1 code 2,
		/// slot 2 code 3 and slot 3 code 4. The result is typed object[], so callers must cast each
		/// slot to ArrayList.
		/// </summary>
		private static object[] ᜀ(aul context, ArrayList indices)
		{
			object[] array = new object[4];
			array[0] = new ArrayList();
			array[1] = new ArrayList();
			array[2] = new ArrayList();
			array[3] = new ArrayList();
			for (int i = 0; i < indices.Count; i++)
			{
				// Indices with a code outside 1 to 4 match no case and appear in none of the four
				// lists.
				switch (context.ᜏ().ᜁ((int)indices[i]).ᜠ().ᜅ())
				{
				case 1:
					((ArrayList)array[0]).Add(indices[i]);
					break;
				case 2:
					((ArrayList)array[1]).Add(indices[i]);
					break;
				case 3:
					((ArrayList)array[2]).Add(indices[i]);
					break;
				case 4:
					((ArrayList)array[3]).Add(indices[i]);
					break;
				}
			}
			return array;
		}

		/// <summary>
		/// This method handles the first group with the same steps as ᜁ, then passes the rest of
		/// pending to ᜁ rather than to itself.
		/// </summary>
		private static void ᜀ(aul context, ArrayList pending, Rectangle bounds,
		Rectangle innerBounds, ArrayList outside)
		{
			ayr area = context.ᜯ();
			if (pending.Count < 1)
			{
				return;
			}
			float gap = spr᪴.whw;
			sprἢ labels = context.ᜏ();
			int firstIndex = (int)pending[0];
			bph firstLabel = labels.ᜁ(firstIndex).ᜠ();
			pending.RemoveAt(0);
			ArrayList group = new ArrayList();
			group.Add(firstIndex);
			spr᪴.ᜀ(context, group, pending, firstLabel);
			int position = firstLabel.ᜅ();
			if (position == 1)
			{
				if (context.ᜏ().ᜁ((int)group[0]).ᜠ().vbl >= 0d)
				{
					spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				}
				else
				{
					spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				}
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == labels.Count - 1)
				{
					neighbour = labels.ᜁ(0).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] + 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Y - current.vbg.Bottom);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y -= half;
						neighbour.vbg.Y += half;
					}
					else
					{
						current.vbg.Y -= distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					float offset = next.vbg.Bottom - current.vbg.Y;
					next.vbg.Y -= offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y < 0f)
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 3)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, true);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == labels.Count - 1)
				{
					neighbour = labels.ᜁ(0).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] + 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Bottom - current.vbg.Y);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y += half;
						neighbour.vbg.Y -= half;
					}
					else
					{
						current.vbg.Y += distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					float offset = Math.Abs(current.vbg.Bottom - next.vbg.Y);
					next.vbg.Y += offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y > area.__n353581f5e56762bc03effb33())
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 2)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, false);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == 0)
				{
					neighbour = labels.ᜁ(labels.Count - 1).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] - 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Bottom - current.vbg.Y);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y += half;
						neighbour.vbg.Y -= half;
					}
					else
					{
						current.vbg.Y += distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					float offset = current.vbg.Bottom - next.vbg.Y;
					next.vbg.Y += offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y > area.__n353581f5e56762bc03effb33())
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			else if (position == 4)
			{
				spr᪴.ᜀ(context, group, 0, group.Count - 1, false);
				bph current = context.ᜏ().ᜁ((int)group[0]).ᜠ();
				bph neighbour;
				if ((int)group[0] == 0)
				{
					neighbour = labels.ᜁ(labels.Count - 1).ᜠ();
				}
				else
				{
					neighbour = labels.ᜁ((int)group[0] - 1).ᜠ();
				}
				if (spr᪴.ᜀ(current.vbg, neighbour.vbg, gap))
				{
					float distance = Math.Abs(neighbour.vbg.Y - current.vbg.Bottom);
					float half = (distance + gap) / 2f;
					if (neighbour.vbm)
					{
						current.vbg.Y -= half;
						neighbour.vbg.Y += half;
					}
					else
					{
						current.vbg.Y -= distance + gap;
					}
				}
				for (int i = 1; i < group.Count; i++)
				{
					bph next = context.ᜏ().ᜁ((int)group[i]).ᜠ();
					float offset = Math.Abs(current.vbg.Y - next.vbg.Bottom);
					next.vbg.Y -= offset + gap;
					current = next;
				}
				bph last = context.ᜏ().ᜁ((int)group[group.Count - 1]).ᜠ();
				if (last.vbg.Y < 0f)
				{
					for (int j = 0; j < group.Count; j++)
					{
						outside.Add((int)group[j]);
					}
				}
			}
			// Only the first group is handled here; every later group is processed by ᜁ.
			spr᪴.ᜁ(context, pending, bounds, innerBounds, outside);
		}
	}
}
