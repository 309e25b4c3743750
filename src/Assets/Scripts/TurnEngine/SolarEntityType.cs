/// <summary>
/// Kinds of solar entity: three stars, four planets and two anomalies.
/// </summary>
public enum SolarEntityType
{
    StarLarge,
    StarSmall,
    StarWhiteDwarf,
    PlanetLarge,
    PlanetMedium,
    PlanetSmall,
    PlanetRing,
    AnomalyBlackHole,
    AnomalyRepulsor
}
