/*
 * Drifts a sprite rightwards at a random speed picked once in Awake. Once the sprite has fully
 * passed OutOfStageThreshold and is off screen, it is moved back to the left side.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    public float OutOfStageThreshold = 30.0f;
    public float MinSpeed = 0.1f;
    public float MaxSpeed = 1.0f;

    private float currentSpeed;

    private void Reset()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Awake()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        currentSpeed = Random.Range(MinSpeed, MaxSpeed);
    }

    private void Update()
    {
        Vector3 position = transform.position;
        position.x += currentSpeed * Time.deltaTime;
        transform.position = position;

        Vector2 spriteMinBound = transform.TransformPoint(new Vector2(spriteRenderer.sprite.bounds.min.x, spriteRenderer.sprite.bounds.min.y));
        if (spriteMinBound.x > OutOfStageThreshold && !spriteRenderer.isVisible)
        {
            // Puts the position half the rendered width beyond the left threshold, keeping y and
            // z; for example, threshold 30 and width 4 give x = -32.
            position.x = -(OutOfStageThreshold + (spriteRenderer.bounds.size.x * 0.5f));
            transform.position = position;
        }
    }
}
