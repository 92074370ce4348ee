/*
 * Holds a session's transport, headers, options, untyped item list, tag and enabled flag.
 */
using System.Collections;

class TransportSession
    {
        private Transport transport;
        internal object tag;
        private HeaderMap headers;
        internal bool enabled;
        private ArrayList items;
        private ClientOptions options;

        /// <summary>
        /// Sets nothing, so references stay null and enabled stays false.
        /// </summary>
        public TransportSession()
        {
        }
    }
