namespace SolnoVel
{
    /// <summary>
    /// Details of a location request: whether the user asked for it, and the height of the
    /// composition window that a candidate window must keep clear of.
    /// </summary>
    public class OtherArgs
    {
        public bool IsFromUser { get; private set; }
        public int? CompHeight { get; private set; }

        public OtherArgs(bool isFromUser)
        {
            IsFromUser = isFromUser;
        }

        public OtherArgs(bool isFromUser, int compHeight) : this(isFromUser)
        {
            CompHeight = compHeight;
        }
    }
}
