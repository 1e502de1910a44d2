/*
 * Spawns the snake head model under this object and reports a self-collision to the level whenever
 * its trigger touches a tail piece.
 */
using UnityEngine;

public class SnakeController : MonoBehaviour {

    LevelController lc;

    GameObject snakeHeadGameObject;
    MeshRenderer snakeHeadMeshRenderer;
    // Use this for initialization
    void Start () {

        lc = LevelController.GetInstance ();

        snakeHeadGameObject = (GameObject)Instantiate (lc.snakeHeadPrefab);
        snakeHeadGameObject.transform.parent = transform;
        snakeHeadGameObject.transform.position = transform.position;
        snakeHeadMeshRenderer = snakeHeadGameObject.GetComponent<MeshRenderer> ();
    }
    
    // Update is called once per frame
    void Update () {
        // The head mesh is hidden only in SnakeAlive, when the camera is attached to the head; in
        // every other state it is shown.
        snakeHeadMeshRenderer.enabled = (lc.GameState != LevelController.GameStates.SnakeAlive);
	}


    void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("TailPiece"))
        {
            lc.SnakeHasSelfCollided();
        }
    }
}
