/*
 * Shows or hides a hint picture through the alpha of its UITexture, and shrinks its widget on
 * request. Start fills the texture with a blank one, and ChangeState stores the visibility and
 * then reapplies opacity.
 */
using UnityEngine;

public class BackgroundHint : MonoBehaviour
{
    private UITexture _image;
    private bool _visible;
    public float opacity = 1;

    private UIWidget _widget;
    /// <summary>
    /// Fraction removed from width and height on each ChangeSizeHint call.
    /// </summary>
    private float persentOfWidthWholePicture = 0.0137f;
    public bool IsInitializedHintSize;

    private void Awake()
    {
        _widget = GetComponent<UIWidget>();
    }

    private void Start()
    {
        _image = gameObject.GetComponent<UITexture>();
        _image.mainTexture = TextureWizard.GetBlankTexture();
    }

    public void Dispose()
    {
        if (_image != null)
        {
            if (_image.mainTexture != null)
                _image.mainTexture = null;

            _image.material = null;
            _image = null;
        }
    }

    public void ChangeState(bool newState)
    {
        _visible = newState;
        UpdateOpacity();
    }

    /// <summary>
    /// Only the alpha changes: it is opacity when visible, 0 otherwise. This needs _image, which is
    /// set in Start and cleared by Dispose.
    /// </summary>
    public void UpdateOpacity()
    {
        Color tmp = _image.color;
        tmp.a = _visible ? opacity : 0;
        _image.color = tmp;
    }
    public void SetTexture(Texture2D tex)
    {
        _image.mainTexture = tex;
    }

    public Texture GetTexture()
    {
        return _image.mainTexture;
    }

    public void ChangeSizeHint()
    {
        // Each call shrinks the widget again from its current size; a height of 1000 loses
        // round(13.7) = 14 and becomes 986.
        _widget.height = _widget.height - Mathf.RoundToInt(_widget.height * persentOfWidthWholePicture);
        _widget.width = _widget.width - Mathf.RoundToInt(_widget.width * persentOfWidthWholePicture);
    }

    #region properties

    public int Width { get { return _widget.width; } }
    public int Height { get { return _widget.height; } }
    public float AspectRatio { get { return _widget.aspectRatio; } }


    #endregion
}
