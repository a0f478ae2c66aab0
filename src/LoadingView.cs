/*
 * Component exposing the overlay object of the loading screen prefab.
 */
using UnityEngine;

public class LoadingView : MonoBehaviour {

    public GameObject Overlay;
}
