internal sealed partial class OutlineBuilder
{
	/// <summary>
	/// Receives owner.ᜂ() at construction; CollectContours adds one cir per contour here, and later
	/// steps read the contours back by index.
	/// </summary>
	private bvl contours;

	private cir segments;

	private ato target;

	public OutlineBuilder(ato owner)
	{
		target = owner;
		contours = owner.ᜂ();
		segments = owner.ᜄ();
	}

	/// <summary>
	/// The steps depend on this order: merging rewrites the collected contours and fills the flat
	/// segment list, and both joint classification and bounds read that merged result.
	/// </summary>
	public void Build(sprῗ path)
	{
		CollectContours(path);
		MergeCollinearSegments();
		ClassifyJoints();
		ComputeBounds();
	}

	private void CollectContours(sprῗ path)
	{
		sprⰿ pending = new sprⰿ();
		int count = path.ᜅ().ᜀ();
		for (int index = 0; index < count; index++)
		{
			if (path.ᜅ().ᜁ(index).ᜁ())
			{
				pending.ᜃ(path.ᜅ().ᜁ(index));
			}
		}
		int contourIndex = 0;
		while (pending.ᜀ() > 0)
		{
			cob first = pending.ᜁ(0);
			pending.ᜀ(0);
			spr᷉ start = first.ᜃ()[0];
			spr᷉ end = first.ᜃ()[1];
			double length = System.Math.Sqrt(first.ᜅ());
			cvk curve = first.ᜄ();
			agh middle = curve.ᜁ(first).ᜄ();
			agh edge = new agh(end.ᜇ() - start.ᜇ(), end.ᜆ() - start.ᜆ());
			agh toMiddle = new agh(middle.ᜂ() - start.ᜇ(), middle.ᜁ() - start.ᜆ());
			// The sign of cross tells which side of the start-to-end line the middle point lies
			// on. For example, edge ᜂ=1, ᜁ=0 and toMiddle ᜂ=0.5, ᜁ=1 give 1·1 − 0·0.5 = 1, so
			// start and end swap.
			double cross = edge.ᜂ() * toMiddle.ᜁ() - edge.ᜁ() * toMiddle.ᜂ();
			if (cross > 0.0)
			{
				spr᷉ swap = start;
				start = end;
				end = swap;
			}
			// edgeSlot marks which entry of end's edge list is the edge just used, so the walk
			// leaves each vertex by the other entry; every vertex therefore needs at least two
			// edges.
			int edgeSlot = ReferenceEquals(end.ᜃ().ᜁ(0), first) ? 0 : 1;
			contours.ᜁ(new cir());
			cob next;
			do
			{
				kr segment = new kr(start.ᜄ(), end.ᜄ(), length);
				contours.ᜀ(contourIndex).ᜁ(segment);
				sprⰿ edges = end.ᜃ();
				next = edges.ᜁ(edgeSlot != 0 ? 0 : 1);
				pending.ᜁ(next);
				start = end;
				end = ReferenceEquals(next.ᜃ()[0], start) ? next.ᜃ()[1] : next.ᜃ()[0];
				length = System.Math.Sqrt(next.ᜅ());
				edgeSlot = ReferenceEquals(end.ᜃ().ᜁ(0), next) ? 0 : 1;
			}
			while (!ReferenceEquals(first, next));
			contourIndex++;
		}
	}

	private void MergeCollinearSegments()
	{
		int contourCount = contours.ᜀ();
		for (int contourIndex = 0; contourIndex < contourCount; contourIndex++)
		{
			int count;
			agh crossing;
			for (int index = 0; index < contours.ᜀ(contourIndex).ᜀ(); index++)
			{
				count = contours.ᜀ(contourIndex).ᜀ();
				kr current = contours.ᜀ(contourIndex).ᜁ(index);
				kr following = contours.ᜀ(contourIndex).ᜁ((index + 1) % count);
				if (azf.ᜄ(current.ᜊ(), current.ᜋ(), following.ᜊ(), following.ᜋ(), out crossing) == 0)
				{
					contours.ᜀ(contourIndex).ᜀ(index, new kr(current.ᜊ(), following.ᜋ()));
					contours.ᜀ(contourIndex).ᜀ((index + 1) % count);
					// Stepping back re-tests the merged segment against its new neighbour, so a
					// run of three or more joins into one; the modulo also pairs the last segment
					// with the first.
					index--;
				}
			}
			count = contours.ᜀ(contourIndex).ᜀ();
			for (int position = 0; position < count; position++)
			{
				// Contour and position are assigned only after merging, because removals shift the
				// indices.
				contours.ᜀ(contourIndex).ᜁ(position).ᜀ(contours.ᜀ(contourIndex));
				contours.ᜀ(contourIndex).ᜁ(position).ᜀ(position);
				segments.ᜁ(contours.ᜀ(contourIndex).ᜁ(position));
			}
		}
	}

	private void ClassifyJoints()
	{
		int contourCount = contours.ᜀ();
		for (int contourIndex = 0; contourIndex < contourCount; contourIndex++)
		{
			cir contour = contours.ᜀ(contourIndex);
			int count = contour.ᜀ();
			for (int index = 0; index < count; index++)
			{
				kr current = contour.ᜁ(index);
				kr following = contour.ᜁ((index + 1) % count);
				agh direction = current.ᜆ();
				double cross = direction.ᜂ() * following.ᜂ().ᜁ() - current.ᜆ().ᜁ() * following.ᜂ().ᜂ();
				// A non-negative cross sets ᜀ(1) and stores dot divided by both ᜃ() values;
				// otherwise the joint gets 2 when dot is negative and 3 when it is not.
				if (cross >= 0.0)
				{
					current.ᜅ().ᜀ(1);
					caz joint = current.ᜅ();
					double dot = current.ᜆ().ᜂ() * following.ᜂ().ᜂ() + current.ᜆ().ᜁ() * following.ᜂ().ᜁ();
					joint.ᜀ(dot / (current.ᜃ() * following.ᜃ()));
				}
				else
				{
					caz joint = current.ᜅ();
					double dot = current.ᜆ().ᜂ() * following.ᜂ().ᜂ() + current.ᜆ().ᜁ() * following.ᜂ().ᜁ();
					joint.ᜀ(dot < 0.0 ? 2 : 3);
				}
			}
		}
	}

	private void ComputeBounds()
	{
		double minX;
		double minY;
		double maxX;
		double maxY;
		minX = minY = double.MaxValue;
		// With no segments the extremes never change, and maxX - minX overflows to negative
		// infinity.
		maxX = maxY = double.MinValue;
		int count = segments.ᜀ();
		for (int index = 0; index < count; index++)
		{
			if (minX > segments.ᜁ(index).ᜊ().ᜂ())
			{
				minX = segments.ᜁ(index).ᜊ().ᜂ();
			}
			if (maxX < segments.ᜁ(index).ᜊ().ᜂ())
			{
				maxX = segments.ᜁ(index).ᜊ().ᜂ();
			}
			if (minY > segments.ᜁ(index).ᜊ().ᜁ())
			{
				minY = segments.ᜁ(index).ᜊ().ᜁ();
			}
			if (maxY < segments.ᜁ(index).ᜊ().ᜁ())
			{
				maxY = segments.ᜁ(index).ᜊ().ᜁ();
			}
		}
		// For example, ᜊ points with ᜂ in {2, 5} and ᜁ in {1, 4} give bvm(2, 1, 3, 3).
		target.ᜀ(new bvm(minX, minY, maxX - minX, maxY - minY));
	}
}
