/*
 * Represents a cell-range reference inside a formula tree: it wraps a CellRange2 and optionally a
 * CellRangeSet attached through TrySetRange. GetArea supplies the sheet area that every evaluation
 * path starts from. Evaluation goes through EvaluateInRange, which clamps or rejects the current
 * row and column against the reference bounds, and then EvaluateAt, which picks the sheet and
 * fetches cells. Compile builds evaluation nodes and caches them in the scope per position and
 * area. AppendTo writes the reference either as A1-style text with '$' markers or as R1C1-style
 * text with bracketed offsets.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

internal class RangeReferenceToken : CellBase
{
 /// <summary>
 /// Set once by the constructor; every method reads its bounds and flags.
 /// </summary>
 private CellRange2 position;
 /// <summary>
 /// Null until TrySetRange is called; __nef2d127de37b942baad06145 takes different paths depending
 /// on whether it is set.
 /// </summary>
 private CellRangeSet range;

 public RangeReferenceToken (CellRange2 reference) {
 this.position = reference ;
 }

 public CellRange2 Position
 {
 get { return position ; }
 }

 /// <summary>
 /// Returns true only when GetArea yields an area whose ijd differs from scope.fnf(); a null area
 /// gives false.
 /// </summary>
 internal bool BelongsToSheet ( Scope scope ) {
 CellRef area = this.GetArea ( scope ) ;
 if (area != null) {
 return area.ijd != scope.fnf () ;
 }
 else {
 return false ;
 }
 }

 public override NodeKind GetResultType {
 get { return NodeKind.Area ; }
 }

 public override object __n4e07408562bedb8b60ce05c1 {
 get { return position ; }
 }

 public override Options ResolveValue ( Scope scope ) {
 return Options.None ;
 }

 public override byte MaxIndex {
 get { return byte.MaxValue ; }
 }

 public override CellRangeSet Range {
 get { return this.range ; }
 }

 /// <summary>
 /// Always accepts the value, including null, and always reports success.
 /// </summary>
 public override bool TrySetRange ( CellRangeSet value ) {
 this.range = value;
 return true ;
 }

 public override Operand __nef2d127de37b942baad06145 ( Scope scope ) {
 CellRef area = this.GetArea ( scope ) ;
 // An area whose ije and ijf differ yields ParseError.Ok here before any cells are read.
 if (area != null && area.ije != area.ijf) {
 return ParseError.Ok ;
 }
 // Without an attached range, the scope's fmr and fms act as the current row and column.
 if (range == null) {
 return this.EvaluateInRange ( scope , area , scope.fmr , (int) scope.fms , true ) ;
 }
 if (range.scd ( scope ) == false) {
 return range.sca ( scope ) ;
 }
 // With no area, and a range whose aeaq() is a different object from scope.fmp, the area is built
 // from that object's jvv() index, used as both ends.
 if (area == null && !object.ReferenceEquals(range.scf ().aeaq (), scope.fmp)) {
 int sheetIndex = range.scf ().aeaq ().jvv () ;
 area = scope.fna ( sheetIndex , sheetIndex ) ;
 }
 Operand result = this.EvaluateInRange ( scope , area , range.scm () , range.scn () , true ) ;
 // this.range is null while saved.scd runs, so a nested call to this method during that call takes
 // the range == null branch; the field is restored afterwards.
 CellRangeSet saved = this.range ;
 this.range = null;
 saved.scd ( result , scope , true ) ;
 this.range = saved;
 return result ;
 }

 /// <summary>
 /// The offsets are added to the abds and abdv values, and false makes EvaluateAt wrap the cells
 /// with arfo instead of calling ResolveCells.
 /// </summary>
 public override Operand Shift ( int rowOffset , int columnOffset , Scope scope ) {
 return this.EvaluateAt ( scope , this.GetArea ( scope ) , rowOffset + position.abds () , columnOffset + position.abdv () , false ) ;
 }

 /// <summary>
 /// Each axis is either fixed or checked. If both bounds on an axis are equal, that value replaces
 /// the incoming coordinate. Otherwise the coordinate must lie within the bounds. Example:
 /// abds=abdy=2, abdv=1, abea=4 and column 3 give row 2 and column 3, while column 5 gives
 /// ParseError.Failed.
 /// </summary>
 private Operand EvaluateInRange (Scope scope, CellRef area, int row, int column, bool beginAtBeginRow) {
 if (position.abds () == position.abdy ()) {
 if (position.abdv () == position.abea ()) {
 row = position.abds () ;
 column = position.abdv () ;
 }
 else {
 if (position.abdv () > column) {
 return ParseError.Failed;
 }
 if (position.abea () < column) {
 return ParseError.Failed;
 }
 row = position.abds () ;
 }
 }
 else {
 if (position.abds () > row) {
 return ParseError.Failed;
 }
 if (position.abdy () < row) {
 return ParseError.Failed;
 }
 if (position.abdv () == position.abea ()) {
 column = position.abdv () ;
 }
 else {
 if (position.abdv () > column) {
 return ParseError.Failed;
 }
 if (position.abea () < column) {
 return ParseError.Failed;
 }
 }
 }
 return this.EvaluateAt ( scope , area , row , column , beginAtBeginRow ) ;
 }

 /// <summary>
 /// A null area reads from scope.fmp. An area on another ijd is resolved through
 /// ReferenceBuilder.iis. Otherwise cells come from entry ije of scope.fnc().
 /// </summary>
 private Operand EvaluateAt ( Scope scope , CellRef area , int row , int column , bool beginAtBeginRow ) {
 CellRangeSet cells ;
 if (area == null) {
 cells = scope.fmp.jtn ().aeak ( row , column ) ;
 }
 else {
 if (area.ijd != scope.fnf ()) {
 return ExpressionFactory.arfo ( ReferenceBuilder.iis ( scope.fnc () , (int) area.ijd , (int) area.ije , row , column ) , scope ) ;
 }
 // An ije at or beyond the count of scope.fnc() returns ParseError.Ok, so req is never called out
 // of range.
 if (area.ije >= scope.fnc ().Count) {
 return ParseError.Ok ;
 }
 cells = scope.fnc ().req ( (int) area.ije ).jtn ().aeak ( row , column ) ;
 }
 if (beginAtBeginRow == true) {
 return this.ResolveCells ( cells , scope ) ;
 }
 return ExpressionFactory.arfo ( cells , scope ) ;
 }

 /// <summary>
 /// Null cells give null; arfp runs first only when scp(), scope.fmy and scd(scope) all hold.
 /// </summary>
 private Operand ResolveCells ( CellRangeSet cells , Scope scope ) {
 if (cells == null) {
 return null ;
 }
 if (cells.scp () && scope.fmy && cells.scd ( scope )) {
 ExpressionFactory.arfp ( cells , scope ) ;
 }
 return cells.sca ( scope ) ;
 }

 private CellRef GetArea ( Scope scope ) {
 CellRef area = this.position.abdr ();
 if (area == null) {
 return null;
 }
 // When both ije and ijf are 65534 and the entry for ijd reports spr2775.AddIn, the area is
 // treated as absent.
 if (area.ije == 65534 && area.ijf == 65534 && scope.fnc ().rek ().ahgl ( (int) area.ijd ).alnx () == spr2775.AddIn) {
 return null;
 }
 return area;
 }

 /// <summary>
 /// True only for an area on scope.fnf() whose ije is at or past the count of scope.fnc(); Simplify
 /// and Compile then reduce the token to ParseError.Ok.
 /// </summary>
 internal bool IsInRange ( CellRef area , Scope scope ) {
 if (area == null) {
 return false;
 }
 if (area.ijd != scope.fnf ()) {
 return false;
 }
 return area.ije >= scope.fnc ().Count;
 }

 public override Operand Simplify ( Scope scope ) {
 if (this.IsInRange ( this.GetArea ( scope ) , scope ) == true) {
 return ParseError.Ok;
 }
 return this;
 }

 public override Node2 Compile ( Scope scope , Options options ) {
 CellRef area = this.GetArea ( scope ) ;
 if (this.IsInRange ( area , scope ) == true) {
 return new spr1063 ( (Operand) ParseError.Ok ) ;
 }
 // When GetArea replaced the area, a copy of position is given the new area, so the shared
 // position stays unchanged.
 if (options == Options.None)
 {
 CellRange2 ptgList = this.position;
 if (!object.ReferenceEquals ( area , this.position.abdr () ))
 {
 ptgList = new CellRange2 ( this.position ) ;
 ptgList.abdq ( area ) ;
 }
 return new spr4296 ( ptgList ) ;
 }
 // When abeb() is true, the value is evaluated now at abds/abdv and wrapped in a constant node,
 // bypassing the cache below.
 if (this.position.abeb () == true)
 {
 Operand value;
 if (area == null || object.ReferenceEquals ( area , scope.fmw ))
 {
 value = ExpressionFactory.arfo ( scope.fmp.jtn ().aeak ( this.position.abds () , this.position.abdv () ) , scope ) ;
 }
 else if (area.ijd != scope.fnf ())
 {
 value = ExpressionFactory.arfo ( ReferenceBuilder.iis ( scope.fnc () , (int) area.ijd , (int) area.ije , this.position.abds () , this.position.abdv () ) , scope ) ;
 }
 else
 {
 value = ExpressionFactory.arfo ( scope.fnc ().req ( (int) area.ije ).jtn ().aeak ( this.position.abds () , this.position.abdv () ) , scope ) ;
 }
 return new spr1063 ( value , NodeKind.Area ) ;
 }
 if (area == null)
 {
 area = scope.fmw;
 }
 // Nodes are cached per position and area: this lookup returns a stored node, and the
 // three-argument fna calls below store one.
 Node2 e = scope.fna ( this.position , area ) ;
 if (e != null)
 {
 return e;
 }
 if (object.ReferenceEquals ( area , scope.fmw ))
 {
 e = this.CreateNode ( scope , scope.fmp.jtn () ) ;
 scope.fna ( this.position , area , e ) ;
 return e;
 }
 if (area.ijd != scope.fnf ())
 {
 e = new spr1666 ( scope , this.position ) ;
 // The node for another ijd is returned but null is stored, so the next lookup misses and builds
 // it again.
 scope.fna ( this.position , area , (Node2) null ) ;
 return e;
 }
 spr4944 sheets = scope.fnc () ;
 // An area spanning ije..ijf gets one node per entry, inclusive; ije 2 and ijf 4 give three nodes,
 // for entries 2, 3 and 4.
 if (area.ije != area.ijf)
 {
 Node2[] evals = new Node2[area.ijf - area.ije + 1];
 for (int k = 0; k < evals.Length; k++)
 {
 evals[k] = this.CreateNode ( scope , sheets.req ( (int) area.ije + k ).jtn () ) ;
 }
 e = new spr5490 ( evals , this.position.abec () , this.position.abdq () ) ;
 }
 else
 {
 e = this.CreateNode ( scope , sheets.req ( (int) area.ije ).jtn () ) ;
 }
 scope.fna ( this.position , area , e ) ;
 return e;
 }

 /// <summary>
 /// When abec() is 1, a single aeaz(abds) lookup is used, and a null result falls back to an
 /// spr1453 node; other cases pass all four bounds to spr842.
 /// </summary>
 private Node2 CreateNode ( Scope scope , RangeSource worksheet ) {
 spr3194 sheet ;
 if (position.abec () == 1 ) {
 sheet = worksheet.aeaz ( position.abds () ) ;
 if (sheet == null) {
 return new spr1453 ( (Operand[]) null , false , 0 , position.abdq () , 0 , 1 , NodeKind.Area ) ;
 }
 return new spr4243 ( scope , sheet , position.abdv () , position.abea () ) ;
 }
 return new spr842 ( scope , worksheet , position.abds () , position.abdv () , position.abdy () , position.abea () ) ;
 }

 /// <summary>
 /// The area prefix and '!' are written first; without a scope, only the A1-style form at the end
 /// is used.
 /// </summary>
 public override void AppendTo ( System.Text.StringBuilder builder , Scope scope ) {
 if (position.abdr () != null)
 {
 if (scope == null)
 {
 spr4812.iim ( position.abdr () , builder ) ;
 }
 else
 {
 spr4812.iim ( scope , position.abdr () , builder ) ;
 }
 builder.Append ( '!' ) ;
 }
 if (scope != null)
 {
 // Under this condition only row parts are written; with fmo set, abds 2 and abdy 4 give "3:5",
 // with '$' where abdu or abdz is true.
 if (position.abdv () == 0 && position.abdw () == position.abdx () && position.abea () == scope.fnk ())
 {
 if (scope.fmo)
 {
 if (position.abdu ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( position.abds () + 1 ) ;
 builder.Append ( ':' ) ;
 if (position.abdz ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( position.abdy () + 1 ) ;
 return;
 }
 builder.Append ( 'R' ) ;
 if (position.abdu ())
 {
 builder.Append ( position.abds () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 // Relative parts are written as offsets from scope.fmr in brackets; abds 5 with fmr 3 writes
 // "[2]".
 builder.Append ( position.abds () - scope.fmr ) ;
 builder.Append ( ']' ) ;
 }
 builder.Append ( __nf6c75dd3fe20130084b9639b (KwzfkDIRgsbDgRwfmFdyWg.veEGRiyOyqvzG, 15) ) ;
 if (position.abdz ())
 {
 builder.Append ( position.abdy () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abdy () - scope.fmr ) ;
 builder.Append ( ']' ) ;
 }
 return;
 }
 // This case mirrors the row-only one: only column parts are written, and relative offsets are
 // taken from scope.fms.
 if (position.abds () == 0 && position.abdu () == position.abdz () && position.abdy () == scope.fnj ())
 {
 if (scope.fmo)
 {
 if (position.abdw ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( spr5520.asii ( position.abdv () ) ) ;
 builder.Append ( ':' ) ;
 if (position.abdx ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( spr5520.asii ( position.abea () ) ) ;
 return;
 }
 builder.Append ( 'C' ) ;
 if (position.abdw ())
 {
 builder.Append ( position.abdv () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abdv () - scope.fms ) ;
 builder.Append ( ']' ) ;
 }
 builder.Append ( __nf6c75dd3fe20130084b9639b (KwzfkDIRgsbDgRwfmFdyWg.veEGRiyOyqvzG, 15) ) ;
 if (position.abdx ())
 {
 builder.Append ( position.abea () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abea () - scope.fms ) ;
 builder.Append ( ']' ) ;
 }
 return;
 }
 if (!scope.fmo)
 {
 builder.Append ( 'R' ) ;
 if (position.abdu ())
 {
 builder.Append ( position.abds () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abds () - scope.fmr ) ;
 builder.Append ( ']' ) ;
 }
 builder.Append ( 'C' ) ;
 if (position.abdw ())
 {
 builder.Append ( position.abdv () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abdv () - scope.fms ) ;
 builder.Append ( ']' ) ;
 }
 // When abed() is false and both corners match, only the first corner is written.
 if (!position.abed () && position.abds () == position.abdy () && position.abdv () == position.abea ())
 {
 return;
 }
 builder.Append ( __nf6c75dd3fe20130084b9639b (KwzfkDIRgsbDgRwfmFdyWg.veEGRiyOyqvzG, 15) ) ;
 if (position.abdz ())
 {
 builder.Append ( position.abdy () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abdy () - scope.fmr ) ;
 builder.Append ( ']' ) ;
 }
 builder.Append ( 'C' ) ;
 if (position.abdx ())
 {
 builder.Append ( position.abea () + 1 ) ;
 }
 else
 {
 builder.Append ( '[' ) ;
 builder.Append ( position.abea () - scope.fms ) ;
 builder.Append ( ']' ) ;
 }
 return;
 }
 }
 // Written when no scope is given or fmo is set; rows are written one-based, so abds 0 writes "1".
 if (position.abdw ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( spr5520.asii ( position.abdv () ) ) ;
 if (position.abdu ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( position.abds () + 1 ) ;
 if (!position.abed () && position.abds () == position.abdy () && position.abdv () == position.abea ())
 {
 return;
 }
 builder.Append ( ':' ) ;
 if (position.abdx ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( spr5520.asii ( position.abea () ) ) ;
 if (position.abdz ())
 {
 builder.Append ( '$' ) ;
 }
 builder.Append ( position.abdy () + 1 ) ;
 }
}
