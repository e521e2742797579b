/*
 * After a delay, fades a sprite in a straight line from its starting alpha to transparent, then
 * destroys its GameObject.
 */
using UnityEngine;

public class FadeOutSprite : MonoBehaviour
{
    public float delay;
    public float life = 5.0f;
    private float startTime;
    private float startOpacity = 1.0f;
    private float opacity = 1.0f;

    private SpriteRenderer spriteRenderer;

    // Use this for initialization
    void Start()
    {
        startTime = Time.time;
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        startOpacity = spriteRenderer.color.a;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= startTime + delay)
        {
            // Example: start alpha 1, life 5, delay 1 gives opacity 0.5 at 3.5 s after Start and 0
            // at 6 s; a start alpha of 0.5 reaches 0 after 2.5 s of fading.
            opacity = startOpacity - ((Time.time - delay - startTime)/life);
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, opacity);
            if (opacity <= 0.0f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
