namespace Lordevan.Wpf.Timeline
{
    /// <summary>
    /// Era of an EraDateTime, in chronological order.
    /// </summary>
    public enum Era
    {
        BC,
        AD
    }
}
