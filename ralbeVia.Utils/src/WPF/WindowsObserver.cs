/*
 * A process-wide singleton that tracks open IObservableWindow instances. RegisterWindow adds each
 * window once, and a window drops out when it raises Closed. The queries report whether any
 * windows are open or have changes, and CloseAllOpenWindows asks each window to save and close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ralbeVia.Utils.WPF
{
    public class WindowsObserver
    {
        #region singleton
        private static WindowsObserver _instance;
        private static object _lockObj = new Object();

        public static WindowsObserver Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both saw null from creating two
                // instances.
                if (_instance == null)
                {
                    lock (_lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new WindowsObserver();
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        private WindowsObserver()
        {
        
        }

        private List<IObservableWindow> _openWindows = new List<IObservableWindow>();

        public void RegisterWindow( IObservableWindow window)
        {
            if (!_openWindows.Contains(window))
            {
                window.Closed += new EventHandler(window_Closed);
                _openWindows.Add(window);
            }
        }

        void window_Closed(object sender, EventArgs e)
        {
            IObservableWindow window = sender as IObservableWindow;
            if (window != null && _openWindows.Contains(window))
            {
                window.Closed -= window_Closed;
                _openWindows.Remove(window);
            }
        }

        public bool OpenWindowsWithChangesExists()
        {
            return _openWindows.Any(window => window.HasChanges);
        }

        public bool OpenWindowsExists()
        {
            return _openWindows.Count > 0;
        }

        public bool CloseAllOpenWindows()
        {
            // Loops over a copy, so windows leaving the list during the loop, for example through
            // window_Closed, do not break the enumeration. The first window that returns false
            // ends the loop with false.
            foreach (IObservableWindow window in _openWindows.ToArray())
            {
                if (!window.SaveChangesAndClose())
                    return false;
            }
            return true;
        }
    }
}
