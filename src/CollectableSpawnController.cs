/*
 * Each frame, decides whether to place a random collectable prefab at a random tagged spawn point,
 * using LevelController's live count and a randomized timer.
 */
using UnityEngine;

public class CollectableSpawnController : MonoBehaviour {


    LevelController lc;
    public int maxCollectables;
    public int minCollectables;
    float nextSpawnTime;
    public GameObject[] colletablePrefabs;
    GameObject[] spawnPoints;

	void Start () {
        lc = LevelController.GetInstance ();
        spawnPoints = GameObject.FindGameObjectsWithTag ("CollectableSpawnPoint");
	}
	
	// Update is called once per frame
	void Update () {
        int numOfCollectablesInGame = lc.numberOfCollectablesInGame;

    


        bool timeToMakeANewPiece = (Time.time > nextSpawnTime);

        //conditions to make new pieces
        if (numOfCollectablesInGame < minCollectables || (timeToMakeANewPiece && numOfCollectablesInGame < maxCollectables)){
            int spawnPointInd = Random.Range(0, spawnPoints.Length);
            int collectableInd = Random.Range(0, colletablePrefabs.Length);
            CollectableSpawnPointController spc = spawnPoints[spawnPointInd].GetComponent<CollectableSpawnPointController>();
            if (spc.SpawnPointEmpty)
            {
            	spc.SpawnNewCollectable(colletablePrefabs[collectableInd]);
                nextSpawnTime = Time.time + Random.value * 5;
            }
        }

        //push back the next spawn while we're at max
        if (numOfCollectablesInGame >= maxCollectables)
        {
            nextSpawnTime = Time.time + Random.value * 5;
        }


	}
}
