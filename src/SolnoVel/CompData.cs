namespace SolnoVel
{
    /// <summary>
    /// The composition string that an IPainter draws; no member is used here.
    /// </summary>
    public class CompData
    {
    }

    /// <summary>
    /// Where an IPainter places the composition string; no member is used here.
    /// </summary>
    public class CompositionLayout
    {
    }
}
