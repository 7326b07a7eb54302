/*
 * Runs the shop menu while isOpen: Update reads vertical input to move a wrapping selection, has
 * the shopkeeper describe the selected item, and on A buys, equips or refuses by the item's state.
 * Coroutines for spoken replies and for equipping set SayOverride or equipOverride, which lock
 * input and draw every entry unselected until they finish. ItemButtons and BlackMarket are matched
 * by index. Closing says a farewell, starts BlackMarketController.closeInventory and deactivates
 * this object.
 */
using Fungus;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackMarketUI : MonoBehaviour
{
    [System.Serializable]
    public class Item
    {
        public string Name;
        public string BosDescription = "Shit idk I just find 'em in the trash.";
        public string refID;
        public int Price;
        /// <summary>
        /// Shop state of the item rather than a flag: a purchase moves it from Buy to Bought, and
        /// equipping moves items between Bought and Equipped.
        /// </summary>
        public itemState Unlocked;
    }

    public enum itemState {
        Buy,
        Bought,
        Equipped
    }
    public List<Item> BlackMarket;
    public Character boChar;
    public BlackMarketController controller;
    public List<BlackMarketItem> ItemButtons;
    int currentlySelected;
    [SerializeField] private float timeBetweenPresses;

    /// <summary>
    /// axisZero is true when the vertical axis was at rest last frame; timeLastMoved times the
    /// repeat while it is held.
    /// </summary>
    bool axisZero;
    float timeLastMoved;

    [Header("Cannot Buy")]
    [SerializeField] AudioClip ErrorBeep;

    public bool isOpen;
    bool bDown;
    bool QueueItemDescription;

    [SerializeField] bool BuyOverride;
    public bool equipOverride;
    bool SayOverride;

    public float unableTimer = 0.4f;

    public IEnumerator OpenMarket()
    {
        isOpen = true;
        UpdateHighlighted();
        SayOverride = false;
        gameObject.SetActive(true);
        QueueItemDescription = true;
        yield return null;
    }

    void Update()
    {
        if (isOpen)
        {
            OperateBlackMarket();
        }
    }

    public void OperateBlackMarket()
    {
        if (!SayOverride && !equipOverride)
        {
            if (Input.GetButtonDown("B Button"))
            {
                bDown = true;
            }

            if (Input.GetAxis("Menu Vertical") != 0)
            {
                // The first push after the axis rests moves at once; holding it repeats every
                // timeBetweenPresses seconds.
                if (axisZero || Time.time - timeLastMoved >= timeBetweenPresses)
                {
                    timeLastMoved = Time.time;
                    // A positive axis moves to the lower index. Wrap: with 4 buttons, index 0
                    // going up becomes 3, and index 3 going down becomes 4, then 4 % 4 = 0.
                    currentlySelected += -Mathf.RoundToInt(Mathf.Sign(Input.GetAxis("Menu Vertical")));
                    if (currentlySelected < 0)
                    {
                        currentlySelected = ItemButtons.Count - 1;
                    }
                    else if (currentlySelected >= ItemButtons.Count)
                    {
                        currentlySelected %= ItemButtons.Count;
                    }

                    doItemDescription();

                    UpdateHighlighted();
                }
                else if (QueueItemDescription)
                {
                    doItemDescription();
                }
            }
            else if (QueueItemDescription)
            {
                doItemDescription();
            }

            // B closes only if it was pressed while the menu was taking input, so a release left
            // over from before the menu opened is ignored; D closes at once.
            if ((Input.GetButtonUp("B Button") && bDown) || Input.GetButtonDown("D Button"))
            {
                bDown = false;
                Debug.Log("Try Cancel Inventory");
                StartCoroutine(ExitDialogue());
            }
            else if (Input.GetButtonDown("A Button"))
            {
                bDown = false;
                Debug.Log("try do thing in inventory");
                tryDoThingInInventory();
            }
        }
        else
        {
            // While a reply or an equip runs, no entry shows as selected.
            setNotHighlighted();
        }


        // Updated every frame, locked or not, so the next frame knows whether this one was at
        // rest.
        axisZero = Input.GetAxis("Menu Vertical") == 0 ? true : false;
    }

    void doItemDescription()
    {
        var temp = SayDialog.GetSayDialog();
        temp.SetCharacter(boChar);
        StartCoroutine(temp.DoSay(BlackMarket[currentlySelected].BosDescription, true, true, false, false, false, null, null));
        QueueItemDescription = false;
    }

    public void UpdateHighlighted()
    {
        for (int i = 0; i < ItemButtons.Count; i++)
        {
            ItemButtons[i].selected = currentlySelected == i;
            // BlackMarket needs at least as many entries as ItemButtons, since it is read at each
            // button's index.
            ItemButtons[i].SwitchButtons(BlackMarket[i].Unlocked);
        }
    }

    void setNotHighlighted()
    {
        for (int i = 0; i < ItemButtons.Count; i++)
        {
            ItemButtons[i].selected = false;
            ItemButtons[i].SwitchButtons(BlackMarket[i].Unlocked);
        }
    }


    void tryDoThingInInventory()
    {
        timeLastMoved = Time.time;
        QueueItemDescription = true;

        switch (BlackMarket[currentlySelected].Unlocked)
        {
            case itemState.Buy:
                StartCoroutine(TryBuy());
                break;
            case itemState.Bought:
                StartCoroutine(equipHat());
                break;
            case itemState.Equipped:
                StartCoroutine(sayThing("But you're already wearing that..."));
                break;
        }

        // TryBuy and equipHat change the state before their first yield, so the highlight drawn
        // here already shows a purchase or an equip.
        UpdateHighlighted();
    }

    IEnumerator TryBuy()
    {
        // A price equal to the score is affordable.
        if (BlackMarket[currentlySelected].Price > WitchController.instance.currentScore)
        {
            yield return StartCoroutine(sayThing("Ya Don't got enough dosh Kiddo"));
        }
        else
        {
            WitchController.instance.RemoveKonpeito(BlackMarket[currentlySelected].Price);
            BlackMarket[currentlySelected].Unlocked = itemState.Bought;
            // Equipping starts beside the reply, so a purchase is worn at once.
            StartCoroutine(equipHat());
            yield return StartCoroutine(sayThing("Heck of a high roller."));
        }
        yield return null;
    }

    IEnumerator equipHat()
    {
        equipOverride = true;
        int i = -1;

        // Demotes any equipped item, so at most one stays Equipped.
        while (++i < BlackMarket.Count)
        {
            if (BlackMarket[i].Unlocked == itemState.Equipped)
            {
                BlackMarket[i].Unlocked = itemState.Bought;
            }
        }

        BlackMarket[currentlySelected].Unlocked = itemState.Equipped;
        yield return StartCoroutine(WitchCosmetics.instance.ApplyCosmetic(BlackMarket[currentlySelected].refID));
        equipOverride = false;
    }


    /// <summary>
    /// Locks input first and says the farewell. It then starts closeInventory, which does all its
    /// work before its first yield, and only after that deactivates this object, which stops its
    /// coroutines.
    /// </summary>
    IEnumerator ExitDialogue()
    {
        SayOverride = true;
        isOpen = false;
        yield return null;
        yield return StartCoroutine(boSayThing("I didn't like you anyway"));

        StartCoroutine(controller.closeInventory());

        yield return null;
        gameObject.SetActive(false);
    }

    IEnumerator sayThing(string text)
    {
        QueueItemDescription = true;
        SayOverride = true;
        var temp = SayDialog.GetSayDialog();
        temp.SetCharacter(boChar);
        yield return StartCoroutine(temp.DoSay(text, true, false, false, false, false, null, null));
        // After the reply, waits unableTimer seconds, then returns to the selected item's
        // description and unlocks input.
        yield return new WaitForSeconds(unableTimer);
        temp.SetCharacter(null);
        doItemDescription();
        SayOverride = false;
    }

    IEnumerator boSayThing(string text)
    {
        QueueItemDescription = true;
        SayOverride = true;
        var temp = SayDialog.GetSayDialog();
        temp.SetCharacter(boChar);
        yield return StartCoroutine(temp.DoSay(text, true, true, true, false, false, null, null));
        temp.SetCharacter(null);
        SayOverride = false;
    }
}
