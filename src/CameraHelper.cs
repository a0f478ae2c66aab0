using UnityEngine;

/// <summary>
/// Converts lengths and coordinates between world units and screen pixels of the main camera,
/// which shows 2 * orthographicSize units over its pixel height (720 pixels over size 1 gives 360
/// pixels per unit).
/// </summary>
public static class CameraHelper
{
    private static float PixelsPerUnit
    {
        get
        {
            Camera camera = ServiceLocator.sharedInstance.MainCamera;
            return camera.pixelHeight / (2f * camera.orthographicSize);
        }
    }

    public static float pixelsToUnits(int pixels)
    {
        return pixels / PixelsPerUnit;
    }

    public static int unitsToPixels(float units)
    {
        return Mathf.RoundToInt(units * PixelsPerUnit);
    }
}
