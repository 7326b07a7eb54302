using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen konpeito counter.
/// </summary>
public class PipCanvas : MonoBehaviour
{
    public static PipCanvas instance;

    public Text scoreText;
    public Text changeText;

    int total;

    void Awake()
    {
        instance = this;
    }

    public int score
    {
        get { return total; }
        set
        {
            total = value;
            scoreText.text = total.ToString();
        }
    }

    /// <summary>
    /// Shows how many konpeito change hands; told just before the total is set.
    /// </summary>
    public void updateScore(int num)
    {
        changeText.text = num.ToString();
    }
}
