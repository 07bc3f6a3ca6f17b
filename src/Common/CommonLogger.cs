using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Pegasus.Common.Utilities
{
    /// <summary>
    /// Hands out loggers from one factory that the host may set. Until it does, nothing is written.
    /// </summary>
    public static class CommonLogger
    {
        public static ILoggerFactory LoggerFactory { get; set; } = NullLoggerFactory.Instance;

        public static ILogger GetCurrent(string categoryName)
        {
            return LoggerFactory.CreateLogger(categoryName);
        }

        public static ILogger GetCurrent<T>()
        {
            return LoggerFactory.CreateLogger<T>();
        }
    }
}
