/*
 * Holds one set of line settings: a progress value, compound and dash presets, a value source and
 * options, and a head type, width and length for each of two arrow ends. Public properties store
 * the values. Explicit ArrowSettingsBase members read them through those properties, and the
 * interface can also set the two widths. IsSameAs compares two snapshots field by field, and Clone
 * assigns every property onto a fresh instance.
 */
using System;

	internal class ValueSnapshot : ICloneable, ArrowSettingsBase
	{
		private double progress;

		private CompoundPreset mode;

		private DashPreset kind;

		private ValueSource source;

		private ValueOptions options;

		private ArrowHeadType origin;

		private ArrowWidth target;

		private ArrowLength limit;

		private ArrowHeadType anchor;

		private ArrowWidth fallback;

		private ArrowLength bound;

		/// <summary>
		/// Defaults are zero progress, a single compound line, a solid dash, no head at either end,
		/// and medium width and length for both ends; source and options keep their type defaults.
		/// </summary>
		internal ValueSnapshot()
		{
			progress = 0.0;
			mode = CompoundPreset.Single;
			kind = DashPreset.Solid;
			origin = ArrowHeadType.None;
			target = ArrowWidth.Medium;
			limit = ArrowLength.Medium;
			anchor = ArrowHeadType.None;
			fallback = ArrowWidth.Medium;
			bound = ArrowLength.Medium;
		}

		public double Progress
		{
			get
			{
				return progress;
			}
			set
			{
				// Any value strictly between 0 and 1 is raised to 1, so 0.25 is stored as 1.0,
				// while 0, 1, negatives and values above 1 are stored unchanged.
				if (value > 0.0 && value < 1.0)
				{
					progress = 1.0;
					return;
				}
				progress = value;
			}
		}

		double ArrowSettingsBase.GetProgress()
		{
			return this.Progress;
		}

		public CompoundPreset Mode
		{
			get
			{
				return mode;
			}
			set
			{
				mode = value;
			}
		}

		CompoundPreset ArrowSettingsBase.GetMode()
		{
			return this.Mode;
		}

		public DashPreset Kind
		{
			get
			{
				return kind;
			}
			set
			{
				kind = value;
			}
		}

		public ValueSource Source
		{
			get
			{
				return source;
			}
			set
			{
				source = value;
			}
		}

		ValueSource ArrowSettingsBase.GetSource()
		{
			return this.Source;
		}

		public ValueOptions Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
			}
		}

		ValueOptions ArrowSettingsBase.GetOptions()
		{
			return this.Options;
		}

		public ArrowHeadType Origin
		{
			get
			{
				return origin;
			}
			set
			{
				origin = value;
			}
		}

		ArrowHeadType ArrowSettingsBase.GetOrigin()
		{
			return this.Origin;
		}

		public ArrowWidth Target
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
			}
		}

		ArrowWidth ArrowSettingsBase.GetTarget()
		{
			return this.Target;
		}

		/// <summary>
		/// The two width setters route through the public properties, so interface writes and
		/// direct writes store the same field.
		/// </summary>
		void ArrowSettingsBase.SetTarget(ArrowWidth value)
		{
			this.Target = value;
		}

		public ArrowLength Limit
		{
			get
			{
				return limit;
			}
			set
			{
				limit = value;
			}
		}

		ArrowLength ArrowSettingsBase.GetLimit()
		{
			return this.Limit;
		}

		public ArrowHeadType Anchor
		{
			get
			{
				return anchor;
			}
			set
			{
				anchor = value;
			}
		}

		ArrowHeadType ArrowSettingsBase.GetAnchor()
		{
			return this.Anchor;
		}

		public ArrowWidth Fallback
		{
			get
			{
				return fallback;
			}
			set
			{
				fallback = value;
			}
		}

		ArrowWidth ArrowSettingsBase.GetFallback()
		{
			return this.Fallback;
		}

		void ArrowSettingsBase.SetFallback(ArrowWidth value)
		{
			this.Fallback = value;
		}

		public ArrowLength Bound
		{
			get
			{
				return bound;
			}
			set
			{
				bound = value;
			}
		}

		ArrowLength ArrowSettingsBase.GetBound()
		{
			return this.Bound;
		}

		/// <summary>
		/// Returns true only when all eleven properties match and neither end has a head; a null
		/// other throws when its first property is read.
		/// </summary>
		internal bool IsSameAs(ValueSnapshot other)
		{
			// Exact double equality is used; values in (0,1) have already been raised to 1 by the
			// setter.
			if (this.Progress != other.Progress)
			{
				return false;
			}
			if (this.Mode != other.Mode)
			{
				return false;
			}
			if (this.Kind != other.Kind)
			{
				return false;
			}
			if (this.Source != other.Source)
			{
				return false;
			}
			if (this.Options != other.Options)
			{
				return false;
			}
			if (this.Origin != other.Origin)
			{
				return false;
			}
			if (this.Target != other.Target)
			{
				return false;
			}
			if (this.Limit != other.Limit)
			{
				return false;
			}
			if (this.Anchor != other.Anchor)
			{
				return false;
			}
			if (this.Fallback != other.Fallback)
			{
				return false;
			}
			if (this.Bound != other.Bound)
			{
				return false;
			}
			// These checks run only after every field matched, so any non-None head makes two
			// identical snapshots compare unequal.
			if (this.Origin != ArrowHeadType.None)
			{
				return false;
			}
			if (this.Anchor != ArrowHeadType.None)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Progress goes through its setter again, but a stored value is never strictly between 0
		/// and 1, so the copy keeps it unchanged.
		/// </summary>
		public object Clone()
		{
			ValueSnapshot copy = new ValueSnapshot();
			copy.Progress = this.Progress;
			copy.Mode = this.Mode;
			copy.Kind = this.Kind;
			copy.Source = this.Source;
			copy.Options = this.Options;
			copy.Origin = this.Origin;
			copy.Target = this.Target;
			copy.Limit = this.Limit;
			copy.Anchor = this.Anchor;
			copy.Fallback = this.Fallback;
			copy.Bound = this.Bound;
			return copy;
		}
	}
