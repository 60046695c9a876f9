/*
 * Three outcomes of parsing a redirect URI; None, value 0, is the default.
 */
namespace landavex.SkyDrive
{
    public enum ParseRedirectUriResult { None, tokenReceived, error }
    
}
