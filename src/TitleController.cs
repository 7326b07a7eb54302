/*
 * Declares a component with empty Start and Update methods.
 */
using UnityEngine;

public class TitleController : MonoBehaviour {

    void Start()
    {
    }

    void Update()
    {
    }
}
