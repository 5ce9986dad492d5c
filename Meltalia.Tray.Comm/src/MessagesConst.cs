namespace Meltalia.Tray.Comm
{
    /// <summary>
    /// Constants for compatibility checks between Tray and agent
    /// </summary>
    public static class MessagesConst
    {
        /// <summary>
        /// Current EUF messages version
        /// </summary>
        public const int CurrentEufVersion = 1;
        /// <summary>
        /// Current generic messages version
        /// </summary>
        public const int CurrentSystemVersion = 1;
    }
}
