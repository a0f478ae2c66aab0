using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Acme.Downloadable
{
    /// <summary>
    /// Where the content server is and what it serves; downloads cross-promotion covers from a
    /// hidden object that survives scene loads.
    /// </summary>
    public class ContentLoader : MonoBehaviour
    {
        public const string Json = "crosspromo.json";

        private static ContentLoader instance;
        private readonly HashSet<string> loading = new HashSet<string>();

        /// <summary>
        /// Setting PUZZLE_CONTENT_SERVER, else the stand-in server on this machine.
        /// </summary>
        public static string Server
        {
            get
            {
                string server = Environment.GetEnvironmentVariable("PUZZLE_CONTENT_SERVER");
                return string.IsNullOrEmpty(server) ? "http://127.0.0.1:8765/" : server;
            }
        }

        /// <summary>
        /// Downloads the cover at url into localPath unless it is there or on its way.
        /// </summary>
        public static void RequestMainCover(string url, string localPath)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("ContentLoader");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<ContentLoader>();
            }
            if (!File.Exists(localPath) && instance.loading.Add(localPath))
            {
                instance.StartCoroutine(instance.Download(url, localPath));
            }
        }

        private IEnumerator Download(string url, string localPath)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                File.WriteAllBytes(localPath, www.bytes);
            }
            loading.Remove(localPath);
            www.Dispose();
        }
    }
}
