/*
 * Stores CharMapping values in a Hashtable by char; Lookup falls back to Default for unknown chars
 * and throws InvalidOperationException if that is null too.
 */
using System.Collections;
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal class KeyedItemTable : Hashtable
	{
		private CharMapping defaultMapping;

		public CharMapping this[char key]
		{
			get
			{
				return (CharMapping)base[key];
			}
			set
			{
				base[key] = value;
			}
		}

		public CharMapping Default
		{
			get
			{
				return defaultMapping;
			}
			set
			{
				defaultMapping = value;
			}
		}

		/// <summary>
		/// Hashtable compares boxed keys, so this entry is found by the char indexer only if ioe()
		/// returns a char.
		/// </summary>
		public void Register(CharMapping mapping)
		{
			base[mapping.ioe()] = mapping;
		}

		public CharMapping Lookup(char key)
		{
			int num = 16;
			CharMapping mapping = this[key];
			if (mapping == null)
			{
				mapping = defaultMapping;
			}
			if (mapping == null)
			{
				throw new System.InvalidOperationException(AnimationEffectCollection.b("", num));
			}
			return mapping;
		}
	}
}
