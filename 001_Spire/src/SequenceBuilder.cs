/*
 * Splits the geometry of an IGeometrySource by flood-labelling its lanes into connected
 * components. Analyze gives label 0 to the component holding the primary terminal's first lane. It
 * labels neighbouring components, reached through segments whose auip() is true, with rising
 * levels, then calls LinkUtil.bcce on even-labelled parts. BuildResult returns the source whole
 * when at most one component gets an odd label. Otherwise it renumbers components in order, builds
 * one Connection per label from per-label node copies and segments, and analyses each.
 */
using System;
using System.Collections.Generic;

internal sealed class SequenceBuilder
{
	private IGeometrySource source;

	public SequenceBuilder(IGeometrySource source)
	{
		this.source = source;
	}

	/// <summary>
	/// A count of 0 or 1 returns the one-slot result from TryBuildSingle, and -1 (source.epq() is
	/// null) returns null. A count of 2 or more goes to BuildLayered, which uses it as its number
	/// of layers.
	/// </summary>
	public ItemSlot BuildResult()
	{
		int count;
		ItemSlot single = TryBuildSingle(out count);
		if (count <= 1)
		{
			return single;
		}
		return BuildLayered(count);
	}

	/// <summary>
	/// Runs Analyze exactly once and hands its count back, so BuildResult never analyses the source
	/// twice.
	/// </summary>
	private ItemSlot TryBuildSingle(out int count)
	{
		count = Analyze();
		if (count == 1 || count == 0)
		{
			ItemSlot slot = new ItemSlot(1);
			slot.aowv(source.epo());
			return slot;
		}
		return null;
	}

	/// <summary>
	/// Breadth-first flood. Each of the lane's three entries whose auip() is false leads through
	/// auiq(current) to a neighbour, and each neighbour whose awtm() is still -1 gets the label and
	/// is queued. Lanes that already hold any label are left as they are.
	/// </summary>
	private void MarkComponent(Lane start, int label)
	{
		NodeQueue queue = new NodeQueue(source.epp().awtc());
		Lane current = start;
		current.awtk(label);
		int pending = 0;
		while (true)
		{
			for (int i = 0; i < 3; i++)
			{
				if (current.awtk()[i].auip())
				{
					continue;
				}
				Lane next = current.awtk()[i].auiq(current);
				if (next == null || next.awtm() != -1)
				{
					continue;
				}
				next.awtk(label);
				queue.advd(next);
				pending++;
			}
			// pending counts queued lanes not yet visited. Example: the start lane queues two
			// neighbours, so pending goes 2 to 1 and the first is dequeued; if neither queues
			// more, it then goes to 0 and finally to -1, which ends the loop. With no neighbours
			// it drops from 0 to -1 at once.
			pending--;
			if (pending < 0)
			{
				break;
			}
			current = queue.advd();
		}
		start.awtk(label);
	}

	/// <summary>
	/// Every lane is reset to -1 first so MarkComponent relabels all of them. The second loop then
	/// numbers components 0, 1, 2 in lane order, and those numbers index the layers and port lists
	/// built below.
	/// </summary>
	private ItemSlot BuildLayered(int count)
	{
		int laneCount = source.epp().awtc();
		for (int i = 0; i < laneCount; i++)
		{
			source.epp().awtc(i).awtk(-1);
		}
		int label = 0;
		for (int i = 0; i < laneCount; i++)
		{
			if (source.epp().awtc(i).awtm() != -1)
			{
				continue;
			}
			MarkComponent(source.epp().awtc(i), label);
			label++;
		}
		LayerSet layers = BuildLayers(count);
		PortMap ports = BuildPortMap(count);
		ItemSlot result = new ItemSlot(count);
		for (int i = 0; i < count; i++)
		{
			// Each layer's nodes and segments become a Connection. A fresh SequenceBuilder runs
			// Analyze on it only for its labelling and LinkUtil.bcce side effects, and the
			// returned count is discarded.
			Connection connection = new Connection(layers.afnx(i), ports.ucx(i));
			SequenceBuilder builder = new SequenceBuilder(connection);
			builder.Analyze();
			result.aowv(connection);
		}
		return result;
	}

	/// <summary>
	/// Gives each node one child Node2 per distinct label among its Style() lanes, stored at
	/// Children()[label] and added to that label's Bus; other slots stay null. Example: lane labels
	/// 0, 2, 0 give used = [0, 2], so children 0 and 2 are created and child 1 stays null.
	/// </summary>
	private LayerSet BuildLayers(int count)
	{
		LayerSet layers = new LayerSet(count);
		for (int i = 0; i < count; i++)
		{
			layers.afnz(new Bus());
		}
		List<int> used = new List<int>();
		int nodeCount = source.epl().auia();
		for (int h = 0; h < nodeCount; h++)
		{
			used.Clear();
			int styleCount = source.epl().auic(h).Style().awtc();
			for (int w = 0; w < styleCount; w++)
			{
				if (used.IndexOf(source.epl().auic(h).Style().awtc(w).awtm()) == -1)
				{
					used.Add(source.epl().auic(h).Style().awtc(w).awtm());
				}
			}
			int usedCount = used.Count;
			source.epl().auic(h).SetChildren(new Node2[count]);
			for (int y = 0; y < usedCount; y++)
			{
				Bus bus = layers.afnx(used[y]);
				Node2 child;
				source.epl().auic(h).Children()[used[y]] = child = new Node2(source.epl().auic(h));
				bus.auic(child);
			}
		}
		return layers;
	}

	/// <summary>
	/// Only segments whose auip() is true are copied. A segment between lanes with different labels
	/// goes into both layers. One with equal labels or a single lane goes in once, and one with no
	/// lanes is dropped.
	/// </summary>
	private PortMap BuildPortMap(int count)
	{
		PortMap map = new PortMap(count);
		for (int i = 0; i < count; i++)
		{
			map.ucz(new SegmentList());
		}
		int segmentCount = source.epm().auie();
		for (int e = 0; e < segmentCount; e++)
		{
			if (!source.epm().auig(e).auip())
			{
				continue;
			}
			Segment segment = source.epm().auig(e);
			Lane first = segment.auio()[0];
			Lane second = segment.auio()[1];
			if (first != null && second != null)
			{
				if (first.awtm() != second.awtm())
				{
					AddLink(map, segment, first.awtm());
					AddLink(map, segment, second.awtm());
				}
				else
				{
					AddLink(map, segment, first.awtm());
				}
			}
			else if (first != null)
			{
				AddLink(map, segment, first.awtm());
			}
			else if (second != null)
			{
				AddLink(map, segment, second.awtm());
			}
		}
		return map;
	}

	/// <summary>
	/// Rebuilds the segment between the two endpoint nodes' children in layer index, and skips it
	/// when those children are IsNear each other.
	/// </summary>
	private void AddLink(PortMap map, Segment segment, int index)
	{
		if (!segment.auin()[0].Children()[index].IsNear(segment.auin()[1].Children()[index]))
		{
			map.ucx(index).auif(new Segment(segment.auin()[0].Children()[index], segment.auin()[1].Children()[index]));
		}
	}

	/// <summary>
	/// A result of -1 signals that source.epq() is null, and then nothing is labelled or linked.
	/// Labels must be assigned before ApplyLinks, because it decides by their parity.
	/// </summary>
	private int Analyze()
	{
		if (source.epq() == null)
		{
			return -1;
		}
		int result = AssignLabels();
		ApplyLinks();
		return result;
	}

	/// <summary>
	/// Only segments with auip() true and two lanes are considered, and levels.ucx(n) holds those
	/// still to expand at level n. Each unlabelled lane found there gets its whole component
	/// labelled n + 1. The result counts components given an odd label.
	/// </summary>
	private int AssignLabels()
	{
		SegmentList linked = new SegmentList();
		int segmentCount = source.epm().auie();
		for (int c = 0; c < segmentCount; c++)
		{
			if (source.epm().auig(c).auip() && source.epm().auig(c).auio()[0] != null && source.epm().auig(c).auio()[1] != null)
			{
				linked.auif(source.epm().auig(c));
			}
		}
		Lane start = source.epq().PrimaryTerminal().auig(0).auis();
		int level = 0;
		int oddCount = 0;
		MarkComponent(start, level);
		PortMap levels = new PortMap();
		levels.ucz(new SegmentList());
		levels.ucz(new SegmentList());
		int linkedCount = linked.auie();
		for (int y = 0; y < linkedCount; y++)
		{
			// Segments touching the start component seed level 0, and all others wait at level 1.
			if (linked.auig(y).auio()[0].awtm() == 0 || linked.auig(y).auio()[1].awtm() == 0)
			{
				levels.ucx(0).auif(linked.auig(y));
			}
			else
			{
				levels.ucx(1).auif(linked.auig(y));
			}
		}
		while (levels.ucx(level).auie() > 0)
		{
			for (int j = 0; j < levels.ucx(level).auie(); j++)
			{
				Lane next = FindUnlabeled(levels, level, j);
				if (next == null)
				{
					continue;
				}
				MarkComponent(next, level + 1);
				if ((level + 1) % 2 == 1)
				{
					oddCount++;
				}
			}
			// The next level's list is rebuilt: segments touching a component just labelled level
			// + 1 stay there, and the rest move to a new level + 2 list. The loop ends when a
			// level holds no segments. Example: component 0 links to an unlabelled lane, which
			// gets 1 (oddCount 1); a link from there labels the next 2, which is not counted.
			SegmentList pending = levels.ucx(level + 1);
			levels.ucx(level + 1, new SegmentList());
			levels.ucz(new SegmentList());
			for (int k = 0; k < pending.auie(); k++)
			{
				if (pending.auig(k).auio()[0].awtm() == level + 1 || pending.auig(k).auio()[1].awtm() == level + 1)
				{
					levels.ucx(level + 1).auif(pending.auig(k));
				}
				else
				{
					levels.ucx(level + 2).auif(pending.auig(k));
				}
			}
			level++;
		}
		return oddCount;
	}

	/// <summary>
	/// When both lanes are at -1 the second one is returned because its check runs last. Null means
	/// both are already labelled.
	/// </summary>
	private Lane FindUnlabeled(PortMap map, int level, int index)
	{
		Lane result = null;
		if (map.ucx(level).auig(index).auio()[0].awtm() == -1)
		{
			result = map.ucx(level).auig(index).auio()[0];
		}
		if (map.ucx(level).auig(index).auio()[1].awtm() == -1)
		{
			result = map.ucx(level).auig(index).auio()[1];
		}
		return result;
	}

	/// <summary>
	/// Labels components one at a time: after each flood it finds the first segment, with any
	/// auip() value, that joins a labelled lane to an unlabelled one. It floods the unlabelled side
	/// with the neighbour's label plus one, stops when no such segment remains, and counts floods
	/// that used an odd label.
	/// </summary>
	private int CountOddComponents()
	{
		Lane start = source.epq().PrimaryTerminal().auig(0).auis();
		int label = 0;
		int count = 0;
		while (start != null)
		{
			MarkComponent(start, label);
			if (label % 2 == 1)
			{
				count++;
			}
			start = null;
			int segmentCount = source.epm().auie();
			for (int h = 0; h < segmentCount; h++)
			{
				Lane first = source.epm().auig(h).auio()[0];
				Lane second = source.epm().auig(h).auio()[1];
				if (first == null || second == null)
				{
					continue;
				}
				if (first.awtm() != -1 && second.awtm() == -1)
				{
					start = second;
					label = first.awtm() + 1;
					break;
				}
				if (first.awtm() == -1 && second.awtm() != -1)
				{
					start = first;
					label = second.awtm() + 1;
					break;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// In the first pass, each segment whose auip() is false goes to LinkUtil.bcce(..., false) when
	/// all its non-null lanes have even labels; segments with no lanes are skipped. Because -1 % 2
	/// is -1 in C#, an unlabelled lane never passes the even test.
	/// </summary>
	private void ApplyLinks()
	{
		// The queue copies the segment list up front, so any change to epm() during this pass does
		// not alter which segments are visited.
		Queue<Segment> queue = new Queue<Segment>(source.epm().auie());
		for (int b = 0; b < source.epm().auie(); b++)
		{
			queue.Enqueue(source.epm().auig(b));
		}
		int count = queue.Count;
		for (int h = 0; h < count; h++)
		{
			Segment segment = queue.Dequeue();
			if (segment.auip())
			{
				continue;
			}
			Lane first = segment.auio()[0];
			Lane second = segment.auio()[1];
			if (first != null && second != null)
			{
				if (first.awtm() % 2 == 0 && second.awtm() % 2 == 0)
				{
					LinkUtil.bcce(source, segment, false);
				}
			}
			else if (first != null)
			{
				if (first.awtm() % 2 == 0)
				{
					LinkUtil.bcce(source, segment, false);
				}
			}
			else if (second != null)
			{
				if (second.awtm() % 2 == 0)
				{
					LinkUtil.bcce(source, segment, false);
				}
			}
		}
		// The second pass re-reads epm() after the first. For each segment with auip() true and
		// two lanes, bcce(..., true) gets its first lane if that label is even, otherwise its
		// second if even, and nothing when both are odd.
		int segmentCount = source.epm().auie();
		for (int i = 0; i < segmentCount; i++)
		{
			Segment segment = source.epm().auig(i);
			if (!segment.auip())
			{
				continue;
			}
			if (segment.auio()[0] == null || segment.auio()[1] == null)
			{
				continue;
			}
			if (segment.auio()[0].awtm() % 2 == 0)
			{
				LinkUtil.bcce(source, segment.auio()[0], true);
			}
			else if (segment.auio()[1].awtm() % 2 == 0)
			{
				LinkUtil.bcce(source, segment.auio()[1], true);
			}
		}
	}
}
