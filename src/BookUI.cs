/*
 * Holds book anchor sets and book rects for a UI, and Update polls the B_Button press only while
 * isOpen is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookUI : MonoBehaviour {

    public List<BookPositions> BookAnchors;
    public List<RectTransform> Books;
    public bool isOpen = false;

    public class BookPositions
    {
        public RectTransform Left, Middle, Right;
    }

    void Update()
    {
        if(isOpen && Input.GetButtonDown("B_Button"))
        {   
        }
    }
}
