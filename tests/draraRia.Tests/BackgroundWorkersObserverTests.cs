/*
 * Runs one registered BackgroundWorker twice and expects the observer to report no running workers
 * after each completion, so a second run needs no new registration.
 */
using System.ComponentModel;
using System.Threading;
using ralbeVia.Utils.WPF;
using Xunit;

namespace draraRia.Tests
{
    public class BackgroundWorkersObserverTests
    {
        [Fact]
        public void ForgetsAWorkerThatRunsAgainWithoutRegistering()
        {
            var worker = new BackgroundWorker();
            var completed = new AutoResetEvent(false);
            BackgroundWorkersObserver.Instance.RegisterWorker(worker);
            worker.RunWorkerCompleted += delegate { completed.Set(); };

            for (int run = 0; run < 2; run++)
            {
                worker.RunWorkerAsync();
                // The five-second bound makes a run that never completes fail instead of hanging
                // the test.
                Assert.True(completed.WaitOne(5000));
                Assert.False(BackgroundWorkersObserver.Instance.RunningWorkersExists());
            }
        }
    }
}
