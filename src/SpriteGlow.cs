/*
 * Passes the sprite's texture, the glow colour and both intensities to the renderer's material
 * once, at start, and the property names must match the shader's. Reading material gives this
 * renderer its own copy, so these values don't reach other sprites.
 */
using UnityEngine;

public class SpriteGlow : MonoBehaviour {
  
    public Color glowColor = Color.white;
  
    [Range(0f, 10f)]
    public float innerIntensity = 0.2f;
    [Range(0f, 10f)]
    public float outerIntensity = 6f;
  
    private void Start() {
        if (gameObject.GetComponent<SpriteRenderer>() != null) {
            gameObject.GetComponent<SpriteRenderer>().material.SetTexture("_GlowMap", gameObject.GetComponent<SpriteRenderer>().sprite.texture);
            gameObject.GetComponent<SpriteRenderer>().material.SetColor("_GlowColor", glowColor);
            gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Inner", innerIntensity);
            gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Outter", outerIntensity);
        }
    }
}
