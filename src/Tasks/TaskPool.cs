/*
 * Runs Task objects on a fixed set of background threads that take work from one queue guarded by
 * a single lock. Each worker records its dequeued task in its own m_RunningTasks slot, runs it
 * outside the lock, and clears the slot before waiting again. A null queue entry is a stop marker:
 * Dispose enqueues one per worker and then joins them. Cancelling can drop queued tasks, can also
 * ask running tasks to stop, or can also abort and replace the threads running them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Tasks
{
    class TaskPool :
        IDisposable
    {
        /// <summary>
        /// This value is read only when SharedInstance is first created, so changing it afterwards
        /// does not resize the existing shared pool.
        /// </summary>
        private static int s_SharedNWorkers = Environment.ProcessorCount;
        public static int SharedNWorkers
        {
            get
            {
                return s_SharedNWorkers;
            }
            set
            {
                if (value <= 0)
                {
                    throw new ArgumentException();
                }

                s_SharedNWorkers = value;
            }
        }

        private static TaskPool s_SharedInstance;
        private static object s_SharedLocker = new object();
        public static TaskPool SharedInstance
        {
            get
            {
                // The lock makes concurrent first callers share one pool rather than each creating
                // its own.
                lock (s_SharedLocker)
                {
                    if (s_SharedInstance == null)
                    {
                        s_SharedInstance = new TaskPool(s_SharedNWorkers);
                    }
                }

                return TaskPool.s_SharedInstance;
            }
        }

        Thread[] m_Workers;
        Queue<Task> m_PendingTasks = new Queue<Task>();
        /// <summary>
        /// This array is indexed like m_Workers: slot i holds the task worker i is executing, or
        /// null while that worker is idle.
        /// </summary>
        Task[] m_RunningTasks;

        bool m_IsDisposed;

        object locker = new object();

        public TaskPool(int nWorkers)
        {
            if (nWorkers <= 0)
            {
                throw new ArgumentException("nWorkers must be greater than 0.", "nWorkers");
            }

            m_Workers = new Thread[nWorkers];
            m_RunningTasks = new Task[nWorkers];

            for (int i = 0; i < nWorkers; i++)
            {
                RunWorker(i);
            }
        }

        void RunWorker(int i)
        {
            // The constructor and TerminateAll both use this method. The index is passed to the
            // thread so Work knows which slot is its own, and background threads do not keep the
            // process alive.
            m_RunningTasks[i] = null;
            m_Workers[i] = new Thread(Work);
            m_Workers[i].Name = "Worker " + i.ToString();
            m_Workers[i].IsBackground = true;
            m_Workers[i].TrySetApartmentState(ApartmentState.STA);
            m_Workers[i].Start(i);
        }

        ~TaskPool()
        {
            Dispose();
        }

        public void AddTask(Task task)
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("TaskPool");
            }

            // Null is ignored here because the queue reserves null as the stop marker that Dispose
            // enqueues.
            if (task != null)
            {
                EnqueueTask(task);
            }
        }

        public void CancelPendingTasks()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("TaskPool");
            }

            lock (locker)
            {
                // Pending tasks are told they are cancelled without ever running, while stop
                // markers are only counted so they can be put back.
                int nStopMarkers = 0;
                foreach (Task task in m_PendingTasks)
                {
                    if (task == null)
                        nStopMarkers++;
                    else
                        task.NotifyCancel();
                }

                m_PendingTasks.Clear();
                // The stop markers queued by Dispose stay, so its Join still ends.
                for (int i = 0; i < nStopMarkers; i++)
                {
                    m_PendingTasks.Enqueue(null);
                }
            }
        }

        public void CancelAll()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("TaskPool");
            }

            CancelPendingTasks();

            lock (locker)
            {
                foreach (Task task in m_RunningTasks)
                {
                    if (task != null)
                    {
                        task.RequestCancel();
                    }
                }
            }
        }

        public void TerminateAll()
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("TaskPool");
            }

            CancelAll();

            lock (locker)
            {
                for (int i = 0; i < m_RunningTasks.Length; i++)
                {
                    if (m_RunningTasks[i] != null)
                    {
                        // make sure it quits leaving the pool as-is:
                        m_RunningTasks[i].NotifyCancel();
                        // kill it:
                        m_Workers[i].Abort();
                        // The replacement thread starts with an empty slot and takes the next
                        // pending task, so the pool keeps its worker count.
                        RunWorker(i);
                    }
                }
            }
        }

        void EnqueueTask(Task task)
        {
            if (m_IsDisposed)
            {
                throw new ObjectDisposedException("TaskPool");
            }

            lock (locker)
            {
                m_PendingTasks.Enqueue(task);
                Monitor.Pulse(locker);
            }
        }

        public void Dispose()
        {
            if (m_IsDisposed)
            {
                return;
            }

            for (int i = 0; i < m_Workers.Length; i++)
            {
                EnqueueTask(null);
            }

            foreach (Thread worker in m_Workers)
            {
                worker.Join();
            }

            // The flag is set only after the joins, because EnqueueTask would refuse the stop
            // markers once it is true.
            m_IsDisposed = true;
        }

        void Work(object o)
        {
            int idx = (int)o;

            while (true)
            {
                Task task;

                lock (locker)
                {
                    // Clearing the slot before waiting keeps CancelAll and TerminateAll from
                    // acting on a task that has already finished.
                    m_RunningTasks[idx] = null;

                    // The count is rechecked after every wakeup because another worker may have
                    // taken the item first.
                    while (m_PendingTasks.Count == 0)
                    {
                        Monitor.Wait(locker);
                    }

                    task = m_PendingTasks.Dequeue();
                    m_RunningTasks[idx] = task;
                } // lock

                if (task == null)
                {
                    return;
                }

                Console.WriteLine(task.Name + " @" + Thread.CurrentThread.Name + "  [Started]");
                task.Execute();
                Console.WriteLine(task.Name + " @" + Thread.CurrentThread.Name + "  [  Done ]");
            } // while
        }


    }
}
