using System;

namespace ralbeVia.ILogging
{
  /// <summary>
  /// Logging levels; a message is written when CurrentLoggingLevel >= its level.
  /// </summary>
  public enum LoggingLevel
  {
    None,
    Error,
    Warning,
    Info,
    Debug,
    Full
  }

  /// <summary>
  /// What a logger offers to the error handling.
  /// </summary>
  public interface ILogger
  {
    LoggingLevel CurrentLoggingLevel { get; set; }
    void LogInfo(Func<string> message, Exception ex = null);
    void LogWarning(Func<string> message, Exception ex = null);
    void LogError(Func<string> message, Exception ex = null);
    void LogDebug(Func<string> message, Exception ex = null);
    string GetLastMessages(int messagesCount);
  }
}
