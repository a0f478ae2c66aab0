/*
 * Turns a BoxCollider on and off to match whether the UIWidget on the same object is visible. A
 * coroutine checks this every 0.2 seconds; OnEnable starts it and OnDisable or OnDestroy stops it.
 * Awake caches the components before OnEnable runs, so the loop can use them. When a Draggable is
 * present, the check is skipped while that piece is picked, which leaves its collider as it was.
 */
using UnityEngine;
using System.Collections;

public class BoxColliderHider : MonoBehaviour
{
    GameObject cachedGameObject;
    UIWidget cachedWidjet;
    BoxCollider cachedCollider;
    Draggable draggable;

	UIScrollView scroll;
	UIGrid grid;

    Coroutine updateCoroutine;


    void Awake()
    {
        cachedGameObject = gameObject;
        cachedWidjet = cachedGameObject.GetComponent<UIWidget>();
        cachedCollider = cachedGameObject.GetComponent<BoxCollider>();
        draggable = GetComponent<Draggable>();
    }

	void OnEnable()
	{
        updateCoroutine = StartCoroutine(UpdateColliderCoroutine());
	}

	void OnDisable()
	{
        if (updateCoroutine != null)
        {
            StopCoroutine(updateCoroutine);
            updateCoroutine = null;
        }
    }
	
	IEnumerator UpdateColliderCoroutine()
    {
        // The Draggable test runs once each time the object is enabled and picks which of the two
        // endless loops runs.
        if (draggable)
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                UpdatePieceCollider();
            }
        }
        else
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                UpdateCollider();
            }
        }
    }

	
	void UpdatePieceCollider()
    {
        if (draggable.IsPicked())
            return;
        UpdateCollider();
    }

    void UpdateCollider() {
        if (cachedCollider.enabled != cachedWidjet.isVisible)
        {
            cachedCollider.enabled = cachedWidjet.isVisible;
        }
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

}
