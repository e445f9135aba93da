/*
 * Every 0.3 seconds of frame time, checks whether the multiplayer plane lies within 2 units of
 * this object; the first time it does, stops the plane, raises level complete and stops checking.
 */
using UnityEngine;

public class MultiplayerCompleteMissionPoint : MonoBehaviour {

    float time;
    const float checkTime = 0.3f;
    bool check = true;

    void Update()
    {
        if (check)
        {
            time += Time.deltaTime;
            if(time > checkTime)
            {
                if (PlaneIsInPoint())
                {
                    Singleton<MultiplayerLevelManager>.Instance.planeEngine.StopPlane();
                    LevelManager.TriggerLevelCompleteEvent();
                    check = false;
                }
                else
                {
                    time = 0;
                }
            }
        }
    }

    bool PlaneIsInPoint()
    {
        // A plane position of exactly zero always counts as outside, even when this point sits at
        // the origin.
        if(Singleton<MultiplayerLevelManager>.Instance.GetPlaneLocalPosition() == Vector3.zero)
        {
            return false;
        }
        float d = Vector3.Distance(transform.position, Singleton<MultiplayerLevelManager>.Instance.GetPlaneLocalPosition());
        if (d <= 2f)
        {
            return true;
        }
        return false;
    }
}
