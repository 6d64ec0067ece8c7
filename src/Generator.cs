using UnityEngine;

/// <summary>
/// Power store that towers and plugs connected through cables draw on.
/// </summary>
[RequireComponent(typeof(RopeAttachPoint))]
public class Generator : MonoBehaviour
{
    public float power;
}
