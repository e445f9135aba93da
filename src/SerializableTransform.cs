using UnityEngine;

/// <summary>
/// Position, rotation and scale of a transform, in a form JsonUtility can save.
/// </summary>
[System.Serializable]
public class SerializableTransform
{
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale;

    public SerializableTransform(Transform t)
    {
        position = t.position;
        rotation = t.rotation;
        scale = t.localScale;
    }
}
