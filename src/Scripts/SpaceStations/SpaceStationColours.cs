/// <summary>
/// Station colours are numbered from 1, so Red is 1 and Orange is 4.
/// </summary>
public enum SpaceStationColours
{
    Red = 1,
    Blue,
    Green,
    Orange
}
