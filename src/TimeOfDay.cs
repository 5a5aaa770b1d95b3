/// <summary>
/// Two named times of day: day and night.
/// </summary>
public enum TimeOfDay
{
    Day,
    Night
}
