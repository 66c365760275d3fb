using UnityEngine;

public static class VectorExtensions
{
    /// <summary>
    /// The x and y of the vector, dropping z.
    /// </summary>
    public static Vector2 xy(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }
}
