/*
 * Each update this picks the nearest item or character the player can reach, publishes it as
 * currentTarget with its vertOffset, and sends interaction to it. It also moves the dialogue
 * camera and turns the witch toward the dialogue partner. TryInteract reuses the item, character
 * and distances cached by the last interactUpdate, so interactUpdate must run first. ActiveUpdate
 * needs targetChar, which EnterDialogue sets.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

public class WitchInteractor : MonoBehaviour
{
  /// <summary>
  /// Awake sets this, so the last instance to wake is the one used.
  /// </summary>
  public static WitchInteractor instance;
  [Tooltip("If an item or character is within this distance and the angle delta is less thatn 100 then it goes")]
  public float touchingDist = 0.2f;
  InteractableItem item;
  float itemDist;
  CharacterBrain character;
  float characterDist;

  public bool interactionOverride;
  public CharacterBrain WyattInteract;

  public List<CharacterBrain> junk;
  private void Awake()
  {
    instance = this;
  }


  public void doInteractWyatt()
  {
    WyattInteract.TryInteractWithCharacter();
  }

  public void interactUpdate()
  {
    junk = CharacterBrain.interactableList;
    item = returnCloseInteractable(transform.position);
    character = returnClose(transform.position);
    currentTarget = null;
    if (item != null && character != null)
    {
      // The character is chosen only when the item is strictly farther, so on equal distances the
      // item wins.
      if (itemDist > characterDist)
      {
        currentTarget = character.transform;
        vertOffset = character.vertOffset;
      }
      else
      {
        currentTarget = item.transform;
        vertOffset = item.vertOffset;
      }
    }
    else
    {
      if (item)
      {
        currentTarget = item.transform;
        vertOffset = item.vertOffset;
      }
      if (character)
      {
        currentTarget = character.transform;
        vertOffset = character.vertOffset;
      }
    }
  }
  public float vertOffset;
  public Transform currentTarget;
  public CinemachineTargetGroup CameraTarget;
  public CinemachineVirtualCamera cam;
  public void TryInteract()
  {
    // Repeats the choice made in interactUpdate, so the target that is interacted with is the one
    // shown as currentTarget.
    if (item != null && character != null)
    {
      if (itemDist > characterDist)
      {
        character.TryInteractWithCharacter();
      }
      else
      {
        item.TryinteractWith();
      }
    }
    else
    {
      if (item)
      {
        item.TryinteractWith();
      }
      if (character)
      {
        character.TryInteractWithCharacter();
      }
    }
  }


  public float snapRotation;
  public float maxRotation;
  Transform targetChar;
  Vector3 stachedDir;
  Quaternion stachedRot;
  public void ActiveUpdate(float dtime)
  {
    stachedDir = targetChar.position - transform.position;
    // The direction is flattened so the witch turns only around the vertical axis. With
    // snapRotation 180 and dtime 0.5, it turns at most 90 degrees in one call.
    stachedDir.y = 0;
    stachedDir.Normalize();
    stachedRot = Quaternion.LookRotation(stachedDir, Vector3.up);
    transform.rotation = Quaternion.RotateTowards(transform.rotation, stachedRot, snapRotation * dtime);
  }
  public virtual void EnterDialogue(Transform DialogueObject)
  {
    cam.Priority = 20;
    // The target group needs at least two entries. Slot 1 switches between the dialogue object and
    // the witch herself.
    CameraTarget.m_Targets[1].target = DialogueObject;
    targetChar = DialogueObject;
    Debug.Log("Enter Dialogue with " + DialogueObject.name);
    interactionOverride = true;
  }
  public virtual void ExitDialogue()
  {
    cam.Priority = 3;
    CameraTarget.m_Targets[1].target = transform;
    interactionOverride = false;
    Debug.Log("Stop Dialogue");
  }
  public virtual void ExitDialogue(float waitASec)
  {
    cam.Priority = 3;
    CameraTarget.m_Targets[1].target = transform;
    // The camera resets at once, but interactionOverride clears only after waitASec seconds.
    StartCoroutine(waitAsec(waitASec));
    Debug.Log("Stop Dialogue");
  }
  IEnumerator waitAsec(float sec)
  {
    yield return new WaitForSeconds(sec);
    interactionOverride = false;

  }

  public InteractableItem returnCloseInteractable(Vector3 PlayerPos)
  {
    // A candidate counts only if it is under 20 units away and within its own currentDist. When
    // nothing qualifies, itemDist keeps its old value.
    float lastdist = 20;
    float curDist = 1000;
    InteractableItem c = null;
    foreach (InteractableItem i in InteractableItem.interactableList)
    {
      if (i != null)
      {
        // PlayerPos is a by-value copy, so matching each candidate's height makes the distance
        // horizontal.
        PlayerPos.y = i.transform.position.y;
        curDist = Vector3.Distance(i.transform.position, PlayerPos);

        if (curDist <= i.currentDist)
        {
          if (curDist < lastdist)
          {
            lastdist = curDist;
            itemDist = curDist;
            c = i;
          }
        }
      }
    }
    return c;

  }

  public CharacterBrain returnClose(Vector3 PlayerPos)
  {
    float lastdist = 20;
    float curDist = 1000;
    CharacterBrain c = null;


    foreach (CharacterBrain i in CharacterBrain.interactableList)
    {
      // Characters must also have canInteractWith set.
      if (i != null && i.canInteractWith)
      {
        PlayerPos.y = i.transform.position.y;
        curDist = Vector3.Distance(i.transform.position, PlayerPos);

        if (curDist <= i.currentDist)
        {
          // Because this uses <=, the later entry in the list wins a tie, while the item search
          // uses < and keeps the earlier one.
          if (curDist <= lastdist)
          {
            lastdist = curDist;
            characterDist = curDist;
            c = i;
          }
        }
      }
    }
    return c;
  }
}
