/*
 * Spins its object every frame about its local axes at the given degrees per second, 40 about Y by
 * default.
 */
using UnityEngine;

public class OrbitController : MonoBehaviour {

    public float x_RotationSpeed;
    public float y_RotationSpeed = 40;
    public float z_RotationSpeed;

    void Update () {
        transform.Rotate(x_RotationSpeed * Time.deltaTime, y_RotationSpeed * Time.deltaTime, z_RotationSpeed * Time.deltaTime);
	}
}
