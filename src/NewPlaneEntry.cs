using System;

/// <summary>
/// A plane marked new in the plane shop, and whether the player has seen it.
/// </summary>
[Serializable]
public class NewPlaneEntry
{
    public PlaneName name;
    public bool seen;
}
