/*
 * Runs the shopkeeper interaction: on interaction the player enters dialogue, the shopkeeper says
 * one random line from BoDialogue under CameraA, then CameraB turns on and the market UI opens;
 * closeInventory, started by the UI when it closes, leaves dialogue and turns both cameras off.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarketController : InteractableItem
{
    public GameObject CameraA;
    public GameObject CameraB;
    [SerializeField]  private Transform UI_Transform;
    public BlackMarketUI UI;
    public List<string> BoDialogue;
    public Character boChar;
    List<string> tetrisDialogue;

    /// <summary>
    /// Empty, so the base enable handling is replaced; Start registers this item instead.
    /// </summary>
    public override void OnEnable()
    {
    }

    public override void OnDisable()
    {
    }

    public void Start()
    {
        SetActive();
    }

    public void SetActive()        //dont question it
    {
        InteractableItem.interactableList.Add(this);
    }

    public override void TryinteractWith()
    {
        StartCoroutine(StartInteract());
    }

    /// <summary>
    /// Shuffle bag: each call takes a random line out of a working copy and refills the copy once
    /// it is empty, so every line is said once before any repeats.
    /// </summary>
    string getDialogue()
    {
        if (tetrisDialogue == null)
        {
            tetrisDialogue = new List<string>(BoDialogue);
        }

        string k = tetrisDialogue[Random.Range(0, tetrisDialogue.Count)];

        tetrisDialogue.Remove(k);

        if (tetrisDialogue.Count == 0)
        {
            tetrisDialogue = new List<string>(BoDialogue);
        }

        return k;
    }

    public IEnumerator StartInteract()
    {
        WitchInteractor.instance.EnterDialogue(this.transform);
        SayDialog.GetSayDialog().SetCharacter(boChar);
        CameraA.SetActive(true);
        yield return StartCoroutine(SayDialog.GetSayDialog().DoSay(getDialogue(), true, true, true, false, false, null, null));
        CameraB.SetActive(true);
        yield return null;
        StartCoroutine(UI.OpenMarket());
    }

    public IEnumerator closeInventory()
    {
        WitchInteractor.instance.ExitDialogue();
        CameraB.SetActive(false);
        CameraA.SetActive(false);
        yield return null;
    }
}
