/// <summary>
/// Performance tiers from ExtraLow up to High; Undefined is the default.
/// </summary>
public enum DevicePerformance
{
    Undefined,
    ExtraLow,
    Low,
    Medium,
    High
}
