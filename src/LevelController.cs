/*
 * Central game state that other components fetch through GetInstance, reading score, speed boost,
 * tail length and travel distance from it. Each frame it reads start/restart input, then applies
 * any requested state change, moving the main camera onto the snake head or the satellite. The
 * GameState setter only records the next state, and UpdateStateMachine applies it on the following
 * Update. Collecting a pickup grows the tail, adds score and raises a speed boost that decays back
 * toward 1.
 */
using UnityEngine;

public class LevelController : MonoBehaviour {

    /// <summary>
    /// The spawn points keep this in step, adding one on spawn and removing one on pickup; the
    /// spawner reads it to respect its min and max.
    /// </summary>
    public int numberOfCollectablesInGame;

    public  enum GameStates {
        StartWaiting,
        SnakeStarting,
        SnakeAlive,
        SnakeDying,
        SnakeDead,
        Satellite
    };
    private GameStates gameState = GameStates.StartWaiting;
    private GameStates nextGameState;
    public GameObject snakeHeadPrefab;
    public GameObject snakeTailPrefab;

    private GameObject mainCamera;
    private GameObject snakeHeadController;
    private GameObject satellite;
    SnakeTailController snakeTailController;

    /// <summary>
    /// The tag lookup runs on every call, so callers store the result in their Start; if no object
    /// carries the tag, GetComponent is called on null and throws.
    /// </summary>
    public static LevelController GetInstance(){
        return GameObject.FindGameObjectWithTag ("Level Controller").GetComponent<LevelController> ();
    }

	/// <summary>
	/// Awake runs before any Start, so these references exist before other components query the
	/// controller. The snake head must already be in the scene with a SnakeTailController.
	/// </summary>
	void Awake (){
        snakeHeadController = GameObject.FindGameObjectWithTag("SnakeHeadController");
        satellite = GameObject.FindGameObjectWithTag ("Satellite");
        snakeTailController = snakeHeadController.GetComponent<SnakeTailController>();
        mainCamera = GameObject.FindWithTag("MainCamera");
    }

    // Use this for initialization
    void Start () {

    }
	
    int score;
    int multiplier = 1;
    // Update is called once per frame
    void Update () {
        HandleInputs ();

        UpdateStateMachine ();

        // The boost decays exponentially toward 1, at half the excess per second; e.g. at 2.0 with
        // deltaTime 0.02 it drops by 1 × 0.5 × 0.02 = 0.01, to 1.99.
        speedBoostRatio -= (speedBoostRatio - 1) * 0.5f * Time.deltaTime;
	}


    void UpdateStateMachine()
    {
        // This loops because entering a state can request another one: SnakeStarting immediately
        // requests SnakeAlive, and the next pass applies it in the same frame.
        while (nextGameState != gameState) {
            gameState = nextGameState;

            switch (nextGameState){
                case GameStates.SnakeStarting:
                    GameState = GameStates.SnakeAlive;
                    // Attach the camera to the head of the snake, follow behind
                    mainCamera.transform.parent = snakeHeadController.transform;
                    mainCamera.transform.position = snakeHeadController.transform.position;
                    mainCamera.transform.rotation = snakeHeadController.transform.rotation;
                    break;
                case GameStates.SnakeAlive:
                    break;
                case GameStates.Satellite:
                    mainCamera.transform.parent = satellite.transform;
                    mainCamera.transform.position = satellite.transform.position;
                    mainCamera.transform.rotation = satellite.transform.rotation;
                    break;
            }
        }
    }

    /// <summary>
    /// Becomes true once no finger touches the screen; double taps are acted on only while it is
    /// true.
    /// </summary>
    bool tempCanTouch;
    void HandleInputs()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            foreach (var touch in Input.touches) { 
                if (touch.tapCount >= 2 && tempCanTouch) // correctly detects Double tap
                {
                    switch (gameState){
                        case GameStates.StartWaiting:
                            GameState = GameStates.SnakeStarting;
                            break;
                        case GameStates.Satellite:
                            Application.LoadLevel(Application.loadedLevel); // restart the game
                            break;
                    }
                }
            }

            if (Input.touchCount <= 0)
            {
                tempCanTouch = true;
            }
        }
        else
        {
            // Off iPhone, the Jump button does what a double tap does: from StartWaiting it starts
            // the snake, and from Satellite it reloads the current scene.
            if(Input.GetButtonDown("Jump"))
            {
                switch (gameState){
                    case GameStates.StartWaiting:
                        GameState = GameStates.SnakeStarting;
                        break;
                    case GameStates.Satellite:
                        Application.LoadLevel(Application.loadedLevel); // restart the game
                        break;
                }
            }
        }
    }

    float speedBoostRatio = 1;
    public int Score
    {
        get{
            return score;
        }
    }
    public float SpeedBoostRatio
    {
        get
        {
            return speedBoostRatio;
        }
    }

    public int NumberOfTailPieces
    {

        get
        {
            return snakeTailController.NumberOfTailPieces;
        }
    }

    // Sets the state
    public GameStates GameState
    {
        get
        {
            return gameState;
        }
        set
        {
            nextGameState = value; 
        }
    }

    public void SnakeHasSelfCollided()
    {
        GameState = GameStates.Satellite;
    }


    public  decimal SnakeDistanceTraveled
    {
        get{
            return snakeTailController.DistanceTraveled;
        }
    }

    public bool SnakeHasTraveledPast(decimal prevDistanceTraveled)
    {
        return snakeTailController.HasTraveledPast (prevDistanceTraveled);
    }


   
    public void CollectableCollected(CollectableController collectableController)
    {

        var pointsValue = collectableController.points;
        var tailAddition = collectableController.tailAddition;
        snakeTailController.AddTailPieces (tailAddition);

        score += pointsValue * multiplier;
        // Each pickup adds 0.2 to the boost, which Update then decays; the score is multiplied by
        // multiplier, which nothing here changes from 1.
        speedBoostRatio += 0.2f;
    }

}
