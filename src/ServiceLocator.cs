using UnityEngine;

/// <summary>
/// Singletone class for containing links to main objects at scene. 
/// </summary>
public class ServiceLocator : MonoBehaviour 
{

	public static ServiceLocator sharedInstance;

	[HideInInspector]
	public Camera MainCamera;

	public Camera GameCamera; 
	public Camera OverlayCamera;

	void Awake()
	{
		// The last instance to wake overwrites this, so only one locator should exist per scene.
		sharedInstance = this;
		MainCamera = GetComponent<Camera>();
	}

	/// <summary>
	/// Ratio of the main camera's orthographic size to the game camera's; with 5 and 2.5 it returns
	/// 2.
	/// </summary>
	public float getScaleFactor()
	{
		return MainCamera.orthographicSize / GameCamera.orthographicSize;
	}
}
