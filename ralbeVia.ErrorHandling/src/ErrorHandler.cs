/*
 * Routes unhandled exceptions to the error dialog and acts on the user's answers. Init must run
 * first: it stores the logger, reporter, product name and main thread id in static fields, and
 * Instance refuses to return the shared handler until a logger is set. HandleError shows the
 * dialog only on the main thread. After the dialog closes, it may send a report, raise the logging
 * level and shut the application down. The two worker methods carry an exception from a
 * BackgroundWorker's DoWork to its completion, so that it can be handled there.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using ralbeVia.IErrorReporting;
using ralbeVia.ILogging;
using albeRex.Logging;
using System.Threading;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace ralbeVia.ErrorHandling
{
    /// <summary>
    /// A singleton class to handle all unhandled exceptions.
    /// (Exiting the programm for one exception is not the best, but you have to do it everywhere that nobody  liecks the App. But no one is handling Exceptions that frequently in normal use-cases. When asynchronous calling of methods, exceptions will be catched!)
    /// </summary>
    public class ErrorHandler
    {
        private static int _mainThreadId;
        private static ErrorHandler _instance;
        private static readonly object _lockObj = new object();

        private static ILogger _logger;
        private static IErrorReporter _errorReporter;
        private static string _internalProductName;


        /// <summary>
        /// Creates an instance if there is no one.
        /// </summary>
        public static ErrorHandler Instance
        {
            get
            {
                // Only Init sets _logger, and Init rejects null, so a null logger means Init has
                // not run.
                if (_logger == null)
                    throw new Exception(
                        "Debug Info: You must call init first!");

                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check keeps two threads that both saw null from each creating a
                // handler.
                if (_instance == null)
                {
                    lock (_lockObj)
                    {
                        if (_instance == null)
                            _instance = new ErrorHandler();
                    }
                }


                return _instance;
            }
        }


        public ErrorHandler()
        {
        }



        /// <summary>
        /// All three values are checked before any field is assigned, so a failing call keeps the
        /// earlier settings. A later successful call replaces them.
        /// </summary>
        public static void Init(ILogger logger, IErrorReporter errorReporter, string internalProductName, int mainThreadId)
        {
            Logger.Instance.LogInfo(() => "Initializing Error Handler");

            if (logger == null)
                throw new ArgumentNullException("logger",
                    "Debug Info: Parameters can not be null.");

            if (errorReporter == null)
                throw new ArgumentNullException("errorReporter",
                    "Debug Info: Parameters can not be null.");

            if (string.IsNullOrWhiteSpace(internalProductName))
                throw new ArgumentNullException("internalProductName",
                    "Debug Info: Parameters can not be null.");



            _logger = logger;
            _errorReporter = errorReporter;
            _internalProductName = internalProductName;
            _mainThreadId = mainThreadId;

            


        }

        /// <summary>
        /// Whether the current thread is the main thread, the only one in which errors are handled.
        /// </summary>
        public static bool IsMainThread
        {
            get
            {
                return Thread.CurrentThread.ManagedThreadId == _mainThreadId;
            }
        }




        #region Handling

        /// <summary>
        /// Open a new Window and let the user handle the situation.
        /// </summary>
        public void HandleError(MethodBase currentMethod, Exception ex, Dictionary<string, string> parameters = null)
        {
            if (ex == null) { return; }
            if (currentMethod == null) { return; }



            
            // This throw sits outside the try below, so the exception reaches the caller.
            // HandleErrorInWorkerThread relies on that to store it as the worker's result.
            // It keeps the stack trace of the original throw for the later report and log.
            if (!IsMainThread) { ExceptionDispatchInfo.Capture(ex).Throw(); }




            try
            {
                ErrorWindow w = new ErrorWindow(ex, parameters, currentMethod, _errorReporter, _logger);
                bool? result = w.ShowDialog();


                if (w.SendReport == true)
                {
                    var exceptionMessage = ex.Message;
                    // A 250-character message is sent as its first 199 characters, while one of
                    // exactly 200 is sent whole.
                    if (!string.IsNullOrWhiteSpace(exceptionMessage) && exceptionMessage.Length > 200)
                    {
                        exceptionMessage = exceptionMessage.Substring(0, 199);
                    }

                    // DetailsMsg is rebuilt here after the dialog has closed, so its log block can
                    // include messages written while the dialog was open.
                    _errorReporter.ReportError(currentMethod, exceptionMessage, w.DetailsMsg, w.InformMe, _internalProductName);
                }


                if (w.ActivateTraceing == true)
                {
                    // Only ever raises the level; an unchecked box does not lower it.
                    _logger.CurrentLoggingLevel = LoggingLevel.Full;
                }



                //Exit Programm
                if (result == true)
                {
                    // Application.Current is null when no WPF Application object exists, as in a
                    // Windows Forms host, so the Forms exit is used instead.
                    if (Application.Current != null)
                    {
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        //Exit Application
                        System.Windows.Forms.Application.Exit();
                    }
                }
            }
            catch (Exception exex)
            {
                // Any failure while showing the dialog, reporting or shutting down ends here. The
                // message box is the last notice, and a failure in it is swallowed too.
                try
                {
                    //Notify
                    MessageBox.Show(String.Format(
                        "The following unexpected exception in Method '{0}' could not be handled correctly. We recommend restarting the application!\n\nError:\n{1}\n\nError during handling the Exception:\n{2}",
                        currentMethod.Name, ex.Message, exex.Message), "Unexpected error occured!");
                }
                catch { }

            }
        }



        /// <summary>
        /// Open a new Window and let the user handle the situation. (Throws the exception if it is not called in the main thread)
        /// </summary>
        public void HandleErrorThrownInWorkerThread(MethodBase currentMethod, RunWorkerCompletedEventArgs e)
        {
            // Cancelled runs, and results that are not exceptions, such as normal return values,
            // are ignored. An exception that DoWork let escape is carried as the error, and
            // reading Result would throw it.
            if (e.Cancelled) return;
            if (e.Error == null && !(e.Result is Exception)) return;

            //take exception
            Exception ex = e.Error ?? (Exception)e.Result;

            //Handle exception
            this.HandleError(currentMethod, ex, null);
        }

        /// <summary>
        /// Open a new Window and let the user handle the situation. (If it is not called in the main thread, the exception is passed on as the worker's result)
        /// </summary>
        public void HandleErrorInWorkerThread(MethodBase currentMethod, Exception exception, Dictionary<string, string> parameters, DoWorkEventArgs doWorkEventArgs)
        {
            try
            {
                // On the main thread the dialog is shown here. On any other thread HandleError
                // rethrows, and the exception is stored as the DoWork result so that
                // HandleErrorThrownInWorkerThread can pick it up on completion.
                this.HandleError(currentMethod, exception, parameters);
            }
            catch
            {
                doWorkEventArgs.Result = exception;
            }
        }
        #endregion
    }
}
