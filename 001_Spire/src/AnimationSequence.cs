/*
 * Holds one animation's settings (flags, a duration of at least 1, a percentage from 1 to 100 and
 * a record store with a default) plus an ordered list of rules mapping a name to an effect kind.
 * Rules are plain or regex patterns kept in EffectCollection, and FindEffect checks them from the
 * last added back to the first, so later rules override earlier ones. Each static factory property
 * builds a new instance on every read.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;

internal sealed class AnimationSequence : FillStyleBase
{
	/// <summary>
	/// Seeds three Exit rules, the middle one a regex, and starts with a duration of 72.
	/// </summary>
	public AnimationSequence()
	{
		_effects = new EffectCollection();
		_effects.AddEffect("", EffectKind.Exit);
		_effects.AddRegexEffect("", EffectKind.Exit);
		_effects.AddEffect("", EffectKind.Exit);
		_autoReverse = false;
		_repeat = false;
		_loop = false;
		_rewind = false;
		_duration = 72;
		isActive = false;
	}

	public bool AutoReverse
	{
		get { return _autoReverse; }
		set { _autoReverse = value; }
	}

	public int Duration
	{
		get { return _duration; }
		set
		{
			if(value < 1)
				throw new ArgumentException("");
			_duration = value;
		}
	}

	public bool Repeat
	{
		get { return _repeat; }
		set { _repeat = value; }
	}

	public bool Loop
	{
		get { return _loop; }
		set { _loop = value; }
	}

	public bool Rewind
	{
		get { return _rewind; }
		set { _rewind = value; }
	}

	internal EffectCollection Effects
	{
		get { return _effects; }
	}

	public static AnimationSequence Create
	{
		get { return new AnimationSequence(); }
	}

	public static AnimationSequence CreateStandard
	{
		get
		{
			AnimationSequence sequence = new AnimationSequence();
			sequence.Repeat = true;
			sequence.AutoReverse = false;
			sequence.Loop = true;
			sequence.Rewind = true;
			// Drops the three rules seeded by the constructor, so FindEffect returns Entrance for
			// every name.
			sequence.Effects.Clear();
			return sequence;
		}
	}

	public static AnimationSequence CreateSlow
	{
		get
		{
			AnimationSequence sequence = new AnimationSequence();
			sequence.AutoReverse = true;
			sequence.Duration = 300;
			return sequence;
		}
	}

	public int Percentage
	{
		get { return _percentage; }
		set
		{
			if(value < 1 || value > 100)
				throw new ArgumentOutOfRangeException("");
			_percentage = value;
		}
	}

	internal IRecordStore Format
	{
		get { return _format; }
		set
		{
			_format = value;
			// The getter keeps the raw value, but a null assignment stores
			// AnimationDefaults.DefaultFormat as the fallback, so FallbackFormat never returns
			// that null.
			_fallbackFormat = value ?? AnimationDefaults.DefaultFormat;
		}
	}

	internal IRecordStore FallbackFormat()
	{
		return _fallbackFormat;
	}

	internal sealed class EffectEntry
	{
		internal EffectEntry(string pattern, bool isRegex, EffectKind effect)
		{
			_pattern = pattern;
			_isRegex = isRegex;
			if(isRegex)
				_regex = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
			_effect = effect;
		}

		public string Pattern
		{
			get { return _pattern; }
		}

		public bool IsRegex
		{
			get { return _isRegex; }
		}

		public EffectKind Effect
		{
			get { return _effect; }
			set { _effect = value; }
		}

		/// <summary>
		/// A regex rule matches if its pattern occurs anywhere in the name, since IsMatch is not
		/// anchored; a plain rule needs the whole name to equal the pattern, ignoring case under
		/// the invariant culture.
		/// </summary>
		public bool Matches(string name)
		{
			if(_isRegex)
				return _regex.IsMatch(name);
			return _comparer.Compare(name, _pattern) == 0;
		}

		private readonly string _pattern;
		private EffectKind _effect;
		private readonly bool _isRegex;
		private readonly Regex _regex;
		private static readonly CaseInsensitiveComparer _comparer = CaseInsensitiveComparer.DefaultInvariant;
	}

	internal sealed class EffectCollection : IEnumerable
	{
		internal EffectCollection()
		{
			_list = new ArrayList();
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public EffectEntry this[int index]
		{
			get { return (EffectEntry) _list[index]; }
		}

		public int AddEffect(string pattern, EffectKind effect)
		{
			return _list.Add(new EffectEntry(pattern, false, effect));
		}

		/// <summary>
		/// An invalid pattern makes the Regex constructor throw before Add runs, so the list stays
		/// unchanged and the error is rethrown as ProcessingException.
		/// </summary>
		public int AddRegexEffect(string pattern, EffectKind effect)
		{
			try
			{
				return _list.Add(new EffectEntry(pattern, true, effect));
			}
			catch(ArgumentException e)
			{
				throw new ProcessingException("", e);
			}
		}

		public void Insert(int index, string pattern, EffectKind effect)
		{
			_list.Insert(index, new EffectEntry(pattern, false, effect));
		}

		/// <summary>
		/// An out-of-range index also surfaces as ProcessingException here, because
		/// ArgumentOutOfRangeException derives from ArgumentException.
		/// </summary>
		public void InsertRegexEffect(int index, string pattern, EffectKind effect)
		{
			try
			{
				_list.Insert(index, new EffectEntry(pattern, true, effect));
			}
			catch(ArgumentException e)
			{
				throw new ProcessingException("", e);
			}
		}

		public void Remove(EffectEntry entry)
		{
			_list.Remove(entry);
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		public void Clear()
		{
			_list.Clear();
		}

		/// <summary>
		/// With rules fade→Exit then FADE→Emphasis, FindEffect("Fade") returns Emphasis because
		/// index 1 is checked first; no match or an empty list gives Entrance.
		/// </summary>
		public EffectKind FindEffect(string name)
		{
			for(int i = Count - 1; i >= 0; i--)
			{
				EffectEntry entry = this[i];
				if(entry.Matches(name))
					return entry.Effect;
			}
			return EffectKind.Entrance;
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		private readonly ArrayList _list;
	}

	internal enum EffectKind
	{
		Entrance = 0,
		Emphasis = 1,
		Exit = 2,
	}

	internal bool isActive;
	private bool _autoReverse;
	private bool _repeat;
	private bool _loop;
	private bool _rewind;
	private int _duration;
	private IRecordStore _format;
	private readonly EffectCollection _effects;
	private IRecordStore _fallbackFormat = AnimationDefaults.DefaultFormat;
	private int _percentage = 85;
}
