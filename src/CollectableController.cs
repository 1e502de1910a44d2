/*
 * A pickup that, once collected, plays its first AudioSource clip where it stood, reports itself
 * to LevelController, then destroys itself.
 */
using UnityEngine;

public class CollectableController : MonoBehaviour {

    private LevelController lc;
    public int points = 1;
    public int tailAddition = 5;

    // Use this for initialization
    void Start () {
        lc = LevelController.GetInstance ();

    }

    public void GetCollected(){
        var aSrc = GetComponents<AudioSource> () [0];
        // The clip plays on a separate temporary object, so the Destroy below doesn't cut the
        // sound off.
        AudioSource.PlayClipAtPoint (aSrc.clip, transform.position);

        lc.CollectableCollected (this);
        Destroy (gameObject);
    }


}
