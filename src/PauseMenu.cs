/*
 * Acts as a pause menu that persists across scene loads and starts hidden, with the cursor locked.
 * WitchController opens it on Start; Update closes it on Start or B and locks the cursor again.
 * CloseMenu clears WitchController's paused flag, so play resumes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
  public static PauseMenu instance;

  public Selectable selectableObject;

  private bool isOpen;

  //-----------------------------------------------------------
  private void Awake() {
    Cursor.lockState = CursorLockMode.Locked;
    Cursor.visible = false;
    DontDestroyOnLoad(gameObject);

    instance = this;
    gameObject.SetActive(false);
  }

  //-----------------------------------------------------------
  public void OpenMenu() {
    gameObject.SetActive(true);
    // Selecting an element gives controller navigation a starting point.
    selectableObject.Select();
    isOpen = true;
  }

  public void CloseMenu() {
    gameObject.SetActive(false);
    isOpen = false;
    WitchController.instance.paused = false;
  }

  //-----------------------------------------------------------
  private void Update() {
    if (isOpen) {
      if (Input.GetButtonDown("Start") || Input.GetButtonDown("B Button") ) {
        CloseMenu();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
      }
    }
  }

  public void DoQuit () {
    TitleControl.instance.Quit ();
    gameObject.SetActive (false);
  }
}
