using UnityEngine;

/// <summary>
/// A konpeito pip. It follows targetPos while not Disabled; once landed (Colliding) the witch picks
/// it up by coming within reach.
/// </summary>
public class LegoPip : MonoBehaviour
{
    public enum PipState
    {
        Disabled, Moving, Colliding
    }

    public PipState currentState;
    public Vector3 targetPos;
    [SerializeField] float pickUpDist = 1f;

    void Update()
    {
        if (currentState == PipState.Disabled)
        {
            return;
        }

        transform.position = targetPos;

        if (currentState == PipState.Colliding && Vector3.Distance(WitchController.instance.transform.position, transform.position) <= pickUpDist)
        {
            Collect();
        }
    }

    /// <summary>
    /// Gives the witch one konpeito and returns the pip to the pool.
    /// </summary>
    public void Collect()
    {
        PipCanvas.instance.updateScore(1);
        WitchController.instance.currentScore++;
        PipCanvas.instance.score = WitchController.instance.currentScore;

        currentState = PipState.Disabled;
        gameObject.SetActive(false);
    }
}
