using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ralbeVia.ILogging;

namespace albeRex.Logging
{
  /// <summary>
  /// Logger
  /// </summary>
  public class Logger : ILogger
  {
    #region Fields

    private static readonly object _lockObj = new Object();
    private static Logger _instance;

    private readonly string _logFileName;
    private LoggingLevel _loggingLevel = (LoggingLevel)(-1);
    private readonly Object _lockObjLogFile = new Object();
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="Logger"/> class.
    /// </summary>
    private Logger()
    {
      _logFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), String.Format("Log_{0}.log", DateTime.Now.ToString("yyyy.MM.dd")));
      try
      {
        if (Properties.Settings.Default.DaysToKeepLogFiles > 0)
        {
          foreach (var file in Directory.GetFiles(Path.GetDirectoryName(_logFileName), "Log_*.log"))
          {
            try
            {
              var fileName = Path.GetFileName(file);
              var year     = Convert.ToInt32(fileName.Substring(4, 4));
              var month    = Convert.ToInt32(fileName.Substring(9, 2));
              var day      = Convert.ToInt32(fileName.Substring(12, 2));

              var dtFile = new DateTime(year, month, day);
              if (dtFile < DateTime.Now.AddDays(-Properties.Settings.Default.DaysToKeepLogFiles))
              {
                File.Delete(file);
              }
            }
            catch
            {
              ; // a name without a valid date: skip it, the other files are still checked
            }
          }
        }
      }
      catch
      {
        ; // ignore it
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the current logging level of the entire application.
    /// </summary>
    public LoggingLevel CurrentLoggingLevel
    {
      get
      {
        if (_loggingLevel == (LoggingLevel)(-1)) // only first time
        {
          if (!Enum.TryParse(Properties.Settings.Default.LoggingLevel, true, out _loggingLevel))
          {
            _loggingLevel = LoggingLevel.None;
          }

          if (Properties.Settings.Default.AutoResetTime <= DateTime.Now)
          {
            CurrentLoggingLevel = LoggingLevel.None;
          }
        }

        return _loggingLevel;
      }
      set
      {
        if (_loggingLevel != value)
        {
          _loggingLevel = value;
          Properties.Settings.Default.LoggingLevel = value.ToString();
          Properties.Settings.Default.AutoResetTime = DateTime.Now.AddDays(10);
          Properties.Settings.Default.Save();
        }
      }
    }

    /// <summary>
    /// singleton pattern
    /// </summary>
    public static Logger Instance
    {
      get
      {
        if (_instance == null)
        {
          lock (_lockObj)
          {
            if (_instance == null)
            {
              _instance = new Logger();
            }
          }
        }

        return _instance;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Logs a message with Info level.
    /// </summary>
    /// <param name="message">The message.</param>
    public void LogInfo(Func<string> message, Exception ex = null)
    {
      LogToLevel(LoggingLevel.Info, message, ex);
    }

    /// <summary>
    /// Logs a message with Warning level.
    /// </summary>
    /// <param name="message">The message.</param>
    public void LogWarning(Func<string> message, Exception ex = null)
    {
      LogToLevel(LoggingLevel.Warning, message, ex);
    }

    /// <summary>
    /// Logs a message with Error level.
    /// </summary>
    /// <param name="message">The message.</param>
    public void LogError(Func<string> message, Exception ex = null)
    {   
      LogToLevel(LoggingLevel.Error, message, ex);
    }

    /// <summary>
    /// Logs a message with Debug level.
    /// </summary>
    /// <param name="message">The message.</param>
    public void LogDebug(Func<string> message, Exception ex = null)
    {
      LogToLevel(LoggingLevel.Debug, message, ex);
    }

    /// <summary>
    /// Logs a message to level
    /// </summary>
    /// <param name="logLevel">Level to log at</param>
    /// <param name="message">Message to log</param>
    private void LogToLevel(LoggingLevel logLevel, Func<string> message, Exception ex)
    {
      if (CurrentLoggingLevel >= logLevel)
      {
        lock (_lockObjLogFile)
        {
          var line = String.Format("{0}{1}", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss.ffff"), message());
          if (ex != null)
          {
            line += GetExceptionMessages(ex, 1);
          }
          line += Environment.NewLine;
          File.AppendAllText(_logFileName, line);
        }
      }
    }

    private string GetExceptionMessages(Exception ex, int level)
    {
      var msg = String.Format("{0}#### Exception (level: {3}): {1} #####{0}{2}{0}###################################{0}", Environment.NewLine, ex.Message, ex.StackTrace, level);

      if (ex.InnerException != null)
        msg += GetExceptionMessages(ex.InnerException, level + 1);

      return msg;
    }
    /// <summary>
    /// Gets last messages
    /// </summary>
    /// <param name="messagesCount">Count of messages to get</param>
    /// <returns>Last messages</returns>
    public string GetLastMessages(int messagesCount)
    {
      lock (_lockObjLogFile)
      {
        if (!File.Exists(_logFileName))
        {
          return "No Logfile created...";
        }
        var allLines = File.ReadAllLines(_logFileName);
        if (messagesCount == 0 || allLines.Length < messagesCount)
        {
          return string.Join(Environment.NewLine, allLines);
        }
        var lastLines = new List<string>();
        for (var i = allLines.Length - 1; i >= allLines.Length - messagesCount; i--)
        {
          lastLines.Add(allLines[i]);
        }

        return string.Join(Environment.NewLine, lastLines.ToArray().Reverse());
      }
    }

    #endregion
  }
}
