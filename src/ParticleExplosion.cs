/*
 * Fades a sprite in and then out in fixed-timestep steps scaled by speed, changing only the
 * colour's alpha and keeping its RGB. After each enable, alpha rises until it reaches 1, then
 * _fadedIn switches to lowering it until it is at or below 0.
 */
using UnityEngine;

public class ParticleExplosion : MonoBehaviour
{
    public float speed = 1.0f;

    private bool _fadedIn;
    private SpriteRenderer _spriteRenderer;
    private float _alpha;

    // Use this for initialization
    void Start ()
    {
        _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
	    _spriteRenderer.color = new Color(_spriteRenderer.color.r,
	        _spriteRenderer.color.g, 
	        _spriteRenderer.color.b, 
            _alpha);
	}
	
    /// <summary>
    /// Runs before Start and again on every re-enable, so each activation restarts the fade from
    /// fully transparent.
    /// </summary>
    void OnEnable()
    {
        _alpha = 0.0f;
        _fadedIn = false;
    }

	// Update is called once per frame
	void FixedUpdate ()
	{
	    if (!_fadedIn)
	    {
	        if (_alpha < 1.0f)
	        {
                // With speed 1, alpha reaches full opacity in about ten steps; the fade out at
                // 0.015 per step takes about 67.
                _alpha += 0.1f * speed;
	            _spriteRenderer.color = new Color(_spriteRenderer.color.r,
	                _spriteRenderer.color.g,
	                _spriteRenderer.color.b,
	                _alpha);
	        }
	        else
	        {
	            _fadedIn = true;
	        }
	    }
	    else if (_alpha > 0.0f)
	    {
	        _alpha -= 0.015f * speed;
	        _spriteRenderer.color = new Color(_spriteRenderer.color.r,
	            _spriteRenderer.color.g,
	            _spriteRenderer.color.b,
	            _alpha);
	    }
	}
}
