/// <summary>
/// Moves four ShapeSection objects to and from XML. Emit finds four named children, each in its own
/// namespace, and hands each one to a section's Read. Parse adds four new children and has each
/// section Write into one of them. The sections are created with the instance and kept for its
/// lifetime, so state that Emit reads stays available to a later Parse.
/// </summary>
internal class ShapeLayoutWriter : ElementBase {
    internal override void Emit(XmlElementNode element) {
        int key = 17;
        // Emit reads the sections in order, first to fourth, each from its own named child, and
        // passes the lookup result to Read with no null check.
        firstSection.Read(element.FindChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ص؞׭Ԑڌ", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ﾼﾽﾸ﾿ﾾ﾿", key)));
        secondSection.Read(element.FindChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤׭ԅڍ༩ᄺﾰﾳ࠸", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("޺ࡐࢽअकक़ध", key)));
        thirdSection.Read(element.FindChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؛שԌڌ࠭ᅻﾱﾽ፷ᐣᕿᚙḷἯῨ ₾⃬℀╲⌼┋◷☁СҎԪڬ", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("࣐ࢺ࢐ࢣबकऍपू-此える K々せ DС>ї@Ѯ$Ԧ FگBᆱсNኽՀUᒯ٤\\", key)));
        fourthSection.Read(element.FindChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤׭ԅڍ༯ᄶﾬﾰ঱", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ܖቌሊሕ環ቡ的計間", key)));
    }
    internal override void Parse(XmlElementNode element) {
        int key = 4;
        // Parse calls AddChild for the fourth, second, first and third sections in that order,
        // unlike the first-to-fourth order of Emit.
        fourthSection.Write(element.AddChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤׭ԅڍ༯ᄶﾬﾰ঱", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ޯවයල්්ාා", key)));
        secondSection.Write(element.AddChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("س٤׭ԅڍ༯ᄼﾦﾲঙ", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ࡁ๠࢙࢜ࠬ༟हा。", key)));
        firstSection.Write(element.AddChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ص؞׭Ԑڌ", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("๮ቡာࡡला", key)));
        thirdSection.Write(element.AddChild(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ؾ٣؛שԌڌ࠭ᅻﾱﾽ፷ᐣᕿᚙḷἯῨ ₾⃬℀╲⌼┋◷☁СҎԪڬ", key), Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("ܡ௷ᇊ ไĔᨽ湤ﹽＪｨƀକその節凍上循ṾỼ ₦▥⍰␩◨⨞⤗⽽", key)));
    }
    /// <summary>
    /// Each section is created when the writer is constructed, and no shown code reassigns these
    /// fields, so Emit and Parse always find them set.
    /// </summary>
    private ShapeSection firstSection = new ShapeSection();
    private ShapeSection secondSection = new ShapeSection();
    private ShapeSection thirdSection = new ShapeSection();
    private ShapeSection fourthSection = new ShapeSection();
    public ShapeLayoutWriter() {
    }
}
