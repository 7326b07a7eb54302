/*
 * Keeps its GameObject alive across scene loads, marking it once in Awake.
 */
using UnityEngine;

public class SayStatic : MonoBehaviour {

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
