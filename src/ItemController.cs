/*
 * Marks an item prefab as a coin, a speed boost or a shield.
 */
using UnityEngine;

public enum ItemType
{
    Coin,
    SpeedBoost,
    Shield,
}

public class ItemController : MonoBehaviour
{
    public ItemType itemType;
}
