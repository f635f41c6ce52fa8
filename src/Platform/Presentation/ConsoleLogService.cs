/*
 * Writes each log message as a line to standard output.
 */
using System;

namespace SolmeTix.Platform.Presentation
{
    public class ConsoleLogService : ILogService
    {
        public void Log(string message) => Console.WriteLine(message);
    }
}
