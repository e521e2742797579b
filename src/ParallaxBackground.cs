/*
 * Offsets this object from its starting x and y by a fifth of the main camera's position each
 * frame, keeping its z.
 */
using UnityEngine;

public class ParallaxBackground : MonoBehaviour 
{
    Vector3 defaultPosition;
    float parallaxAmount = .2f;

    // Use this for initialization
    void Start () 
    {
        defaultPosition = transform.position;
    }
    
    // Update is called once per frame
    void Update () 
    {
        // For example, with the camera at x 10 the background sits 2 units right of its start.
        transform.position =
            new Vector3(defaultPosition.x + (Camera.main.transform.position.x * parallaxAmount), 
                        defaultPosition.y + (Camera.main.transform.position.y * parallaxAmount),
                        defaultPosition.z);
    }
}
