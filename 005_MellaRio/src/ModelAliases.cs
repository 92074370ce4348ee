// Types of the model that files outside their namespace name without a using line: each name is the
// one class of that name, joined here as a global alias.
global using TextDirection = MellaRio.TextDirection;
global using DisplayMode = MellaRio.DisplayMode;
global using FileFormat = MellaRio.FileFormat;
global using ExcelVersion = MellaRio.ExcelVersion;
global using DataCompressor = MellaRio.Core.Spreadsheet.Collections.DataCompressor;
// TextDecoder is StringCodec: the reader of a record's flagged one-byte / UTF-16 characters.
global using TextDecoder = StringCodec;
// ReferenceKind is TokenKind6: the operand class (Reference, Value, Array) a formula token or
// expression asks of its operands or returns.
global using ReferenceKind = MellaRio.Core.TokenKind6;
// The formula nodes that name an operand's class CellFormat8 (Reference, Value or Array: what the
// node must resolve to) use the enum the cell encoders name TokenKind6: the same class.
global using CellFormat8 = MellaRio.Core.TokenKind6;
// The formula encoders and nodes of another version (FormulaEncoder2, LevelConverter, CellGroup,
// BinaryExpression, MaskedElement) name the same operand class (Reference, Value or Array) ElementDescriptor.
global using ElementDescriptor = MellaRio.Core.TokenKind6;
