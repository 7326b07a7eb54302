using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the witch carries, and the hand she holds an item out in.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    [System.Serializable]
    public class HandSlot
    {
        public WorldItem CurrentItem;
    }

    public static InventoryUI instance;

    public List<WorldItem> items;
    public HandSlot Hand;
    public GameObject inventoryPanel;
    public Text selectedText;

    public bool inventoryOverrride;

    int currentlySelected;
    bool axisZero = true;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator OpenInventory()
    {
        inventoryOverrride = true;
        inventoryPanel.SetActive(true);
        showSelected();
        yield return null;
    }

    public void inventoryUpdate(float dtime)
    {
        float axis = Input.GetAxis("Menu Vertical");

        if (axis != 0 && axisZero && items.Count > 0)
        {
            // Pushing up (positive) moves to a lower index, wrapping around.
            currentlySelected = (currentlySelected - Mathf.RoundToInt(Mathf.Sign(axis)) + items.Count) % items.Count;
            showSelected();
        }
        axisZero = axis == 0;

        if (Input.GetButtonDown("A Button"))
        {
            if (items.Count > 0)
            {
                Hand.CurrentItem = items[currentlySelected];
            }
            closeInventory();
        }
        else if (Input.GetButtonDown("B Button"))
        {
            closeInventory();
        }
    }

    void closeInventory()
    {
        inventoryPanel.SetActive(false);
        inventoryOverrride = false;
    }

    void showSelected()
    {
        if (items.Count > 0)
        {
            selectedText.text = items[currentlySelected].refItem.ItemName;
        }
    }

    public void removeAndDestroyItem(WorldItem item)
    {
        items.Remove(item);
        if (Hand.CurrentItem == item)
        {
            Hand.CurrentItem = null;
        }
        if (currentlySelected >= items.Count)
        {
            currentlySelected = 0;
        }
        Destroy(item.gameObject);
    }
}
