using System;

namespace Galrovo.Platform
{
    /// <summary>
    /// Debug log of one device connection: writes to the console, each text prefixed with the
    /// connection id, and only while it is turned on.
    /// </summary>
    public class Log
    {
        private int myId;
        private bool myOn = false;

        /// <summary>
        /// A log for connection id; it stays off until TurnLogOn(true).
        /// </summary>
        public Log(int id)
        {
            myId = id;
        }

        /// <summary>
        /// Turns the output on or off.
        /// </summary>
        public void TurnLogOn(bool on)
        {
            myOn = on;
        }

        /// <summary>
        /// Writes string.Format(format, args) with no line end.
        /// </summary>
        public void DBP(string format, params object[] args)
        {
            if (myOn)
            {
                Console.Write("[" + myId + "] " + string.Format(format, args));
            }
        }

        /// <summary>
        /// Writes string.Format(format, args) and a line end.
        /// </summary>
        public void DBP_Line(string format, params object[] args)
        {
            if (myOn)
            {
                Console.WriteLine("[" + myId + "] " + string.Format(format, args));
            }
        }
    }
}
