using UnityEngine;
using System.Collections.Generic;

public class SnakeTailController : MonoBehaviour {
    private LevelController lc;

    // Prefab of tail piece
    GameObject tailPreFab;

    decimal distanceTraveled = 0;

    // Spacing between tail pieces
    public float tailRecordSpacing = 0.5f;
    public float tailSpacing = 1.0f;

    // How many tail pieces to add an start
    public int startingTailPieces = 10;
    // how many pieces to add when new pieces are being added over increading time
    public int tailPiecesGrowAmout = 5;

    List<GameObject> tailPieceList = new List<GameObject>();

    float tailLength = 0;
    decimal lastTailDistanceTraveled = 0;
    int numberOfTailPiecesToAdd = 0;

    GameObject tailSoundObject;
    AudioSource tailAudioSource;


    /* There can only be sooo many tail pieces on the body
     * and the pieces are evenly spaced. That means that we can
     * just interpolate the correct spot to the nearby recorded points
     * on the snake tail
     */

    CircularBuffer<TailMarker> tailMarkerCircularBuffer = new CircularBuffer<TailMarker> (20000);

    void Start () {
        lc = LevelController.GetInstance ();

        tailSoundObject = transform.parent.FindChild ("Tail Sound").gameObject;
        tailAudioSource = tailSoundObject.GetComponent<AudioSource> ();

        tailPreFab = lc.snakeTailPrefab;

        // A far seed marker 10000 units behind gives the tail track to lie on before any real
        // movement is recorded. The head marker goes in twice, as after each recording, so the
        // first recording measures from the head and not from the seed.
        tailMarkerCircularBuffer.Add (new TailMarker (transform.position - transform.forward * 10000, transform.up, 10000));
        tailMarkerCircularBuffer.Add (new TailMarker (transform.position, transform.up, 0));
        tailMarkerCircularBuffer.Add (new TailMarker (transform.position, transform.up, 0));

        // Add the initial tail pieces
        for(int i = 0; i < startingTailPieces; i++)
        {
            var t = (GameObject)Instantiate(tailPreFab);
            tailPieceList.Add(t);
            t.transform.parent = transform.parent; //parent it to the level parent, not the snake head controller
        }
    }

    void FixedUpdate ()
    {
        // Recording in FixedUpdate matches the physics movement steps.
        RecordTail ();
    }

    void Update(){
        HandleNewTailPieceAddition ();

        UpdateAllBodyParts ();
    }

    public decimal DistanceTraveled
    {
        get
        {
            return distanceTraveled;
        }
    }

    public bool HasTraveledPast(decimal prevDistanceTraveled){
        var dx = distanceTraveled - prevDistanceTraveled;
        // Counts as passed only once the whole tail plus two spacings has gone by since the
        // reference distance.
        return (float)dx > tailLength + 2 * tailSpacing;
    }

    public int NumberOfTailPieces
    {
        get
        {
            return tailPieceList.Count;
        }
    }
    /*
	 * Records the tail signal at a given precision 
	 * (and distance accumulated) that the tail spacing 
	 * determines for snake body placement
	 */
    void RecordTail (){

        // Record the last point on the tail
        tailMarkerCircularBuffer [ 0] = new TailMarker (
            transform.position,
            transform.up,
            0
        );

        // find the distance between the last tail recording
        var dx = (tailMarkerCircularBuffer[0].position - tailMarkerCircularBuffer[1].position).magnitude;

        // save that distance on the last tail recording
        tailMarkerCircularBuffer[1].length = dx;

        // If the distance is longer or the same as the desired precision
        // For the record
        if (dx > tailRecordSpacing) {

            // Record the tail position
            // Record the distance traveled so we know whats going on when from one recording to the next
            tailMarkerCircularBuffer.Add (new TailMarker (
                transform.position,
                transform.up,
                0
            ));
            // Distance only grows in whole recorded segments, each longer than tailRecordSpacing.
            distanceTraveled += (decimal)dx;
        }

    }


    // Adds a single tail piece
    public void AddTailPiece(){
        AddTailPieces (1);
    }

    public void AddTailPieces(int numberToAdd){
        
        // When nothing is queued, the reference resets so the first new piece appears after the
        // snake moves about one spacing.
        if (numberOfTailPiecesToAdd <= 0) {
            // This should add the piece right after the snake head
            lastTailDistanceTraveled = DistanceTraveled - (decimal)tailLength + (decimal)tailSpacing;
            numberOfTailPiecesToAdd = 0;
       }
        numberOfTailPiecesToAdd += numberToAdd;
    }

    void HandleNewTailPieceAddition()
    {

        // At most one piece per frame, and only once the snake has moved past the reference
        // distance; the reference is never advanced here.
        if (DistanceTraveled - (decimal)tailLength> lastTailDistanceTraveled && numberOfTailPiecesToAdd > 0) {
            // Make a new tail piece and add it to the collection
            var t = (GameObject)Instantiate(tailPreFab);
            tailPieceList.Add(t);
            t.transform.parent = transform.parent; //parent it to the level parent, not the snake head controller

            numberOfTailPiecesToAdd--;
        }
    }

    void UpdateAllBodyParts(){
        // This is a squared distance; any real value replaces it.
        float closestDistance = 9999999.0f;
        bool collisionDisabledOn = true;

        // Start at the head and move toward the tail
        int ind = 0;
        // index of tail pieces
        int tpInd = 0;
        // current distance 
        float distance = 0;
        // starting distance for the current tail marker section
        float lastLength = 0; 
        // the current tail marker section length
        // Set it to the legnth of the start of the first segment
        float curLength = tailMarkerCircularBuffer [0].length;
       
        var lastPos = tailMarkerCircularBuffer[0].position;
        foreach (var t in tailPieceList) {
            tpInd++;
            distance += tailSpacing;

            // Check to make sure that we are in the right range of tailMarkers
            // we don't always have to check all ranges 
            // (think test with a cylindrical head that the tail snake rolls around on and how that isn't an issue)
            Vector3 up;
            // Walks outward through the marker segments until the one containing this piece's
            // distance along the body; it relies on the seed marker being long enough.
            while (curLength < distance) {
                lastLength = curLength;
               curLength += tailMarkerCircularBuffer[++ind].length;
            }

            // Figure out the t value
            float diff = distance - lastLength;
            // This gives the fraction into the segment; for example, a distance of 1.3 in a 0.5
            // segment starting at 1.0 gives 0.6.
            float tVal = diff / tailMarkerCircularBuffer[ind].length;


            // Set which tail markers we are in between
            Vector3 startPos = tailMarkerCircularBuffer[ind - 1].position;
            Vector3 endPos = tailMarkerCircularBuffer[ind].position;

            // interpolate to the correct spot
            t.transform.position = Vector3.Lerp (startPos, endPos, tVal);

            up = Vector3.Lerp (
                tailMarkerCircularBuffer [ind - 1].up,
                tailMarkerCircularBuffer [ind].up,
                tVal
            );

            // Look toward the last tail piece or the snakeHeadController
            t.transform.LookAt (lastPos, up);
            lastPos = t.transform.position;
       
            var dx = (transform.position - t.transform.position).sqrMagnitude;
            // A sqrMagnitude under 9 means within 3 units; the first four pieces never collide, so
            // the head does not hit its own neck.
            t.GetComponent<SphereCollider>().enabled = dx < 9 && tpInd > 4;
            // The tail sound follows the nearest piece beyond the tenth and is muted when no such
            // piece exists.
            if (dx < closestDistance && tpInd > 10) {
                // If a new closest collision lock it in
                tailSoundObject.transform.position = t.transform.position;
                closestDistance = dx;
                collisionDisabledOn = false;
            }
        }

        // Used next frame by HasTraveledPast and by the growth checks, so it lags the current tail
        // by one frame.
        tailLength = distance;

        tailAudioSource.mute = collisionDisabledOn;
	}

    void DebugDrawTailRecording ()
    {	
        for (int i = 1; i < tailMarkerCircularBuffer.Length; i++) {
            Debug.DrawLine (tailMarkerCircularBuffer [i - 1].position, tailMarkerCircularBuffer [i].position);
        }
    }


}

/// <summary>
/// Markers are ordered from newest to oldest; length is the distance to the next newer marker.
/// </summary>
public class TailMarker
{
    public Vector3 position, up;
    public float length;
    public TailMarker(Vector3 position, Vector3 up, float length)
    {
        this.position = position;
        this.up = up;
        this.length = length;
    }
}
