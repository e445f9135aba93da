using UnityEngine;

/// <summary>
/// Serve a gestire la visione distanza del terreno, visto che in mobile è consigliato avere un valore inferiore per diminuire lo sfarfallio
/// </summary>
public class TerrainDistance : MonoBehaviour
{
    private Terrain terrain;
    private float distance = 500000f;
    /// <summary>
    /// Sets the basemap distance every frame so nothing else can lower it.
    /// </summary>
    private void Awake()
    {
        terrain = transform.GetComponent<Terrain>();
    }
    private void Update()
    {
        terrain.basemapDistance = distance;
    }
}
