/// <summary>
/// How a UIModificableProperty changes a value: replaces it, adds to it or subtracts from it.
/// </summary>
public enum UIModifyMethod
{
    Absolute,
    Add,
    Subtract
}
