/*
 * Reads one XML timing element into typed fields and child objects, and writes it back out.
 * ReadContent first loads the attributes through ReadAttributes, then walks the child nodes until
 * the matching end tag, sending each recognised element name through a lazily built static
 * name-to-index table and skipping the rest. ResetDefaults gives each field a sentinel that means
 * "absent", and WriteContent writes an attribute only when its field differs from that sentinel,
 * followed by the non-null children in a fixed order. WireEventHandlers binds create and set
 * delegates for each child slot, and the paired getter methods expose them to callers.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Drawing.Animation;

internal partial class TimeNodeSerializer : ElementBase
{
	
	/// <summary>
	/// Attributes must be read before any child node, because moving the reader to content makes
	/// the element's attributes unreachable.
	/// </summary>
	protected override void ReadContent(XmlReader reader)
	{
		// The element's own local name is captured first so the loop can recognise its closing
		// tag, even when nested children share other names.
		string text = reader.LocalName;
		ReadAttributes(reader);
		// An empty element such as <x a="1"/> has no end tag to wait for, so the attributes are
		// the whole content.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The flag records that reader.Skip() has already moved the reader onto the next node, so
		// the loop must not call Read again and lose that node.
		bool flag = false;
		while (true)
		{
			// At EOF a Read is forced so that it returns false and the loop ends instead of
			// spinning.
			if (!flag || reader.EOF)
			{
				if (!reader.Read())
				{
					return;
				}
			}
			// Only the end tag whose name matches the captured one stops the loop; end tags of
			// other elements fall through and are ignored as non-elements.
			if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == text)
			{
				return;
			}
			flag = false;
			// Text, whitespace, comments and stray end tags are passed over by reading the next
			// node.
			if (reader.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			string name = reader.LocalName;
			if (name != null)
			{
				// The shared table is built on first use and then reused by every instance; a name
				// maps to an index from 0 to 5 that selects the child slot.
				if (LookupTables.StringIndexTable160 == null)
				{
					LookupTables.StringIndexTable160 = new Dictionary<string, int>(6)
					{
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							0
						},
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							1
						},
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							2
						},
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							3
						},
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							4
						},
						{
							Spire.Presentation.Collections.TextLineFormatCollection.b("", 12),
							5
						}
					};
				}
				int num;
				// After a recognised child is built the flag stays false, so the next pass calls
				// Read to move past wherever the child's constructor left the reader.
				if (LookupTables.StringIndexTable160.TryGetValue(name, out num))
				{
					switch (num)
					{
					case 0:
						firstChild = new ChildTimeNode(reader);
						continue;
					case 1:
						secondChild = new ChildTimeNode(reader);
						continue;
					// Slots 4 and 5 both hold MotionBehavior objects, so the element name alone
					// decides which field a parsed child lands in.
					case 2:
						parallelNode = new Animation2(reader);
						continue;
					case 3:
						sequenceNode = new ElementBuilder(reader);
						continue;
					case 4:
						setNode = new MotionBehavior(reader);
						continue;
					case 5:
						propertyNode = new MotionBehavior(reader);
						continue;
					}
				}
			}
			// An unknown element is skipped as a whole subtree, which leaves the reader on the
			// following node, hence the flag.
			reader.Skip();
			flag = true;
		}
	}
	
	/// <summary>
	/// Walks every attribute once, maps its name through a second lazily built table of 24 entries,
	/// and converts the value into the matching field; unmatched names are ignored.
	/// </summary>
	private void ReadAttributes(XmlReader reader)
	{
		while (reader.MoveToNextAttribute())
		{
			// Attributes with this prefix are dropped before name lookup.
			if (reader.Prefix == Spire.Presentation.Collections.TextLineFormatCollection.b("", 0))
			{
				continue;
			}
			// A null name from GetAttributeName means the attribute is not one this class handles.
			string text = GetAttributeName(reader);
			if (text == null)
			{
				continue;
			}
			if (LookupTables.StringIndexTable161 == null)
			{
				LookupTables.StringIndexTable161 = new Dictionary<string, int>(24)
				{
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						0
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						1
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						2
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						3
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						4
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						5
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						6
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						7
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						8
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						9
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						10
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						11
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						12
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						13
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						14
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						15
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						16
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						17
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						18
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						19
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						20
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						21
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						22
					},
					{
						Spire.Presentation.Collections.TextLineFormatCollection.b("", 0),
						23
					}
				};
			}
			int num;
			if (!LookupTables.StringIndexTable161.TryGetValue(text, out num))
			{
				continue;
			}
			switch (num)
			{
			case 0:
				// Integer fields go through XmlConvert, which parses culture-invariant XML number
				// syntax and throws FormatException or OverflowException on bad input.
				sequenceId = XmlConvert.ToInt32(reader.Value);
				break;
			case 1:
				delayMs = XmlConvert.ToInt32(reader.Value);
				break;
			case 2:
				presetClass = PresetClassConverter.Parse(reader.Value);
				break;
			case 3:
				durationMs = XmlConvert.ToInt32(reader.Value);
				break;
			case 4:
				presetId = reader.Value;
				break;
			case 5:
				presetName = reader.Value;
				break;
			case 6:
				targetName = reader.Value;
				break;
			case 7:
				// A trailing '%' means the number is taken as written, so "50%" gives 50;
				// otherwise it is an integer in thousandths, so "50000" also gives 50. The same
				// rule serves scaleY, rotation and endScale.
				scaleX = ((reader.Value[reader.Value.Length - 1] == '%') ? ((float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : ((float)XmlConvert.ToInt32(reader.Value) / 1000f));
				break;
			case 8:
				scaleY = ((reader.Value[reader.Value.Length - 1] == '%') ? ((float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : ((float)XmlConvert.ToInt32(reader.Value) / 1000f));
				break;
			case 9:
				rotation = ((reader.Value[reader.Value.Length - 1] == '%') ? ((float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : ((float)XmlConvert.ToInt32(reader.Value) / 1000f));
				break;
			case 10:
				// XmlConvert.ToBoolean accepts "true", "false", "1" and "0".
				reverse = XmlConvert.ToBoolean(reader.Value);
				break;
			case 11:
				transitionFilter = FilterTypeConverter.Parse(reader.Value);
				break;
			case 12:
				accelerationType = AccelerationConverter.Parse(reader.Value);
				break;
			case 13:
				motionKind = MotionConverter.Parse(reader.Value);
				break;
			case 14:
				bindingName = reader.Value;
				break;
			case 15:
				bindingSource = reader.Value;
				break;
			case 16:
				// The three-state field becomes On or Off from the boolean text; when the
				// attribute is missing, it keeps the (OnOffValue)(-1) sentinel from ResetDefaults.
				autoReverse = (XmlConvert.ToBoolean(reader.Value) ? OnOffValue.On : OnOffValue.Off);
				break;
			case 17:
				emphasis = EmphasisConverter.Parse(reader.Value);
				break;
			case 18:
				repeatCount = XmlConvert.ToInt32(reader.Value);
				break;
			case 19:
				// The value is parsed as a 64-bit integer and then narrowed to uint, so "3000"
				// yields 3000u.
				repeatDuration = (uint)XmlConvert.ToInt64(reader.Value);
				break;
			case 20:
				fillHold = (XmlConvert.ToBoolean(reader.Value) ? OnOffValue.On : OnOffValue.Off);
				break;
			case 21:
				colorMode = ColorModeConverter.Parse(reader.Value);
				break;
			case 22:
				accumulate = (XmlConvert.ToBoolean(reader.Value) ? OnOffValue.On : OnOffValue.Off);
				break;
			case 23:
				endScale = ((reader.Value[reader.Value.Length - 1] == '%') ? ((float)XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))) : ((float)XmlConvert.ToInt32(reader.Value) / 1000f));
				break;
			}
		}
		// Returns the reader from the last attribute to the element node, so that IsEmptyElement
		// and the child loop in ReadContent act on the element itself.
		reader.MoveToElement();
	}
	
	public TimeNodeSerializer(XmlReader reader)
		: base(reader)
	{
	}
	
	public TimeNodeSerializer()
	{
	}
	
	/// <summary>
	/// Each value set here is the marker WriteContent checks to decide whether to write the
	/// attribute, so changing a default also changes which attributes are written.
	/// </summary>
	protected override void ResetDefaults()
	{
		int num = 14;
		sequenceId = -1;
		// -2147483649 is one below int.MinValue, and both long fields are read with ToInt32, so no
		// parsed value can equal this "absent" marker.
		delayMs = -2147483649L;
		presetClass = TimeNodePresetClassType.None;
		durationMs = -2147483649L;
		presetName = Spire.Presentation.Collections.TextLineFormatCollection.b("", num);
		scaleX = 100f;
		scaleY = 0f;
		rotation = 0f;
		reverse = false;
		transitionFilter = (SignedStep)(-1);
		accelerationType = (AccelerationKind)(-1);
		motionKind = (MotionKind)(-1);
		autoReverse = (OnOffValue)(-1);
		emphasis = (EmphasisKind)(-1);
		repeatCount = -1;
		// uint.MaxValue marks repeatDuration as absent, since the field has no negative value to
		// use.
		repeatDuration = 4294967295u;
		fillHold = (OnOffValue)(-1);
		colorMode = (SignedCode)(-1);
		accumulate = (OnOffValue)(-1);
		// NaN marks endScale as absent; WriteContent must test it with float.IsNaN, because NaN
		// never compares equal to itself.
		endScale = float.NaN;
	}
	
	/// <summary>
	/// Each child slot gets a delegate pair: one creates the child and one replaces it. These pairs
	/// are the only paths outside construction that set the child fields.
	/// </summary>
	protected override void WireEventHandlers()
	{
		childEnterHandler = CreateFirstChild;
		childExitHandler = SetFirstChild;
		childEnterCallback = CreateSecondChild;
		childExitCallback = SetSecondChild;
		parallelStartHandler = CreateParallelNode;
		parallelEndHandler = SetParallelNode;
		sequenceStartHandler = CreateSequenceNode;
		sequenceEndHandler = SetSequenceNode;
		setStartHandler = CreateSetNode;
		setEndHandler = SetSetNode;
		propertyStartHandler = CreatePropertyNode;
		propertyEndHandler = SetPropertyNode;
	}
	
	protected override void ClearState()
	{
	}
	
	/// <summary>
	/// Writes the start tag, the non-default attributes, the non-null children and then the end
	/// tag. Attributes must come before any child element, because XmlWriter does not allow
	/// attributes after content.
	/// </summary>
	public override void WriteContent(string prefix, XmlWriter writer, string localName)
	{
		int num = 4;
		writer.WriteStartElement(prefix, localName, null);
		if (sequenceId != -1)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString(sequenceId));
		}
		if (delayMs != -2147483649L)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString(delayMs));
		}
		// presetClass is compared with the zero enum value rather than with a named member.
		if (presetClass != 0)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), PresetClassConverter.Format(presetClass));
		}
		if (durationMs != -2147483649L)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString(durationMs));
		}
		if (presetId != null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), presetId);
		}
		if (presetName != Spire.Presentation.Collections.TextLineFormatCollection.b("", num))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), presetName);
		}
		if (targetName != null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), targetName);
		}
		// Scale-like floats are written back as whole thousandths: 50 is written as Math.Round(50
		// * 1000) = 50000. A value read as "12.3456%" is written as 12346, so fractions below a
		// thousandth are not kept.
		if (scaleX != 100f)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString((int)Math.Round((double)(scaleX * 1000f))));
		}
		if (scaleY != 0f)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString((int)Math.Round((double)(scaleY * 1000f))));
		}
		if (rotation != 0f)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString((int)Math.Round((double)(rotation * 1000f))));
		}
		// reverse is written only when true, so false and absent give the same output.
		if (reverse)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), reverse ? Spire.Presentation.Collections.TextLineFormatCollection.b("", num) : Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (transitionFilter != (SignedStep)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), FilterTypeConverter.Format(transitionFilter));
		}
		if (accelerationType != (AccelerationKind)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), AccelerationConverter.Format(accelerationType));
		}
		if (motionKind != (MotionKind)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), MotionConverter.Format(motionKind));
		}
		if (bindingName != null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), bindingName);
		}
		if (bindingSource != null)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), bindingSource);
		}
		// An On value and an Off value each write an attribute; only the sentinel omits it.
		if (autoReverse != (OnOffValue)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), (autoReverse == OnOffValue.On) ? Spire.Presentation.Collections.TextLineFormatCollection.b("", num) : Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (emphasis != (EmphasisKind)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), EmphasisConverter.Format(emphasis));
		}
		if (repeatCount != -1)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString(repeatCount));
		}
		if (repeatDuration != uint.MaxValue)
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString(repeatDuration));
		}
		if (fillHold != (OnOffValue)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), (fillHold == OnOffValue.On) ? Spire.Presentation.Collections.TextLineFormatCollection.b("", num) : Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (colorMode != (SignedCode)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), ColorModeConverter.Format(colorMode));
		}
		if (accumulate != (OnOffValue)(-1))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), (accumulate == OnOffValue.On) ? Spire.Presentation.Collections.TextLineFormatCollection.b("", num) : Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (!float.IsNaN(endScale))
		{
			writer.WriteAttributeString(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), XmlConvert.ToString((int)Math.Round((double)(endScale * 1000f))));
		}
		// Children are written in slot order (first, second, parallel, sequence, set, property),
		// whatever order they had in the input.
		if (firstChild != null)
		{
			firstChild.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (secondChild != null)
		{
			secondChild.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (parallelNode != null)
		{
			parallelNode.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (sequenceNode != null)
		{
			sequenceNode.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (setNode != null)
		{
			setNode.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		if (propertyNode != null)
		{
			propertyNode.WriteContent(Spire.Presentation.Collections.TextLineFormatCollection.b("", num), writer, Spire.Presentation.Collections.TextLineFormatCollection.b("", num));
		}
		// Closes the element opened at the start, so each call writes exactly one balanced
		// element.
		writer.WriteEndElement();
	}
	
	public ChildTimeNode.ChildEnterHandler GetChildAddedHandler()
	{
		return childEnterHandler;
	}
	
	public ChildTimeNode.ChildExitHandler GetChildRemovedHandler()
	{
		return childExitHandler;
	}
	
	/// <summary>
	/// Creates a child only into an empty slot and throws if one is already present. Clearing or
	/// replacing a child goes through SetFirstChild instead.
	/// </summary>
	private ChildTimeNode CreateFirstChild()
	{
		if (firstChild != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
		}
		firstChild = new ChildTimeNode();
		return firstChild;
	}
	
	/// <summary>
	/// Overwrites without any check, so passing null clears the slot and allows a later create
	/// call.
	/// </summary>
	private void SetFirstChild(ChildTimeNode value)
	{
		firstChild = value;
	}
	
	public ChildTimeNode.ChildEnterHandler GetChildAddedCallback()
	{
		return childEnterCallback;
	}
	
	public ChildTimeNode.ChildExitHandler GetChildRemovedCallback()
	{
		return childExitCallback;
	}
	
	/// <summary>
	/// Follows the same rule as CreateFirstChild, for the second ChildTimeNode slot.
	/// </summary>
	private ChildTimeNode CreateSecondChild()
	{
		if (secondChild != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2));
		}
		secondChild = new ChildTimeNode();
		return secondChild;
	}
	
	private void SetSecondChild(ChildTimeNode value)
	{
		secondChild = value;
	}
	
	public Animation2.ParallelStartHandler GetParallelStartHandler()
	{
		return parallelStartHandler;
	}
	
	public Animation2.ParallelEndHandler GetParallelEndHandler()
	{
		return parallelEndHandler;
	}
	
	/// <summary>
	/// Throws rather than replacing an existing parallel node; SetParallelNode is the replacement
	/// path.
	/// </summary>
	private Animation2 CreateParallelNode()
	{
		if (parallelNode != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
		}
		parallelNode = new Animation2();
		return parallelNode;
	}
	
	private void SetParallelNode(Animation2 value)
	{
		parallelNode = value;
	}
	
	public ElementBuilder.SequenceStartHandler GetSequenceStartHandler()
	{
		return sequenceStartHandler;
	}
	
	public ElementBuilder.SequenceEndHandler GetSequenceEndHandler()
	{
		return sequenceEndHandler;
	}
	
	private ElementBuilder CreateSequenceNode()
	{
		if (sequenceNode != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
		}
		sequenceNode = new ElementBuilder();
		return sequenceNode;
	}
	
	private void SetSequenceNode(ElementBuilder value)
	{
		sequenceNode = value;
	}
	
	public MotionBehavior.PropertyStartHandler GetSetStartHandler()
	{
		return setStartHandler;
	}
	
	public MotionBehavior.PropertyEndHandler GetSetEndHandler()
	{
		return setEndHandler;
	}
	
	/// <summary>
	/// setNode and propertyNode are the same type, but each has its own create guard and its own
	/// exception.
	/// </summary>
	private MotionBehavior CreateSetNode()
	{
		if (setNode != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
		}
		setNode = new MotionBehavior();
		return setNode;
	}
	
	private void SetSetNode(MotionBehavior value)
	{
		setNode = value;
	}
	
	public MotionBehavior.PropertyStartHandler GetPropertyStartHandler()
	{
		return propertyStartHandler;
	}
	
	public MotionBehavior.PropertyEndHandler GetPropertyEndHandler()
	{
		return propertyEndHandler;
	}
	
	/// <summary>
	/// Throws when propertyNode is already set, independently of whether setNode is set.
	/// </summary>
	private MotionBehavior CreatePropertyNode()
	{
		if (propertyNode != null)
		{
			throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
		}
		propertyNode = new MotionBehavior();
		return propertyNode;
	}
	
	private void SetPropertyNode(MotionBehavior value)
	{
		propertyNode = value;
	}
	
	/// <summary>
	/// A return of -1 means no sequence id was read or set, and WriteContent then writes no
	/// attribute.
	/// </summary>
	public int GetSequenceId()
	{
		return sequenceId;
	}
	
	public void SetSequenceId(int value)
	{
		sequenceId = value;
	}
	
	/// <summary>
	/// The value -2147483649 means absent; pass it to SetDelayMs to drop the attribute on write.
	/// </summary>
	public long GetDelayMs()
	{
		return delayMs;
	}
	
	public void SetDelayMs(long value)
	{
		delayMs = value;
	}
	
	public TimeNodePresetClassType GetPresetClass()
	{
		return presetClass;
	}
	
	public void SetPresetClass(TimeNodePresetClassType value)
	{
		presetClass = value;
	}
	
	public long GetDurationMs()
	{
		return durationMs;
	}
	
	public void SetDurationMs(long value)
	{
		durationMs = value;
	}
	
	public string GetPresetId()
	{
		return presetId;
	}
	
	public void SetPresetId(string value)
	{
		presetId = value;
	}
	
	public string GetPresetName()
	{
		return presetName;
	}
	
	public void SetPresetName(string value)
	{
		presetName = value;
	}
	
	public string GetTargetName()
	{
		return targetName;
	}
	
	public void SetTargetName(string value)
	{
		targetName = value;
	}
	
	/// <summary>
	/// The value is in whole units, so 100 stands for 100000 thousandths in the written attribute.
	/// </summary>
	public float GetScaleX()
	{
		return scaleX;
	}
	
	public void SetScaleX(float value)
	{
		scaleX = value;
	}
	
	public float GetScaleY()
	{
		return scaleY;
	}
	
	public void SetScaleY(float value)
	{
		scaleY = value;
	}
	
	public float GetRotation()
	{
		return rotation;
	}
	
	public void SetRotation(float value)
	{
		rotation = value;
	}
	
	public bool IsReverse()
	{
		return reverse;
	}
	
	public void SetReverse(bool value)
	{
		reverse = value;
	}
	
	internal SignedStep GetTransitionFilter()
	{
		return transitionFilter;
	}
	
	internal void SetTransitionFilter(SignedStep value)
	{
		transitionFilter = value;
	}
	
	internal AccelerationKind GetAccelerationType()
	{
		return accelerationType;
	}
	
	internal void SetAccelerationType(AccelerationKind value)
	{
		accelerationType = value;
	}
	
	internal MotionKind GetMotionKind()
	{
		return motionKind;
	}
	
	internal void SetMotionKind(MotionKind value)
	{
		motionKind = value;
	}
	
	public string GetBindingName()
	{
		return bindingName;
	}
	
	public void SetBindingName(string value)
	{
		bindingName = value;
	}
	
	public string GetBindingSource()
	{
		return bindingSource;
	}
	
	public void SetBindingSource(string value)
	{
		bindingSource = value;
	}
	
	public OnOffValue GetAutoReverse()
	{
		return autoReverse;
	}
	
	public void SetAutoReverse(OnOffValue value)
	{
		autoReverse = value;
	}
	
	internal EmphasisKind GetEmphasis()
	{
		return emphasis;
	}
	
	internal void SetEmphasis(EmphasisKind value)
	{
		emphasis = value;
	}
	
	public int GetRepeatCount()
	{
		return repeatCount;
	}
	
	public void SetRepeatCount(int value)
	{
		repeatCount = value;
	}
	
	/// <summary>
	/// The value uint.MaxValue means absent and stops the attribute from being written.
	/// </summary>
	public uint GetRepeatDuration()
	{
		return repeatDuration;
	}
	
	public void SetRepeatDuration(uint value)
	{
		repeatDuration = value;
	}
	
	public OnOffValue GetFillHold()
	{
		return fillHold;
	}
	
	public void SetFillHold(OnOffValue value)
	{
		fillHold = value;
	}
	
	internal SignedCode GetColorMode()
	{
		return colorMode;
	}
	
	internal void SetColorMode(SignedCode value)
	{
		colorMode = value;
	}
	
	public OnOffValue GetAccumulate()
	{
		return accumulate;
	}
	
	public void SetAccumulate(OnOffValue value)
	{
		accumulate = value;
	}
	
	/// <summary>
	/// NaN means absent; check it with float.IsNaN, not with equality.
	/// </summary>
	public float GetEndScale()
	{
		return endScale;
	}
	
	public void SetEndScale(float value)
	{
		endScale = value;
	}
	
	/// <summary>
	/// Returns null when the element had no such child and none was created or set.
	/// </summary>
	public ChildTimeNode GetFirstChild()
	{
		return firstChild;
	}
	
	public ChildTimeNode GetSecondChild()
	{
		return secondChild;
	}
	
	public Animation2 GetParallelNode()
	{
		return parallelNode;
	}
	
	public ElementBuilder GetSequenceNode()
	{
		return sequenceNode;
	}
	
	public MotionBehavior GetSetNode()
	{
		return setNode;
	}
	
	public MotionBehavior GetPropertyNode()
	{
		return propertyNode;
	}
}
