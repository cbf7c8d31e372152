using System.Collections.Generic;
using UnityEngine;

public static class YExtensionMethods
{
    public static void Destroy(this GameObject gameObject)
    {
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Destroys the whole GameObject the component sits on, not only the component.
    /// </summary>
    public static void Destroy(this Component component)
    {
        Object.Destroy(component.gameObject);
    }

    /// <summary>
    /// Shuffles in place with UnityEngine.Random, so a seeded Random gives the same order.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    public static Vector2 XY(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static bool IsZero(this Vector2 vector)
    {
        return vector.x == 0.0f && vector.y == 0.0f;
    }
}
