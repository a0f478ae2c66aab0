/*
 * Gives a panel a clip texture built by stretching a bordered mask image to the panel's size. All
 * instances share one static result. The first enabled instance builds it, 0.2 seconds after Start
 * or when asked to rebuild, and the others reuse it.
 */
using System.Collections;
using UnityEngine;

public class SlicedMask : MonoBehaviour
{
    private const int border = 2;
    public static Texture2D mainMask;
    public bool IsEnabled = false;
    public bool IsNeedUpdate = false;

    public UIPanel panel;
    public Texture2D maskTexture;
    public int left, right, bottom, top;
    private int _width, _height;

    public float pixelSize = 1f;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        PrepareMask();
    }

    /// <summary>
    /// Should be used to update render texture 
    /// if ui width or height more than fragments quantity (4x5, 3x4 etc)
    /// </summary>
    public void PrepareMask(bool immediatly = false)
    {
        if (!IsEnabled) return;

        // A rebuild happens only when no shared mask exists yet or immediatly is true; otherwise
        // the cached mask is reused.
        if (mainMask == null || immediatly)
        {
            // Size example: a 640×960 panel gets a width of 642 after border is added, and with a
            // pixelSize of 0.5 the mask is 321×480. The casts truncate toward zero.
            _width = (int) panel.width + border;
            _height = (int) panel.height;
                
            Texture2D _mask = Slicer.Slice(maskTexture, left, right, top, bottom,
                (int) (_width * pixelSize), (int) (_height * pixelSize));
            panel.clipTexture = _mask;
            mainMask = _mask;
        }
        else
        {
            panel.clipTexture = mainMask;
        }
    }
}
