using UnityEngine;

public enum EffectEnum
{
    LeftWing, RightWing, LeftTail, RightTail
}

/// <summary>
/// Serializable lets Unity edit and save these pairs in the Inspector.
/// </summary>
[System.Serializable]
public class PlaneEffect
{
    public EffectEnum effectPosition;
        public ParticleSystem effect;
     }
