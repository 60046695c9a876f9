/*
 * Holds one process-wide instance, created eagerly behind a private constructor. Callers elsewhere
 * in the program report named events through TrackEvent and TrackEventValue, with an optional
 * string or integer value, and report exceptions through TrackException.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace landavex.CookDiary
{
    public class ImprovementManager
    {
        readonly static public ImprovementManager Instance = new ImprovementManager();
        private ImprovementManager()
        {
        }
        
        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void TrackException(Exception e)
        {

        }

        public void TrackEvent(string eventCategory, string eventName)
        {

        }

        public void TrackEventValue(string eventCategory, string eventName, string eventValue)
        {

        }

        public void TrackEventValue(string eventCategory, string eventName, int eventValue)
        {

        }
    }
}
