/// <summary>
/// Four levels of amount, numbered 0 to 3, from none to lots.
/// </summary>
public enum Quantity
{
    NONE = 0,
    SOME = 1,
    MANY = 2,
    LOTS = 3
}
