/*
 * Saved collider: a copied transform, the prefab name, and the center and size vectors.
 */
using UnityEngine;
[System.Serializable]
public class SerializableCollider
{
    public SerializableTransform transform;
    public string prefabName;
    public Vector3 center;
    public Vector3 size;

    /// <summary>
    /// Keeps center and size as given; only the transform is converted.
    /// </summary>
    public SerializableCollider(Transform transform, string prefabName, Vector3 center, Vector3 size)
    {
        this.transform = new SerializableTransform(transform);
        this.prefabName = prefabName;
        this.center = center;
        this.size = size;
    }
}
