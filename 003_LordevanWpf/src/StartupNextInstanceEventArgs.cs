/*
 * Event data holding the argument array and a writable BringToForeground flag; a null array
 * becomes an empty one, and the one-argument constructor sets the flag to true.
 */
using System;

namespace Lordevan.Wpf
{
    public class StartupNextInstanceEventArgs : EventArgs
    {
        private readonly String[] m_Args;
        private bool m_BringToForeground = false;


        public bool BringToForeground
        {
            set { m_BringToForeground = value; }
            get { return m_BringToForeground; }
        }

        public String[] Args
        {
            get { return m_Args; }
        }


        public StartupNextInstanceEventArgs(String[] args)
            : this(args, true)
        {
        }


        public StartupNextInstanceEventArgs(String[] args, Boolean bringToFront)
        {
            if (args == null) args = new String[0];
            m_Args = args;
            // Overwrites the false field default, so the flag always ends up as the passed value.
            BringToForeground = bringToFront;
        }
    }
}
