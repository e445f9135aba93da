using System;

/// <summary>
/// An owned plane with its look; also sent to the other players of a race.
/// </summary>
[Serializable]
public class MyPlane
{
    public PlaneName name;
    public UpgradeVisual upgradeVisual;

    public MyPlane(PlaneName name, UpgradeVisual upgradeVisual)
    {
        this.name = name;
        this.upgradeVisual = upgradeVisual;
    }
}
