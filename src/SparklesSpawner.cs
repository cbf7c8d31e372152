/*
 * Instantiates NumSparkles sparkle copies as children on Awake, and each sparkle positions itself
 * randomly.
 */
using UnityEngine;

public class SparklesSpawner : MonoBehaviour
{
    [SerializeField] private Sparkle prefab;
    public int NumSparkles = 100;

    private void Awake()
    {
        for (int i = 0; i < NumSparkles; ++i)
        {
            Instantiate(prefab, transform);
        }
    }
}
