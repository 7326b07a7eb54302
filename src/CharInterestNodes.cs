using UnityEngine;

/// <summary>
/// A place walkers go. A walker claims it on the way there and frees it when it moves on.
/// </summary>
public class CharInterestNodes : MonoBehaviour
{
    public bool isAvailable = true;
    public bool isBeingWalkedTowards;
    [SerializeField] float waitDuration = 5f;

    public void SetUnavailable()
    {
        isAvailable = false;
    }

    public void SetAvailable()
    {
        isAvailable = true;
        isBeingWalkedTowards = false;
    }

    /// <summary>
    /// How long a walker waits here.
    /// </summary>
    public float retunDur()
    {
        return waitDuration;
    }
}
