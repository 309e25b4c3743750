public enum DataGameEvent
{
    FiringAngleChange,
    FiringPowerChange,
    PredictShotPath,
    CollisionAtPosition,
    HyperspaceAtPosition,
    StationDestroyedAtPosition
}
