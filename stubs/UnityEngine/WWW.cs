// Stand-in for the engine's WWW (UnityEngine): file:// is read at once, http(s):// fetched by HttpClient on a background task; a coroutine yielding it waits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<WWW> s_Pending = new List<WWW>();
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Task m_Task;
        Texture2D m_Texture;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_Task = Task.Run(async () =>
                {
                    try
                    {
                        var resp = await s_Http.GetAsync(url);
                        var bytes = await resp.Content.ReadAsByteArrayAsync();
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        else m_Bytes = bytes;
                    }
                    catch (Exception e) { m_Error = e.InnerException?.Message ?? e.Message; }
                    finally { m_Done = true; }
                });
                lock (s_Pending) s_Pending.Add(this);
                return;
            }
            string path = url;
            foreach (var pre in new[] { "jar:file://", "file://" })
                if (path.StartsWith(pre, StringComparison.OrdinalIgnoreCase)) { path = Uri.UnescapeDataString(path.Substring(pre.Length)); break; }
            try { m_Bytes = File.ReadAllBytes(path); }
            catch (Exception) { m_Error = "Couldn't open file " + path; }
            m_Done = true;
        }

        public string url { get; private set; }
        public bool isDone => m_Done;
        public override bool keepWaiting => !m_Done;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public string text => TextAsset.Utf8(bytes);
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (!m_Texture.LoadImage(bytes)) m_Texture.Resize(8, 8);
                }
                return m_Texture;
            }
        }
        /// <summary>
        /// Dispose does nothing here; Unity's WWW aborts a running request and frees its data.
        /// </summary>
        public void Dispose() { }

        // Lets a frame wait (up to 2 s) for outstanding requests, so downloads finish within frames rather than game seconds.
        internal static void WaitPending()
        {
            WWW[] list;
            lock (s_Pending) { s_Pending.RemoveAll(w => w.m_Done); list = s_Pending.ToArray(); }
            var until = DateTime.UtcNow.AddSeconds(2);
            foreach (var w in list)
            {
                var left = until - DateTime.UtcNow;
                if (left > TimeSpan.Zero) w.m_Task.Wait(left);
            }
        }
        internal static void ResetPending() { lock (s_Pending) s_Pending.Clear(); }
    }
}
