/*
 * Holds the shared state of one shape conversion: a base value read from the owner, a set of
 * lookup tables, an item list, and a table of definitions that can be resolved against one
 * another. The constructor creates every Hashtable, the item list and the state object up front,
 * so callers can add to them without null checks.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ThreadComment;
using MellaRio.Core.Spreadsheet;
namespace MellaRio.Core{
	class ShapeConversionContext{
		internal double BaseValue;
	    internal asb Owner;
		internal Hashtable MapA;
		internal Hashtable MapB;
		internal Hashtable Definitions;
		internal Hashtable MapC;
		internal Hashtable MapD;
		internal Hashtable MapE;
		internal Hashtable MapF;
		internal Hashtable MapG;
		internal spr᷊ Extra;
		internal Hashtable MapH;
		internal Hashtable MapI;
		internal ArrayList Items;
		internal bda State;
		internal string Name;
		internal Hashtable MapJ;
		/// <summary>
		/// Returns null for an unknown key; otherwise the stored definition is given the whole
		/// Definitions table, so its result can draw on other definitions.
		/// </summary>
		internal string ResolveDefinition(string key){
			avh definition=(avh)Definitions[key];
			if(definition==null)
			{
				return null;
			}
			return definition.ᜀ(Definitions);
		}
		internal void AddDefinition(string key,string text,ArrayList arguments){
			// Hashtable.Add throws on a duplicate or null key, so each key can be defined only
			// once.
			Definitions.Add(key,new avh(text,arguments));
		}
		internal ShapeConversionContext(asb owner)
		{
			Name="";
			Owner=owner;
			// Read once here, so later changes in the owner are not seen by this context.
			BaseValue=Owner.ola().ᜏ();
			MapA=new Hashtable();
			MapB=new Hashtable();
			MapC=new Hashtable();
			Definitions=new Hashtable();
			MapE=new Hashtable();
			MapF=new Hashtable();
			MapG=new Hashtable();
			MapH=new Hashtable();
			MapD=new Hashtable();
			MapI=new Hashtable();
			Items=new ArrayList();
			State=new bda();
			MapJ=new Hashtable();
		}
	}
}
