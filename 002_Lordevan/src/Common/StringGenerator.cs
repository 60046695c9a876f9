/*
 * Picks a random uppercase letter A to Z from the supplied Random; with null it returns 'A'.
 */
using System;

namespace Lordevan.Common
{
    public static class StringGenerator
    {
        public static char GenerateRandomChar( Random random )
        {
            if( random != null )
            {
                string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                return chars[ random.Next( 0, chars.Length ) ];
            }
            return 'A';
        }
    }
}
