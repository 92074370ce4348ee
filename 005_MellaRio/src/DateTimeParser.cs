/*
 * Reads a text as a date, a time of day or both, and returns the resulting DateTime value together
 * with a format code that reproduces its layout, or null when the text does not fit. GetValue
 * scans the characters once and collects digit runs as up to three parts per segment in parallel
 * arrays. Meanwhile, matchers from the text searcher reserve parts for year, month, day, hour,
 * minute or second and close segments. Each closed segment goes to ResolveDate or ResolveTime.
 * These fill unmarked slots from value ranges and the culture date order, validate them, append
 * format codes with the literal separators between parts, and then overwrite the slot indices with
 * actual values. After the scan the hour is adjusted for a designator, and the value and format
 * are stored in the shared result object.
 */
using System;
using System.Text;

/// <summary>
/// All parse state lives in fields, so one instance handles one text at a time. GetValue resets the
/// scan state at the start of each call and leaves the last value and format in result for
/// GetResult and GetDescription.
/// </summary>
internal class DateTimeParser : IKeyedValues
{
	internal DateTimeParser(System.Globalization.CultureInfo culture, DateFormatInfo dateFormatInfo, CalendarSettings calendarSettings)
	{
		this.culture = culture;
		this.dateFormatInfo = dateFormatInfo;
		this.calendarSettings = calendarSettings;
		// The settings' searcher is used when it supplies one; otherwise a DefaultTokenReader
		// built from the same culture and format info takes its place, so textSearcher is set
		// after construction.
		this.textSearcher = calendarSettings.GetTextSearcher();
		if (this.textSearcher == null)
		{
			this.textSearcher = new DefaultTokenReader(culture, dateFormatInfo);
		}
	}

	internal System.Globalization.CultureInfo Culture
	{
		get
		{
			return this.culture;
		}
	}

	/// <summary>
	/// Returns null for any text it cannot read, else result.GetValue() after storing the DateTime
	/// and its format. number accumulates the current digit run, tokenStart marks where that run
	/// began and segmentStart marks where the open date or time segment began. inTime, dateDone and
	/// timeDone track which segment is open or finished, so at most one date and one time segment
	/// are accepted.
	/// </summary>
	public object GetValue(string text)
	{
		// Format and result are cleared before the empty-input check, so a rejected call never
		// leaves the previous call's format or value behind.
		this.format.Length = 0;
		this.result.Clear();
		if (text == null || text == "")
		{
			return null;
		}
		this.chars = text.ToCharArray();
		// A leading space rejects the whole text rather than being skipped.
		if (this.chars[0] == ' ')
		{
			return null;
		}
		this.startIndex = 0;
		this.endIndex = this.chars.Length;
		this.position = 0;
		this.partCount = 0;
		// Slot fields use -1 for unassigned; during the scan they hold the index of the part
		// carrying that unit, not its value.
		this.year = -1;
		this.month = -1;
		this.day = -1;
		this.hour = -1;
		this.minute = -1;
		this.second = -1;
		this.millisecond = -1;
		this.position = this.startIndex;
		int number = 0;
		int matchLength = 0;
		int tokenStart = 0;
		int segmentStart = 0;
		bool inTime = false;
		bool hasText = false;
		bool dateDone = false;
		bool timeDone = false;
		byte designator = 0;
		byte partKind = 0;
		while (this.position < this.endIndex)
		{
			char ch = this.chars[this.position];
			if (ch >= '0' && ch <= '9')
			{
				if (dateDone && timeDone)
				{
					return null;
				}
				if (this.partCount > 2)
				{
					return null;
				}
				// Caps digit runs after the first part. In a time segment, or once the year is an
				// earlier part, a third digit rejects; otherwise a fifth does. For example, with
				// the year at index 0, reading 153 as part 1 fails at the 3.
				if (this.partCount > 0 && this.position - tokenStart > ((inTime || (this.year > -1 && this.year < this.partCount)) ? 1 : 3))
				{
					return null;
				}
				// A digit cannot start the part that a text marker has already reserved as the
				// month.
				if (!dateDone && this.month == this.partCount)
				{
					return null;
				}
				number = number * 10 + (ch - '0');
				// Date numbers may reach 9999. Time numbers after the first part may reach 60, so
				// 60 passes here and 61 fails; the first time number is not bounded here.
				if (!inTime)
				{
					if (number > 9999)
					{
						return null;
					}
				}
				else if (this.partCount > 0 && number > 60)
				{
					return null;
				}
				this.position++;
			}
			else
			{
				// A digit run just ended. While the date is open, four date matchers are tried in
				// turn, and the first positive length decides the slot: kind 1 is year, 2 is
				// month, 3 is day.
				if (tokenStart < this.position)
				{
					if (!dateDone)
					{
						partKind = 0;
						matchLength = this.textSearcher.SkipWhitespace(this.chars, this.position);
						if (matchLength > 0)
						{
							partKind = 1;
						}
						else
						{
							matchLength = this.textSearcher.SkipLetters(this.chars, this.position);
							if (matchLength > 0)
							{
								partKind = 2;
							}
							else
							{
								matchLength = this.textSearcher.ReadToken(this.chars, this.position);
								if (matchLength > 0)
								{
									partKind = 3;
								}
								else
								{
									// FindNext matches without naming a unit, so the slot comes
									// from the number. Above 100 needs at least four digits and is
									// a year (150 rejects, 1999 is a year); 32 to 100 is a year.
									// 13 to 31 is a day only if a year came earlier, and 12 or
									// less is a month only if year and day both came earlier.
									// Otherwise partKind stays 0 and the part is stored with no
									// slot.
									matchLength = this.textSearcher.FindNext(this.chars, this.position);
									if (matchLength > 0)
									{
										if (number <= 100)
										{
											if (number <= 31)
											{
												if (number <= 12)
												{
													if (this.year > -1 && this.year < this.partCount && this.day > -1 && this.day < this.partCount)
													{
														partKind = 2;
													}
												}
												else if (this.year > -1 && this.year < this.partCount)
												{
													partKind = 3;
												}
											}
											else
											{
												partKind = 1;
											}
										}
										else
										{
											if (this.position - tokenStart < 4)
											{
												return null;
											}
											partKind = 1;
										}
									}
								}
							}
						}
						// A date marker inside an open time segment first closes that time, which
						// needs at least two time parts. The number before the marker then becomes
						// part 0 of the new date segment.
						if (matchLength > 0)
						{
							if (inTime)
							{
								if (this.partCount <= 1)
								{
									return null;
								}
								if (hasText)
								{
									this.ResolveTimeWithText(segmentStart, tokenStart);
								}
								else
								{
									this.ResolveTime(true);
								}
								if (this.minute < 0)
								{
									return null;
								}
								this.AppendLiteral(this.partEnds[this.partCount - 1], tokenStart, false);
								inTime = false;
								timeDone = true;
								this.partCount = 0;
								segmentStart = tokenStart;
								hasText = false;
							}
							// A slot may be set once; the same unit seen on a different part
							// rejects.
							switch (partKind)
							{
							case 1:
								if (this.year < 0)
								{
									this.year = this.partCount;
								}
								else if (this.year != this.partCount)
								{
									return null;
								}
								break;
							case 2:
								if (this.month < 0)
								{
									this.month = this.partCount;
								}
								else if (this.month != this.partCount)
								{
									return null;
								}
								break;
							case 3:
								if (this.day < 0)
								{
									this.day = this.partCount;
								}
								else if (this.day != this.partCount)
								{
									return null;
								}
								break;
							}
							// Stores the part, steps past the marker and restarts digit
							// accumulation; continue skips the space and other-character handling
							// below.
							this.partValues[this.partCount] = number;
							this.partStarts[this.partCount] = tokenStart;
							this.partEnds[this.partCount] = this.position;
							this.partCount++;
							this.position += matchLength;
							tokenStart = this.position;
							number = 0;
							continue;
						}
					}
					// Time suffixes follow the same pattern, with kinds 4, 5 and 6 for hour,
					// minute and second; a FindPrevious match stores the part without a slot.
					if (!timeDone)
					{
						partKind = 0;
						matchLength = this.textSearcher.ReadNumber(this.chars, this.position);
						if (matchLength > 0)
						{
							partKind = 4;
						}
						else
						{
							matchLength = this.textSearcher.ReadEscaped(this.chars, this.position);
							if (matchLength > 0)
							{
								partKind = 5;
							}
							else
							{
								matchLength = this.textSearcher.ReadFooter(this.chars, this.position);
								if (matchLength > 0)
								{
									partKind = 6;
								}
								else
								{
									matchLength = this.textSearcher.FindPrevious(this.chars, this.position);
								}
							}
						}
						if (matchLength > 0)
						{
							// A time number of three or more digits with a leading zero, such as
							// 007, rejects.
							if (this.position - tokenStart > 2 && this.chars[tokenStart] == '0')
							{
								return null;
							}
							// Opening the time segment first resolves a pending date of two or
							// three parts; a single loose part before a time marker rejects.
							if (!inTime)
							{
								if (this.partCount > 1)
								{
									if (dateDone)
									{
										return null;
									}
									if (hasText)
									{
										this.ResolveDateWithText(segmentStart, tokenStart);
									}
									else
									{
										this.ResolveDate();
									}
									if (this.month < 0)
									{
										return null;
									}
									this.AppendLiteral(this.partEnds[this.partCount - 1], tokenStart, false);
									dateDone = true;
									this.partCount = 0;
									segmentStart = tokenStart;
									hasText = false;
								}
								else if (this.partCount > 0)
								{
									return null;
								}
								inTime = true;
							}
							switch (partKind)
							{
							case 4:
								if (this.hour < 0)
								{
									this.hour = this.partCount;
								}
								else if (this.hour != this.partCount)
								{
									return null;
								}
								break;
							case 5:
								if (this.minute < 0)
								{
									this.minute = this.partCount;
								}
								else if (this.minute != this.partCount)
								{
									return null;
								}
								break;
							case 6:
								if (this.second < 0)
								{
									this.second = this.partCount;
								}
								else if (this.second != this.partCount)
								{
									return null;
								}
								break;
							}
							this.partValues[this.partCount] = number;
							this.partStarts[this.partCount] = tokenStart;
							this.partEnds[this.partCount] = this.position;
							this.partCount++;
							this.position += matchLength;
							tokenStart = this.position;
							number = 0;
							continue;
						}
					}
					// No marker followed the digits, so the number becomes a plain part. A fourth
					// part in one segment, or any part after both segments are finished, rejects.
					if (this.partCount > 2 || (dateDone && timeDone))
					{
						return null;
					}
					this.partValues[this.partCount] = number;
					this.partStarts[this.partCount] = tokenStart;
					this.partEnds[this.partCount] = this.position;
					this.partCount++;
				}
				// A run of spaces is consumed as one separator, and its meaning depends on the
				// parts so far. With none, it is copied into the format. After one number, a space
				// followed directly by another digit rejects, as in 12 5. After two numbers that
				// same pattern closes the segment, and after three parts a space always closes it.
				if (ch == ' ')
				{
					int spaceStart = this.position;
					this.position++;
					while (this.position < this.endIndex && this.chars[this.position] == ' ')
					{
						this.position++;
					}
					bool closeSegment = false;
					switch (this.partCount)
					{
					case 0:
						this.AppendLiteral(spaceStart, this.position, !inTime);
						break;
					case 1:
						if (spaceStart > tokenStart && this.position < this.endIndex && this.chars[this.position] >= '0' && this.chars[this.position] <= '9')
						{
							return null;
						}
						break;
					case 2:
						if (spaceStart > tokenStart && this.position < this.endIndex && this.chars[this.position] >= '0' && this.chars[this.position] <= '9')
						{
							closeSegment = true;
						}
						break;
					case 3:
						closeSegment = true;
						break;
					}
					// Closing resolves an open time as a time and anything else as a date, then
					// marks it done; a resolution that leaves minute or month at -1 rejects. The
					// spaces after the last part go into the format, and the next segment starts
					// after them.
					if (closeSegment)
					{
						if (hasText)
						{
							// When the segment holds text and no slot is assigned yet, it may
							// still be a time, so a failed date resolution is only fatal if inTime
							// stays false.
							if (!inTime)
							{
								if (dateDone)
								{
									if (timeDone)
									{
										return null;
									}
									inTime = true;
								}
								else
								{
									inTime = (!timeDone && this.month < 0 && this.day < 0 && this.year < 0);
									this.ResolveDateWithText(segmentStart, this.position);
									if (this.month < 0)
									{
										if (!inTime)
										{
											return null;
										}
									}
									else
									{
										dateDone = true;
										inTime = false;
									}
								}
							}
							if (inTime)
							{
								this.ResolveTimeWithText(segmentStart, this.position);
								if (this.minute < 0)
								{
									return null;
								}
								inTime = false;
								timeDone = true;
							}
						}
						else if (inTime)
						{
							this.ResolveTime(true);
							if (this.minute < 0)
							{
								return null;
							}
							inTime = false;
							timeDone = true;
						}
						else
						{
							this.ResolveDate();
							if (this.month < 0)
							{
								return null;
							}
							dateDone = true;
						}
						this.AppendLiteral(this.partEnds[this.partCount - 1], this.position, false);
						this.partCount = 0;
						segmentStart = this.position;
						hasText = false;
					}
					tokenStart = this.position;
					number = 0;
				}
				else
				{
					// These matchers mark the part that comes next. The slot takes the current
					// partCount, or 0 when an open time segment is closed first and the date
					// restarts at part 0. Each slot may be marked once.
					if (!dateDone)
					{
						matchLength = this.textSearcher.CountMatches(this.chars, this.position);
						if (matchLength > 0)
						{
							if (this.year > -1)
							{
								return null;
							}
							if (inTime)
							{
								this.year = 0;
							}
							else
							{
								this.year = this.partCount;
							}
						}
						else
						{
							matchLength = this.textSearcher.SkipDigits(this.chars, this.position);
							if (matchLength > 0)
							{
								if (this.month > -1)
								{
									return null;
								}
								if (inTime)
								{
									this.month = 0;
								}
								else
								{
									this.month = this.partCount;
								}
							}
							else
							{
								matchLength = this.textSearcher.SkipSymbols(this.chars, this.position);
								if (matchLength > 0)
								{
									if (this.day > -1)
									{
										return null;
									}
									if (inTime)
									{
										this.day = 0;
									}
									else
									{
										this.day = this.partCount;
									}
								}
							}
						}
						if (matchLength > 0)
						{
							// Same time closing as for a suffix, except that the marker text
							// itself is copied into the format together with the separator before
							// it.
							if (inTime)
							{
								if (this.partCount <= 1)
								{
									return null;
								}
								if (hasText)
								{
									this.ResolveTimeWithText(segmentStart, this.position);
								}
								else
								{
									this.ResolveTime(true);
								}
								if (this.minute < 0)
								{
									return null;
								}
								this.AppendLiteral(this.partEnds[this.partCount - 1], this.position + matchLength, false);
								inTime = false;
								timeDone = true;
								this.partCount = 0;
								segmentStart = this.position;
								hasText = false;
							}
							this.position += matchLength;
							tokenStart = this.position;
							number = 0;
							continue;
						}
					}
					// ReadLine, ReadQuoted and ReadHeader reserve the hour, minute or second slot;
					// each slot may be reserved once per text.
					if (!timeDone)
					{
						matchLength = this.textSearcher.ReadLine(this.chars, this.position);
						if (matchLength > 0)
						{
							if (this.hour > -1)
							{
								return null;
							}
							if (inTime)
							{
								this.hour = this.partCount;
							}
							else
							{
								this.hour = 0;
							}
						}
						else
						{
							matchLength = this.textSearcher.ReadQuoted(this.chars, this.position);
							if (matchLength > 0)
							{
								if (this.minute > -1)
								{
									return null;
								}
								if (inTime)
								{
									this.minute = this.partCount;
								}
								else
								{
									this.minute = 0;
								}
							}
							else
							{
								matchLength = this.textSearcher.ReadHeader(this.chars, this.position);
								if (matchLength > 0)
								{
									if (this.second > -1)
									{
										return null;
									}
									if (inTime)
									{
										this.second = 0;
									}
									else
									{
										this.second = this.partCount;
									}
								}
							}
						}
						if (matchLength > 0)
						{
							// Entering time from an open date resolves and closes a pending two-
							// or three-part date. With no parts, the marker alone is copied as a
							// literal; one loose part rejects.
							if (!inTime)
							{
								if (this.partCount > 1)
								{
									if (hasText)
									{
										this.ResolveDateWithText(segmentStart, this.position);
									}
									else
									{
										this.ResolveDate();
									}
									if (this.month < 0)
									{
										return null;
									}
									this.AppendLiteral(this.partEnds[this.partCount - 1], this.position + matchLength, false);
									dateDone = true;
									this.partCount = 0;
									segmentStart = this.position;
									hasText = false;
								}
								else
								{
									if (this.partCount > 0)
									{
										return null;
									}
									this.AppendLiteral(this.position, this.position + matchLength, false);
								}
								inTime = true;
							}
							this.position += matchLength;
							tokenStart = this.position;
							number = 0;
							continue;
						}
					}
					// A designator is accepted once per text. Its matched text is collected in
					// designatorBuffer and copied into the format, and its kind adjusts the hour
					// after the scan.
					if (designator == 0)
					{
						this.designatorBuffer.Length = 0;
						matchLength = this.textSearcher.ScanInto(this.chars, this.position, this.designatorBuffer);
						if (matchLength > 0)
						{
							designator = 1;
						}
						else
						{
							matchLength = this.textSearcher.ScanIntoFlagged(this.chars, this.position, this.designatorBuffer);
							if (matchLength > 0)
							{
								designator = 2;
							}
						}
						if (matchLength > 0)
						{
							// Digits before the designator close the open segment under the same
							// rules as a space close, and the next segment starts after the
							// designator.
							if (this.partCount > 1)
							{
								if (hasText)
								{
									if (!dateDone && !inTime)
									{
										inTime = (!timeDone && this.month < 0 && this.day < 0 && this.year < 0);
										this.ResolveDateWithText(segmentStart, this.position);
										if (this.month < 0)
										{
											if (!inTime)
											{
												return null;
											}
										}
										else
										{
											dateDone = true;
											inTime = false;
										}
									}
									if (inTime)
									{
										this.ResolveTimeWithText(segmentStart, this.position);
										if (this.minute < 0)
										{
											return null;
										}
										inTime = false;
										timeDone = true;
									}
								}
								else if (inTime)
								{
									this.ResolveTime(true);
									if (this.minute < 0)
									{
										return null;
									}
									inTime = false;
									timeDone = true;
								}
								else
								{
									this.ResolveDate();
									if (this.month < 0)
									{
										return null;
									}
									dateDone = true;
								}
								this.AppendLiteral(this.partEnds[this.partCount - 1], this.position, false);
								this.partCount = 0;
								segmentStart = this.position + matchLength;
								hasText = false;
							}
							else if (this.partCount > 0)
							{
								return null;
							}
							this.format.Append(this.designatorBuffer);
							this.position += matchLength;
							tokenStart = this.position;
							number = 0;
							continue;
						}
					}
					if (inTime)
					{
						// Inside time, any character other than a dot or the culture decimal
						// separator is skipped and flags the segment as holding text.
						if (ch != '.' && ch != this.dateFormatInfo.GetDecimalSeparator())
						{
							hasText = true;
							this.position++;
							tokenStart = this.position;
							number = 0;
						}
						else
						{
							// A decimal point ends the time and starts a fraction. It needs at
							// least two time parts, digits right before it and a last number of at
							// most 60. ResolveTime(false) reads two unmarked parts as minutes then
							// seconds.
							if (this.partCount < 2 || this.position == tokenStart || number > 60)
							{
								return null;
							}
							if (hasText)
							{
								this.ResolveTimeWithText(segmentStart, this.position);
							}
							else
							{
								this.ResolveTime(false);
							}
							if (this.minute < 0)
							{
								return null;
							}
							inTime = false;
							timeDone = true;
							this.format.Append('.');
							this.partCount = 0;
							this.position++;
							tokenStart = this.position;
							number = 0;
							// Reads at most three fraction digits and scales them to milliseconds:
							// 5 becomes 500, 25 becomes 250 and 125 stays 125. The format gets one
							// 0 per digit after the dot, and any further digits are left to the
							// main loop.
							while (this.position < Math.Min(this.endIndex, tokenStart + 3))
							{
								ch = this.chars[this.position];
								if (ch < '0' || ch > '9')
								{
									break;
								}
								number = number * 10 + (ch - '0');
								this.position++;
							}
							if (this.position > tokenStart)
							{
								switch (this.position - tokenStart)
								{
								case 1:
									number *= 100;
									this.format.Append('0');
									break;
								case 2:
									number *= 10;
									this.format.Append("00");
									break;
								case 3:
									this.format.Append("000");
									break;
								}
								this.millisecond = number;
								number = 0;
								tokenStart = this.position;
							}
							segmentStart = this.position;
							hasText = false;
						}
					}
					else
					{
						// Outside time, a stray character after a finished date rejects.
						if (dateDone)
						{
							return null;
						}
						if (ch != ',' && ch != this.dateFormatInfo.GetGroupSeparator())
						{
							// With fewer than three parts and the month slot free or reserved for
							// this part, ScanAll is tried as a month word. Its result carries two
							// numbers: the shifted upper bits become the part value, and the
							// masked remainder is the match length.
							if (this.partCount < 3 && (this.month < 0 || this.month == this.partCount))
							{
								matchLength = this.textSearcher.ScanAll(this.chars, this.position);
								if (matchLength != 0)
								{
									this.partValues[this.partCount] = (matchLength >> 1 & int.MaxValue) >> 27;
									this.partStarts[this.partCount] = this.position;
									matchLength &= 268435455;
									this.position += matchLength;
									this.partEnds[this.partCount] = this.position;
									// Spaces after the word are skipped; if a non-separator
									// follows them, position backs up one so the last space acts
									// as the separator. The word is kept only at the end of text
									// or before a separator; otherwise position rewinds and the
									// character falls through to plain-text handling.
									if (this.position < this.endIndex && this.chars[this.position] == ' ')
									{
										do
										{
											this.position++;
										}
										while (this.position < this.endIndex && this.chars[this.position] == ' ');
										if (this.position < this.endIndex && !this.IsSeparator(this.chars[this.position]))
										{
											this.position--;
										}
									}
									if (this.position != this.endIndex && (this.position >= this.endIndex || !this.IsSeparator(this.chars[this.position])))
									{
										this.position -= matchLength;
									}
									else
									{
										// The word becomes the month part, and a following
										// non-space separator is consumed along with it.
										this.month = this.partCount;
										this.partCount++;
										if (this.position < this.endIndex && this.chars[this.position] != ' ')
										{
											this.position++;
										}
										tokenStart = this.position;
										number = 0;
										continue;
									}
								}
								// A month slot reserved for this part that no word filled rejects.
								if (this.month == this.partCount)
								{
									return null;
								}
							}
							// Other characters count as text; more than 20 characters since the
							// end of the last part, or since the start, rejects.
							if (hasText)
							{
								if (this.position - ((this.partCount > 0) ? this.partEnds[this.partCount - 1] : this.startIndex) > 20)
								{
									return null;
								}
							}
							else
							{
								hasText = true;
							}
							this.position++;
							tokenStart = this.position;
							number = 0;
						}
						else
						{
							// After one part, a comma is allowed only if that part is the month,
							// or if no month is known, in which case the first part becomes the
							// day and the next the month. After two parts, the month must be a
							// word of at least three characters and the other part is the day.
							if (this.partCount != 2)
							{
								if (this.partCount != 1)
								{
									return null;
								}
								if (this.month >= 0)
								{
									if (this.month != 0)
									{
										return null;
									}
								}
								else
								{
									this.day = 0;
									this.month = 1;
								}
							}
							else
							{
								if (this.month < 0)
								{
									return null;
								}
								if (this.month >= this.partCount || this.partEnds[this.month] - this.partStarts[this.month] < 3)
								{
									return null;
								}
								this.day = 1 - this.month;
							}
							// Putting the comma position in the next start slot lets the loop
							// check that every gap between parts, up to the comma, holds only
							// spaces. A placed day must then be 1 to 31.
							this.partStarts[this.partCount] = this.position;
							for (int i = 0; i < this.partCount; i++)
							{
								for (int j = this.partEnds[i]; j < this.partStarts[i + 1]; j++)
								{
									if (this.chars[j] != ' ')
									{
										return null;
									}
								}
							}
							if (this.day > -1 && this.day < this.partCount && (this.partValues[this.day] < 1 || this.partValues[this.day] > 31))
							{
								return null;
							}
							this.position++;
							tokenStart = this.position;
							number = 0;
						}
					}
				}
			}
		}
		// At the end of text, loose characters with no pending part reject. Otherwise the last
		// digit run is stored and the open segment is resolved with the same rules used for a
		// space close.
		if (this.partCount <= 0)
		{
			if (this.position > tokenStart)
			{
				return null;
			}
		}
		else
		{
			if (dateDone && timeDone)
			{
				return null;
			}
			if (this.position > tokenStart)
			{
				this.partValues[this.partCount] = number;
				this.partStarts[this.partCount] = tokenStart;
				this.partEnds[this.partCount] = this.position;
				this.partCount++;
			}
			if (this.partCount < 2)
			{
				return null;
			}
			if (hasText)
			{
				if (!dateDone && !inTime)
				{
					inTime = (!timeDone && this.month < 0 && this.day < 0 && this.year < 0);
					this.ResolveDateWithText(segmentStart, this.position);
					if (this.month < 0)
					{
						if (!inTime)
						{
							return null;
						}
					}
					else
					{
						dateDone = true;
						inTime = false;
					}
				}
				if (inTime)
				{
					this.ResolveTimeWithText(segmentStart, this.position);
					if (this.minute < 0)
					{
						return null;
					}
					inTime = false;
					timeDone = true;
				}
			}
			else if (inTime)
			{
				this.ResolveTime(true);
				if (this.minute < 0)
				{
					return null;
				}
				inTime = false;
				timeDone = true;
			}
			else
			{
				if (dateDone)
				{
					return null;
				}
				// For a date without a year, a comma after the last part rejects.
				if (this.year < 0)
				{
					for (int k = this.partEnds[this.partCount - 1]; k < this.position; k++)
					{
						if (this.chars[k] == ',' || this.chars[k] == this.dateFormatInfo.GetGroupSeparator())
						{
							return null;
						}
					}
				}
				this.ResolveDate();
				if (this.month < 0)
				{
					return null;
				}
				dateDone = true;
			}
			this.AppendLiteral(this.partEnds[this.partCount - 1], this.position, false);
		}
		// Designator kind 1 maps hour 12 to 0, and kind 2 adds 12 to hours below 12, so 3 becomes
		// 15 and 12 stays 12. Both kinds need a minute and an hour of at most 12.
		if (designator > 0)
		{
			if (this.minute < 0 || this.hour < 0 || this.hour > 12)
			{
				return null;
			}
			if (designator == 1)
			{
				if (this.hour == 12)
				{
					this.hour = 0;
				}
			}
			else if (this.hour < 12)
			{
				this.hour += 12;
			}
		}
		// With no month the value is a time of day: the units are summed as hours and divided by
		// 24. For 6:30:36, hours = 6 + 0.5 + 0.01 = 6.51, giving a day fraction of 0.27125.
		if (this.month < 0)
		{
			if (this.minute < 0)
			{
				return null;
			}
			double hours = 0.0;
			if (this.hour > -1)
			{
				hours = this.hour;
			}
			hours += this.minute / 60.0;
			if (this.second > -1)
			{
				hours += this.second / 3600.0;
			}
			if (this.millisecond > -1)
			{
				hours += this.millisecond / 3600000.0;
			}
			this.result.SetValue(CellValueType.DateTime, DateMath.FromDayFraction(hours / 24.0, false));
		}
		else if (this.hour > 23)
		{
			// Hours above 23 are added to midnight with AddHours, so 25 on a date rolls into the
			// next day.
			DateTime dateTime = new DateTime(this.year, this.month, (this.day > -1) ? this.day : 1, 0, 0, 0, (this.millisecond > -1) ? this.millisecond : 0);
			this.result.SetValue(CellValueType.DateTime, dateTime.AddHours(this.hour).AddMinutes((this.minute > -1) ? this.minute : 0).AddSeconds((this.second > -1) ? this.second : 0));
		}
		else
		{
			// Minutes and seconds are added rather than passed to the constructor, so the single
			// 60 that ResolveTime allows rolls over; 10:60 becomes 11:00.
			this.result.SetValue(CellValueType.DateTime, new DateTime(this.year, this.month, (this.day > -1) ? this.day : 1, (this.hour > -1) ? this.hour : 0, 0, 0, (this.millisecond > -1) ? this.millisecond : 0).AddMinutes((this.minute > -1) ? this.minute : 0).AddSeconds((this.second > -1) ? this.second : 0));
		}
		this.result.SetNumberFormat(this.format.ToString());
		return this.result.GetValue();
	}

	internal EvaluationResult GetResult()
	{
		return this.result;
	}

	/// <summary>
	/// Returns the format code stored by the last parse.
	/// </summary>
	string IKeyedValues.GetDescription()
	{
		return this.result.GetNumberFormat();
	}

	/// <summary>
	/// Appends chars[start..end) to the format. Runs of ordinary characters are wrapped in double
	/// quotes, while common punctuation stays bare.
	/// </summary>
	private void AppendLiteral(int start, int end, bool escapeSlash)
	{
		if (start == end)
		{
			return;
		}
		// If the format already ends in a closing quote, that quote is removed so the new text
		// continues the same quoted run instead of opening another.
		bool endsWithQuote = this.format.Length > 0 && this.format[this.format.Length - 1] == '"';
		bool quoted = endsWithQuote;
		if (endsWithQuote)
		{
			this.format.Length = this.format.Length - 1;
		}
		while (start < end)
		{
			char ch = this.chars[start];
			switch (ch)
			{
			// A slash gets a backslash when escapeSlash is set and the culture date separator is
			// not a slash; otherwise it is written bare and closes any open quote.
			case '/':
				if (escapeSlash && ch != this.dateFormatInfo.GetDateSeparator())
				{
					if (!quoted)
					{
						this.format.Append('\\');
					}
				}
				else if (quoted)
				{
					this.format.Append('"');
					quoted = false;
				}
				break;
			// Space, comma, dash, dot and colon are written bare and close any quoted run; every
			// other character is wrapped in quotes, so a word such as de is written inside double
			// quotes.
			case ' ':
			case ',':
			case '-':
			case '.':
			case ':':
				if (quoted)
				{
					this.format.Append('"');
					quoted = false;
				}
				break;
			default:
				if (!quoted)
				{
					this.format.Append('"');
					quoted = true;
				}
				break;
			}
			this.format.Append(ch);
			start++;
		}
		if (quoted)
		{
			this.format.Append('"');
		}
	}

	/// <summary>
	/// Copies the raw characters between this part and the next. Nothing is copied for the last
	/// part, because the segment close in GetValue appends the trailing text.
	/// </summary>
	private void AppendSeparatorAfter(int index, bool escapeSlash)
	{
		if (index < this.partCount - 1)
		{
			this.AppendLiteral(this.partEnds[index], this.partStarts[index + 1], escapeSlash);
		}
	}

	private void ResolveTime(bool preferHours)
	{
		// Three parts must be either all marked or all unmarked; unmarked parts are read as hour,
		// minute and second in that order.
		if (this.partCount > 2)
		{
			if (this.hour < 0)
			{
				if (this.minute > -1 || this.second > -1)
				{
					this.minute = -1;
					return;
				}
				this.hour = 0;
				this.minute = 1;
				this.second = 2;
			}
			else if (this.minute < 0 || this.second < 0)
			{
				this.minute = -1;
				return;
			}
		}
		else
		{
			// With two parts, unmarked parts read as hour:minute when preferHours is set, and as
			// minute:second otherwise. A marked minute needs a marked hour or second to place the
			// other part, and a marked hour or second without a minute rejects.
			if (this.partCount <= 1)
			{
				this.minute = -1;
				return;
			}
			if (this.minute < 0)
			{
				if (this.hour >= 0)
				{
					this.minute = -1;
					return;
				}
				if (this.second >= 0)
				{
					this.minute = -1;
					return;
				}
				if (preferHours)
				{
					this.hour = 0;
					this.minute = 1;
				}
				else
				{
					this.minute = 0;
					this.second = 1;
				}
			}
			else if (this.hour < 0 && this.second < 0)
			{
				this.minute = -1;
				return;
			}
		}
		// AppendTimeFormat checks the layout and writes the codes first; only then are the indices
		// swapped for values. At most one unit may equal 60.
		this.AppendTimeFormat();
		if (this.minute < 0)
		{
			return;
		}
		int sixtyCount = 0;
		this.minute = this.partValues[this.minute];
		if (this.minute == 60)
		{
			sixtyCount++;
		}
		if (this.hour > -1)
		{
			this.hour = this.partValues[this.hour];
			if (this.hour == 60)
			{
				sixtyCount++;
			}
		}
		if (this.second > -1)
		{
			this.second = this.partValues[this.second];
			if (this.second == 60)
			{
				sixtyCount++;
			}
		}
		if (sixtyCount > 1)
		{
			this.minute = -1;
		}
	}

	/// <summary>
	/// Accepts only layouts where each unit has its own index, and writes each code in the order
	/// its part appears, so the separator copied after each lands between them. Hour 0 with minute
	/// 1 gives h m s; hour 1 with minute 0 gives m h s; no hour with minute 0 and second 1 gives m
	/// s. Any other combination sets minute to -1.
	/// </summary>
	private void AppendTimeFormat()
	{
		switch (this.hour)
		{
		case 0:
			switch (this.minute)
			{
			case 1:
				if (this.second > -1 && this.second != 2)
				{
					this.minute = -1;
					return;
				}
				this.AppendHourFormat();
				this.AppendMinuteFormat();
				this.AppendSecondFormat();
				return;
			case 2:
				if (this.second != 1)
				{
					this.minute = -1;
					return;
				}
				this.AppendHourFormat();
				this.AppendSecondFormat();
				this.AppendMinuteFormat();
				return;
			}
			this.minute = -1;
			return;
		case 1:
			switch (this.minute)
			{
			case 0:
				if (this.second > -1 && this.second != 2)
				{
					this.minute = -1;
					return;
				}
				this.AppendMinuteFormat();
				this.AppendHourFormat();
				this.AppendSecondFormat();
				return;
			case 2:
				if (this.second != 0)
				{
					this.minute = -1;
					return;
				}
				this.AppendSecondFormat();
				this.AppendHourFormat();
				this.AppendMinuteFormat();
				return;
			}
			this.minute = -1;
			return;
		default:
			switch (this.minute)
			{
			case 0:
				if (this.second != 1)
				{
					this.minute = -1;
					return;
				}
				this.AppendMinuteFormat();
				this.AppendSecondFormat();
				this.AppendHourFormat();
				return;
			case 1:
				if (this.second != 0)
				{
					this.minute = -1;
					return;
				}
				this.AppendSecondFormat();
				this.AppendMinuteFormat();
				this.AppendHourFormat();
				return;
			}
			this.minute = -1;
			return;
		}
	}

	/// <summary>
	/// Writes [h] for hour values above 23, hh for a zero-padded value below 10 such as 07, and h
	/// otherwise.
	/// </summary>
	private void AppendHourFormat()
	{
		if (this.hour < 0)
		{
			return;
		}
		if (this.partValues[this.hour] > 23)
		{
			this.format.Append("[h]");
		}
		else if (this.partValues[this.hour] < 10 && this.partEnds[this.hour] - this.partStarts[this.hour] > 1)
		{
			this.format.Append("hh");
		}
		else
		{
			this.format.Append('h');
		}
		this.AppendSeparatorAfter(this.hour, false);
	}

	/// <summary>
	/// mm when the minute text has two or more characters and either its value is below 10 or the
	/// seconds are zero-padded; otherwise m, so 30 beside 15 seconds gives m.
	/// </summary>
	private void AppendMinuteFormat()
	{
		if (this.partEnds[this.minute] - this.partStarts[this.minute] > 1 && (this.partValues[this.minute] < 10 || (this.second > -1 && this.partValues[this.second] < 10 && this.partEnds[this.second] - this.partStarts[this.second] > 1)))
		{
			this.format.Append("mm");
		}
		else
		{
			this.format.Append('m');
		}
		this.AppendSeparatorAfter(this.minute, false);
	}

	private void AppendSecondFormat()
	{
		if (this.second < 0)
		{
			return;
		}
		// Mirrors the minute rule, with the minute part checked for zero padding.
		if (this.partEnds[this.second] - this.partStarts[this.second] > 1 && (this.partValues[this.second] < 10 || (this.minute > -1 && this.partValues[this.minute] < 10 && this.partEnds[this.minute] - this.partStarts[this.minute] > 1)))
		{
			this.format.Append("ss");
		}
		else
		{
			this.format.Append('s');
		}
		this.AppendSeparatorAfter(this.second, false);
	}

	/// <summary>
	/// Fills unmarked date slots, validates them, appends the format codes in text order and then
	/// replaces indices with values; with fewer than two parts nothing happens. Any part above 31
	/// becomes the year, and with a year known, the first other part above 12 becomes the day. Any
	/// failure leaves month at -1.
	/// </summary>
	private void ResolveDate()
	{
		if (this.partCount < 2)
		{
			return;
		}
		if (this.year < 0)
		{
			int i = 0;
			while (i < this.partCount)
			{
				if (this.partValues[i] > 31)
				{
					this.year = i;
					break;
				}
				i++;
			}
		}
		if (this.day < 0 && this.year > -1)
		{
			for (int j = 0; j < this.partCount; j++)
			{
				if (j != this.year && this.partValues[j] > 12)
				{
					this.day = j;
					break;
				}
			}
		}
		switch (this.partCount)
		{
		// With the year at index 0, month and day share indices 1 and 2. In 2024 13 5, 13 was
		// taken as the day, so month goes to index 2 and the format reads year, day, month.
		case 3:
			switch (this.year)
			{
			case 0:
			{
				if (!this.IsValidYear())
				{
					this.month = -1;
					return;
				}
				bool check = true;
				if (this.month < 0)
				{
					if (this.day < 0)
					{
						// When both slots are open, the culture order picks the month index and
						// day takes the other; if that month is invalid they swap, and the swapped
						// month must be valid.
						this.month = this.IsMonthBeforeDay() ? 1 : 2;
						this.day = 3 - this.month;
						if (!this.IsValidMonth())
						{
							this.day = this.month;
							this.month = 3 - this.day;
							if (!this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (!this.IsValidDay())
						{
							this.month = -1;
							return;
						}
						check = false;
					}
					else
					{
						this.month = 3 - this.day;
					}
				}
				else if (this.day < 0)
				{
					this.day = 3 - this.month;
				}
				if (check && (!this.IsValidMonth() || !this.IsValidDay()))
				{
					this.month = -1;
					return;
				}
				this.AppendYearFormat();
				if (this.month == 1)
				{
					this.AppendMonthFormat();
					this.AppendDayFormat();
				}
				else
				{
					this.AppendDayFormat();
					this.AppendMonthFormat();
				}
				break;
			}
			case 1:
			{
				if (!this.IsValidYear())
				{
					this.month = -1;
					return;
				}
				bool check = true;
				if (this.month < 0)
				{
					if (this.day < 0)
					{
						this.month = this.IsMonthBeforeDay() ? 0 : 2;
						this.day = 2 - this.month;
						if (!this.IsValidMonth())
						{
							this.day = this.month;
							this.month = 2 - this.day;
							if (!this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (!this.IsValidDay())
						{
							this.month = -1;
							return;
						}
						check = false;
					}
					else
					{
						this.month = 2 - this.day;
					}
				}
				else if (this.day < 0)
				{
					this.day = 2 - this.month;
				}
				if (check && (!this.IsValidMonth() || !this.IsValidDay()))
				{
					this.month = -1;
					return;
				}
				if (this.month == 0)
				{
					this.AppendMonthFormat();
					this.AppendYearFormat();
					this.AppendDayFormat();
				}
				else
				{
					this.AppendDayFormat();
					this.AppendYearFormat();
					this.AppendMonthFormat();
				}
				break;
			}
			case 2:
			{
				if (!this.IsValidYear())
				{
					this.month = -1;
					return;
				}
				bool check = true;
				if (this.month < 0)
				{
					if (this.day < 0)
					{
						this.month = this.IsMonthBeforeDay() ? 0 : 1;
						this.day = 1 - this.month;
						if (!this.IsValidMonth())
						{
							this.day = this.month;
							this.month = 1 - this.day;
							if (!this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (!this.IsValidDay())
						{
							this.month = -1;
							return;
						}
						check = false;
					}
					else
					{
						this.month = 1 - this.day;
					}
				}
				else if (this.day < 0)
				{
					this.day = 1 - this.month;
				}
				if (check && (!this.IsValidMonth() || !this.IsValidDay()))
				{
					this.month = -1;
					return;
				}
				if (this.month == 0)
				{
					this.AppendMonthFormat();
					this.AppendDayFormat();
				}
				else
				{
					this.AppendDayFormat();
					this.AppendMonthFormat();
				}
				this.AppendYearFormat();
				break;
			}
			// No year is known yet. A marked month fixes the layout, and the year and day take the
			// other two indices, swapping if the day does not fit.
			default:
				switch (this.month)
				{
				case 0:
				{
					if (!this.IsValidMonth())
					{
						this.month = -1;
						return;
					}
					bool check = true;
					if (this.day < 0)
					{
						// The last part is the day if it is a single digit or the culture order is
						// month-year-day; otherwise the middle part is. A failing day swaps places
						// with the year.
						this.day = ((this.partValues[2] < 10 && this.partEnds[2] - this.partStarts[2] == 1) || this.dateFormatInfo.GetDateOrder() == PaperSize2.Option4) ? 2 : 1;
						this.year = 3 - this.day;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (this.IsValidDay())
						{
							check = false;
						}
						else
						{
							this.day = this.year;
							this.year = 3 - this.day;
						}
					}
					else
					{
						this.year = 3 - this.day;
					}
					if (check && (!this.IsValidYear() || !this.IsValidDay()))
					{
						this.month = -1;
						return;
					}
					this.AppendMonthFormat();
					if (this.day == 1)
					{
						this.AppendDayFormat();
						this.AppendYearFormat();
					}
					else
					{
						this.AppendYearFormat();
						this.AppendDayFormat();
					}
					break;
				}
				case 1:
				{
					if (!this.IsValidMonth())
					{
						this.month = -1;
						return;
					}
					bool check = true;
					if (this.day < 0)
					{
						if (this.partValues[2] < 10 && this.partEnds[2] - this.partStarts[2] == 1)
						{
							this.day = 2;
						}
						else
						{
							this.day = (this.PrefersLeadingDay() || this.partEnds[1] - this.partStarts[1] > 2) ? 0 : 2;
						}
						this.year = 2 - this.day;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (this.IsValidDay())
						{
							check = false;
						}
						else
						{
							this.day = this.year;
							this.year = 2 - this.day;
						}
					}
					else
					{
						this.year = 2 - this.day;
					}
					if (check && (!this.IsValidYear() || !this.IsValidDay()))
					{
						this.month = -1;
						return;
					}
					if (this.day == 0)
					{
						this.AppendDayFormat();
						this.AppendMonthFormat();
						this.AppendYearFormat();
					}
					else
					{
						this.AppendYearFormat();
						this.AppendMonthFormat();
						this.AppendDayFormat();
					}
					break;
				}
				case 2:
				{
					if (!this.IsValidMonth())
					{
						this.month = -1;
						return;
					}
					bool check = true;
					if (this.day < 0)
					{
						this.day = this.PrefersLeadingDay() ? 0 : 1;
						this.year = 1 - this.day;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (this.IsValidDay())
						{
							check = false;
						}
						else
						{
							this.day = this.year;
							this.year = 1 - this.day;
						}
					}
					else
					{
						this.year = 1 - this.day;
					}
					if (check && (!this.IsValidYear() || !this.IsValidDay()))
					{
						this.month = -1;
						return;
					}
					if (this.day == 0)
					{
						this.AppendDayFormat();
						this.AppendYearFormat();
					}
					else
					{
						this.AppendYearFormat();
						this.AppendDayFormat();
					}
					this.AppendMonthFormat();
					break;
				}
				// Neither year nor month is known. A day found above 12 fixes one index; month and
				// year take the others by a single-digit test or the culture order, swapping if
				// the month is invalid.
				default:
					switch (this.day)
					{
					case 0:
						this.month = ((this.partValues[2] < 10 && this.partEnds[2] - this.partStarts[2] == 1) || this.dateFormatInfo.GetDateOrder() == PaperSize2.Option5) ? 2 : 1;
						this.year = 3 - this.month;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (!this.IsValidMonth())
						{
							this.year = this.month;
							this.month = 3 - this.year;
							if (!this.IsValidYear() || !this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						this.AppendDayFormat();
						if (this.month == 1)
						{
							this.AppendMonthFormat();
							this.AppendYearFormat();
						}
						else
						{
							this.AppendYearFormat();
							this.AppendMonthFormat();
						}
						break;
					case 1:
						this.month = ((this.partValues[2] < 10 && this.partEnds[2] - this.partStarts[2] == 1) || this.dateFormatInfo.GetDateOrder() == PaperSize2.Option3) ? 2 : 1;
						this.year = 2 - this.month;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (!this.IsValidMonth())
						{
							this.year = this.month;
							this.month = 2 - this.year;
							if (!this.IsValidYear() || !this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (this.month == 0)
						{
							this.AppendMonthFormat();
							this.AppendDayFormat();
							this.AppendYearFormat();
						}
						else
						{
							this.AppendYearFormat();
							this.AppendDayFormat();
							this.AppendMonthFormat();
						}
						break;
					case 2:
						this.month = ((this.partValues[0] < 10 && this.partEnds[1] - this.partStarts[0] == 1) || this.dateFormatInfo.GetDateOrder() == PaperSize2.Option4) ? 0 : 1;
						this.year = 1 - this.month;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						if (!this.IsValidMonth())
						{
							this.year = this.month;
							this.month = 1 - this.year;
							if (!this.IsValidYear() || !this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (this.month == 0)
						{
							this.AppendMonthFormat();
							this.AppendYearFormat();
						}
						else
						{
							this.AppendYearFormat();
							this.AppendMonthFormat();
						}
						this.AppendDayFormat();
						break;
					default:
						// Nothing marked and nothing above 12 or 31, so the culture date order and
						// its fallbacks decide.
						this.ResolveByDateOrder();
						if (this.month < 0)
						{
							return;
						}
						break;
					}
					break;
				}
				break;
			}
			break;
		// Two parts: a known year takes the other part as the month. Otherwise the day is tried
		// first and then the year. For 2 30 with month first, 30 does not fit February, so it is
		// read as a two-digit year and the format becomes month then yy.
		case 2:
			switch (this.year)
			{
			case 0:
				this.month = 1;
				if (!this.IsValidYear() || !this.IsValidMonth())
				{
					this.month = -1;
					return;
				}
				this.AppendYearFormat();
				this.AppendMonthFormat();
				break;
			case 1:
				this.month = 0;
				if (!this.IsValidYear() || !this.IsValidMonth())
				{
					this.month = -1;
					return;
				}
				this.AppendMonthFormat();
				this.AppendYearFormat();
				break;
			default:
				switch (this.month)
				{
				case 0:
					if (!this.IsValidMonth())
					{
						this.month = -1;
						return;
					}
					this.day = 1;
					if (this.IsValidDay())
					{
						this.AppendMonthFormat();
						this.AppendDayFormat();
					}
					else
					{
						this.day = -1;
						this.year = 1;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						this.AppendMonthFormat();
						this.AppendYearFormat();
					}
					break;
				case 1:
					if (!this.IsValidMonth())
					{
						this.month = -1;
						return;
					}
					this.day = 0;
					if (this.IsValidDay())
					{
						this.AppendDayFormat();
						this.AppendMonthFormat();
					}
					else
					{
						this.day = -1;
						this.year = 0;
						if (!this.IsValidYear())
						{
							this.month = -1;
							return;
						}
						this.AppendYearFormat();
						this.AppendMonthFormat();
					}
					break;
				default:
					switch (this.day)
					{
					case 0:
						this.month = 1;
						if (!this.IsValidMonth() || !this.IsValidDay())
						{
							this.month = -1;
							return;
						}
						this.AppendDayFormat();
						this.AppendMonthFormat();
						break;
					case 1:
						this.month = 0;
						if (!this.IsValidMonth() || !this.IsValidDay())
						{
							this.month = -1;
							return;
						}
						this.AppendMonthFormat();
						this.AppendDayFormat();
						break;
					default:
						this.month = this.IsMonthBeforeDay() ? 0 : 1;
						this.day = 1 - this.month;
						if (!this.IsValidMonth())
						{
							this.day = this.month;
							this.month = 1 - this.day;
							if (!this.IsValidMonth())
							{
								this.month = -1;
								return;
							}
						}
						if (this.IsValidDay())
						{
							if (this.month == 0)
							{
								this.AppendMonthFormat();
								this.AppendDayFormat();
							}
							else
							{
								this.AppendDayFormat();
								this.AppendMonthFormat();
							}
						}
						else
						{
							this.year = this.day;
							this.day = -1;
							if (!this.IsValidYear())
							{
								this.month = -1;
								return;
							}
							if (this.month == 0)
							{
								this.AppendMonthFormat();
								this.AppendYearFormat();
							}
							else
							{
								this.AppendYearFormat();
								this.AppendMonthFormat();
							}
						}
						break;
					}
					break;
				}
				break;
			}
			break;
		}
		// Indices become values here: a missing day becomes 1, and GetYear supplies the year.
		if (this.month < 0)
		{
			return;
		}
		this.month = this.partValues[this.month];
		if (this.day < 0)
		{
			this.day = 1;
		}
		else
		{
			this.day = this.partValues[this.day];
		}
		this.year = this.GetYear();
	}

	/// <summary>
	/// True for Option0, Option2 and Option4, the orders that TryDateOrder lays out with the month
	/// before the day.
	/// </summary>
	private bool IsMonthBeforeDay()
	{
		PaperSize2 order = this.dateFormatInfo.GetDateOrder();
		return order != PaperSize2.Option1 && order != PaperSize2.Option3 && order != PaperSize2.Option5;
	}

	/// <summary>
	/// True for Option1, Option2 and Option5, the day-month-year, month-day-year and day-year-month
	/// orders.
	/// </summary>
	private bool PrefersLeadingDay()
	{
		PaperSize2 order = this.dateFormatInfo.GetDateOrder();
		return order != PaperSize2.Option0 && order != PaperSize2.Option3 && order != PaperSize2.Option4;
	}

	/// <summary>
	/// From August on, even months have 31 days (31 - m % 2: 8 gives 31, 9 gives 30); before
	/// August, odd months do (30 + m % 2: 7 gives 31, 4 gives 30). February uses the leap rule on
	/// GetYear, so 29 February with no year depends on the current year.
	/// </summary>
	private int DaysInMonth()
	{
		int monthValue = this.partValues[this.month];
		if (monthValue == 2)
		{
			if (DateTime.IsLeapYear(this.GetYear()))
			{
				return 29;
			}
			return 28;
		}
		else
		{
			if (monthValue >= 8)
			{
				return 31 - monthValue % 2;
			}
			return 30 + monthValue % 2;
		}
	}

	/// <summary>
	/// Without a year part the current year is used; a year written with fewer than three
	/// characters is offset by the calendar's century base.
	/// </summary>
	private int GetYear()
	{
		int yearValue;
		if (this.year < 0)
		{
			yearValue = DateTime.Today.Year;
		}
		else
		{
			yearValue = this.partValues[this.year];
			if (this.partEnds[this.year] - this.partStarts[this.year] < 3)
			{
				yearValue += this.calendarSettings.GetCenturyBase();
			}
		}
		return yearValue;
	}

	/// <summary>
	/// Accepts 0 to 9999 written with exactly two or four characters, so 5 and 024 fail.
	/// </summary>
	private bool IsValidYear()
	{
		return this.partValues[this.year] >= 0 && this.partValues[this.year] <= 9999 && (this.partEnds[this.year] - this.partStarts[this.year] == 2 || this.partEnds[this.year] - this.partStarts[this.year] == 4);
	}

	/// <summary>
	/// Accepts 1 to 12; a part of three or more characters may not start with 0, so 012 fails while
	/// 12 and 01 pass.
	/// </summary>
	private bool IsValidMonth()
	{
		return this.partValues[this.month] > 0 && this.partValues[this.month] < 13 && (this.partEnds[this.month] - this.partStarts[this.month] < 3 || this.chars[this.partStarts[this.month]] != '0');
	}

	/// <summary>
	/// Accepts 1 up to the month's length, written with at most two characters. The month slot must
	/// already hold an index, because DaysInMonth reads it.
	/// </summary>
	private bool IsValidDay()
	{
		return this.partValues[this.day] > 0 && this.partValues[this.day] <= this.DaysInMonth() && this.partEnds[this.day] - this.partStarts[this.day] < 3;
	}

	/// <summary>
	/// Writes yyyy for three or more characters and yy otherwise; separators after a date part get
	/// slash escaping.
	/// </summary>
	private void AppendYearFormat()
	{
		if (this.partEnds[this.year] - this.partStarts[this.year] > 2)
		{
			this.format.Append("yyyy");
		}
		else
		{
			this.format.Append("yy");
		}
		this.AppendSeparatorAfter(this.year, true);
	}

	/// <summary>
	/// The code comes from the part's character count: m for 1; mm for 2 when the value is below 10
	/// or the day is zero-padded; mmm for 3; mmmm beyond. Month words matched by ScanAll span their
	/// text, so the word length decides.
	/// </summary>
	private void AppendMonthFormat()
	{
		switch (this.partEnds[this.month] - this.partStarts[this.month])
		{
		case 1:
			this.format.Append('m');
			break;
		case 2:
			if (this.partValues[this.month] < 10 || (this.day > -1 && this.partValues[this.day] < 10 && this.partEnds[this.day] - this.partStarts[this.day] > 1))
			{
				this.format.Append("mm");
			}
			else
			{
				this.format.Append('m');
			}
			break;
		case 3:
			this.format.Append("mmm");
			break;
		default:
			this.format.Append("mmmm");
			break;
		}
		this.AppendSeparatorAfter(this.month, true);
	}

	/// <summary>
	/// Writes d for a single character. For two characters it writes d when the value is 10 or
	/// more, unless the month is a two-character value below 10; for example, 15 with month 03
	/// gives dd.
	/// </summary>
	private void AppendDayFormat()
	{
		if (this.partEnds[this.day] - this.partStarts[this.day] == 1)
		{
			this.format.Append('d');
		}
		else if (this.partValues[this.day] >= 10 && (this.month <= -1 || this.partValues[this.month] >= 10 || this.partEnds[this.month] - this.partStarts[this.month] != 2))
		{
			this.format.Append('d');
		}
		else
		{
			this.format.Append("dd");
		}
		this.AppendSeparatorAfter(this.day, true);
	}

	/// <summary>
	/// Tries the culture order first, then a fixed fallback list for that order. Each failed try
	/// leaves month at -1 so the next one runs, and only the successful try appends codes.
	/// </summary>
	private void ResolveByDateOrder()
	{
		this.TryDateOrder(this.dateFormatInfo.GetDateOrder());
		if (this.month > -1)
		{
			return;
		}
		switch (this.dateFormatInfo.GetDateOrder())
		{
		case PaperSize2.Option0:
			this.TryDateOrder(PaperSize2.Option2);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option1);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option3);
				return;
			}
			return;
		case PaperSize2.Option1:
			this.TryDateOrder(PaperSize2.Option2);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option0);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option3);
				return;
			}
			return;
		case PaperSize2.Option2:
			this.TryDateOrder(PaperSize2.Option1);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option0);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option3);
				return;
			}
			return;
		case PaperSize2.Option3:
			this.TryDateOrder(PaperSize2.Option1);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option0);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option2);
				return;
			}
			return;
		case PaperSize2.Option4:
			this.TryDateOrder(PaperSize2.Option5);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option1);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option2);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option0);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option3);
				return;
			}
			return;
		case PaperSize2.Option5:
			this.TryDateOrder(PaperSize2.Option4);
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option1);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option2);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option0);
			}
			if (this.month < 0)
			{
				this.TryDateOrder(PaperSize2.Option3);
				return;
			}
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Sets all three indices for the given order and keeps them only if year, month and day all
	/// validate. Option0 is year-month-day, Option1 day-month-year, Option2 month-day-year, Option3
	/// year-day-month, Option4 month-year-day and Option5 day-year-month; any other value leaves
	/// the slots unchanged.
	/// </summary>
	private void TryDateOrder(PaperSize2 order)
	{
		switch (order)
		{
		case PaperSize2.Option0:
			this.year = 0;
			this.month = 1;
			this.day = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendYearFormat();
				this.AppendMonthFormat();
				this.AppendDayFormat();
				return;
			}
			this.month = -1;
			return;
		case PaperSize2.Option1:
			this.day = 0;
			this.month = 1;
			this.year = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendDayFormat();
				this.AppendMonthFormat();
				this.AppendYearFormat();
				return;
			}
			this.month = -1;
			return;
		case PaperSize2.Option2:
			this.month = 0;
			this.day = 1;
			this.year = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendMonthFormat();
				this.AppendDayFormat();
				this.AppendYearFormat();
				return;
			}
			this.month = -1;
			return;
		case PaperSize2.Option3:
			this.year = 0;
			this.day = 1;
			this.month = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendYearFormat();
				this.AppendDayFormat();
				this.AppendMonthFormat();
				return;
			}
			this.month = -1;
			return;
		case PaperSize2.Option4:
			this.month = 0;
			this.year = 1;
			this.day = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendMonthFormat();
				this.AppendYearFormat();
				this.AppendDayFormat();
				return;
			}
			this.month = -1;
			return;
		case PaperSize2.Option5:
			this.day = 0;
			this.year = 1;
			this.month = 2;
			if (this.IsValidYear() && this.IsValidMonth() && this.IsValidDay())
			{
				this.AppendDayFormat();
				this.AppendYearFormat();
				this.AppendMonthFormat();
				return;
			}
			this.month = -1;
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Separators allowed after a month word: space, comma, dash, slash and the culture group
	/// separator.
	/// </summary>
	private bool IsSeparator(char ch)
	{
		return ch == ' ' || ch == ',' || ch == '-' || ch == '/' || ch == this.dateFormatInfo.GetGroupSeparator();
	}

	/// <summary>
	/// Leaves the date unresolved by setting month to -1, which callers read as a failed date.
	/// </summary>
	private void ResolveDateWithText(int start, int end)
	{
		this.month = -1;
	}

	/// <summary>
	/// Leaves the time unresolved by setting minute to -1, which callers read as a failed time.
	/// </summary>
	private void ResolveTimeWithText(int start, int end)
	{
		this.minute = -1;
	}

	private System.Globalization.CultureInfo culture;

	private DateFormatInfo dateFormatInfo;

	private ITextSearcher textSearcher;

	private CalendarSettings calendarSettings;

	/// <summary>
	/// Number of parts in the open segment, 0 to 3; it indexes the part arrays and resets to 0
	/// whenever a segment closes.
	/// </summary>
	private int partCount;

	private int startIndex;

	private int endIndex;

	private int position;

	private char[] chars;

	/// <summary>
	/// Reused across calls: GetValue clears it at the start and fills it only on success.
	/// </summary>
	private EvaluationResult result = new EvaluationResult();

	/// <summary>
	/// Format code built up during the parse, with each segment and literal appended in text order.
	/// </summary>
	private StringBuilder format = new StringBuilder(50);

	private StringBuilder designatorBuffer = new StringBuilder(10);

	/// <summary>
	/// Value, start offset and end offset of each part. End minus start is the written character
	/// count, which the validity and format checks rely on.
	/// </summary>
	private readonly int[] partValues = new int[3];

	private readonly int[] partStarts = new int[3];

	private readonly int[] partEnds = new int[3];

	/// <summary>
	/// Each unit slot holds -1, a part index while scanning, or the unit's value once ResolveDate
	/// or ResolveTime has run; millisecond only ever holds a value.
	/// </summary>
	private int year = -1;

	private int month = -1;

	private int day = -1;

	private int hour = -1;

	private int minute = -1;

	private int second = -1;

	private int millisecond = -1;
}
