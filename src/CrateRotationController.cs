using UnityEngine;

public class CrateRotationController : MonoBehaviour {
    public float x_RotationSpeedd = 5;
    public float y_RotationSpeedd = 5;
    public float z_RotationSpeedd = 5;


    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
        // Degrees per second on each axis, scaled by the frame time.
        transform.Rotate(x_RotationSpeedd * Time.deltaTime, y_RotationSpeedd * Time.deltaTime, z_RotationSpeedd * Time.deltaTime);
    }
}
