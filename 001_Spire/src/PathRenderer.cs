/*
 * Turns a region's flat outline paths into an extruded 3D solid. It first composes one 3D
 * transform from the view matrix, a rotation about the shape centre and either a perspective or an
 * oblique projection. Each path is then widened or kept as it is, flattened, and copied into front
 * and back vertex rings, with one quad side face per edge. In render mode 0, faces turned away
 * from the viewer are dropped, the side faces and the front are lit from a key light, a fill light
 * and a specular term, and the faces are put into drawing order. The region's Paths, SideFaces,
 * Vertices, FrontNormal, IsNormalFlipped and FrontColor are written.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PathRenderer
{
	internal void BuildExtrusion(ClipRegion region)
	{
		Camera view = region.ViewMatrix;
		Camera inverse = view.Copy();
		inverse = CameraUtil.Invert(inverse);

		Transform3D transform = new Transform3D();
		float centerX = ComputeYaw() + ComputeRoll() / 2f;
		float centerY = ComputeTilt() + ComputePitch() / 2f;
		float centerZ = 0f;   // z coordinate of the rotation axis
		// Moving to the centre first and moving back at the end makes the rotations and projection
		// turn about the centre point rather than the origin.
		transform.Multiply(Transform3D.Translation(-centerX, -centerY, -centerZ), MatrixOrder.Append);
		transform.Multiply(Transform3D.RotationX(GetFormat3D().RotationAngleX()), MatrixOrder.Append);
		transform.Multiply(Transform3D.RotationY(-GetFormat3D().RotationAngleY()), MatrixOrder.Append);

		if (GetFormat3D().HasPerspective())
		{
			float width = ComputeRoll();
			float height = ComputePitch();

			// The vanishing point is measured from the centre. For example, PerspectiveCenterX
			// 0.75, width 200 and offset 0 give vanishX = 50.
			float vanishX = (GetFormat3D().PerspectiveCenterX() - 0.5f) * width + GetFormat3D().PerspectiveOffsetX() * 8f;
			float vanishY = (GetFormat3D().PerspectiveCenterY() - 0.5f) * height + GetFormat3D().PerspectiveOffsetY() * 8f;

			float scale = 256 * 22;
			Transform3D perspective = Transform3D.Scaling(1f / scale);
			// Prepending one translation and appending the other applies the scaling about the
			// vanishing point rather than the origin.
			perspective.Multiply(Transform3D.Translation(-vanishX, -vanishY, 0f), MatrixOrder.Prepend);
			perspective.Multiply(Transform3D.Translation(vanishX, vanishY, 0f), MatrixOrder.Append);

			transform.Multiply(perspective, MatrixOrder.Append);
		}
		else
		{
			float angle = GetFormat3D().ObliqueAngle();
			// Depth is sheared into x and y. An angle of 45 with ObliqueScale 50 gives shearX ≈
			// -0.354 and shearY ≈ 0.354.
			float shearX = -(float)Math.Cos(angle / 180d * Math.PI) * GetFormat3D().ObliqueScale() / 100f;
			float shearY = (float)Math.Sin(angle / 180d * Math.PI) * GetFormat3D().ObliqueScale() / 100f;
			Transform3D oblique = new Transform3D(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, shearX, shearY, 1f, 0f, 0f, 0f, 0f, 1f);
			transform.Multiply(oblique, MatrixOrder.Append);
		}

		transform.Multiply(Transform3D.Translation(centerX, centerY, centerZ), MatrixOrder.Append);
		// With the view matrix prepended and its inverse appended, points enter view space, get
		// rotated and projected, then leave view space again.
		transform.Multiply(new Transform3D(view), MatrixOrder.Prepend);
		Transform3D inverseTransform = new Transform3D(inverse);
		transform.Multiply(inverseTransform, MatrixOrder.Append);

		int pointCount = 0;
		ArrayList widened = new ArrayList();
		Pen pen = GetLineFormat().CreatePen();
		pen.DashStyle = DashStyle.Solid;

		float flatness;
		// Fine flattening (0.05) applies only in render mode 0 with the fine-tolerance flag set;
		// every other case uses 2.
		if ((int)GetFormat3D().RenderMode() == 0 && region.Context.UseFineTolerance())
			flatness = 0.05f;
		else
			flatness = 2f;

		for (int pathIndex = 0; pathIndex < region.Paths.Count; pathIndex++)
		{
			if (((GraphicsPath)region.Paths[pathIndex]).PointCount == 0)
				continue;

			GraphicsPath outline = (GraphicsPath)((GraphicsPath)region.Paths[pathIndex]).Clone();
			// A path whose last point lacks the CloseSubpath flag (open), or any path when the
			// fill type is 0, is replaced by the outline of its stroke. Closed, filled paths keep
			// their own shape.
			if ((outline.PathTypes[outline.PointCount - 1] & 128) == 0 || (int)GetFillFormat().GetFillType() == 0)
				outline.Widen(pen);
			outline.Flatten(null, flatness);
			widened.Add(outline);
			pointCount += outline.PointCount;
		}
		if (pen != null)
			pen.Dispose();

		// From here on, the region holds the widened and flattened clones instead of its original
		// paths.
		region.Paths = widened;

		// Front copies fill [0, pointCount) and back copies sit pointCount further on. For
		// example, paths of 10 and 6 points give pointCount 16, so point 2 of the second path is
		// at 12 in front and at 28 at the back.
		Vector3[] vertices = new Vector3[pointCount * 2];
		float depth = GetFormat3D().ExtrusionDepth() * 8f;
		int offset = 0;

		Vector3[] corners = new Vector3[4];
		// the side faces; added one by one
		ArrayList faces = new ArrayList();

		for (int pathIndex = 0; pathIndex < region.Paths.Count; pathIndex++)
		{
			GraphicsPath path = (GraphicsPath)region.Paths[pathIndex];
			byte[] types;
			PointF[] points;
			if (path.PointCount <= 0)
			{
				types = new byte[0];
				points = new PointF[0];
			}
			else
			{
				types = path.PathTypes;
				points = path.PathPoints;
			}

			for (int k = 0; k < path.PointCount; k++)
			{
				vertices[offset + k] = new Vector3(points[k]);
				vertices[offset + pointCount + k] = new Vector3(points[k], depth);
			}

			int start = 0;
			for (int index = 1; index < path.PointCount; index++)
			{
				// After Flatten, a point type is either a start or a line. A start begins a new
				// figure, so no face joins it to the previous point, and its index is kept for the
				// closing edge.
				if ((types[index] & 3) == 0)
				{
					start = index;
				}
				else
				{
					// The quad runs from the previous front point to the current front point, then
					// to the current back point and back to the previous back point.
					corners[0] = vertices[offset + index - 1];
					corners[1] = vertices[offset + index];
					corners[2] = vertices[offset + pointCount + index];
					corners[3] = vertices[offset + pointCount + index - 1];

					double dx = corners[1].X - corners[0].X;
					double dy = corners[1].Y - corners[0].Y;
					double length = Math.Sqrt(dx * dx + dy * dy);
					if (length >= float.Epsilon)
					{
						// The edge direction is scaled to length 2. The probe then lies a tenth of
						// the way along the edge and 2 units to its side. For an edge from (0,0)
						// to (10,0) the probe is (1,2). IsVisible records whether that side lies
						// inside the path. Edges shorter than float.Epsilon add no face.
						dx /= length / 2d;
						dy /= length / 2d;
						float probeX = (float)(corners[0].X + dx * length / 20d - dy);
						float probeY = (float)(corners[0].Y + dy * length / 20d + dx);

						bool inside = path.IsVisible(probeX, probeY);

						faces.Add(new FaceRecord((Vector3[])corners.Clone(), inside));
					}
				}

				if ((types[index] & 128) == 0)
					continue;

				// closing edge back to the start of the figure
				if (!(Math.Abs(points[start].X - points[index].X) + Math.Abs(points[start].Y - points[index].Y) > 0.5))
					continue;

				// A closing face is added only when the figure's last point is more than 0.5
				// (|dx|+|dy|) from its start; its corners run from the last point back to the
				// start.
				corners[0] = vertices[offset + index];
				corners[1] = vertices[offset + start];
				corners[2] = vertices[offset + pointCount + start];
				corners[3] = vertices[offset + pointCount + index];

				double closeX = corners[1].X - corners[0].X;
				double closeY = corners[1].Y - corners[0].Y;
				double closeLength = Math.Sqrt(closeX * closeX + closeY * closeY);
				if (closeLength < float.Epsilon)
					continue;

				// Here the direction is unit length, so the probe sits one unit to the side. For a
				// closing edge of length 10 along x, the probe is (1,1).
				closeX /= closeLength;
				closeY /= closeLength;
				float closeProbeX = (float)(corners[0].X + closeX * closeLength / 10d - closeY);
				float closeProbeY = (float)(corners[0].Y + closeY * closeLength / 10d + closeX);

				bool closeInside = path.IsVisible(closeProbeX, closeProbeY);

				faces.Add(new FaceRecord((Vector3[])corners.Clone(), closeInside));
			}

			// Advancing the offset places the next path's ring right after this one in both the
			// front and back halves.
			offset += path.PointCount;
		}

		// The winding is read from the first three distinct front vertices while they are still
		// flat, before the transform moves them.
		int first = 1;
		while (vertices[0].NearlyEquals(vertices[first]))
			first++;
		int second = first + 1;
		while (vertices[first].NearlyEquals(vertices[second]))
			second++;

		bool clockwise = Vector3.Cross(Vector3.Subtract(vertices[0], vertices[first]), Vector3.Subtract(vertices[second], vertices[first])).Z < 0f;
		transform.TransformPoints(vertices);

		// Any non-zero render mode stores the faces unculled and unshaded, and stops here.
		if ((int)GetFormat3D().RenderMode() != 0)
		{
			region.SideFaces = (FaceRecord[])faces.ToArray(typeof(FaceRecord));
			region.Vertices = vertices;
			return;
		}

		Vector3 viewDirection = new Vector3(0f, 0f, 1f);
		foreach (FaceRecord face in faces)
		{
			// This runs on each face before Normal is read in the culling loop below.
			face.UpdateGeometry();
		}

		// keep only the faces turned towards the viewer
		int kept = 0;
		for (int index = 0; index < faces.Count; index++)
		{
			// Faces are compacted in place: those whose normal has a negative Z are kept, and
			// RemoveRange trims the leftover tail.
			if (Vector3.Dot(viewDirection, ((FaceRecord)faces[index]).Normal) < 0f)
				faces[kept++] = faces[index];
		}
		faces.RemoveRange(kept, faces.Count - kept);
		FaceRecord[] sorted = (FaceRecord[])faces.ToArray(typeof(FaceRecord));

		// The cross-product operand order follows the winding. The result is then turned to face
		// negative Z, and IsNormalFlipped records whether it was negated.
		if (clockwise)
			region.FrontNormal = Vector3.Cross(Vector3.Subtract(vertices[0], vertices[first]), Vector3.Subtract(vertices[second], vertices[first]));
		else
			region.FrontNormal = Vector3.Cross(Vector3.Subtract(vertices[second], vertices[first]), Vector3.Subtract(vertices[0], vertices[first]));
		region.FrontNormal.Normalize();

		if (region.FrontNormal.Z > 0f)
		{
			region.FrontNormal.X = -region.FrontNormal.X;
			region.FrontNormal.Y = -region.FrontNormal.Y;
			region.FrontNormal.Z = -region.FrontNormal.Z;
			region.IsNormalFlipped = true;
		}

		// The key light is normalised before being added to (0,0,-1), so halfway is the
		// half-vector between the view direction and the key light. All three vectors then pass
		// through the inverse view transform and are normalised again.
		Vector3 keyLight = new Vector3((float)GetFormat3D().KeyLightX(), (float)GetFormat3D().KeyLightY(), (float)(-GetFormat3D().KeyLightZ()));
		Vector3 fillLight = new Vector3((float)GetFormat3D().FillLightX(), (float)GetFormat3D().FillLightY(), (float)(-GetFormat3D().FillLightZ()));
		keyLight.Normalize();
		Vector3 halfway = Vector3.Add(new Vector3(0f, 0f, -1f), keyLight);
		Vector3[] lights = new Vector3[3];
		lights[0] = keyLight;
		lights[1] = fillLight;
		lights[2] = halfway;
		inverseTransform.TransformVectors(lights);
		keyLight = lights[0];
		fillLight = lights[1];
		halfway = lights[2];
		keyLight.Normalize();
		fillLight.Normalize();
		halfway.Normalize();

		float ambient = GetFormat3D().Ambient();
		float keyIntensity = GetFormat3D().KeyIntensity();
		float fillIntensity = GetFormat3D().FillIntensity();
		float specularity = GetFormat3D().Specularity();
		float diffusity = GetFormat3D().Diffusity();

		Color extrusionColor = GetFormat3D().ExtrusionColor();
		Color baseColor;
		// The base colour comes from the fill, or from the line when the fill type is 0. An empty
		// extrusion colour falls back to it.
		if ((int)GetFillFormat().GetFillType() != 0)
			baseColor = GetFillFormat().GetColor();
		else
			baseColor = GetLineFormat().GetColor();
		if (extrusionColor.IsEmpty)
			extrusionColor = baseColor;

		for (int index = 0; index < sorted.Length; index++)
		{
			FaceRecord face = sorted[index];
			// Diffuse is clamped at 0 and fill is mapped from [-1,1] to [0,1]. The squarings raise
			// a positive specular term to the 24th power, so 0.9 becomes about 0.08.
			float diffuse = Vector3.Dot(face.Normal, keyLight);
			float fill = (1f + Vector3.Dot(face.Normal, fillLight)) / 2f;
			float specular = Vector3.Dot(face.Normal, halfway);
			if (diffuse < 0f)
				diffuse = 0f;
			if (specular < 0f)
			{
				specular = 0f;
			}
			else
			{
				specular *= specular;
				specular *= specular;
				specular *= specular;
				specular *= specular * specular;
			}
			float shade = (diffuse * keyIntensity + fill * fillIntensity + ambient) * diffusity + specularity * specular * keyIntensity;
			face.FillColor = Shade(extrusionColor, shade);
		}

		// The front face uses the same lighting with FrontNormal, but it shades the base colour
		// instead of the extrusion colour.
		float frontDiffuse = Vector3.Dot(region.FrontNormal, keyLight);
		float frontFill = (1f + Vector3.Dot(region.FrontNormal, fillLight)) / 2f;
		float frontSpecular = Vector3.Dot(region.FrontNormal, halfway);
		if (frontDiffuse < 0f)
			frontDiffuse = 0f;
		if (frontSpecular < 0f)
		{
			frontSpecular = 0f;
		}
		else
		{
			frontSpecular *= frontSpecular;
			frontSpecular *= frontSpecular;
			frontSpecular *= frontSpecular;
			frontSpecular *= frontSpecular * frontSpecular;
		}
		float frontShade = (frontDiffuse * keyIntensity + frontFill * fillIntensity + ambient) * diffusity + specularity * frontSpecular * keyIntensity;
		region.FrontColor = Shade(baseColor, frontShade);

		for (int index = 0; index < sorted.Length; index++)
		{
			FaceRecord face = sorted[index];
			// Outlines are built for each kept face before sorting, and Array.Sort then uses
			// FaceRecord's own comparison.
			face.BuildOutline();
		}

		Array.Sort<FaceRecord>(sorted);

		// order overlapping faces so that the one behind is drawn first
		for (int current = 0; current < sorted.Length; current++)
		{
			for (int other = current + 1; other < sorted.Length; other++)
			{
				// Pairs whose Min/Max boxes are apart on any axis cannot overlap, so they are
				// skipped.
				if (sorted[current].Min.Z > sorted[other].Max.Z || sorted[current].Max.Z < sorted[other].Min.Z
					|| sorted[current].Min.X > sorted[other].Max.X || sorted[current].Max.X < sorted[other].Min.X
					|| sorted[current].Min.Y > sorted[other].Max.Y || sorted[current].Max.Y < sorted[other].Min.Y)
					continue;

				// The two faces are swapped only when some corner of the current face lies in
				// front of the other face's plane and some corner of the other face lies behind
				// the current face's plane. After a swap, the new face at the current position
				// goes on being compared with the later faces.
				bool found = false;
				Vector3 planePoint = sorted[other].Corners[0];
				Vector3 planeNormal = sorted[other].Normal;
				Vector3[] testCorners = sorted[current].Corners;
				for (int k = 0; k < testCorners.Length; k++)
				{
					if (Vector3.Dot(Vector3.Subtract(testCorners[k], planePoint), planeNormal) > 0f)
					{
						found = true;
						break;
					}
				}
				if (!found)
					continue;

				found = false;
				planePoint = sorted[current].Corners[0];
				planeNormal = sorted[current].Normal;
				testCorners = sorted[other].Corners;
				for (int k = 0; k < testCorners.Length; k++)
				{
					if (Vector3.Dot(Vector3.Subtract(testCorners[k], planePoint), planeNormal) < 0f)
					{
						found = true;
						break;
					}
				}
				if (!found)
					continue;

				FaceRecord swap = sorted[current];
				sorted[current] = sorted[other];
				sorted[other] = swap;
			}
		}

		region.SideFaces = sorted;
		region.Vertices = vertices;
	}
}
