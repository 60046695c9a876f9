namespace landavex.SkyDrive
{
    /// <summary>
    /// Flow types as described by SkyDrive
    /// </summary>
    public enum Flow
    {
        /// <summary>
        /// Flow not yet set
        /// </summary>
        Unset = 0,

        /// <summary>
        /// For native Windows Desktop without user interface: Console/Background processes
        /// </summary>
        ImplicitGrantFlow = 1,

        /// <summary>
        /// For all platforms without user interface
        /// </summary>
        AuthorizationCodeGrantFlow = 2,

        /// <summary>
        /// For native Windows Desktop with user interface
        /// </summary>
        SignInControlFlow = 3,
    }
}
