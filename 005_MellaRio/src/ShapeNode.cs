/*
 * Reads and writes a path-shape element: a few optional shape attributes followed by a list of
 * path commands such as moves, lines, curves and arcs. ReadChildren fills the fields from a binary
 * record. ToBytes writes them back with the same tags 0–4, followed by the command list. ToXml
 * renders an element whose children come from each command's GetXml. The fields are nullable so an
 * absent attribute can be told apart from false or zero.
 */
using System.Xml;
using System.Collections.Generic;

internal class ShapeNode: ChartElement
{
	internal bool? ExtrusionOk;
	internal ShadeMode Fill = null;
	internal int? Height = null;
	internal bool? Stroke = null;
	internal int? Width = null;
	internal List<PathCommand> Children = new List<PathCommand>();

	internal override void ReadChildren(PacketBuffer reader)
	{
		// The position is read before the length, so the +4 counts the length field itself.
		long endPosition = reader.GetReadPosition() + reader.ReadInt32() + 4;
		reader.SkipWrite(1L);
		byte tag;
		// Each tag's value type must match what ToBytes writes for that tag, or later reads drift.
		while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
		{
			switch (tag)
			{
			case 0:
				this.ExtrusionOk = reader.ReadBool();
				break;
			case 1:
				this.Fill = new ShadeMode();
				this.Fill.SetPreset(reader.ReadByte());
				break;
			case 2:
				this.Height = reader.ReadInt32();
				break;
			case 3:
				this.Stroke = reader.ReadBool();
				break;
			case 4:
				this.Width = reader.ReadInt32();
				break;
			}
		}
		while (reader.GetReadPosition() < endPosition)
		{
			if (reader.ReadByte() == 0)
			{
				// After the 0 marker, four bytes are passed over and an unsigned count of commands
				// follows.
				reader.SkipWrite(4L);
				long count = reader.ReadUInt32();
				for (long i = 0L; i < count; i += 1)
				{
					reader.SkipWrite(5L);
					// Each command begins with a kind byte and its own length. entryEnd is
					// computed before the body so the reader can always seek past the command.
					byte kind = reader.ReadByte();
					long entryEnd = reader.GetReadPosition() + reader.ReadInt32() + 4;
					// Kind 3 closes the path and carries no coordinates, so its body is skipped.
					if (kind == 3)
					{
						CloseCommand item = new CloseCommand();
						reader.SeekRead(entryEnd);
						this.Children.Add(item);
					}
					else
					{
						reader.SkipWrite(1L);
						// Coordinates arrive as indexed strings. Six slots cover the largest
						// command, a cubic Bézier with three points; indexes of 6 or more are read
						// and dropped.
						string[] array = new string[6];
						byte index;
						while ((index = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
						{
							string value = reader.ReadSizedString();
							if (index < array.Length)
							{
								array[index] = value;
							}
						}
						// Slots that were never sent stay null, and kinds not listed here add no
						// command.
						switch (kind)
						{
						case 1: {
							MoveToCommand moveTo = new MoveToCommand();
							moveTo.X = array[0];
							moveTo.Y = array[1];
							this.Children.Add(moveTo);
							break;
						}
						case 2: {
							LineToCommand lineTo = new LineToCommand();
							lineTo.X = array[0];
							lineTo.Y = array[1];
							this.Children.Add(lineTo);
							break;
						}
						case 4: {
							CubicBezierCommand cubic = new CubicBezierCommand();
							cubic.XPoints[0] = array[0];
							cubic.YPoints[0] = array[1];
							cubic.XPoints[1] = array[2];
							cubic.YPoints[1] = array[3];
							cubic.XPoints[2] = array[4];
							cubic.YPoints[2] = array[5];
							this.Children.Add(cubic);
							break;
						}
						case 5: {
							ArcToCommand arc = new ArcToCommand();
							arc.WidthRadius = array[0];
							arc.HeightRadius = array[1];
							arc.StartAngle = array[2];
							arc.SwingAngle = array[3];
							this.Children.Add(arc);
							break;
						}
						case 6: {
							QuadraticBezierCommand quadratic = new QuadraticBezierCommand();
							quadratic.XPoints[0] = array[0];
							quadratic.YPoints[0] = array[1];
							quadratic.XPoints[1] = array[2];
							quadratic.YPoints[1] = array[3];
							this.Children.Add(quadratic);
							break;
						}
						}
						// Seeking to entryEnd steps past any bytes of the entry that were not
						// read.
						reader.SeekRead(entryEnd);
					}
				}
			}
		}
		reader.SeekRead(endPosition);
	}

	internal override byte[] ToBytes()
	{
		this.Writer.WriteByte(OfficeValueConverters.PrimaryByteLimit);
		this.Writer.WriteOptionalBool(0, this.ExtrusionOk);
		this.WritePreset(1, this.Fill);
		this.Writer.WriteOptionalInt(2, this.Height);
		this.Writer.WriteOptionalBool(3, this.Stroke);
		this.Writer.WriteOptionalInt(4, this.Width);
		this.Writer.WriteByte(OfficeValueConverters.SecondaryByteLimit);
		// The command list follows the terminator, in the order ReadChildren reads it back.
		this.WriteList<PathCommand>(0, 1, this.Children);
		return this.Writer.GetTrimmedBuffer();
	}

	internal override void ReadXml(XmlNode node)
	{
		base.ReadXml(node);
	}

	internal override string ToXml(string tagName)
	{
		this.Markup.Append("<").Append(tagName);
		if (this.Width.HasValue)
		{
			this.Markup.Append(" w=\"").Append(this.Width.Value).Append("\"");
		}
		if (this.Height.HasValue)
		{
			this.Markup.Append(" h=\"").Append(this.Height.Value).Append("\"");
		}
		if (this.Fill != null)
		{
			this.Markup.Append(" fill=\"").Append(this.Fill.PresetName).Append("\"");
		}
		// An unset stroke is written as 1 and an unset extrusionOk as 0, so both attributes always
		// appear.
		this.Markup.Append(" stroke=\"").Append(this.Stroke.HasValue ? (this.Stroke.Value ? "1" : "0") : "1").Append("\"");
		this.Markup.Append(" extrusionOk=\"").Append(this.ExtrusionOk.HasValue ? (this.ExtrusionOk.Value ? "1" : "0") : "0").Append("\"");
		this.Markup.Append(">");
		using (List<PathCommand>.Enumerator enumerator = this.Children.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PathCommand command = enumerator.Current;
				this.Markup.Append(command.GetXml());
			}
		}
		this.Markup.Append("</").Append(tagName).Append(">");
		return this.Markup.ToString();
	}
}
