using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PuzzleGame.Game.UI
{
    /// <summary>
    /// Loads local pictures into UI textures, one per frame, from a hidden object that survives scene
    /// loads. A file that is not there yet (a cover still downloading) is waited for.
    /// </summary>
    public class LocalTextureLoader : MonoBehaviour
    {
        private class Request
        {
            public IHaveTexture owner;
            public string path;
            public UITexture target;
        }

        private static LocalTextureLoader instance;
        private readonly List<Request> pending = new List<Request>();

        public static bool isLoaded
        {
            get { return instance == null || instance.pending.Count == 0; }
        }

        /// <summary>
        /// The path is absolute or relative to the persistent data path.
        /// </summary>
        public static void RequestTexture(IHaveTexture owner, string path, UITexture target)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("LocalTextureLoader");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<LocalTextureLoader>();
            }
            instance.pending.Add(new Request
            {
                owner = owner,
                path = Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path),
                target = target
            });
        }

        void Update()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                Request request = pending[i];
                Object owner = request.owner as Object;
                if (request.target == null || (owner is Object && owner == null))
                {
                    pending.RemoveAt(i--);
                }
                else if (File.Exists(request.path))
                {
                    pending.RemoveAt(i);
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(request.path));
                    request.target.mainTexture = texture;
                    request.owner.LocalTextureLoaded(new List<UITexture> { request.target });
                    return;
                }
            }
        }
    }
}
