internal class ObjectHolder {
internal ValueHolder Inner;

/// <summary>
/// Holds a ValueHolder: the result of A_0.mek() when A_0 is given, otherwise a new one.
/// </summary>
public
ObjectHolder(ValueHolder A_0)
{
ValueHolder value;
if (A_0 != null) {
value = A_0.mek();
} else {
value = new ValueHolder();
}
Inner = value;
}

}
