/*
 * Keeps a pool of speech bubbles made from textBoxObj. Start instantiates four, each deactivated.
 * returnInactive hands out the first bubble whose isActive is false and marks it, or adds a new
 * one when all are busy. SpeechBubble clears isActive itself when its close fade ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fungus;
using UnityEngine.SceneManagement;

public class TextboxController : MonoBehaviour {

    public static TextboxController instance;

    public GameObject textBoxObj;

    List<SpeechBubble> bubbles;
    int readyThisAmount = 4;
    private void Awake()
    {
        instance = this;
    }
    void Start ()
    {

        bubbles = new List<SpeechBubble>();
		// The pool list exists only after Start, so returnInactive must not be called earlier.
		for(int i = 0; i < readyThisAmount; i++)
        {
            addedToList();
        }
        Debug.Log("Finish Pooling");
    }

    /// <summary>
    /// Marks the bubble busy before handing it out.
    /// </summary>
    public SpeechBubble returnInactive()
    {
        for(int i = 0; i < bubbles.Count; i++)
        {
            if (!bubbles[i].isActive)
            {
                bubbles[i].isActive = true;
                return bubbles[i];
            }
        }
        SpeechBubble added = addedToList();
        added.isActive = true;
        return added;
    }
    SpeechBubble addedToList()
    {
        GameObject temp = Instantiate(textBoxObj);
        temp.SetActive(false);
        SpeechBubble temp2 = temp.GetComponent<SpeechBubble>();
        bubbles.Add(temp2);
        return temp2;
    }
}
