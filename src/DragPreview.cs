/*
 * Drives a movable preview window that shows a texture. The window follows drag deltas on the
 * texture, and when the drag ends it is pushed back inside the panel. The close button deactivates
 * the window instead of destroying it. SetTexture stores the texture's aspect ratio, and Start
 * applies that ratio to the texture's width once.
 */
using UnityEngine;
using Acme.Downloadable;
using PuzzleGame.Game.UI;

public class DragPreview : MonoBehaviour
{

    UIPanel panel;
    UIWidget window;

    public UITexture textureM;
    public GameObject btnClose;
    private Vector2 windowSize
    {
        get { return window.localSize; }  
    }

    private Vector2 panelSize
    {
        get { return panel.GetWindowSize(); }
    }

    float scalef = 1;
    void Start()
    {
        window = GetComponent<UIWidget>();
        panel = GetComponentInParent<UIPanel>();
        UIEventListener.Get(btnClose).onClick = OnCloseClick;
        UIEventListener.Get(textureM.gameObject).onDrag = OnDrag;
        UIEventListener.Get(textureM.gameObject).onDragEnd = OnDragEnd;
        // scalef keeps its default of 1 unless SetTexture ran before Start, so the width is then
        // left unchanged. With a 1024×768 texture scalef is 1.333, and a width of 300 becomes 400.
        textureM.GetComponent<UIWidget>().width = Mathf.RoundToInt(textureM.GetComponent<UIWidget>().width * scalef);
    }

    void OnDragEnd(GameObject go)
    {
        // The world position is divided by the main camera's y scale so it can be compared with
        // the panel and window sizes, and it is multiplied back before being assigned.
        var newPos = window.transform.position/ ServiceLocator.sharedInstance.MainCamera.transform.lossyScale.y;

        // Each edge is clamped to half the panel size around the origin. With a panel width of
        // 1000 and a window width of 200, x ends up within -400 to 400. If the window is wider
        // than the panel, the left-edge check runs second and wins.
        if(newPos.x + windowSize.x/2 > panelSize.x/2)
        {
            newPos.x = panelSize.x/2 - windowSize.x/2;
        }

        if(newPos.x - windowSize.x/2 < -panelSize.x/2)
        {
            newPos.x = -panelSize.x/2 + windowSize.x/2;
        }

        if(newPos.y + windowSize.y/2 > panelSize.y/2)
        {
             newPos.y = panelSize.y/2 - windowSize.y/2;
        }

        if(newPos.y - windowSize.y/2 < -panelSize.y/2)
        {
            newPos.y = -panelSize.y/2 + windowSize.y/2;
        }

        window.transform.position = newPos * ServiceLocator.sharedInstance.MainCamera.transform.lossyScale.y;
    }

    void OnCloseClick(GameObject sender)
    {
        gameObject.SetActive(false);
    }

    public void SetTexture(Texture2D texture)
    {
        scalef = (float)texture.width / (float)texture.height; 
        textureM.mainTexture = texture;
    }

    float scaleFactor
    {
        get
        {
            return ServiceLocator.sharedInstance.MainCamera.pixelHeight / (NGUIUIManager.GetUIRoot().manualHeight * 1f);
        }
    }

    void OnDrag (GameObject sender, Vector2 vector)
    {
        // Drag deltas come in screen pixels and are converted to UI units. With a camera height of
        // 1536 and a manualHeight of 768 the factor is 2, so a 10-pixel drag moves the window 5
        // units.
        vector = vector / scaleFactor;
        var scaledSizes = window.transform;
        Vector3 newPosition = scaledSizes.localPosition = scaledSizes.localPosition + new Vector3(vector.x, vector.y, 0);
        SetPosition(newPosition);
    }

    /// <summary>
    /// The parameter is a Vector2, so the z value of the position set just above is replaced by 0.
    /// </summary>
    private void SetPosition(Vector2 newPos)
    {
        window.transform.localPosition = newPos;
    }

    void OnDestroy()
    {
        textureM.mainTexture = null;
        UIEventListener.Get(btnClose).onClick = null;
        UIEventListener.Get(textureM.gameObject).onDrag = null;
        UIEventListener.Get(textureM.gameObject).onDragEnd = null;
    }
}
