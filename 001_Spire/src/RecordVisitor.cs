// RecordVisitor: the base of the visitors that a record tree accepts (BinaryRecord's accept step,
// PresentationDocument's save collects its records with a UniqueItemList). Written from its callers:
// they call no member on the base itself.
internal abstract class RecordVisitor
{
}
