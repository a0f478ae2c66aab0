using System;
using System.Reflection;
using SmartLocalization;
using UnityEngine;

namespace Scenes
{
    /// <summary>
    /// Small helpers shared by the scene and prefab builders: each makes one plain GameObject with
    /// the component it is named after. Positions and sizes are in UI units (720 high).
    /// </summary>
    internal static class Build
    {
        public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent.transform, false);
                go.layer = parent.layer;
            }
            go.transform.localPosition = new Vector3(x, y, 0f);
            if (!active)
            {
                go.SetActive(false);
            }
            return go;
        }

        public static T Widget<T>(GameObject parent, string name, int width, int height, float x = 0f, float y = 0f) where T : UIWidget
        {
            T widget = Child(parent, name, x, y).AddComponent<T>();
            widget.width = width;
            widget.height = height;
            return widget;
        }

        /// <summary>
        /// A tappable sprite with a collider of its size and, given a key, a localized caption.
        /// </summary>
        public static GameObject Button(GameObject parent, string name, int width, int height, float x = 0f, float y = 0f, string key = null)
        {
            UISprite sprite = Widget<UISprite>(parent, name, width, height, x, y);
            sprite.gameObject.AddComponent<BoxCollider>().size = new Vector3(width, height, 0f);
            if (key != null)
            {
                Label(sprite.gameObject, "Label", key);
            }
            return sprite.gameObject;
        }

        /// <summary>
        /// A label; with a key its text is static and comes from the localization (SL_NGUILabel).
        /// </summary>
        public static UILabel Label(GameObject parent, string name, string key = null, float x = 0f, float y = 0f)
        {
            UILabel label = Widget<UILabel>(parent, name, 400, 48, x, y);
            if (key != null)
            {
                label.gameObject.AddComponent<SL_NGUILabel>().localizedKey = key;
            }
            return label;
        }

        /// <summary>
        /// Full-screen tappable backdrop of a dialog, and the dialog's window above it.
        /// </summary>
        public static GameObject Overlay(GameObject root)
        {
            return Button(root, "Overlay", 1280, 720);
        }

        public static GameObject Window(GameObject root, string titleKey, string messageKey = null)
        {
            GameObject window = Widget<UISprite>(root, "Window", 720, 440).gameObject;
            if (titleKey != null)
            {
                Label(window, "Title", titleKey, 0f, 160f);
            }
            if (messageKey != null)
            {
                Label(window, "Message", messageKey, 0f, 60f);
            }
            return window;
        }

        /// <summary>
        /// Overlay, window with title, message and yes/no buttons: the shape of the confirmations.
        /// </summary>
        public static GameObject YesNo(GameObject root, string titleKey, string messageKey, out GameObject overlay, out GameObject yes, out GameObject no, string yesKey = "dialogButtonYes", string noKey = "dialogButtonNo")
        {
            overlay = Overlay(root);
            GameObject window = Window(root, titleKey, messageKey);
            yes = Button(window, "BtnYes", 200, 72, -130f, -130f, yesKey);
            no = Button(window, "BtnNo", 200, 72, 130f, -130f, noKey);
            return window;
        }

        public static Camera Camera(GameObject parent, string name)
        {
            Camera camera = Child(parent, name).AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 1f;
            return camera;
        }

        public static T Tween<T>(GameObject go, float duration) where T : UITweener
        {
            T tween = go.AddComponent<T>();
            tween.duration = duration;
            tween.enabled = false;
            return tween;
        }

        /// <summary>
        /// Adds a component whose Awake reads its own fields: the GameObject is off while they are
        /// set, so Awake runs on SetActive(true) with them in place.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> wire) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T component = go.AddComponent<T>();
            wire(component);
            go.SetActive(active);
            return component;
        }

        /// <summary>
        /// Sets a [SerializeField] private field, as the engine does when it loads a scene.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }
    }
}
