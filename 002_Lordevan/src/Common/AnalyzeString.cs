/*
 * Counts how often one string occurs inside another, overlapping matches included, over the whole
 * source or only its first length characters; a null or empty source gives zero.
 */
using System;

namespace Lordevan.Common
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0" )]
    public static class AnalyzeString
    {
        public static int StringCount(string source, string find, int length )
        {
            int c = 0;
            if( !String.IsNullOrEmpty( source ) )
            {
            	// length must lie between 0 and the source's length.
            	source = source.Substring( 0, length );
                while ( source.IndexOf( find ) != -1 )
                {
                    ++c;
                    // Resuming one character past the match start is what counts overlaps: "aaa"
                    // searched for "aa" gives 2.
                    source = source.Substring( source.IndexOf( find ) + 1 );
                }
            }
            return c;
        	}

        public static int StringCount(string source, string find)
        {
            int c = 0;
            if( !String.IsNullOrEmpty( source ) )
            {
                while ( source.IndexOf( find ) != -1 )
                {
                    ++c;
                    source = source.Substring( source.IndexOf( find ) + 1 );
                }
            }
            return c;
        	}
    }
}
