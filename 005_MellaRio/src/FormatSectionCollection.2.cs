/*
 * Holds the sections of a cell number format and picks which one formats a given value. Parse
 * splits a token list at Section tokens into FormatSection objects and sets isConditional from the
 * first section's akgb result. In sign-based mode GetSection picks a section by whether the value
 * is positive, negative or zero. In conditional mode it takes the first section that has no
 * condition or whose akfx accepts the value. Text values go through GetTextSection, and ayec
 * builds a copy whose sections are cloned against the new collection.
 */
using System.Collections.Generic;

using System;

using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormatSectionCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<FormatSection>, MellaRio.Core.ICloneParent
{
	private const string TooManySectionsMessage = "Two many sections in format.";

		/// <summary>
		/// Parse enforces these same limits with literal values: three sections when conditional,
		/// four otherwise.
		/// </summary>
		private const int MaxConditionalSectionCount = 3;

		private const int MaxSectionCount = 4;

		private const int PositiveSectionIndex = 0;

		private const int NegativeSectionIndex = 1;

		private const int ZeroSectionIndex = 2;

		private const int TextSectionIndex = 3;

		/// <summary>
		/// Set only by Parse. When true, GetSection uses first-match lookup, GetZeroSection throws
		/// and GetTextSection returns null.
		/// </summary>
		private bool isConditional;
        /// <summary>
        /// Used only by ayec, which fills the empty collection with cloned sections.
        /// </summary>
        private FormatSectionCollection(ApplicationImpl application, object parent) : base((SpreadsheetApplication)application, parent)
        {
        }

    public FormatSectionCollection(ApplicationImpl application, object parent, IList<FormatToken> tokens) : base((SpreadsheetApplication)application, parent)
        {
            if (tokens == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
            }
            this.Parse(tokens);
        }
        /// <summary>
        /// In sign-based mode GetSection always finds a section, so the exception can only arise
        /// when no conditional section matches.
        /// </summary>
        public CellFormatType GetFormatType(double value)
        {
            FormatSection section;
            section = this.GetSection(value);
            if (section == null)
            {
                throw new FormatException(RecordTableEnumerator.b("", 1));
            }
            return section.akgc();
        }

        /// <summary>
        /// Any DateTime section makes every string DateTime. Otherwise index 3 wraps modulo Count,
        /// so with two sections section 1 decides.
        /// </summary>
        public CellFormatType GetFormatType(string value)
        {

            if (this.ContainsDateTimeSection())
            {
                return CellFormatType.DateTime;
            }
            return this.GetSectionByIndex(3).akgc();
        }

        /// <summary>
        /// Section tokens act only as separators and are not kept. The group after the last
        /// separator is always added, so n separators give n+1 sections, and an empty token list
        /// gives one section with no tokens.
        /// </summary>
        private void Parse(IList<FormatToken> tokens)
		{
			List<FormatToken> sectionTokens;
            int i, count;
            FormatToken token;
            if (tokens == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
            }
            sectionTokens = new List<FormatToken>();
            i = 0;
            count = tokens.Count;
            while (i < count)
            {
                token = tokens[i];
                if (token.__n5feceb66ffc86f38d952786c() != MellaRio.Core.FormatParser.FormatTokens.TokenType.Section)
                {
                    sectionTokens.Add(token);
                }
                else
                {
                    InnerList.Add(new FormatSection(this.AppImplementation as ApplicationImpl, this, sectionTokens));
                    sectionTokens = new List<FormatToken>();
                }
                i++;
            }
            InnerList.Add(new FormatSection((ApplicationImpl)(object)(ReservedHandle), this, sectionTokens));
            // The limit is decided by the first section alone, before isConditional is set.
            if (this[0].akgb()==false)
            {
                if (base.Count>4)
                {
                    throw new FormatException(RecordTableEnumerator.b("Two many sections in format.", 15));
                }
            }
            else
            {
                if (base.Count>3)
                {
                    throw new FormatException(RecordTableEnumerator.b("Two many sections in format.", 15));
                }
                this.isConditional = true;
            }
		}

        public string ApplyFormat(double value, bool option)
        {
            FormatSection section;
            section = this.GetSection(value);
            if (section == null)
            {
                throw new FormatException(RecordTableEnumerator.b("", 8));
            }
            // With two or more sign-based sections the negative section receives the magnitude, so
            // -5 is passed as 5. A single section receives -5 unchanged.
            if (value < 0.0 && this.Count > 1 && !this.isConditional)
            {
                value = -value;
            }
            return section.akfu(value, option);
        }

        /// <summary>
        /// No text section exists in conditional mode, so the string is returned as given.
        /// </summary>
        public string ApplyFormat(string value, bool option)
        {
            FormatSection section;
            section = this.GetTextSection();
            if (section == null)
            {
                return value;
            }
            return section.akfu(value, option);
        }

        private FormatSection GetSectionByIndex(int index)
        {
            // The modulo lets missing sections fall back. With one section, index 1 maps to 0, so
            // negatives use section 0.
            return this[index % base.Count];
        }

        private FormatSection GetSection(double value)
        {
            int count;
            FormatSection section;
            bool hasCondition;
            FormatSection result;

            result = null;
            if (!this.isConditional)
            {
                if (value > 0.0)
                {
                    result = this.GetSectionByIndex(0);
                }
                else if (value < 0.0)
                {
                    result = this.GetSectionByIndex(1);
                }
                else
                {
                    result = this.GetZeroSection();
                }
                return result;
            }
            count = base.Count;
            // Order matters: a section without a condition catches every value that earlier
            // sections rejected. If nothing matches, null is returned.
            for (int i = 0; i < count; i++)
            {
                section = this[i];
                hasCondition = section.akgb();
                if (!hasCondition || section.akfx(value))
                {
                    result = section;
                    break;
                }
            }
            return result;
        }
		private FormatSection GetZeroSection()
		{
			int lastIndex;
            FormatSection section;
            if (this.isConditional)
            {
                throw new NotSupportedException(RecordTableEnumerator.b("", 9));
            }
            lastIndex = InnerList.Count - 1;
            section = null;
            // With exactly three sections where the third has type Text, zero uses section 0. With
            // four or more, index 2 is used, and with one or two sections, section 0.
            if (lastIndex >= 2)
            {
                section = this[2];
                if (lastIndex <= 2 && section.akgc() == CellFormatType.Text)
                {
                    section = this[0];
                }
            }
            else
            {
                section = this[0];
            }
            return section;
		}

		private FormatSection GetTextSection()
		{
			int lastIndex;
            FormatSection section = null;
            if (this.isConditional)
            {
                return section;
            }
            lastIndex = InnerList.Count - 1;
            // With four or more sections index 3 is used. With fewer, the last section is used
            // only if its type is Text, otherwise section 0. For example, two sections whose
            // second is Text use the second.
            if (lastIndex >= 3)
            {
                section = this[3];
            }
            else
            {
                section = this[lastIndex];
                if (section.akgc() != CellFormatType.Text)
                {
                    section = this[0];
                }
            }
            return section;
        }
		internal bool GetSectionFlag(double value)
		{
			// Negative values return false without looking up a section.
			if (value < 0.0)
			{
				return false;
			}
			return this.GetSection(value).akfy();
		}

		private bool ContainsDateTimeSection()
		{
			FormatSection section;
			using (IEnumerator<FormatSection> enumerator = GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					section = enumerator.Current;
					if (section.akgc() != CellFormatType.DateTime)
					{
						continue;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Each section is cloned through akfu with the new collection as argument and added in the
		/// same order.
		/// </summary>
		public override object ayec(object parent)
		{
			FormatSectionCollection result;
			List<FormatSection> sourceList, targetList;
			int i, count;
			FormatSection section;
			if (parent == null)
			{
				throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
			}
			result = new FormatSectionCollection((ApplicationImpl)(object)(ReservedHandle), parent);
			sourceList = InnerList;
			targetList = result.InnerList;
			i = 0;
			count = Count;
			while (i < count)
			{
				section = sourceList[i];
				section = (FormatSection)section.akfu((object)result);
				targetList.Add(section);
				i++;
			}
			return result;
		}

		internal void ClearSections()
		{
			int num = InnerList.Count;
            // Each section gets akfz called before its slot is set to null. Count stays unchanged.
            for (int i = 0; i < num; i++)
            {
                InnerList[i].akfz();
                InnerList[i] = null;
            }
		}
}
