/// <summary>
/// An internal class with no state and only an empty public constructor.
/// </summary>
internal class EmptyMarker
{
    public EmptyMarker()
    {
    }
}
