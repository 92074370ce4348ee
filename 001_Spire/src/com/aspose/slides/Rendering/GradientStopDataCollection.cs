using System;
#if LINUX
using ArrayList = System.Collections.ArrayList;
#else
using System.Collections;
#endif

namespace com.aspose.slides.Rendering
{
	internal class GradientStopDataCollection : OPCRecord
	{
		private int objectId;
		private int nsAngle;
		private int flags;
		private readonly ArrayList stops = new ArrayList();

		internal GradientStopDataCollection()
			: base(61446, 0)
		{
		}

		public override string ToText()
		{
			var buf = new System.Text.StringBuilder();
			buf.AppendFormat("{0}", base.ToText());
			buf.AppendFormat("Gradient stops for object {0}, {1} stops, {2}, flags {3:x}\n",
			                 objectId, stops.Count, nsAngle, flags);
			for (int i = 0; i < stops.Count; i++)
				buf.AppendFormat("{0}\n", stops[i].ToString());
			return buf.ToString();
		}

		protected override void Read(System.IO.BinaryReader r)
		{
			objectId = r.ReadInt32();
			int count = r.ReadInt32() - 1;
			nsAngle = r.ReadInt32();
			flags = r.ReadInt32();

			for (int i = 0; i < count; i++)
				stops.Add(new GradientStopData(r));
		}

		protected override void Write(System.IO.BinaryWriter w)
		{
			w.Write(objectId);
			w.Write(stops.Count + 1);
			w.Write(nsAngle);
			w.Write(flags);
			for (int i = 0; i < stops.Count; i++)
				((GradientStopData) stops[i]).Write(w);
		}

		internal override int GetByteLen()
		{
			int length = 24;
			for (int i = 0; i < stops.Count; i++)
			{
				var gradientStopData = stops[i] as GradientStopData;
				length += gradientStopData.GetByteLen();
			}
			return length;
		}

		internal int GetObjectId()
		{
			return objectId;
		}

		internal void SetObjectId(int v)
		{
			objectId = v;
		}

		internal int GetAngle()
		{
			return nsAngle;
		}

		internal void SetAngle(int v)
		{
			nsAngle = v;
		}

		internal int GetFlags()
		{
			return flags;
		}

		internal void SetFlags(int v)
		{
			flags = v;
		}

		internal ArrayList GetStops()
		{
			return stops;
		}

		internal int GetLastLinkId()
		{
			int last = 0;
			for (int i = 0; i < stops.Count; i++)
			{
				var s = (GradientStopData) stops[i];
				last = Math.Max(last, s.linkIndex);
			}
			return last;
		}

		internal int GetFreeLinkId()
		{
			int last = GetLastLinkId();
			var used = new System.Collections.Hashtable(stops.Count);
			for (int i = 0; i < stops.Count; i++)
			{
				var s = (GradientStopData) stops[i];
				if (s.linkIndex > 0)
					used[s.linkIndex] = s.linkIndex;
			}
			for (int id = 1; id < last; id++)
			{
				if (!used.ContainsKey(id))
					return id;
			}
			return last + 1;
		}

		internal int AddStopData(int linkIndex)
		{
			for (int i = 0; i < stops.Count; i++)
			{
				var d = (GradientStopData) stops[i];
				if (d.linkIndex == linkIndex && d.position < 1023)
				{
					int result = d.position + (i + 1)*1024;
					d.position++;
					return result;
				}
			}
			stops.Add(new GradientStopData(linkIndex, 1));
			return stops.Count*1024;
		}

		internal void FillLinks(System.Collections.SortedList links, int linkId, bool includePosition)
		{
			for (int i = 0; i < stops.Count; i++)
			{
				var s = (GradientStopData) stops[i];
				if (s.linkIndex != linkId)
					continue;
				int k = (i + 1)*1024;
				if (links.ContainsKey(k))
					continue;
				int v;
				if (includePosition)
					v = s.position;
				else
					v = 0;
				links[k] = v;
			}
		}
	}
}
