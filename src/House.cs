/*
 * Keeps the most recently awakened House as a static instance, so other code can fire its Open
 * animation trigger.
 */
using UnityEngine;

public class House : MonoBehaviour
{
    public static House instance;
    Animator anim;

    private void Awake()
    {
        instance = this;
        anim = GetComponent<Animator>();
    }

    public void openDoor()
    {
        anim.SetTrigger("Open");
    }
}
