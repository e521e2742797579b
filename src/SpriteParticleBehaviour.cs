/*
 * A single sprite particle that fades, scales and can turn along its velocity over a fixed life,
 * then destroys itself. Start schedules the destroy, caches the renderer and rigidbody, and runs
 * FixedUpdate once so the first frame is already styled. FixedUpdate drives colour, glow and scale
 * from the fraction of life used, Turbulence adds random pushes, and LateUpdate carries the
 * particle along with a moving parent in local simulation space.
 */
using UnityEngine;

public class SpriteParticleBehaviour : MonoBehaviour {
    public SimulationSpace simulationSpace;
    
    // General
    public float life = 0;
    public Gradient colorOverLife;
    public AnimationCurve scaleOverLife;
  
    // Color
    public Color color;
  
    // Movement
    public float turbulenceForce;
    public float turbulenceSpeed;
    public bool forward;
    public float particleRotationOffset;
    public float particleScale;
  
    // Parent simulation space
    public Rigidbody2D parentRigidbody;
    private float startTime;
    private Vector3 previousParentPosition;
    private bool positionSet;
  
    // Components
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rigidbody;
  
    void Start() {
        this.startTime = Time.time;
    
        Object.Destroy(this.gameObject, life);
    
        this.spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        this.rigidbody = this.gameObject.GetComponent<Rigidbody2D>();
    
        this.FixedUpdate();
    
        if (this.turbulenceForce != 0 && this.turbulenceSpeed != 0) {
            // Runs turbulenceSpeed times per second, so 4 gives every 0.25 seconds. Both values
            // must be nonzero, which also avoids dividing by zero.
            InvokeRepeating("Turbulence", 0.0f, (1.0f/this.turbulenceSpeed));
        }
    }

    void FixedUpdate() {
        // The fraction of life used is 0 at start and 1 at expiry, so 0.5 seconds into a 2 second
        // life gives 0.25.
        var progress = (Time.time - this.startTime) / this.life;

        this.spriteRenderer.color = this.color * this.colorOverLife.Evaluate(progress);
        this.spriteRenderer.material.SetColor("_Color", this.spriteRenderer.color);
        // The glow multiplier is white with the particle's current alpha, so the glow fades with
        // the sprite.
        this.spriteRenderer.material.SetColor("_GlowColorMult", new Color(1, 1, 1, this.spriteRenderer.color.a));
    
        this.transform.localScale = new Vector3(this.scaleOverLife.Evaluate(progress) * this.particleScale, this.scaleOverLife.Evaluate(progress) * this.particleScale, 1);
    
        if (this.forward) {
            var particleDirection = this.rigidbody.velocity;
            float angle = Mathf.Atan2(particleDirection.y, particleDirection.x);
            float angleInDegrees = angle * (180 / Mathf.PI);
            // Atan2 measures from the x axis, and subtracting 90 degrees points the sprite's up
            // axis along the velocity.
            angleInDegrees -= 90;
            
            angleInDegrees += this.particleRotationOffset;
            
            // In FixedUpdate, deltaTime is the fixed step, so with a step of 0.02 the rotation
            // moves 40% of the way each step.
            this.gameObject.transform.localRotation = Quaternion.Lerp(this.gameObject.transform.localRotation, Quaternion.Euler(0, 0, angleInDegrees), Time.deltaTime * 20);
        }
    }
  
    void LateUpdate() {
        if (this.simulationSpace == SimulationSpace.Local) {
            if (this.parentRigidbody != null) {
                if (this.parentRigidbody.velocity.magnitude > 0) {
                    // The first moving frame only records the parent's position. After that, the
                    // particle is shifted by how far the parent moved since the last recorded
                    // frame.
                    if (this.positionSet) {
                        var parentMovementVector = this.transform.parent.position - this.previousParentPosition;
                        transform.position += parentMovementVector;
                    }
          
                    this.previousParentPosition = this.transform.parent.position;
                    this.positionSet = true;
                }
            }
        }
    }

    void Turbulence() {
        Vector2 turbulence2DForce = Random.insideUnitCircle.normalized;
        Vector3 turbulence3DForce = new Vector3(turbulence2DForce.x, turbulence2DForce.y, 0);
      
        this.rigidbody.AddForce(turbulence3DForce * this.turbulenceForce);
    }

    private void OnDestroy() {
        if (this.spriteRenderer != null && this.spriteRenderer.material != null) {
            // Reading material created an instance for this renderer, and that instance is
            // destroyed here along with the particle.
            Object.Destroy(this.spriteRenderer.material);
        }
    }

    /// <summary>
    /// Local makes LateUpdate follow the parent rigidbody's movement, while World leaves particles
    /// where they are.
    /// </summary>
    public enum SimulationSpace {
        Local = 0,
        World = 1
    }
}
