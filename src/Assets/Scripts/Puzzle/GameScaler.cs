/*
 * Pans and pinch-zooms the puzzle board by moving and resizing the game and overlay cameras
 * together. A drag on the draggable object moves the game camera against the drag, while Update
 * turns a two-finger pinch into a change of orthographic size clamped to 0.5–1. The isScaled flag
 * is shared between the two paths, so drags are ignored while a pinch is under way. Every new
 * position goes through SetPos, and from there through Reposition, which keeps the game camera's
 * view inside the main camera's visible area.
 */
using UnityEngine;

namespace Assets.Scripts.Puzzle
{
    internal class GameScaler : MonoBehaviour
    {
        private Camera mainCamera;
        private Camera gameCamera;
        private Camera overlayCamera;
        public GameObject draggable;
        /// <summary>
        /// True while two touches are down; OnDrag returns early while it is set, so panning and
        /// pinching never run in the same frame.
        /// </summary>
        private bool isScaled;
        /// <summary>
        /// Marks that the current pinch has already captured startZoomPos, so the anchor is taken
        /// once per pinch and not every frame.
        /// </summary>
        private bool isZoomStarted;
        /// <summary>
        /// Anchor position that is clamped and re-applied on every pinch frame, because the allowed
        /// range changes as the zoom changes.
        /// </summary>
        private Vector3 startZoomPos = Vector3.zero;

        public float orthoZoomSpeed = .01f;        // The rate of change of the orthographic size in orthographic mode.

        private void Awake()
        {
            mainCamera = ServiceLocator.sharedInstance.MainCamera;
            gameCamera = ServiceLocator.sharedInstance.GameCamera;
            overlayCamera = ServiceLocator.sharedInstance.OverlayCamera;
            // Assigning onDrag replaces any drag handler already on that object's listener.
            UIEventListener.Get(draggable).onDrag = OnDrag;
        }

        private void OnDrag(GameObject sender, Vector2 vector)
        {
            if (isScaled)
                return;
            Transform transform = gameCamera.transform;
            Vector3 pos;
            // The delta is negated so the board follows the finger. Dividing by scaleFactor turns
            // screen pixels into UI units, and multiplying by orthographicSize makes a zoomed-in
            // view pan less. For example, delta (10, 0) at size 1 with scaleFactor 2 moves x by
            // −5. SetPos then overwrites this with the clamped value.
            transform.localPosition = pos =  transform.localPosition  + new Vector3(-vector.x, -vector.y,0) * gameCamera.orthographicSize / scaleFactor;
            SetPos(pos);
        }

        /// <summary>
        /// Pointer position in world space under the main camera, divided by that camera's world y
        /// scale.
        /// </summary>
        private Vector3 mousePos
        {
            get
            {
                var pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                return pos / mainCamera.transform.lossyScale.y;
            }
        }

        /// <summary>
        /// Screen pixels per UI unit; the 1f forces float division. For example, 1536 px over a
        /// manualHeight of 768 gives 2.
        /// </summary>
        private float scaleFactor
        {
            get { return ServiceLocator.sharedInstance.MainCamera.pixelHeight / (PuzzleGame.Game.UI.NGUIUIManager.GetUIRoot().manualHeight * 1f); }
        }

        private void Update()
        {
            // Pinch handling runs only while the top view's object name, with the clone suffix
            // removed, contains "GameView", and it is skipped in OneImage mode.
            if (!Shared.Engine.UI.NavigationController.TopViewController.viewObject.ToString().Replace("(Clone) (UnityEngine.GameObject)", string.Empty).Contains("GameView") || GameState.Mode == GameMode.OneImage)  return;

            if (Input.touchCount == 2)
            {
                isScaled = true;
                if (!isZoomStarted)
                {
                    isZoomStarted = true;
                    // When fully or almost fully zoomed out (size above 0.99), the pinch is
                    // anchored at the pointer; otherwise the camera stays where it is.
                    if (gameCamera.orthographicSize >.99f)
                    {
                        startZoomPos = mousePos;
                    }
                    else startZoomPos = gameCamera.transform.localPosition;
                }

                // Store both touches.
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                gameCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                gameCamera.orthographicSize = Mathf.Max(gameCamera.orthographicSize, 0.5f);
                gameCamera.orthographicSize = Mathf.Min(gameCamera.orthographicSize, 1f);
                // The overlay camera gets the same delta and the same clamp, so it matches the
                // game camera as long as both start at the same size.
                overlayCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
                overlayCamera.orthographicSize = Mathf.Max(overlayCamera.orthographicSize, 0.5f);
                overlayCamera.orthographicSize = Mathf.Min(overlayCamera.orthographicSize, 1f);
                // The position is clamped again because a new view size changes how far the camera
                // may move.
                SetPos(startZoomPos);
            }
            if (Input.touchCount < 2)
            {
                // Any touch count below two ends the pinch, and the next pinch captures a fresh
                // anchor.
                isScaled = false;
                isZoomStarted = false;
            }
        }

        /// <summary>
        /// Only x and y are used; assigning a Vector2 to localPosition sets z to 0 on both cameras.
        /// </summary>
        private void SetPos(Vector2 newPos)
        {
            Vector2 outPos = Vector2.zero;
            Reposition(newPos, out outPos);
            gameCamera.transform.localPosition = outPos;
            overlayCamera.transform.localPosition = outPos;
        }

        private void Reposition(Vector2 pos, out Vector2 outPos)
        {
            // The visible area in UI units is the pixel aspect ratio times activeHeight, scaled by
            // the camera's orthographic size. The main camera gives the map size and the game
            // camera gives the view size.
            var mapBounds = new Vector2(mainCamera.pixelRect.width * PuzzleGame.Game.UI.NGUIUIManager.GetUIRoot().activeHeight / mainCamera.pixelRect.height,
                (float)PuzzleGame.Game.UI.NGUIUIManager.GetUIRoot().activeHeight) * mainCamera.orthographicSize;
            var camBounds = new Vector2(gameCamera.pixelRect.width * PuzzleGame.Game.UI.NGUIUIManager.GetUIRoot().activeHeight / gameCamera.pixelRect.height,
               (float)PuzzleGame.Game.UI.NGUIUIManager.GetUIRoot().activeHeight) * gameCamera.orthographicSize;

            var minMapBounds = (Vector3)(-mapBounds) / 2f;
            var maxMapBounds = (Vector3)mapBounds / 2f;
            // The map is centred on the origin. When the view is at least as wide as the map, it
            // is centred; otherwise it is clamped so its half-width stays inside. For example, a
            // map 1000 wide and a view 500 wide allow x from −250 to 250.
            if (camBounds.x >= mapBounds.x)
            {
                pos.x = 0f;
            }
            else
            {
                pos.x = Mathf.Min(pos.x, maxMapBounds.x - camBounds.x / 2f);
                pos.x = Mathf.Max(pos.x, minMapBounds.x + camBounds.x / 2f);
            }

            if (camBounds.y >= mapBounds.y)
            {
                pos.y = 0f;
            }
            else
            {
                pos.y = Mathf.Min(pos.y, maxMapBounds.y - camBounds.y / 2f);
                pos.y = Mathf.Max(pos.y, minMapBounds.y + camBounds.y / 2f);
            }
            outPos = pos;
        }
    }
}
