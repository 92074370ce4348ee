/*
 * Stores RouteItem objects for one ChartArea, adds them, finds them by id, counts them by a
 * per-item test and builds ordered route lists for it. BuildRouteList and BuildRouteListFor split
 * the items into four buckets by ModeKind3 (Primary or Secondary) and by the boolean from each
 * item's DataSeries2 __n4a44dc15364204a80fe80e90. They may reverse the buckets, Primary ones per
 * run through ReverseGroups and Secondary ones whole, and then join them. The chartArea given at
 * construction goes into every new RouteItem and supplies the axis flags read while ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;



internal class RouteCollection
	: CollectionBase
	, IRouteList
{
	ChartArea chartArea;
	#region Constructors

	internal RouteCollection(ChartArea chartArea)
	{
		this.chartArea = chartArea;
	}
	#endregion
	#region Methods

	public RouteItem RouteAt(int index)
	{
		return (RouteItem)List[index];
	}

	/// <summary>
	/// Adds through InnerList, so CollectionBase's OnValidate and OnInsert hooks are not run for
	/// the new item.
	/// </summary>
	public TextBuffer AddRoute(int id)
	{
		RouteItem route = new RouteItem(chartArea, chartArea.akay(), id);
		this.InnerList.Add(route);
		return route;
	}

	internal void AppendRoute(RouteItem route)
	{
		this.InnerList.Add(route);
	}

	/// <summary>
	/// Counts items whose __ne7f6c011776e8db7cd330b54 is true; RouteCount counts the rest, so the
	/// two results always sum to Count.
	/// </summary>
	internal int MatchingRouteCount()
	{
		int result = 0;
		foreach (RouteItem route in List)
		{
			if (route.__ne7f6c011776e8db7cd330b54())
			{
				result++;
			}
		}
		return result;
	}

	internal int RouteCount()
	{
		int result = 0;
		foreach (RouteItem route in List)
		{
			if (route.__ne7f6c011776e8db7cd330b54())
			{
				continue;
			}
			result++;
		}
		return result;
	}

	/// <summary>
	/// Scans in insertion order, so with duplicate ids the earliest item wins; returns null when no
	/// id matches.
	/// </summary>
	internal RouteItem FindRoute(int id)
	{
		foreach (RouteItem route in InnerList)
		{
			if (route.__n4e07408562bedb8b60ce05c1() == id)
			{
				return route;
			}
		}
		return null;
	}

	internal ArrayList BuildRouteList(bool reverseOrder, bool useAxisFlags)
	{
		ArrayList arrayList = this.CollectRoutes(ModeKind3.Primary, false);
		ArrayList arrayList2 = this.CollectRoutes(ModeKind3.Primary, true);
		ArrayList arrayList3 = this.CollectRoutes(ModeKind3.Secondary, false);
		ArrayList arrayList4 = this.CollectRoutes(ModeKind3.Secondary, true);
		// flag and flag2 only matter when useAxisFlags is true.
		bool flag = chartArea.akau().__n2c624232cdd221771294dfbb();
		bool flag2 = chartArea.akbb().__n2c624232cdd221771294dfbb();
		bool flag3 = true;
		ArrayList rangesRemovedBeforeSort = chartArea.akaz().omr();
		// When the first entry of akaz().omr() has its flag set, each mode's true bucket is placed
		// before its false bucket in the result.
		if (rangesRemovedBeforeSort.Count > 0 && ((DataSeries2)rangesRemovedBeforeSort[0]).__n4a44dc15364204a80fe80e90())
		{
			flag3 = false;
		}
		bool flag4 = false;
		if (arrayList.Count > 0)
		{
			DataSeries2 firstSeries = ((RouteItem)arrayList[0]).__n5feceb66ffc86f38d952786c();
			if (firstSeries.afwk() || firstSeries.afwm())
			{
				flag4 = true;
			}
		}
		// Either Primary bucket can set flag4, so a true from the second one is not undone by a
		// false from the first.
		if (arrayList2.Count > 0)
		{
			DataSeries2 secondSeries = ((RouteItem)arrayList2[0]).__n5feceb66ffc86f38d952786c();
			if (secondSeries.afwk() || secondSeries.afwm())
			{
				flag4 = true;
			}
		}
		bool reverse;
		// Example: with useAxisFlags false, flag4 true and reverseOrder true, the list is
		// reversed; with useAxisFlags true, flag4 false and flag true, it is not.
		if (!useAxisFlags)
		{
			reverse = flag4 && reverseOrder;
		}
		else if (flag4)
		{
			reverse = flag2 && reverseOrder;
		}
		else
		{
			reverse = !flag && reverseOrder;
		}
		if (reverse)
		{
			arrayList = this.ReverseGroups(arrayList);
			arrayList2 = this.ReverseGroups(arrayList2);
			arrayList3.Reverse();
			arrayList4.Reverse();
		}
		ArrayList result = new ArrayList();
		if (flag3)
		{
			result.AddRange(arrayList);
			result.AddRange(arrayList2);
			result.AddRange(arrayList3);
			result.AddRange(arrayList4);
		}
		else
		{
			result.AddRange(arrayList2);
			result.AddRange(arrayList);
			result.AddRange(arrayList4);
			result.AddRange(arrayList3);
		}
		return result;
	}

	/// <summary>
	/// Keeps items in collection order, with no test on the series flag.
	/// </summary>
	private ArrayList CollectRoutes(ModeKind3 mode)
	{
		ArrayList arrayList = new ArrayList();
		int i = 0;
		while (i < Count)
		{
			RouteItem route = RouteAt(i);
			if (route.aofs() == mode)
			{
				arrayList.Add(route);
			}
			i++;
		}
		return arrayList;
	}

	/// <summary>
	/// The series argument is replaced by the first Primary false-bucket item's series when that
	/// bucket is not empty. Otherwise the caller's series is read, so it must not be null. Buckets
	/// are always joined in the order Primary false, Primary true, Secondary false, Secondary true.
	/// </summary>
	internal ArrayList BuildRouteListFor(bool reverseOrder, bool useAxisFlags, DataSeries2 series)
	{
		ArrayList arrayList = this.CollectRoutes(ModeKind3.Primary, false);
		ArrayList arrayList2 = this.CollectRoutes(ModeKind3.Primary, true);
		ArrayList arrayList3 = this.CollectRoutes(ModeKind3.Secondary, false);
		ArrayList arrayList4 = this.CollectRoutes(ModeKind3.Secondary, true);
		bool flag = chartArea.akau().__n2c624232cdd221771294dfbb();
		bool flag2 = chartArea.akbb().__n2c624232cdd221771294dfbb();
		if (arrayList.Count > 0)
		{
			series = ((RouteItem)arrayList[0]).__n5feceb66ffc86f38d952786c();
		}
		bool f = series.afwk() || series.afwm();
		bool reverse;
		if (!useAxisFlags)
		{
			reverse = f && reverseOrder;
		}
		else if (f)
		{
			reverse = flag2 && reverseOrder;
		}
		else
		{
			reverse = !flag && reverseOrder;
		}
		if (reverse)
		{
			arrayList = this.ReverseGroups(arrayList);
			arrayList2 = this.ReverseGroups(arrayList2);
			arrayList3.Reverse();
			arrayList4.Reverse();
		}
		ArrayList arrayList5 = new ArrayList();
		arrayList5.AddRange(arrayList);
		arrayList5.AddRange(arrayList2);
		arrayList5.AddRange(arrayList3);
		arrayList5.AddRange(arrayList4);
		return arrayList5;
	}

	/// <summary>
	/// Splits the list into runs of consecutive items whose series share one afwe() value, reverses
	/// each run and keeps the runs in their order. Example: items r1..r4 with keys A,A,B,A give
	/// runs [r1,r2],[r3],[r4] and the result r2,r1,r3,r4. An empty list is returned as the same
	/// instance.
	/// </summary>
	private ArrayList ReverseGroups(ArrayList routes)
	{
		if (routes.Count <= 0)
		{
			return routes;
		}
		ArrayList groups = new ArrayList();
		DataSeries2 currentSeries = ((RouteItem)routes[0]).__n5feceb66ffc86f38d952786c();
		ArrayList firstGroup = new ArrayList();
		firstGroup.Add(routes[0]);
		groups.Add(firstGroup);
		for (int num = 1; num < routes.Count; num++)
		{
			RouteItem route = (RouteItem)routes[num];
			if (route.__n5feceb66ffc86f38d952786c().afwe() != currentSeries.afwe())
			{
				currentSeries = route.__n5feceb66ffc86f38d952786c();
				ArrayList newGroup = new ArrayList();
				newGroup.Add(routes[num]);
				groups.Add(newGroup);
			}
			else
			{
				ArrayList lastGroup = (ArrayList)groups[groups.Count - 1];
				lastGroup.Add(routes[num]);
			}
		}
		ArrayList result = new ArrayList();
		for (int num4 = 0; num4 < groups.Count; num4++)
		{
			ArrayList group = (ArrayList)groups[num4];
			group.Reverse();
			result.AddRange(group);
		}
		return result;
	}

	private ArrayList CollectRoutes(ModeKind3 mode, bool flag)
	{
		ArrayList arrayList = new ArrayList();
		int i = 0;
		while (i < Count)
		{
			RouteItem route = RouteAt(i);
			if (route.aofs() == mode)
			{
				if (route.__n5feceb66ffc86f38d952786c().__n4a44dc15364204a80fe80e90() == flag)
				{
					arrayList.Add(route);
				}
			}
			i++;
		}
		return arrayList;
	}

	/// <summary>
	/// index must lie from 0 to Count, or ArrayList throws ArgumentOutOfRangeException;
	/// CollectionBase hooks are skipped here as well.
	/// </summary>
	public void InsertRoute(int index, RouteItem route)
	{
		InnerList.Insert(index, route);
	}

	/// <summary>
	/// Returns true at the first Primary item whose series afwi() is true or at the first Secondary
	/// item, whichever comes earlier.
	/// </summary>
	internal bool HasPendingRoutes()
	{
		if (List == null)
		{
			return false;
		}
		foreach (RouteItem route in List)
		{
			if (route.aofs() == ModeKind3.Primary && route.__n5feceb66ffc86f38d952786c().afwi())
			{
				return true;
			}
			if (route.aofs() == ModeKind3.Secondary)
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
