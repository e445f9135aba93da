// Stand-in for the PIDI planar reflection component: draws nothing.
public class PIDI_PlanarReflection : UnityEngine.Behaviour
{
}
