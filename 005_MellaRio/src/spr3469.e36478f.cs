internal partial struct GridRenderer
{
}
