/*
 * Shows the level's score and the snake's length in two child Text elements, rewriting each only
 * when its value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD_Controller : MonoBehaviour {

    Text scoreTextObject;
    Text lengthTextObject;
    LevelController lc;
    /// <summary>
    /// -1 differs from the starting score of 0 and from any tail count, so the first Update fills
    /// in both texts.
    /// </summary>
    int lastScore = -1;
    int lastLenght = -1;

    // Use this for initialization
    void Start () {
        lc = LevelController.GetInstance ();
        scoreTextObject = transform.FindChild ("Text Score").gameObject.GetComponent<Text> ();
        lengthTextObject = transform.FindChild ("Text Length").gameObject.GetComponent<Text> ();
    }
    
    // Update is called once per frame
    void Update () {

        int curScore = lc.Score;
        int curLenght = lc.NumberOfTailPieces;

        if (curScore != lastScore)
        {
            lastScore = curScore;
            scoreTextObject.text = "SCORE: " + curScore;
        }
        if (curLenght != lastLenght)
        {
            lastLenght = curLenght;
            lengthTextObject.text = "LENGTH: " + curLenght;
        }

    }
}
