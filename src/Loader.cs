/*
 * Removes its own game object once LocalTextureLoader reports loading finished and more than 1.5
 * seconds have passed, or after 10 seconds regardless.
 */
using UnityEngine;
using PuzzleGame.Game;
using PuzzleGame.Game.UI;
public class Loader : MonoBehaviour {

    public bool flag;
    // Use this for initialization
    float time = 0;
	void Start () {
        flag = false;
        Invoke("Destroyer", 10.0f);  
    }

    private void Destroyer()
    {
        flag = true;
        Destroy(gameObject);
    }
    // Update is called once per frame
    void Update () {
        time += Time.deltaTime;

        // The flag stops Update from calling Destroyer again in a later frame once it has already
        // run.
        if (LocalTextureLoader.isLoaded && !flag && time > 1.5f)
        {
            Destroyer();
        }
    }
}
