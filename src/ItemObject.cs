/*
 * Shared asset data for one item: its name, whether it is an inventory or cosmetic item, its shop
 * price and its prefab.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Item/Static Data")]
public class ItemObject : ScriptableObject
{
    public enum itemType
    {
        InventoryItem,CosmeticItem
    }

    public string ItemName;

    public itemType iType;

    public int ShopPrice;

    public GameObject PrefabObject;
}
