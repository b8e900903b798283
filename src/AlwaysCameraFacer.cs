using UnityEngine;
public class AlwaysCameraFacer : MonoBehaviour
{
    void Start() { }

    /// <summary>
    /// Rotates only direct children; Camera.main requires a camera tagged MainCamera.
    /// </summary>
    void Update()
    {
        // code to guarantee the object will always look towards the camera
        foreach (Transform trans in transform)
        {
            trans.LookAt(Camera.main.transform.position);
        }
    }
}
