// Stand-in for Vereyon.Web's FlashMessage (not served by a package registry):
// queues messages in the session; the layout shows and clears the queue through Dequeue.
using System.Collections.Generic;
using System.Web;

namespace Vereyon.Web
{
    public static class FlashMessage
    {
        private const string SessionKey = "FlashMessages";

        public static void Info(string message)
        {
            var session = HttpContext.Current?.Session;
            if (session == null) return;
            var queue = session[SessionKey] as List<string> ?? new List<string>();
            queue.Add(message);
            session[SessionKey] = queue;
        }

        public static IList<string> Dequeue()
        {
            var session = HttpContext.Current?.Session;
            var queue = session?[SessionKey] as List<string> ?? new List<string>();
            session?.Remove(SessionKey);
            return queue;
        }
    }
}
