/*
 * Shows a smoothed frame time and frame rate in the top-left corner through OnGUI.
 */
using UnityEngine;
using Torvavik.Utils;

public class fps : MonoBehaviour
{

    float deltaTime = 0.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Exponential moving average that closes 10% of the gap each frame: a jump from 0.016 s to
        // 0.033 s moves the average to about 0.0177 s after one frame.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;
        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        // Integer math: a 1080-pixel-high screen gives a 21-pixel font and label height.
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
