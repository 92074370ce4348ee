internal partial class DocumentProperties2
{
    /// <summary>
    /// Each value is a getter/setter method pair over a private field rather than a C# property.
    /// Setters store the value as given, with no validation, so null is accepted.
    /// </summary>
    private string      title;
    public  string      Title() { return this.title; }
    public  void        Title(string value) { this.title = value; }
    /// <summary>
    /// The remaining string pairs follow the same pattern; their fields are declared after the
    /// accessors, which C# allows.
    /// </summary>
    public  string      Author() { return this.author; }
    public  void        Author(string value) { this.author = value; }
    public  string      Keywords() { return this.keywords; }
    public  void        Keywords(string value) { this.keywords = value; }
    public  string      Subject() { return this.subject; }
    public  void        Subject(string value) { this.subject = value; }
    public  string      Comments() { return this.comments; }
    public  void        Comments(string value) { this.comments = value; }
    public  string      Company() { return this.company; }
    public  void        Company(string value) { this.company = value; }
    public  string      Manager() { return this.manager; }
    public  void        Manager(string value) { this.manager = value; }
    public  string      Category() { return this.category; }
    public  void        Category(string value) { this.category = value; }
    public  string      Revision() { return this.revision; }
    public  void        Revision(string value) { this.revision = value; }
    public  string      Generator() { return this.generator; }
    public  void        Generator(string value) { this.generator = value; }
    /// <summary>
    /// The date getters return DateTime.MinValue until a setter is called, while the string getters
    /// return null until set.
    /// </summary>
    public  System.DateTime Created() { return this.created; }
    public  void            Created(System.DateTime value) { this.created = value; }
    public  System.DateTime Modified() { return this.modified; }
    public  void            Modified(System.DateTime value) { this.modified = value; }
    public  System.DateTime Printed() { return this.printed; }
    public  void            Printed(System.DateTime value) { this.printed = value; }
    private string      author;
    private string      subject;
    private string      keywords;
    private string      comments;
    private string      company;
    private string      manager;
    private string      category;
    private string      revision;
    private string      generator;
    /// <summary>
    /// All three dates start at MinValue, which a caller can compare against to tell an unset date
    /// from an assigned one.
    /// </summary>
    private System.DateTime created = System.DateTime.MinValue;
    private System.DateTime modified = System.DateTime.MinValue;
    private System.DateTime printed = System.DateTime.MinValue;
    /// <summary>
    /// Does nothing, so every field keeps its declared default.
    /// </summary>
    public  DocumentProperties2() { }
}
