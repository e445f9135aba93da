using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Race radar: the destination and the other players around the plane, heading up.
/// </summary>
public class MultiplayerRadarManager : MonoBehaviour
{
    [SerializeField] private Transform destinationMark;
    /// <summary>
    /// Inactive template of a player's mark, copied beside itself for every other player.
    /// </summary>
    [SerializeField] private Image playerMark;
    /// <summary>
    /// Radar units per world unit.
    /// </summary>
    [SerializeField] private float radarScale = 0.1f;

    private Transform destination;
    private Sprite[] colors;
    private Transform plane;
    private List<Transform> players = new List<Transform>();
    private List<Image> marks = new List<Image>();

    public void InitializeRadar(Transform destination, Sprite[] colors)
    {
        this.destination = destination;
        this.colors = colors;
    }

    public void UpdateRadar(Transform plane)
    {
        this.plane = plane;
        destinationMark.localPosition = ToRadar(destination.position);
        for (int i = 0; i < players.Count; i++)
        {
            // A player who left takes his plane with him.
            marks[i].gameObject.SetActive(players[i] != null);
            if (players[i] != null)
            {
                marks[i].transform.localPosition = ToRadar(players[i].position);
            }
        }
    }

    private Vector3 ToRadar(Vector3 position)
    {
        Vector3 offset = Quaternion.Euler(0, -plane.eulerAngles.y, 0) * (position - plane.position);
        return new Vector3(offset.x, offset.z, 0) * radarScale;
    }

    public string GetDistanceToDestination()
    {
        Vector3 offset = destination.position - Singleton<MultiplayerLevelManager>.Instance.planeEngine.transform.position;
        offset.y = 0;
        return GeneralFunctions.GetDistance(offset.magnitude / 1000f) + " " + GeneralFunctions.GetDistanceUnit();
    }

    /// <summary>
    /// Rebuilds the players' marks a second later, once their planes have arrived.
    /// </summary>
    public IEnumerator UpdatePlayers()
    {
        yield return new WaitForSeconds(1);
        for (int i = 0; i < marks.Count; i++)
        {
            Destroy(marks[i].gameObject);
        }
        marks.Clear();
        players.Clear();
        foreach (TransformSync remote in Singleton<MultiplayerLevelManager>.Instance.GetComponentsInChildren<TransformSync>())
        {
            Image mark = Instantiate(playerMark, playerMark.transform.parent);
            mark.gameObject.SetActive(true);
            mark.sprite = colors[int.Parse(remote.name.Substring(remote.name.LastIndexOf('_') + 1))];
            marks.Add(mark);
            players.Add(remote.transform);
        }
    }
}
