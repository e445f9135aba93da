/// <summary>
/// A garage camera place on the circle around the plane: angle in degrees, height and radius.
/// </summary>
[System.Serializable]
public class CircleCameraValue
{
    public float angle;
    public float height;
    public float radius;
}
