/*
 * Writes event lines to standard error, each prefixed with the UTC time. An exception is reduced
 * to its type name and message.
 */
namespace Telravex.Logging
{
    using System;

    public static class EventLogger
    {
        public static void LogEvent(this Exception exception)
        {
            LogEvent(exception.GetType().Name + ": " + exception.Message);
        }

        public static void LogEvent(string message)
        {
            Console.Error.WriteLine("{0:u} {1}", DateTime.UtcNow, message);
        }
    }
}
