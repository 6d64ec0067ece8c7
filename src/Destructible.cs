using UnityEngine;

/// <summary>
/// Marks a cable segment that was paid for.
/// </summary>
public class Destructible : MonoBehaviour
{
}
