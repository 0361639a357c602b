/*
 * Pulses the object's local scale around 1 on the chosen axes with a sine wave, setting z to 1
 * every frame.
 */
using UnityEngine;

public class ScaleShake : MonoBehaviour
{
    public int speed = 50;
    public float amount = 0.01f;

    public bool xShake;
    public bool yShake;

    // Update is called once per frame
    void Update()
    {
        // Example: amount 0.01 keeps size between 0.99 and 1.01, and speed 50 radians per second
        // gives a period of about 0.13 seconds.
        var size = (Mathf.Sin(Time.time * speed) * amount) + 1;

        if (xShake)
        {
            if (yShake)
            {
                gameObject.transform.localScale = new Vector3(size, size, 1);
            }
            else
            {
                gameObject.transform.localScale = new Vector3(size, transform.localScale.y, 1);
            }
        }
        else
        {
            if (yShake)
            {
                if (xShake)
                {
                    gameObject.transform.localScale = new Vector3(size, size, 1);
                }
                else
                {
                    // Only y pulses here while x keeps its current value; with neither flag set,
                    // the scale is left unchanged.
                    gameObject.transform.localScale = new Vector3(transform.localScale.x, size, 1);
                }
            }
        }
    }
}
