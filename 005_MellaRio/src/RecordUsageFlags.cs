/*
 * Accumulates boolean flags over repeated Inspect calls, one source at a time. Flags are only ever
 * set to true and never cleared, so each instance sums up every source passed in. Each call marks
 * the source as default when source.ᜅ() is false and as alternate otherwise, then sets the
 * matching member of each flag pair that its kind and extracted values call for.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordUsageFlags
{
	internal bool AnyDefault;

	internal bool AnyAlternate;

	internal bool FirstKeyDefault;

	internal bool FirstKeyAlternate;

	internal bool MatchedKindDefault;

	internal bool MatchedKindAlternate;

	internal bool SecondKeyDefault;

	internal bool SecondKeyAlternate;

	internal bool Inspected;

	internal bool SpecialKind;

	internal void Inspect(sprỨ source)
	{
		int key = 1;
		ato kind = source.ᜰ();
		// These two kinds return before Inspected is set, so they leave every flag untouched.
		if (bbn.ᜏ(kind) || bbn.ᜅ(kind))
		{
			return;
		}
		Inspected = true;
		bool isDefault = !source.ᜅ();
		string secondValue = null;
		if (bbn.ᜋ(kind) || bbn.ᜈ(kind))
		{
			string firstValue = null;
			ValueConverter2.ᜀ(source.ᜰ(), out firstValue, out secondValue);
			if (firstValue == RecordTableEnumerator.b("", key))
			{
				if (isDefault)
				{
					FirstKeyDefault = true;
				}
				else
				{
					FirstKeyAlternate = true;
				}
			}
		}
		else if (bbn.ᜄ(kind))
		{
			secondValue = ValueConverter2.ᜅ(source.ᜰ());
		}
		else if (bbn.ᜁ(kind) || bbn.ᜇ(kind))
		{
			if (isDefault)
			{
				MatchedKindDefault = true;
			}
			else
			{
				MatchedKindAlternate = true;
			}
		}
		// secondValue is still null here unless one of the first two branches assigned it.
		if (secondValue == RecordTableEnumerator.b("", key))
		{
			if (isDefault)
			{
				SecondKeyDefault = true;
			}
			else
			{
				SecondKeyAlternate = true;
			}
		}
		if (isDefault)
		{
			AnyDefault = true;
		}
		else
		{
			AnyAlternate = true;
		}
		if (bbn.ᜌ(kind))
		{
			SpecialKind = true;
		}
	}
}
