/*
 * Defines a shop item asset with its sprites, coin price, diamond bonus and unlock level. Locked
 * is true while the player's unlocked level is below UnlockOnLevel. For example, with
 * UnlockOnLevel 5 the item is locked through level 4, and with the default 0 it is never locked.
 */
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "Store Item", menuName = "Store Item", order = 1)]
public class StoreItem : ScriptableObject
{
    public Sprite ItemSprite;
    public Sprite ItemSpriteStore;
    [BoxGroup("Configuration")]
    public int Price = 0;
    [BoxGroup("Configuration")]
    public int DiamondBonus = 0;
    [BoxGroup("Configuration")]
    public int UnlockOnLevel = 0;


    [Button("Rename")]
    void Rename()
    {
        // AquariumItem records purchases by this asset name, so renaming changes that key.
        name = ItemSprite.name;
    }

    public bool Locked
    {
        get
        {
            return Main.main.Player.SaveData.UnlockedLevel < UnlockOnLevel;
        }
    }

}
