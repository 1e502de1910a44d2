using UnityEngine;

public class CollectableSpawnPointController : MonoBehaviour {

    LevelController lc;

    /// <summary>
    /// Starts far in the past so every point counts as already passed before the snake first
    /// touches it.
    /// </summary>
    decimal snakeDistanceTraveled = -999999999999m;
    public int spawnPriority;
    private GameObject collectable;

    // Use this for initialization
    void Start () {

        lc = LevelController.GetInstance ();
    }

    /// <summary>
    /// A point accepts a new piece only when it is vacant and the whole tail has moved past it
    /// since the head last touched it.
    /// </summary>
    public bool SpawnPointEmpty{
        get{
            // if we have a collectable already
            if (collectable != null)
                return false;
            // if snake hasn't already come by
            if (!lc.SnakeHasTraveledPast(snakeDistanceTraveled))
                return false;

            return true;
        }
    }

    public GameObject SpawnNewCollectable(GameObject collectablePrefab){
        if (SpawnPointEmpty) {
            // The spawn-point count is raised here and lowered in OnTriggerEnter, so the two must
            // stay paired.
            collectable = (GameObject)Instantiate (collectablePrefab);
            collectable.transform.SetParent (transform);
            collectable.transform.position = transform.position;
            lc.numberOfCollectablesInGame++;
            return collectable;
        }

        return null;
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("SnakeHeadController"))
        {
            // we store the distance traveled for refence so next time the snake passes by we know to respawn
            snakeDistanceTraveled = lc.SnakeDistanceTraveled;

            if (collectable != null)
            {
                // The count is lowered before GetCollected destroys the piece.
                lc.numberOfCollectablesInGame--;
                collectable.GetComponent<CollectableController>().GetCollected();
                collectable = null;
            }
        }
    }
}
