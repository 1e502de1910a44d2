/*
 * Steers and drives the snake head's Rigidbody in FixedUpdate, only while the level is in
 * SnakeAlive; in any other state it zeroes both velocities. Steering turns the transform about an
 * axis built from a touch drag or from keyboard axes. Forward speed is minSpeed times the level's
 * speed boost, and the boost also scales the turn rate.
 */
using UnityEngine;

public class SnakeMovementController : MonoBehaviour {

    Rigidbody rb;
    LevelController lc;
    public float maxTurnVelocityDegPerSec = 90;
    public float maxSpeed = 12;
    public float minSpeed = 4;
    float speed;

    Vector2 lastTouchPosition;
    Vector3 rotationAxis = Vector3.zero;
    int fingerId = -1;
    float maxPixelTouchDistance;

    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody> ();
        lc = LevelController.GetInstance ();

        // A drag of 30% of the shorter screen side gives the full turn rate; e.g. on a 1080x1920
        // screen that is 324 pixels.
        maxPixelTouchDistance = Mathf.Min (Screen.height, Screen.width) * 0.3f;
        speed = minSpeed;
    }

    void FixedUpdate(){
        if (lc.GameState == LevelController.GameStates.SnakeAlive) {
            HandleSteeringInput ();
            Move ();
        } else {
            rb.angularVelocity = Vector3.zero;
            rb.velocity = Vector3.zero;
        }
    }

    void HandleSteeringInput(){
        switch (Application.platform) 
        {
            case RuntimePlatform.IPhonePlayer:
                bool touchFound = false;
                foreach (Touch touch in Input.touches) {
                    if (fingerId == touch.fingerId) {
                        touchFound = true;
                        // The drag is measured from where the tracked finger first went down, not
                        // from the previous frame, so holding a drag keeps turning; Y is flipped
                        // so that dragging up and down pitches the snake.
                        Vector2 touchDelta = touch.position - lastTouchPosition;
                        touchDelta.y *= -1;
                        touchDelta = touchDelta / maxPixelTouchDistance;
                        if (touchDelta.magnitude > 1)
                            touchDelta.Normalize ();
                        // Horizontal drag turns about the local up axis and vertical drag about
                        // local right; the vector's length is the turn rate in degrees per second,
                        // e.g. a drag of half of maxPixelTouchDistance gives 45.
                        Vector3 newRotationAxis = new Vector3 (touchDelta.y, touchDelta.x, 0);
                        newRotationAxis = transform.rotation * newRotationAxis;
                        newRotationAxis *= maxTurnVelocityDegPerSec;
                        rotationAxis = newRotationAxis;
                    }
                }
                // With no tracked finger, the first touch becomes the new steering finger and its
                // start point. Meanwhile the turn eases out, losing 60 degrees per second each
                // second, instead of stopping at once.
                if (!touchFound) {
                    if (Input.touchCount > 0) {
                        var touch = Input.GetTouch (0);
                        fingerId = touch.fingerId;
                        lastTouchPosition = touch.position;
                    }else{
                        fingerId = -1;
                    }
                    float stoppingDeg = 60;
                    if (rotationAxis.magnitude > stoppingDeg * Time.fixedDeltaTime) {
                        rotationAxis -= rotationAxis.normalized * stoppingDeg * Time.fixedDeltaTime;
                    } else {
                        rotationAxis = Vector3.zero;
                    }
                }
                transform.RotateAround (transform.position, rotationAxis, rotationAxis.magnitude * Time.fixedDeltaTime * lc.SpeedBoostRatio);
            break;
        default:
                // Keyboard axes map like the touch drag, with the vertical axis negated in place
                // of flipped screen Y; the turn follows the axes directly, without the touch
                // branch's easing.
                var inputXY = new Vector2 (Input.GetAxis ("Horizontal"), -Input.GetAxis ("Vertical"));
                if (inputXY.magnitude > 1)
                    inputXY.Normalize ();
                var newRotationAxisKM =  new Vector3 (inputXY.y, inputXY.x);
                newRotationAxisKM *= maxTurnVelocityDegPerSec;
                newRotationAxisKM = transform.rotation * newRotationAxisKM;        
                rotationAxis = newRotationAxisKM;
                transform.RotateAround (transform.position, rotationAxis, rotationAxis.magnitude * Time.fixedDeltaTime * lc.SpeedBoostRatio);
            break;
        }

    }

    void Move()
    {
        rb.velocity = transform.forward * speed * lc.SpeedBoostRatio;
    }
}
