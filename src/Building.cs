/*
 * Saved building or prop: its transform copied into a SerializableTransform, plus the prefab name.
 */
using UnityEngine;
[System.Serializable]
public class Building
{
    public SerializableTransform transform;
    public string prefabName;

    public Building(Transform transform, string prefabName)
    {
        this.transform = new SerializableTransform(transform);
        this.prefabName = prefabName;
    }
}
