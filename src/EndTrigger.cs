/*
 * Quits through the pause menu singleton when a collider tagged Player enters this trigger. Other
 * colliders are only logged.
 */
using UnityEngine;

public class EndTrigger : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        Debug.Log("heckk");
        Debug.Log(other.gameObject.tag);
        if (other.tag == "Player")
        {
            PauseMenu.instance.DoQuit();
        }
    }
}
