global using ValueTag = ValueKind3;

/// <summary>
/// What a number-format section makes of a value, and what a <see cref="FormatResult"/> holds: Pending and
/// Unformatted while no section has written it yet, then the kind of text the section wrote. The global
/// counterpart of MellaRio.ValueKind3 for the number-format engine's files (they sit in no namespace), with
/// the names those files use. The ValueDescriptor writers' version names it ValueTag, the cleared state
/// Formatted, and four kinds by hashed names.
/// </summary>
internal enum ValueKind3
{
	Pending,
	Unformatted,
	General,
	Number,
	Currency,
	Percent,
	Fraction,
	Scientific,
	Date,
	DateTime,
	Text,
	Literal,
	Conditional,
	Formatted = Pending,
	ᜁ = Conditional + 1,
	ᜂ,
	ᜃ,
	ᜇ
}
