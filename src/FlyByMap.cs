/*
 * Moves its object right and down for 1401 fixed steps, then back the same way, and repeats.
 */
using UnityEngine;

public class FlyByMap : MonoBehaviour
{
    string direction = "right";
    int count;
    int end = 1400;
    float movement = 0.04f;

    void FixedUpdate()
    {
        if (direction == "right")
        {
            // Each step shifts x by 0.04 and y by -0.02, so one leg covers 56.04 by -28.02 units.
            transform.position += new Vector3(movement, -movement/2f, 0f);
            count++;
            if (count > end)
            {
                direction = "left";
                count = 0;
            }
        }
        else
        {
            transform.position -= new Vector3(movement, -movement/2f, 0f);
            count++;
            if (count > end)
            {
                direction = "right";
                count = 0;
            }
        }
    }
}
