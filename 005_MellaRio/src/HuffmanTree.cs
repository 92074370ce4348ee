/*
 * Builds a decoding table for canonical Huffman codes from per-symbol code lengths, then decodes
 * one symbol at a time from a DeflateReader. Build first counts the codes of each length and gives
 * each length its first code, left-aligned to 16 bits. It then fills a 512-entry first-level table
 * indexed by 9 bits, and appends sub-tables after it for codes longer than 9 bits. A static
 * constructor builds two shared trees from the fixed DEFLATE code lengths.
 */
using System;
internal class HuffmanTree
{
 /// <summary>
 /// Longest code length allowed. It sizes the per-length arrays, so the static constructor sets it
 /// before building either fixed tree; at its default of 0, Build would index past those arrays.
 /// </summary>
 private static int MaxBitLength;
 /// <summary>
 /// Each entry packs symbol &lt;&lt; 4 | length when it is non-negative, and -(offset &lt;&lt; 4) |
 /// sub-table bits when it points to a sub-table; indices 0 to 511 form the first level.
 /// </summary>
 private short[] tree;
 private static HuffmanTree fixedLiteralTree;
 private static HuffmanTree fixedDistanceTree;
 static HuffmanTree()
 {
  byte[] codeLengths;
  int i;
  MaxBitLength = 15;
  try
  {
   // Symbols 0-143, 144-255, 256-279 and 280-287 get lengths 8, 9, 7 and 8, which is the fixed
   // literal/length code.
   codeLengths = new byte[288];
   i = 0;
   while (i < 144)
   {
    codeLengths[i++] = 8;
   }
   while (i < 256)
   {
    codeLengths[i++] = 9;
   }
   while (i < 280)
   {
    codeLengths[i++] = 7;
   }
   while (i < 288)
   {
    codeLengths[i++] = 8;
   }
   fixedLiteralTree = new HuffmanTree(codeLengths);
   codeLengths = new byte[32];
   i = 0;
   while (i < 32)
   {
    codeLengths[i++] = 5;
   }
   fixedDistanceTree = new HuffmanTree(codeLengths);
  }
  catch (Exception ex)
  {
   // A failure while building either fixed tree is wrapped and rethrown, so the type fails to
   // initialize.
   throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), ex);
  }
 }
 public HuffmanTree(byte[] codeLengths)
 {
  Build(codeLengths);
 }
 private int CountCodes(int[] lengthCounts, int[] nextCodes, byte[] codeLengths, out int treeSize)
 {
  int code = 0;
  // The size starts at 512 for the first-level table, and sub-table entries are added on top of
  // that.
  treeSize = 512;
  for (int i = 0; i < codeLengths.Length; i++)
  {
   int length = codeLengths[i];
   if (length > 0)
   {
    lengthCounts[length]++;
   }
  }
  for (int bits = 1; bits <= MaxBitLength; bits++)
  {
   nextCodes[bits] = code;
   // Codes are kept left-aligned in 16 bits, so each code of this length adds 1 << (16 - bits);
   // for a complete code the returned total reaches 65536.
   code += lengthCounts[bits] << 16 - bits;
   if (bits >= 10)
   {
    // The mask 130944 (0x1FF80) keeps the first 9 code bits plus bit 16, so start and end are the
    // 9-bit prefixes this length spans. Each spanned prefix adds 2^(bits-9) entries; for example,
    // bits 10 adds 2 per prefix.
    int start = nextCodes[bits] & 130944;
    int end = code & 130944;
    treeSize += end - start >> 16 - bits;
   }
  }
  return code;
 }
 private short[] BuildTable(int[] lengthCounts, int[] nextCodes, byte[] codeLengths, int code, int treeSize)
 {
  short[] table = new short[treeSize];
  int treePointer = 512;
  int increment = 128;
  int bits = MaxBitLength;
  // Walks lengths from 15 down, subtracting each length's share from CountCodes' total to recover
  // its prefix range. Each 9-bit prefix, stepping by 128, is pointed at a new sub-table of
  // 2^(bits-9) entries at treePointer.
  while (bits >= 10)
  {
   int end = code & 130944;
   code -= lengthCounts[bits] << 16 - bits;
   int start = code & 130944;
   for (int i = start; i < end; i += increment)
   {
    table[NibbleReverser.ReverseNibbles(i)] = (short)(-treePointer << 4 | bits);
    treePointer += 1 << bits - 9;
   }
   bits--;
  }
  for (int symbol = 0; symbol < codeLengths.Length; symbol++)
  {
   int length = codeLengths[symbol];
   if (length == 0)
   {
    continue;
   }
   code = nextCodes[length];
   int reversed = NibbleReverser.ReverseNibbles(code);
   // A code of up to 9 bits fills every first-level slot whose low length bits match it; a 7-bit
   // code, for example, fills 512 / 128 = 4 slots.
   if (length <= 9)
   {
    do
    {
     table[reversed] = (short)(symbol << 4 | length);
     reversed += 1 << length;
    }
    while (reversed < 512);
   }
   else
   {
    // A longer code goes into the sub-table named by the pointer entry at its first 9 bits,
    // filling each slot that matches its remaining bits.
    int subTree = table[reversed & 511];
    int subTreeSize = 1 << (subTree & 15);
    subTree = -(subTree >> 4);
    do
    {
     table[subTree | reversed >> 9] = (short)(symbol << 4 | length);
     reversed += 1 << length;
    }
    while (reversed < subTreeSize);
   }
   // Moves on to the next canonical code of this length.
   nextCodes[length] = code + (1 << 16 - length);
  }
  return table;
 }
 private void Build(byte[] codeLengths)
 {
  int[] lengthCounts = new int[MaxBitLength + 1];
  int[] nextCodes = new int[MaxBitLength + 1];
  int treeSize;
  int code = CountCodes(lengthCounts, nextCodes, codeLengths, out treeSize);
  tree = BuildTable(lengthCounts, nextCodes, codeLengths, code, treeSize);
 }
 /// <summary>
 /// Looks up the value axcx(9) returns and passes the matched code length to axcv before returning
 /// the symbol. If axcx returns a negative value, it falls back to the count from axcs and returns
 /// -1 when the entry found is a pointer or is longer than that count.
 /// </summary>
 public int DecodeSymbol(DeflateReader input)
 {
  int lookahead;
  int symbol;
  if ((lookahead = input.axcx(9)) >= 0)
  {
   symbol = tree[lookahead];
   if (symbol >= 0)
   {
    input.axcv(symbol & 15);
    return symbol >> 4;
   }
   // For a negative entry, recovers the sub-table offset and bit count, then indexes the sub-table
   // with the bits above the first nine.
   int subTree = -(symbol >> 4);
   int subTreeBits = symbol & 15;
   if ((lookahead = input.axcx(subTreeBits)) >= 0)
   {
    symbol = tree[subTree | lookahead >> 9];
    input.axcv(symbol & 15);
    return symbol >> 4;
   }
   // If axcx rejects that width, retries with the count from axcs and rejects a code longer than
   // that count.
   int availixneNex = input.axcs();
   lookahead = input.axcx(availixneNex);
   symbol = tree[subTree | lookahead >> 9];
   if ((symbol & 15) > availixneNex)
   {
    return -1;
   }
   input.axcv(symbol & 15);
   return symbol >> 4;
  }
  int remainingBits = input.axcs();
  lookahead = input.axcx(remainingBits);
  symbol = tree[lookahead];
  if (symbol < 0)
  {
   return -1;
  }
  if ((symbol & 15) > remainingBits)
  {
   return -1;
  }
  input.axcv(symbol & 15);
  return symbol >> 4;
 }
 /// <summary>
 /// A single shared instance, built once by the static constructor.
 /// </summary>
 public static HuffmanTree FixedLiteralTree
 {
  get
  {
   return fixedLiteralTree;
  }
 }
 public static HuffmanTree FixedDistanceTree
 {
  get
  {
   return fixedDistanceTree;
  }
 }
}
