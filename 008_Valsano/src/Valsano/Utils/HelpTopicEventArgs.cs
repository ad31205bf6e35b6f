/*
 * Carries a help request between an event source and its handlers: a help file name that starts as
 * an empty string, a topic id that stays null until set, and a Handled flag a handler sets to
 * claim the request.
 */
using System;

namespace Valsano.Utils
{
    public class HelpTopicEventArgs : EventArgs
    {
        private bool handled;
        private string helpFile = "";
        private string topicId;

        public bool Handled { get { return handled; } set { handled = value; } }

        public string HelpFile { get { return helpFile; } set { helpFile = value; } }

        public string TopicID { get { return topicId; } set { topicId = value; } }
    }
}
