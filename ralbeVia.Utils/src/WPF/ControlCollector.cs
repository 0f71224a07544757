/*
 * Holds two WPF helpers. ControlCollector<T> searches a visual tree recursively, following each
 * visual child and also a ContentControl's Content, and collects elements whose runtime type is
 * exactly T. BackgroundWorkersObserver is a lazily created singleton. It counts a registered
 * BackgroundWorker as running from the start of its DoWork until its RunWorkerCompleted.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ralbeVia.Utils.WPF
{
    public static class ControlCollector<T>
    {
        /// <summary>
        /// Von der Uebergebenen Visual gehts einfach die Child-Tree rauf und rueber und sucht alle Controls, die die 
        /// gleiche Klasse wie Param: T besitzen.
        /// </summary>
        public static List<T> GetVisualTreeInfo(Visual visual)
        {
            var ret = new List<T>();
            if (visual == null)
            {
                return ret;
            }
            GetControlsList(ret, visual);
            return ret;
        }

        private static void GetControlsList(List<T> ret, Visual visual)
        {
            if (visual == null)
            {
                return;
            }
            // Uses exact type equality, so subclasses of T are not collected.
            if (typeof(T) == visual.GetType())
            {
                ret.Add((T)Convert.ChangeType(visual, typeof(T)));
            }
            var contentControl = visual as ContentControl;
            if (contentControl != null)
            {
                GetControlsList(ret, contentControl.Content as Visual);
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                // Children that are not a Visual, such as Visual3D elements, become null, and the
                // recursive call skips them.
                var childVis = VisualTreeHelper.GetChild(visual, i) as Visual;
                GetControlsList(ret, childVis);
            }
        }
    }

    public class BackgroundWorkersObserver
    {
        private readonly List<System.ComponentModel.BackgroundWorker> _runningWorkers =
            new List<System.ComponentModel.BackgroundWorker>();

        private BackgroundWorkersObserver()
        {}

        /// <summary>
        /// The lock plus a second null check keeps two threads from both creating an instance on
        /// first access.
        /// </summary>
        private static readonly object _lockObj = new object();
        private static BackgroundWorkersObserver _instance;

        public static BackgroundWorkersObserver Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new BackgroundWorkersObserver();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Call this before RunWorkerAsync, because DoWork handlers attached after the event is
        /// raised miss that run. The Contains check only sees workers whose DoWork has started, so
        /// a running worker is not subscribed again.
        /// </summary>
        public void RegisterWorker(System.ComponentModel.BackgroundWorker worker)
        {
            lock (_runningWorkers)
            {
                if (!_runningWorkers.Contains(worker))
                {
                    worker.RunWorkerCompleted += WorkerRunWorkerCompleted;
                    worker.DoWork += WorkerDoWork;
                }
            }
        }

        private void WorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;
            if (backgroundWorker == null)
            {
                return;
            }
            // DoWork runs on a pool thread, the other methods on the UI thread
            lock (_runningWorkers)
            {
                _runningWorkers.Add(backgroundWorker);
            }
        }

        
        private void WorkerRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            var backgroundWorker = sender as System.ComponentModel.BackgroundWorker;
            if (backgroundWorker == null)
            {
                return;
            }
            // Handlers are removed here, so a worker must be registered again before each later
            // run if it is to be tracked.
            backgroundWorker.RunWorkerCompleted -= WorkerRunWorkerCompleted;
            backgroundWorker.DoWork -= WorkerDoWork;
            lock (_runningWorkers)
            {
                if (_runningWorkers.Contains(backgroundWorker))
                {
                    _runningWorkers.Remove(backgroundWorker);
                }
            }
        }

        /// <summary>
        /// True while any registered worker has started DoWork and not yet completed.
        /// </summary>
        public bool RunningWorkersExists()
        {
            return _runningWorkers.Count > 0;          
        }
    }
}
