// Part of the Android device stand-in (see README): the device's UI thread (Android's main looper),
// with its own SynchronizationContext so that awaits started on it come back to it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace AndroidDevice
{
    public class UiThread : SynchronizationContext
    {
        public static readonly UiThread Main = new UiThread();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        volatile bool running;

        UiThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
            Host.Post = a => Post(_ => a(), null);
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        /// <summary>Runs on the UI thread and waits for it.</summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { try { d(state); } finally { done.Set(); } }, null);
                done.Wait();
            }
        }

        public void Send(Action action) => Send(_ => action(), null);

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                running = true;
                try { action(); }
                catch (Exception e)
                {
                    // An exception nobody catches on the main thread ends the app, as on Android.
                    Console.WriteLine("FATAL EXCEPTION: main");
                    Console.WriteLine(e);
                    Console.Out.Flush();
                    Environment.Exit(1);
                }
                running = false;
            }
        }

        /// <summary>
        /// Waits until the UI thread has nothing queued or running and no thread-pool work is left
        /// (the app's database and other background tasks), for at most the given time.
        /// </summary>
        public void WaitIdle(int timeoutMs = 10000)
        {
            var clock = Stopwatch.StartNew();
            ThreadPool.GetMaxThreads(out int max, out _);
            for (int quiet = 0; quiet < 5 && clock.ElapsedMilliseconds < timeoutMs;)
            {
                Thread.Sleep(10);
                ThreadPool.GetAvailableThreads(out int available, out _);
                quiet = queue.Count == 0 && !running && ThreadPool.PendingWorkItemCount == 0 && available == max ? quiet + 1 : 0;
            }
        }
    }
}
