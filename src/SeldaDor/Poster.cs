/*
 * Sends HTTP form posts on two worker threads that share one queue. Callers fill a PostData with a
 * URL and body and pass it to AddItem on the lazily created singleton. A worker dequeues it, runs
 * Post, records Finished and Result, and then calls the item's Callback and the PosterFinished
 * event, both on that worker thread. Dispose queues one null stop marker per thread and waits for
 * all workers to end. Post can also be called directly and then runs synchronously on the caller's
 * thread.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Security.Cryptography;

namespace SeldaDor
{
    /// <summary>
    /// Holds one request's URL and form body, a caller-defined Tag, and, once processed, its
    /// completion flag and response text.
    /// </summary>
    class PostData
    {
        private String m_URL;
        private System.Text.StringBuilder m_Data;

        private object m_Tag;
        private PostedEventHandler m_Callback;

        private bool m_Finished;
        private String m_Result;

        public PostedEventHandler Callback { get { return m_Callback; } set { m_Callback = value; } }
        public String URL { get { return m_URL; } set { m_URL = value; } }
        /// <summary>
        /// Setting Data replaces the builder, so any text added earlier with Append or Insert is
        /// discarded.
        /// </summary>
        public String Data { get { return ""+m_Data; } set { m_Data = new System.Text.StringBuilder(value); } }
        public Object Tag { get { return m_Tag; } set { m_Tag = value; } }
        
        public Boolean Finished { get { return m_Finished; } set { m_Finished = value; } }
        public String Result { get { return m_Result; } set { m_Result = value; } }

        public PostData()
        {
            m_Data = new System.Text.StringBuilder(64);
        }

        public void Clear()
        {
            m_Data.Remove(0, m_Data.Length);
        }

        public void Insert(int index, String str)
        {
            m_Data.Insert(index, str);
        }

        public void Append(String str)
        {
            m_Data.Append(str);
        }

        public void AppendFormat(string format, params object[] args)
        {
            m_Data.AppendFormat(format, args);
        }

        /// <summary>
        /// Post converts the body with ASCII, so text beyond ASCII must go through this method; URL
        /// encoding turns any input into ASCII.
        /// </summary>
        public void AppendUrlEncode(String str, System.Text.Encoding e)
        {
            m_Data.Append(System.Web.HttpUtility.UrlEncode(str, e));
        }

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, giving 32
        /// characters; for example, byte 0x0A becomes "0a".
        /// </summary>
        public static String HashMD5(String data)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
            MD5CryptoServiceProvider p = new MD5CryptoServiceProvider();
            byte[] datmd5 = p.ComputeHash(bytes);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < datmd5.Length; i++)
            {
                builder.Append(datmd5[i].ToString("x2").ToLower());
            }

            return builder.ToString();
        }
    }

    class Poster : IDisposable
    {
        /// <summary>
        /// This lock guards only the creation of the singleton, not the queue.
        /// </summary>
        private static object s_Locker = new object();
        private static Poster s_Instance;

        private object m_Locker = new object();
        Queue<PostData> m_Items = new Queue<PostData>();

        int nThreads = 2;
        Thread[] m_Threads;
        private bool m_IsDisposed;

        public static Poster Instance
        {
            get
            {
                // The first access creates the instance and starts its threads. A disposed
                // instance is not replaced, and items added after Dispose stay queued with no
                // worker to take them.
                lock (s_Locker)
                {
                    if (s_Instance == null)
                        s_Instance = new Poster();
                }
                return s_Instance;
            }
        }

        public event PostedEventHandler PosterFinished;

        /// <summary>
        /// Construtor, inicializa os threads
        /// </summary>
        Poster()
        {
            m_Threads = new Thread[nThreads];
            for (int i = 0; i < m_Threads.Length; i++)
            {
                // Threads are foreground by default, so they keep the process alive until Dispose
                // queues the stop markers.
                m_Threads[i] = new Thread(this.Work);
                m_Threads[i].Start();
            }
        }

        /// <summary>
        /// Para os threads
        /// </summary>
        ~Poster()
        {
            System.Console.WriteLine("@Poster::Finalizer()");
            Dispose();
        }

        public void Dispose()
        {
            System.Console.WriteLine("@Poster::Dispose()");
            // The flag is set only after every worker has been joined.
            if (m_IsDisposed)
                return;

            int i;
            for (i = 0; i < m_Threads.Length; i++)
            {
                // The queue is FIFO, so items queued before these markers are still posted before
                // each worker stops at its marker.
                AddNullItem();
            }

            {
                i = 0;
                while (i < m_Threads.Length)
                {
                    // Waiting in 100 ms slices with DoEvents keeps the calling thread pumping
                    // window messages while a worker finishes its current post.
                    while (!m_Threads[i].Join(100))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    i++;
                }
            }

            m_IsDisposed = true;
        }

        /// <summary>
        /// Adiciona uma nova request na fila para os threads resolverem
        /// </summary>
        /// <param name="item"></param>
        public void AddItem(PostData item)
        {
            // Null is ignored here, so only AddNullItem can queue the stop marker.
            if (item == null)
                return;
            lock (m_Locker)
            {
                m_Items.Enqueue(item);
                // One Pulse per item wakes at most one waiting worker.
                Monitor.Pulse(m_Locker);
            }
        }

        /// <summary>
        /// Callback que adiciona na fila uma null request, é utilizado para finalizar os Thread
        /// </summary>
        private void AddNullItem()
        {
            System.Console.WriteLine("Poster: Adding null item...");
            lock (m_Locker)
            {
                m_Items.Enqueue(null);
                Monitor.Pulse(m_Locker);
            }
        }

        /// <summary>
        /// Faz o request
        /// </summary>
        private void Work()
        {
            while (true)
            {
                PostData data;
                lock (m_Locker)
                {
                    // The count is rechecked after each wake, so a worker that finds the queue
                    // already emptied waits again.
                    while (m_Items.Count == 0)
                        Monitor.Wait(m_Locker);
                    data = m_Items.Dequeue();
                }
                if (data == null)
                    break;

                // The post runs outside the lock, so the other worker can dequeue and post at the
                // same time.
                string result = Post(data);

                data.Finished = true;
                // Result is null when the post failed.
                data.Result = result;

                if (data.Callback != null)
                    data.Callback(data, result);
                // The handlers are read once, so a handler leaving between the check and the call
                // does not make it null.
                PostedEventHandler finished = this.PosterFinished;
                if (finished != null)
                    finished(data, result);
            }
        }

        /// <summary>
        /// Metodo principal, é aqui que os requests são feitos
        /// </summary>
        /// <param name="data"></param>
        public string Post(PostData data)
        {
            try
            {
                // This is a process-wide setting and also affects every later web request in the
                // program.
                System.Net.ServicePointManager.Expect100Continue = false;
                byte[] bytes = new ASCIIEncoding().GetBytes(data.Data);
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(data.URL);
                // A null proxy sends the request directly, bypassing any system proxy.
                request.Proxy = null;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = bytes.Length;
                Stream outputStream = request.GetRequestStream();
                outputStream.Write(bytes, 0, bytes.Length);
                outputStream.Flush();
                outputStream.Close();

                // GetResponse throws for error statuses, so any network or HTTP failure lands in
                // the empty catch, and the method returns null. The response body is read as
                // UTF-8.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                if (request.HaveResponse)
                    return (new StreamReader(response.GetResponseStream(), Encoding.UTF8)).ReadToEnd();
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
