/// <summary>
/// Names six stretch options: either or both axes, fill, and two aspect variants.
/// </summary>
public enum StretchMethod
{
    Both,
    Width,
    Height,
    Fill,
    AspectFit,
    AspectFill
}
