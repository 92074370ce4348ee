/*
 * Reads an XML element whose child entries each carry an id and a label holding a formula, and
 * turns those labels into named steps that each hold one operation and are evaluated to rounded
 * long integers. ProcessDescendants collects the children into formulaIds and formulaLabels and
 * then calls ResolveFormulas. ResolveFormulas substitutes values taken from errorState's bounds
 * and splits nested expressions with ExpandFunctionCalls. It then renames references through
 * nameMap, rewrites each step into space-separated prefix text with RewriteFormula, orders the
 * steps with RefreshOrder and evaluates them through EvaluateExpression and ParseLong into
 * resultMap and IndexMap. The other members read and write typed attributes through helpers on the
 * base type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Collections = Spire.Presentation.Collections;
/// <summary>
/// Holds the state that ResolveFormulas fills for each instance; the maps start empty and are only
/// added to, so a second ProcessDescendants call on the same instance would add the same ids to
/// formulaLabels again and throw ArgumentException.
/// </summary>
internal class FormulaXmlElement : PresentationXmlElement2
{
    /// <summary>
    /// Ids of the child entries in document order; ResolveFormulas walks this array, so its order
    /// fixes the order in which top-level formulas are named and first placed in orderList.
    /// </summary>
    private string[] formulaIds;
    /// <summary>
    /// Name tables that the converted-int accessors pass to the base helpers: LeftSetNames serves
    /// FormatKind, RightSetNames ScopeKind, MiddleSetNames SeparatorKind, OperatorSetNames
    /// ValueKind and FunctionSetNames CodeKind.
    /// </summary>
    internal static readonly IndexedNames LeftSetNames;
    internal static readonly IndexedNames RightSetNames;
    internal static readonly IndexedNames MiddleSetNames;
    internal static readonly IndexedNames OperatorSetNames;
    internal static readonly IndexedNames FunctionSetNames;
    internal static readonly string EmptyValue;
    /// <summary>
    /// Namespace used by the CodeKind and ValueKind accessors instead of the element's own
    /// NamespaceURI.
    /// </summary>
    internal static readonly string DefaultNamespace;
    internal static readonly string DefaultText;
    /// <summary>
    /// Helper objects bound to this element. All are created in ProcessDescendants, so they are
    /// null until it runs, and each write accessor only swaps the field reference.
    /// </summary>
    private TripleAttribute primaryRange;
    private TripleAttribute secondaryRange;
    private TripleAttribute tertiaryRange;
    private RatioPair operandNode;
    private TripleValue formulaParser;
    /// <summary>
    /// Supplies X, Y, Width and Height, which ResolveFormulas reads as the four bounds behind the
    /// width, height and unit values substituted into labels.
    /// </summary>
    private RectangleAttributes errorState;
    /// <summary>
    /// Each entry receives a negative IndexMap index in array order, -1 for the first down to -11
    /// for the eleventh, which is why formula steps start at -12.
    /// </summary>
    internal static readonly string[] SupportedFunctions;
    /// <summary>
    /// operationNames and operationArgumentCounts are parallel arrays: the position of an
    /// expression's leading word in operationNames selects how many operands EvaluateExpression
    /// parses, and the same position, cast through byte, selects the EffectKind case.
    /// </summary>
    private static readonly NamedIndexList operationNames;
    private static readonly int[] operationArgumentCounts;
    /// <summary>
    /// Child id to label text, filled in ProcessDescendants; Hashtable.Add rejects a repeated id
    /// with ArgumentException.
    /// </summary>
    private System.Collections.Hashtable formulaLabels = new System.Collections.Hashtable();
    /// <summary>
    /// Step name to expression text. It holds split but unrewritten text while ExpandFunctionCalls
    /// runs, is replaced by that method's copy, and holds prefix text once RewriteFormula has run.
    /// </summary>
    private System.Collections.Hashtable formulaMap = new System.Collections.Hashtable();
    /// <summary>
    /// Constant or step name to its evaluated long. ParseLong reads this map for any operand that
    /// is not a plain integer, so a name must be evaluated before any step that uses it.
    /// </summary>
    private System.Collections.Hashtable resultMap = new System.Collections.Hashtable();
    /// <summary>
    /// Generated name to adjust-value text, one entry for each value from ReadAdjustValues; these
    /// are rewritten and evaluated before any formula step.
    /// </summary>
    private System.Collections.Hashtable constantMap = new System.Collections.Hashtable();
    /// <summary>
    /// Generated name to the reference text it stands for: '$' plus the position for adjust values,
    /// and a prefix plus the child id for formulas. ResolveFormulas and BuildFormulaText swap that
    /// text for the generated name by regex.
    /// </summary>
    private System.Collections.Hashtable nameMap = new System.Collections.Hashtable();
    /// <summary>
    /// Evaluation order of step names. Top-level formulas and every part split out by
    /// ExpandFunctionCalls are appended, then RefreshOrder moves operands ahead of the steps that
    /// use them.
    /// </summary>
    private System.Collections.ArrayList orderList = new System.Collections.ArrayList();
    /// <summary>
    /// Name to signed index: constants count up from 1, SupportedFunctions entries count down from
    /// -1, and steps take -(12 + their position in orderList).
    /// </summary>
    internal System.Collections.Hashtable IndexMap = new System.Collections.Hashtable();
    /// <summary>
    /// Only passes the names and the owner document to the base type; no attributes or children are
    /// read until ProcessDescendants.
    /// </summary>
    public FormulaXmlElement(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument document) : base(prefix, localName, namespaceURI, document)
    {
    }
    /// <summary>
    /// Builds the shared lookup tables once for the type, before any static member or instance is
    /// first used.
    /// </summary>
    static FormulaXmlElement()
    {
        LeftSetNames = new IndexedNames(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        RightSetNames = new IndexedNames(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        MiddleSetNames = new IndexedNames(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        OperatorSetNames = new IndexedNames(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        FunctionSetNames = new IndexedNames(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        EmptyValue = Collections.AnimationEffectCollection.b("", 10);
        DefaultNamespace = Collections.AnimationEffectCollection.b("", 10);
        DefaultText = Collections.AnimationEffectCollection.b("", 10);
        SupportedFunctions = new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        };
        operationNames = new NamedIndexList(new string[]
        {
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10),
            Collections.AnimationEffectCollection.b("", 10)
        });
        // Argument counts aligned one-to-one with the 17 operationNames entries;
        // EvaluateExpression reads one, two or three operands according to this value and leaves
        // the rest at 0.
        operationArgumentCounts = new int[] { 3, 3, 3, 3, 1, 2, 3, 2, 2, 2, 3, 3, 3, 2, 1, 2, 1 };
    }
    /// <summary>
    /// Runs base processing first, then creates the helper objects and collects child entries.
    /// ResolveFormulas is called last because it reads formulaIds, formulaLabels and errorState,
    /// all of which are set by that point.
    /// </summary>
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // Each helper is created with this element as owner and fixed attribute names; the
        // matching write accessors can replace it later.
        this.primaryRange = new TripleAttribute(this, Collections.AnimationEffectCollection.b("", 16), Collections.AnimationEffectCollection.b("", 16));
        this.secondaryRange = new TripleAttribute(this, Collections.AnimationEffectCollection.b("", 16), "");
        this.tertiaryRange = new TripleAttribute(this, Collections.AnimationEffectCollection.b("", 16), Collections.AnimationEffectCollection.b("", 16));
        this.operandNode = new RatioPair(this, Collections.AnimationEffectCollection.b("", 16), "");
        this.formulaParser = new TripleValue(this, Collections.AnimationEffectCollection.b("", 16), this.NamespaceURI, Collections.AnimationEffectCollection.b("", 16));
        this.errorState = new RectangleAttributes(this);
        // Children with one local name in this element's namespace; each is cast to
        // AttributeElement below, so a child of any other type throws InvalidCastException.
        PresentationXmlElement2[] children = this.GetChildElements(Collections.AnimationEffectCollection.b("", 16), this.NamespaceURI);
        // Sized to the child count, and count always equals index inside the loop, so every slot
        // is filled.
        this.formulaIds = new string[children.Length];
        int count = 0;
        for (int index = 0; index < children.Length; index++)
        {
            PresentationXmlElement2 child = children[index];
            AttributeElement attribute = (AttributeElement)child;
            // A repeated Id makes Add throw ArgumentException before that id reaches formulaIds.
            this.formulaLabels.Add(attribute.Id, attribute.Label);
            this.formulaIds[count++] = attribute.Id;
        }
        // Passes this instance as element. The method reads adjust, min, max, bounds and label
        // data from the argument, but keeps every map it builds on this instance.
        this.ResolveFormulas(this);
    }
    /// <summary>
    /// Empty override: calls through this type do nothing, and all child handling for this element
    /// happens in ProcessDescendants.
    /// </summary>
    internal override void ProcessChildElements()
    {
    }
    /// <summary>
    /// Looks the attribute text up in FunctionSetNames, passing 0 as the default, then narrows
    /// through sbyte before the enum cast, so an index above 127 wraps; 200 becomes -56.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CodeKind2 ReadCodeKind()
    {
        return (CodeKind2)(sbyte)this.GetConvertedIntAttribute(FunctionSetNames, Collections.AnimationEffectCollection.b("", 12), DefaultNamespace, 0);
    }
    /// <summary>
    /// Widens the enum through sbyte to int and hands it, with FunctionSetNames and
    /// DefaultNamespace, to SetConvertedIntAttribute.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteCodeKind(CodeKind2 value)
    {
        this.SetConvertedIntAttribute(FunctionSetNames, Collections.AnimationEffectCollection.b("", 8), DefaultNamespace, (int)(sbyte)value);
    }
    /// <summary>
    /// Same sbyte narrowing as ReadCodeKind, using OperatorSetNames and DefaultNamespace.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ValueKind ReadValueKind()
    {
        return (ValueKind)(sbyte)this.GetConvertedIntAttribute(OperatorSetNames, Collections.AnimationEffectCollection.b("", 19), DefaultNamespace, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteValueKind(ValueKind value)
    {
        this.SetConvertedIntAttribute(OperatorSetNames, Collections.AnimationEffectCollection.b("", 2), DefaultNamespace, (int)(sbyte)value);
    }
    /// <summary>
    /// Boolean flag in the element's own namespace, with false passed as the default.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsLocked()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 14), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsLocked(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadLabel()
    {
        return this.GetStringAttribute(Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, "");
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteLabel(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 5), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsHidden()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsHidden(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsVisible()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 11), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsVisible(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, value);
    }
    /// <summary>
    /// Reads through GetSuffixedIntAttribute with 33 passed as the default, unlike ReadScore, which
    /// uses the plain GetIntAttribute.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadPriority()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI, 33);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WritePriority(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 2), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsLocal()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 14), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsLocal(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 11), this.NamespaceURI, value);
    }
    /// <summary>
    /// The operand node is a field created in ProcessDescendants; WriteOperandNode replaces the
    /// reference and writes nothing to XML.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RatioPair ReadOperandNode()
    {
        return this.operandNode;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteOperandNode(RatioPair value)
    {
        this.operandNode = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadLevel()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteLevel(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TripleAttribute ReadPrimaryRange()
    {
        return this.primaryRange;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WritePrimaryRange(TripleAttribute value)
    {
        this.primaryRange = value;
    }
    /// <summary>
    /// Passes true as the default, as ReadIsDefault and ReadIsStrict do; every other flag reader
    /// here passes false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsRequired()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 9), this.NamespaceURI, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsRequired(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI, value);
    }
    /// <summary>
    /// Passes 66 as the default; ReadMode passes the same value and ReadLimit passes 50.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadCount()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 13), this.NamespaceURI, 66);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteCount(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 13), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsDefault()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 19), this.NamespaceURI, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsDefault(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsFixed()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 0), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsFixed(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 7), this.NamespaceURI, value);
    }
    /// <summary>
    /// Plain integer read with 30 passed as the default.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadScore()
    {
        return this.GetIntAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, 30);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteScore(int value)
    {
        this.SetIntAttribute(Collections.AnimationEffectCollection.b("", 8), this.NamespaceURI, value);
    }
    /// <summary>
    /// Returns GetAttribute's result directly with no default supplied, as do the other string
    /// readers that call GetAttribute.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadText()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 2), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteText(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 19), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadTitle()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 17), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteTitle(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TripleAttribute ReadSecondaryRange()
    {
        return this.secondaryRange;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteSecondaryRange(TripleAttribute value)
    {
        this.secondaryRange = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TripleAttribute ReadTertiaryRange()
    {
        return this.tertiaryRange;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteTertiaryRange(TripleAttribute value)
    {
        this.tertiaryRange = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsStrict()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 2), this.NamespaceURI, true);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsStrict(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 8), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadMode()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 4), this.NamespaceURI, 66);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteMode(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 2), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadLimit()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 8), this.NamespaceURI, 50);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteLimit(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 16), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadCaption()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 0), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteCaption(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 16), this.NamespaceURI, value);
    }
    /// <summary>
    /// Index attribute read with 0 passed as the default.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int ReadIndex()
    {
        return this.GetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 0), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIndex(int value)
    {
        this.SetSuffixedIntAttribute(Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TripleValue ReadFormulaParser()
    {
        return this.formulaParser;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteFormulaParser(TripleValue value)
    {
        this.formulaParser = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadName()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 3), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteName(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadDescription()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteDescription(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
    }
    /// <summary>
    /// Same sbyte narrowing as ReadCodeKind, but with MiddleSetNames and the element's own
    /// namespace.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ByteLevel ReadSeparatorKind()
    {
        return (ByteLevel)(sbyte)this.GetConvertedIntAttribute(MiddleSetNames, Collections.AnimationEffectCollection.b("", 18), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteSeparatorKind(ByteLevel value)
    {
        this.SetConvertedIntAttribute(MiddleSetNames, Collections.AnimationEffectCollection.b("", 3), this.NamespaceURI, (int)(sbyte)value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsMerged()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 9), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsMerged(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 1), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsSorted()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 13), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsSorted(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 0), this.NamespaceURI, value);
    }
    /// <summary>
    /// ReadIntArray returns new int[1], a single 0, when the attribute is absent, so
    /// ResolveFormulas always creates at least one constant.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private int[] ReadAdjustValues()
    {
        return this.ReadIntArray(Collections.AnimationEffectCollection.b("", 4), this.NamespaceURI, new int[1]);
    }
    [System.Runtime.CompilerServices.SpecialName]
    private void WriteAdjustValues(int[] value)
    {
        this.WriteIntArray(Collections.AnimationEffectCollection.b("", 14), this.NamespaceURI, value);
    }
    internal int[] ReadIntArray(string localName, string namespaceURI, int[] defaultValue)
    {
        if (this.HasAttribute(localName, namespaceURI))
        {
            string[] parts = this.GetAttribute(localName, namespaceURI).Split(new char[0]);
            int[] values = new int[parts.Length];
            for (int index = 0; index < parts.Length; index++)
            {
                values[index] = (int)System.Math.Round(System.Convert.ToDouble(parts[index], System.Globalization.CultureInfo.InvariantCulture));
            }
            return values;
        }
        return defaultValue;
    }
    /// <summary>
    /// Appends every value followed by a separator string, then cuts the last character off the
    /// joined text. An empty array leaves text empty, and Substring(0, -1) throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    internal void WriteIntArray(string localName, string namespaceURI, int[] values)
    {
        string text = "";
        for (int index = 0; index < values.Length; index++)
        {
            text = text + values[index].ToString() + Collections.AnimationEffectCollection.b("", 3);
        }
        text = text.Substring(0, text.Length - 1);
        this.SetAttribute(localName, namespaceURI, text);
    }
    /// <summary>
    /// NaN is passed as the default. ResolveFormulas rounds this value, Math.Round keeps NaN, and
    /// SubstituteValues then inserts its ToString text.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal double ReadMinValue()
    {
        return this.GetDoubleAttribute(Collections.AnimationEffectCollection.b("", 4), this.NamespaceURI, double.NaN);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteMinValue(double value)
    {
        this.SetDoubleAttribute(Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double ReadMaxValue()
    {
        return this.GetDoubleAttribute(Collections.AnimationEffectCollection.b("", 5), this.NamespaceURI, double.NaN);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteMaxValue(double value)
    {
        this.SetDoubleAttribute(Collections.AnimationEffectCollection.b("", 2), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadFormula()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 9), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteFormula(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 10), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsAbsolute()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 17), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsAbsolute(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsEmpty()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 18), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsEmpty(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 11), this.NamespaceURI, value);
    }
    /// <summary>
    /// ScopeKind uses RightSetNames with the sbyte narrowing described at ReadCodeKind.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ScopeKind ReadScopeKind()
    {
        return (ScopeKind)(sbyte)this.GetConvertedIntAttribute(RightSetNames, Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteScopeKind(ScopeKind value)
    {
        this.SetConvertedIntAttribute(RightSetNames, Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, (int)(sbyte)value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool ReadIsAutoFit()
    {
        return this.GetBoolAttribute(Collections.AnimationEffectCollection.b("", 7), this.NamespaceURI, false);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteIsAutoFit(bool value)
    {
        this.SetBoolAttribute(Collections.AnimationEffectCollection.b("", 17), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FormatKind ReadFormatKind()
    {
        return (FormatKind)(sbyte)this.GetConvertedIntAttribute(LeftSetNames, Collections.AnimationEffectCollection.b("", 12), this.NamespaceURI, 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteFormatKind(FormatKind value)
    {
        this.SetConvertedIntAttribute(LeftSetNames, Collections.AnimationEffectCollection.b("", 3), this.NamespaceURI, (int)(sbyte)value);
    }
    /// <summary>
    /// The read goes through __ne7f6c011776e8db7cd330b54 with 0 passed as the default, while the
    /// write goes through SetDoubleWithUnit.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal double ReadScale()
    {
        return this.__ne7f6c011776e8db7cd330b54(Collections.AnimationEffectCollection.b("", 6), this.NamespaceURI, 0d);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteScale(double value)
    {
        this.SetDoubleWithUnit(Collections.AnimationEffectCollection.b("", 19), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Hashtable ReadFormulaMap()
    {
        return this.formulaMap;
    }
    /// <summary>
    /// Starts from ReadLabel and, for each nameMap entry, builds a regex from the escaped reference
    /// text plus a fixed suffix, then replaces every match with the generated name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal string BuildFormulaText()
    {
        string text = this.ReadLabel();
        string pattern = "";
        System.Collections.IDictionaryEnumerator enumerator2 = this.nameMap.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)enumerator2.Current;
                // Regex.Escape keeps characters such as '$' literal, so a reference like "$0"
                // matches those two characters rather than acting as an end anchor.
                pattern = System.Text.RegularExpressions.Regex.Escape(current.Value.ToString()) + Collections.AnimationEffectCollection.b("", 5);
                // Hashtable enumeration order is not defined, so these replacements run in no
                // fixed order.
                text = System.Text.RegularExpressions.Regex.Replace(text.ToString(), pattern, (string)current.Key);
            }
        }
        finally
        {
            // Disposes the enumerator only if it implements IDisposable, the same cleanup a
            // foreach loop performs.
            System.IDisposable disposable;
            if ((disposable = enumerator2 as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        // When nameMap is empty, as it is before ResolveFormulas runs, the label comes back
        // unchanged.
        return text;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Hashtable ReadResultMap()
    {
        return this.resultMap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList ReadOrderList()
    {
        return this.orderList;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.Hashtable ReadConstantMap()
    {
        return this.constantMap;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal string ReadComment()
    {
        return this.GetAttribute(Collections.AnimationEffectCollection.b("", 15), this.NamespaceURI);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteComment(string value)
    {
        this.SetAttribute(Collections.AnimationEffectCollection.b("", 13), this.NamespaceURI, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleAttributes ReadErrorState()
    {
        return this.errorState;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void WriteErrorState(RectangleAttributes value)
    {
        this.errorState = value;
    }
    /// <summary>
    /// Builds constants from the adjust values and steps from the child labels, then renames
    /// references, rewrites everything into prefix text, orders the steps by dependency and
    /// evaluates them. Everything it builds goes into this instance's maps; element only supplies
    /// the adjust values, min, max, bounds and labels.
    /// </summary>
    internal void ResolveFormulas(FormulaXmlElement element)
    {
        // Operator tokens in priority order. ExpandFunctionCalls splits on the lowest-index token
        // present, while RewriteFormula skips index 0 and lets the last matching token win, so
        // reordering this array changes how formulas are split and rewritten.
        string[] operatorTokens = new string[]
        {
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0)
        };
        // Function names whose call parentheses NormalizeBrackets turns into square brackets;
        // ExpandFunctionCalls checks a token against this list to recognize a call.
        string[] functionNames = new string[]
        {
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0),
            Collections.AnimationEffectCollection.b("", 0)
        };
        double[] bounds = new double[]
        {
            element.ReadErrorState().X,
            element.ReadErrorState().Y,
            element.ReadErrorState().Width,
            element.ReadErrorState().Height
        };
        int[] adjustValues = element.ReadAdjustValues();
        double minValue = element.ReadMinValue();
        double maxValue = element.ReadMaxValue();
        // Spans and hundredths: with X 20, Y 40, Width 220 and Height 140, width is |220 - 20| =
        // 200, widthUnit 2, height is |140 - 40| = 100 and heightUnit 1.
        double width = System.Math.Abs(bounds[2] - bounds[0]);
        double widthUnit = width / 100;
        double height = System.Math.Abs(bounds[3] - bounds[1]);
        double heightUnit = height / 100;
        double scaleX = 1;
        double scaleY = 1;
        // Thirteen named values that SubstituteValues puts into each label. Add throws
        // ArgumentException on a repeated key, so every key must differ. Math.Round(x, 0) rounds
        // halves to even, so a width of 2.5 is stored as 2.
        System.Collections.Hashtable values = new System.Collections.Hashtable();
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(bounds[0], 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(bounds[1], 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(bounds[2], 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(bounds[3], 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(minValue, 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(maxValue, 0));
        // The two scale factors are fixed at 1 and stored unrounded.
        values.Add(Collections.AnimationEffectCollection.b("", 0), scaleX);
        values.Add(Collections.AnimationEffectCollection.b("", 0), scaleY);
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(width, 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(height, 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(widthUnit, 0));
        values.Add(Collections.AnimationEffectCollection.b("", 0), System.Math.Round(heightUnit, 0));
        // The last value is the integer 3, boxed as an int rather than a double.
        values.Add(Collections.AnimationEffectCollection.b("", 0), 3);
        // Copies formulaLabels, so the lookups below read a separate table from the instance
        // field.
        System.Collections.Hashtable labels = new System.Collections.Hashtable();
        System.Collections.IDictionaryEnumerator enumerator = element.formulaLabels.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                labels.Add(entry.Key, entry.Value);
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        int index;
        // Creates one constant per adjust value, named by the map's current size. Adjust values
        // {5000, 0} on an empty map give names ending in 0 and 1 that hold "5000" and "0", and
        // nameMap records "$0" and "$1" as the reference texts they replace.
        for (index = 0; index < adjustValues.Length; index++)
        {
            string name = Collections.AnimationEffectCollection.b("", 0) + this.constantMap.Count.ToString();
            this.constantMap.Add(name, adjustValues[index].ToString());
            this.nameMap[name] = '$' + index.ToString();
        }
        // Creates one top-level step per child id. Brackets are normalized and values substituted,
        // then the step is appended to orderList before splitting, so it precedes its own parts.
        for (index = 0; index < this.formulaIds.Length; index++)
        {
            // Named by formulaMap's current size, which already counts parts split out of earlier
            // formulas, so top-level names are not consecutive numbers.
            string name = Collections.AnimationEffectCollection.b("", 0) + this.formulaMap.Count.ToString();
            string formula = NormalizeBrackets((string)labels[this.formulaIds[index]], functionNames);
            formula = SubstituteValues(formula, values);
            this.formulaMap.Add(name, formula);
            this.orderList.Add(name);
            // out this.formulaMap binds the out parameter to the field itself, so the copy the
            // method makes and every later write, including those made in its recursive calls,
            // land directly in formulaMap.
            this.ExpandFunctionCalls(name, out this.formulaMap, operatorTokens, functionNames);
            // Recorded after splitting; the renaming pass below uses this entry to replace
            // references to this formula with its generated name.
            this.nameMap[name] = Collections.AnimationEffectCollection.b("", 0) + this.formulaIds[index];
        }
        // Iterates over a copy because assigning through the indexer of the Hashtable being
        // enumerated invalidates its enumerator, and the next MoveNext would throw
        // InvalidOperationException.
        System.Collections.Hashtable formulas = new System.Collections.Hashtable(this.formulaMap);
        System.Collections.IDictionaryEnumerator enumerator3 = formulas.GetEnumerator();
        try
        {
            while (enumerator3.MoveNext())
            {
                System.Collections.DictionaryEntry formulaEntry = (System.Collections.DictionaryEntry)enumerator3.Current;
                System.Collections.IDictionaryEnumerator enumerator2 = this.nameMap.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)enumerator2.Current;
                        // Each escaped reference text plus a fixed suffix becomes a pattern, and
                        // its matches are replaced by the generated name, so evaluation later
                        // finds every reference in resultMap.
                        string pattern = System.Text.RegularExpressions.Regex.Escape(current.Value.ToString()) + Collections.AnimationEffectCollection.b("", 0);
                        this.formulaMap[formulaEntry.Key] = System.Text.RegularExpressions.Regex.Replace(this.formulaMap[formulaEntry.Key].ToString(), pattern, (string)current.Key);
                    }
                }
                finally
                {
                    System.IDisposable disposable;
                    if ((disposable = enumerator2 as System.IDisposable) != null)
                    {
                        disposable.Dispose();
                    }
                }
                // After renaming, the step is turned into space-separated prefix text whose first
                // word EvaluateExpression looks up in operationNames.
                this.formulaMap[formulaEntry.Key] = RewriteFormula((string)this.formulaMap[formulaEntry.Key], operatorTokens);
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator3 as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        // Constants receive the same prefix rewriting, again over a copy for the same enumerator
        // reason.
        System.Collections.Hashtable constants = new System.Collections.Hashtable(this.constantMap);
        System.Collections.IDictionaryEnumerator enumerator4 = constants.GetEnumerator();
        try
        {
            while (enumerator4.MoveNext())
            {
                System.Collections.DictionaryEntry constant = (System.Collections.DictionaryEntry)enumerator4.Current;
                this.constantMap[constant.Key] = RewriteFormula((string)this.constantMap[constant.Key], operatorTokens);
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator4 as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        // RefreshOrder moves entries within orderList, so this loop walks a snapshot of the
        // starting order while the live list is rearranged.
        System.Collections.ArrayList order = new System.Collections.ArrayList(this.orderList);
        for (index = 0; index < order.Count; index++)
        {
            this.RefreshOrder(this.formulaMap, (string)order[index]);
        }
        // Constants are indexed 1, 2, 3 in Hashtable order and evaluated before any step; their
        // text comes from integer adjust values.
        index = 0;
        System.Collections.IDictionaryEnumerator enumerator5 = this.constantMap.GetEnumerator();
        try
        {
            while (enumerator5.MoveNext())
            {
                System.Collections.DictionaryEntry constant = (System.Collections.DictionaryEntry)enumerator5.Current;
                // Add throws ArgumentException if a constant name is already present in IndexMap.
                this.IndexMap.Add(constant.Key.ToString(), ++index);
                this.resultMap[constant.Key] = this.EvaluateExpression(constant.Value.ToString());
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator5 as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        // Function names take indexes from -1 downward; with 11 entries they end at -11.
        index = 1;
        string[] functions = SupportedFunctions;
        for (int position = 0; position < functions.Length; position++)
        {
            string function = functions[position];
            this.IndexMap.Add(function, -index++);
        }
        // Steps are evaluated in final orderList order and indexed from -12, so position 0 gets
        // -12 and position 1 gets -13. An operand that names a step not yet evaluated has no
        // resultMap entry, and unboxing that null in ParseLong throws NullReferenceException.
        for (index = 0; index < this.orderList.Count; index++)
        {
            this.IndexMap.Add(this.orderList[index], -(12 + index));
            // ReadOrderList returns the same list object as orderList, so the index refers to the
            // same step.
            this.resultMap[this.orderList[index]] = this.EvaluateExpression(this.formulaMap[this.ReadOrderList()[index]].ToString());
        }
    }
    /// <summary>
    /// Evaluates one prefix step, an operation word followed by up to three space-separated
    /// operands, and rounds the double result to a long.
    /// </summary>
    internal long EvaluateExpression(string expression)
    {
        int position = 0;
        int length = expression.Length;
        // The leading word runs up to the first space, or to the end when there is no space.
        while (position < length && expression[position] != ' ')
        {
            position++;
        }
        // The index reported for the leading word serves both as the EffectKind value and as the
        // position in operationArgumentCounts, so it must fall within the 17 entries.
        int operationIndex = operationNames.IndexOf(expression.Substring(0, position));
        EffectKind operation = (EffectKind)(byte)operationIndex;
        int argumentCount = operationArgumentCounts[operationIndex];
        // Operands are split on single spaces after trimming. Two adjacent spaces leave an empty
        // operand, which ParseLong turns into long.MaxValue, and a bare operation word yields one
        // empty operand.
        string[] arguments = expression.Substring(position).Trim().Split(new char[]
        {
            ' '
        });
        // arguments[0] is parsed for every operation; a missing second or third operand stays 0.
        long first = this.ParseLong(arguments[0]);
        long second;
        long third;
        if (argumentCount > 1)
        {
            second = this.ParseLong(arguments[1]);
            if (argumentCount > 2)
            {
                third = this.ParseLong(arguments[2]);
            }
            else
            {
                third = 0;
            }
        }
        else
        {
            second = third = 0;
        }
        double result = 0;
        switch (operation)
        {
            case EffectKind.MultiplyDivide:
                // A zero divisor is treated as 1. The product and the division happen in long
                // arithmetic before conversion, so operands 7, 3 and 2 give 21 / 2 = 10, not 10.5.
                if (third == 0)
                {
                    third = 1;
                }
                result = first * second / third;
                break;
            case EffectKind.AddSubtract:
                // Operands 10, 5 and 3 give 10 + 5 - 3 = 12.
                result = first + second - third;
                break;
            case EffectKind.Conditional:
                // Chooses the second operand only when the first is strictly positive; a first
                // operand of 0 selects the third.
                result = first > 0 ? second : third;
                break;
            case EffectKind.Absolute:
                result = System.Math.Abs(first);
                break;
            case EffectKind.ArcTangent:
                // Atan2 receives (second, first) and returns radians; first 1 and second 1 give
                // about 0.785, which rounds to 1.
                result = System.Math.Atan2((double)second, (double)first);
                break;
            case EffectKind.Cosine:
                // The first operand is an angle in radians, held as an integer, and the second
                // scales the result; first 0 and second 50 give 50.
                result = second * System.Math.Cos((double)first);
                break;
            case EffectKind.Maximum:
                result = System.Math.Max(first, second);
                break;
            case EffectKind.Minimum:
                result = System.Math.Min(first, second);
                break;
            case EffectKind.Sine:
                result = second * System.Math.Sin((double)first);
                break;
            case EffectKind.SquareRoot:
                // Takes the root of the absolute value, so -10 and 10 both give about 3.16, which
                // rounds to 3.
                result = System.Math.Sqrt((double)System.Math.Abs(first));
                break;
            case EffectKind.Tangent:
                result = second * System.Math.Tan((double)first);
                break;
            case EffectKind.Value:
                result = first;
                break;
            // Operations with no case here leave result at 0.
            default:
                break;
        }
        // Math.Round rounds 2.5 to 2 and 3.5 to 4 before the cast.
        return (long)System.Math.Round(result);
    }
    /// <summary>
    /// Parses an optional sign and decimal digits by hand; any other character sends the whole
    /// original text to resultMap as a name. "-42" gives -42, and a step name gives that step's
    /// stored value.
    /// </summary>
    internal long ParseLong(string text)
    {
        // An empty operand maps to long.MaxValue.
        if (text == "")
        {
            return long.MaxValue;
        }
        int position = 0;
        int length = text.Length;
        // Text made only of spaces runs position to the end, and the next read of text[position]
        // throws IndexOutOfRangeException.
        while (position < length && text[position] == ' ')
        {
            position++;
        }
        int sign = 1;
        if (text[position] == '-')
        {
            position++;
            sign = -1;
            // Spaces between the sign and the digits are skipped, so "- 7" parses as -7.
            while (position < length && text[position] == ' ')
            {
                position++;
            }
        }
        else if (text[position] == '+')
        {
            position++;
            while (position < length && text[position] == ' ')
            {
                position++;
            }
        }
        long value = 0;
        while (position < length)
        {
            char digit = text[position];
            if (digit < '0' || digit > '9')
            {
                // The lookup uses the untrimmed text, and a sign in front of a name stays part of
                // the key. A name missing from resultMap yields null, and unboxing null throws
                // NullReferenceException.
                return (long)this.resultMap[text];
            }
            // Accumulates in base 10 with no overflow check, so more digits than a long can hold
            // wrap silently in the default unchecked context.
            value = value * 10 + (digit - '0');
            position++;
        }
        return sign * value;
    }
    /// <summary>
    /// Recursively splits the named formula until at most one distinct token remains in each piece.
    /// Every piece split off goes into formulas under a fresh name that is appended to orderList
    /// and replaces the piece in its parent. The out parameter aliases formulaMap, so the copy made
    /// on entry and every later write reach the field, and each recursive call copies the map as
    /// already updated.
    /// </summary>
    internal void ExpandFunctionCalls(string name, out System.Collections.Hashtable formulas, string[] tokens, string[] functionNames)
    {
        formulas = new System.Collections.Hashtable(this.formulaMap);
        string formula = (string)formulas[name];
        // Stops once fewer than two different tokens occur.
        if (!ContainsAllTokens((string)formulas[name], tokens))
        {
            return;
        }
        // Takes the lowest-index token present, so array order decides which construct is split
        // first.
        int tokenIndex = FindArgumentIndex(formula, tokens);
        int position = formula.IndexOf(tokens[tokenIndex]);
        string partName;
        string part;
        // Bracketed group: the inner text becomes a new part and the whole group, brackets
        // included, is replaced by the part name. Then both the shortened parent and the new part
        // are split further.
        if (tokens[tokenIndex] == Collections.AnimationEffectCollection.b("", 3))
        {
            // For "(a(b)c)" starting at 0, FindMatchingBracket returns 6, so the part is
            // Substring(1, 5), which is "a(b)c".
            int end = FindMatchingBracket(formula, position, '(', ')');
            partName = Collections.AnimationEffectCollection.b("", 3) + formulas.Count.ToString();
            part = formula.Substring(position + 1, end - position - 1);
            this.orderList.Add(partName);
            formulas[partName] = part;
            // Remove covers position through end inclusive, end - position + 1 characters, and
            // Insert puts the part name in that place.
            formulas[name] = formula.Remove(position, end - position + 1).Insert(position, partName);
            this.ExpandFunctionCalls(name, out formulas, tokens, functionNames);
            this.ExpandFunctionCalls(partName, out formulas, tokens, functionNames);
            return;
        }
        // A token whose text, minus its last character, is a listed function name marks a call
        // whose arguments sit between square brackets after NormalizeBrackets.
        if (System.Array.IndexOf<string>(functionNames, tokens[tokenIndex].Substring(0, tokens[tokenIndex].Length - 1)) > -1)
        {
            // start is the index of the token's last character, where the scan for the matching
            // ']' begins.
            int start = position + tokens[tokenIndex].Length - 1;
            int end = FindMatchingBracket(formula, start, '[', ']');
            // Arguments are split on every comma, and each one becomes its own part that is split
            // further.
            string[] arguments = formula.Substring(start + 1, end - start - 1).Split(new char[]
            {
                ','
            });
            string argumentNames = "";
            for (int index = 0; index < arguments.Length; index++)
            {
                partName = Collections.AnimationEffectCollection.b("", 3) + formulas.Count.ToString();
                part = arguments[index];
                argumentNames = argumentNames + partName + Collections.AnimationEffectCollection.b("", 3);
                this.orderList.Add(partName);
                formulas[partName] = part;
                this.ExpandFunctionCalls(partName, out formulas, tokens, functionNames);
            }
            // Drops the trailing character of the joined argument names. The call then becomes one
            // more part, made of the token, the argument part names and a closing string, and that
            // part replaces the call in the parent.
            argumentNames = argumentNames.Substring(0, argumentNames.Length - 1);
            partName = Collections.AnimationEffectCollection.b("", 3) + formulas.Count.ToString();
            part = tokens[tokenIndex] + argumentNames + Collections.AnimationEffectCollection.b("", 3);
            this.orderList.Add(partName);
            formulas[partName] = part;
            this.ExpandFunctionCalls(partName, out formulas, tokens, functionNames);
            // position and end were measured on the formula text read at entry, so this
            // replacement uses those offsets.
            formulas[name] = formula.Remove(position, end - position + 1).Insert(position, partName);
            this.ExpandFunctionCalls(name, out formulas, tokens, functionNames);
            return;
        }
        // Binary case: previous is the nearest token before the chosen one and next is the nearest
        // token after it, each judged by that token's first occurrence; the span between them
        // becomes the part.
        int previous = FindNextTokenIndex(position, formula, tokens);
        int next = FindPreviousTokenIndex(position, formula, tokens);
        partName = Collections.AnimationEffectCollection.b("", 3) + formulas.Count.ToString();
        // With the chosen token at 5, previous at 2 and next at 9, the part is Substring(3, 6),
        // characters 3 to 8; with no earlier token the part starts at 0 and is next characters
        // long.
        part = formula.Substring(previous == -1 ? 0 : previous + 1, next - previous - 1);
        this.orderList.Add(partName);
        formulas[partName] = part;
        // Replaces the same span in the parent with the part name; previous + 1 is 0 when previous
        // is -1, matching where the removal starts.
        formulas[name] = formula.Remove(previous == -1 ? 0 : previous + 1, next - previous - 1).Insert(previous + 1, partName);
        this.ExpandFunctionCalls(name, out formulas, tokens, functionNames);
        this.ExpandFunctionCalls(partName, out formulas, tokens, functionNames);
    }
    /// <summary>
    /// For each function name, finds the first occurrence of that name followed by '(' and changes
    /// that '(' and its matching ')' to '[' and ']'; with a name f, "f(a,(b))" becomes "f[a,(b)]".
    /// Only the first call per name changes, and later names search the text already changed.
    /// </summary>
    internal static string NormalizeBrackets(string formula, string[] functionNames)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(formula);
        for (int index = 0; index < functionNames.Length; index++)
        {
            int found = formula.IndexOf(functionNames[index] + '(');
            // open is the index of the '(' right after the name; it is computed before the check
            // but used only when the name was found.
            int open = found + functionNames[index].Length;
            if (found > -1)
            {
                int close = FindMatchingBracket(formula, open, '(', ')');
                // Swapping one character for another keeps every index stable, so close still
                // points at the matching bracket.
                stringBuilder[open] = '[';
                stringBuilder[close] = ']';
            }
            formula = stringBuilder.ToString();
        }
        return formula;
    }
    /// <summary>
    /// Returns the lowest index of any token that occurs in formula. Once best is set, no later
    /// index is smaller, so position only matters for the first hit. When no token occurs it
    /// returns tokens.Length + 1.
    /// </summary>
    internal static int FindArgumentIndex(string formula, string[] tokens)
    {
        int best = tokens.Length + 1;
        int bestPosition = formula.Length;
        for (int index = 0; index < tokens.Length; index++)
        {
            int position = formula.IndexOf(tokens[index]);
            if (position < bestPosition && position > -1 && index < best)
            {
                bestPosition = position;
                best = index;
            }
        }
        return best;
    }
    /// <summary>
    /// Returns true as soon as two different entries of tokens occur in formula; repeats of one
    /// token count once, and zero or one distinct token gives false.
    /// </summary>
    internal static bool ContainsAllTokens(string formula, string[] tokens)
    {
        int found = 0;
        for (int index = 0; index < tokens.Length; index++)
        {
            if (formula.IndexOf(tokens[index]) > -1)
            {
                found++;
            }
            if (found > 1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Scans from the character after start, counting nested opens, and returns the index of the
    /// first close found while depth is 0; with no such close it returns 0.
    /// </summary>
    internal static int FindMatchingBracket(string text, int start, char open, char close)
    {
        int depth = 0;
        int i = start + 1;
        while (i < text.Length)
        {
            if (text[i] == open)
            {
                depth++;
            }
            if (text[i] == close)
            {
                if (depth == 0)
                {
                    return i;
                }
                depth--;
            }
            i++;
        }
        return 0;
    }
    /// <summary>
    /// Largest first-occurrence index of any token before position, or -1 when there is none;
    /// ExpandFunctionCalls uses it as the left edge of a binary part.
    /// </summary>
    internal static int FindNextTokenIndex(int position, string formula, string[] tokens)
    {
        int result = -1;
        for (int index = 0; index < tokens.Length; index++)
        {
            int found = formula.IndexOf(tokens[index]);
            if (found > -1 && found > result && found < position)
            {
                result = found;
            }
        }
        return result;
    }
    /// <summary>
    /// Smallest first-occurrence index of any token after position, or formula.Length when there is
    /// none; this gives the right edge of a binary part.
    /// </summary>
    internal static int FindPreviousTokenIndex(int position, string formula, string[] tokens)
    {
        int result = formula.Length;
        for (int index = 0; index < tokens.Length; index++)
        {
            int found = formula.IndexOf(tokens[index]);
            if (found > -1 && found < result && found > position)
            {
                result = found;
            }
        }
        return result;
    }
    /// <summary>
    /// Replaces every occurrence of each key with the value's text, in Hashtable order. Commas in
    /// that text become dots, so 1.5 printed as "1,5" under a comma-decimal culture is inserted as
    /// "1.5".
    /// </summary>
    internal static string SubstituteValues(string formula, System.Collections.Hashtable values)
    {
        System.Collections.IDictionaryEnumerator enumerator = values.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.DictionaryEntry current = (System.Collections.DictionaryEntry)enumerator.Current;
                formula = formula.Replace((string)current.Key, current.Value.ToString().Replace(',', '.'));
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        return formula;
    }
    /// <summary>
    /// Turns one split part into space-separated prefix text: the table below maps a token to the
    /// text placed first, and the switch picks the operand layout by case number. Tokens are tried
    /// from index 1 on and each match overwrites result, so the last matching token in array order
    /// wins; with no match a fixed prefix goes before the trimmed text.
    /// </summary>
    internal static string RewriteFormula(string formula, string[] tokens)
    {
        formula = formula.Trim();
        // Built fresh on each call; Add throws ArgumentException on a repeated key, so the
        // fourteen keys must differ.
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        hashtable.Add(Collections.AnimationEffectCollection.b("", 12), Collections.AnimationEffectCollection.b("", 12));
        int tokenIndex = -1;
        string result = "";
        int position = -1;
        // Index 0 is skipped, so that token never selects a layout here.
        for (int i = 1; i < tokens.Length; i++)
        {
            position = formula.IndexOf(tokens[i]);
            if (position <= -1)
            {
                continue;
            }
            tokenIndex = i;
            string token = tokens[tokenIndex];
            if (token == null)
            {
                continue;
            }
            // The dictionary of case numbers is created on first use and reused by later calls.
            if (AttributeLookup.aann == null)
            {
                AttributeLookup.aann = new System.Collections.Generic.Dictionary<string, int>(14)
                {
                    { Collections.AnimationEffectCollection.b("", 12), 0 },
                    { Collections.AnimationEffectCollection.b("", 12), 1 },
                    { Collections.AnimationEffectCollection.b("", 12), 2 },
                    { Collections.AnimationEffectCollection.b("", 12), 3 },
                    { Collections.AnimationEffectCollection.b("", 12), 4 },
                    { Collections.AnimationEffectCollection.b("", 12), 5 },
                    { Collections.AnimationEffectCollection.b("", 12), 6 },
                    { Collections.AnimationEffectCollection.b("", 12), 7 },
                    { Collections.AnimationEffectCollection.b("", 12), 8 },
                    { Collections.AnimationEffectCollection.b("", 12), 9 },
                    { Collections.AnimationEffectCollection.b("", 12), 10 },
                    { Collections.AnimationEffectCollection.b("", 12), 11 },
                    { Collections.AnimationEffectCollection.b("", 12), 12 },
                    { Collections.AnimationEffectCollection.b("", 12), 13 }
                };
            }
            int kind;
            // A token with no case number is skipped, yet tokenIndex is already set, so the method
            // returns the current result, which may be empty.
            if (!AttributeLookup.aann.TryGetValue(token, out kind))
            {
                continue;
            }
            switch (kind)
            {
                // Cases 0 and 2 emit the head, the trimmed text before the token, the trimmed text
                // after it and a closing string; case 1 omits the closing string. Only the single
                // character at position is dropped between the two sides.
                case 0:
                case 2:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(0, position).Trim(),
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(position + 1, formula.Length - position - 1).Trim(),
                        Collections.AnimationEffectCollection.b("", 12)
                    });
                    break;
                case 1:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(0, position).Trim(),
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(position + 1, formula.Length - position - 1).Trim()
                    });
                    break;
                // Case 3 at a nonzero position is a plain binary split; at position 0 the second
                // character decides between a head followed by the rest and a fixed prefix before
                // the whole text.
                case 3:
                    if (position != 0)
                    {
                        result = string.Concat(new object[]
                        {
                            hashtable[tokens[tokenIndex]],
                            Collections.AnimationEffectCollection.b("", 12),
                            formula.Substring(0, position).Trim(),
                            Collections.AnimationEffectCollection.b("", 12),
                            formula.Substring(position + 1, formula.Length - position - 1).Trim()
                        });
                    }
                    else if (formula.Substring(1, 1) == Collections.AnimationEffectCollection.b("", 12))
                    {
                        result = string.Concat(new object[]
                        {
                            hashtable[tokens[tokenIndex]],
                            Collections.AnimationEffectCollection.b("", 12),
                            formula.Substring(position + 1, formula.Length - position - 1).Trim()
                        });
                    }
                    else
                    {
                        result = Collections.AnimationEffectCollection.b("", 12) + formula.Trim();
                    }
                    break;
                // Cases 4 to 8 strip a fixed number of leading characters and one trailing
                // character; Substring(4, length - 5) on a 10-character text keeps characters 4 to
                // 8.
                case 4:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(4, formula.Length - 5).Trim()
                    });
                    break;
                case 5:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(5, formula.Length - 6).Trim()
                    });
                    break;
                case 6:
                case 7:
                case 8:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(4, formula.Length - 5).Trim(),
                        Collections.AnimationEffectCollection.b("", 12)
                    });
                    break;
                // Case 9 drops one more trailing character, keeping length - 6 characters from
                // index 4.
                case 9:
                    result = string.Concat(new object[]
                    {
                        hashtable[tokens[tokenIndex]],
                        Collections.AnimationEffectCollection.b("", 12),
                        formula.Substring(4, formula.Length - 6).Trim(),
                        Collections.AnimationEffectCollection.b("", 12)
                    });
                    break;
                // Cases 10 to 13 remove a leading run of 4, 6 or 3 characters and the last
                // character, then split the inside on commas into two operands, or three for case
                // 13. Fewer commas than that make the parts index throw IndexOutOfRangeException.
                case 10:
                case 11:
                    {
                        // formula.Remove(0, 4) is built twice, once to strip the head and once to
                        // find the new last index.
                        string inner = formula.Remove(0, 4).Remove(formula.Remove(0, 4).Length - 1, 1);
                        string[] parts = inner.Split(new char[]
                        {
                            ','
                        });
                        result = string.Concat(new object[]
                        {
                            hashtable[tokens[tokenIndex]],
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[0].Trim(),
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[1].Trim()
                        });
                        break;
                    }
                case 12:
                    {
                        string inner = formula.Remove(0, 6).Remove(formula.Remove(0, 6).Length - 1, 1);
                        string[] parts = inner.Split(new char[]
                        {
                            ','
                        });
                        result = string.Concat(new object[]
                        {
                            hashtable[tokens[tokenIndex]],
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[0].Trim(),
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[1].Trim()
                        });
                        break;
                    }
                case 13:
                    {
                        string inner = formula.Remove(0, 3).Remove(formula.Remove(0, 3).Length - 1, 1);
                        string[] parts = inner.Split(new char[]
                        {
                            ','
                        });
                        result = string.Concat(new object[]
                        {
                            hashtable[tokens[tokenIndex]],
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[0].Trim(),
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[1].Trim(),
                            Collections.AnimationEffectCollection.b("", 12),
                            parts[2].Trim()
                        });
                        break;
                    }
            }
        }
        // tokenIndex stays -1 only when no token from index 1 on occurs.
        if (tokenIndex != -1)
        {
            return result;
        }
        return Collections.AnimationEffectCollection.b("", 12) + formula.Trim();
    }
    /// <summary>
    /// Moves each operand of the named step that sits later in orderList to the step's index on
    /// entry, then recurses on that operand, so operands are evaluated first. Word 0 is the
    /// operation and is skipped. With orderList [A, B] and A = "op B 5", B moves to 0, giving [B,
    /// A], and then B's own operands are checked.
    /// </summary>
    internal void RefreshOrder(System.Collections.Hashtable formulas, string name)
    {
        // Splitting on single spaces matches the prefix text that RewriteFormula produces.
        string[] array = formulas[name].ToString().Split(new char[]
        {
            ' '
        });
        // position is not updated after an insertion, so each moved operand lands at the index the
        // step had on entry, ahead of any operands moved before it.
        int position = this.orderList.IndexOf(name);
        for (int i = 1; i < array.Length; i++)
        {
            if (this.orderList.IndexOf(array[i]) > -1)
            {
                int current = this.orderList.IndexOf(array[i]);
                if (current > position)
                {
                    this.orderList.RemoveAt(current);
                    this.orderList.Insert(position, array[i]);
                    this.RefreshOrder(formulas, array[i]);
                }
            }
        }
    }
}
