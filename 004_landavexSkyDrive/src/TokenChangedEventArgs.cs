/*
 * Event data that pairs a token string with its TokenType.
 */
using System;

namespace landavex.SkyDrive
{
    public class TokenChangedEventArgs : EventArgs
    {
        public TokenChangedEventArgs(string token, TokenType tokenType)
        {
            Token = token;
            this.TokenType = tokenType;
        }

        public string Token { get; private set; }
        /// <summary>
        /// Unlike Token, this property has a public setter, so a handler can change it after
        /// construction.
        /// </summary>
        public TokenType TokenType { get; set; }
    }
}
