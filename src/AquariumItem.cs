/*
 * Links one fish or decoration in the aquarium scene to its StoreItem asset. ShowIfBought
 * activates the object only if the asset's name is among the bought items. Buy plays the purchase
 * sounds and schedules the coin and diamond effects for half a second later. It then records and
 * saves the purchase, fades the sprites in and blocks the UI for three seconds.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class AquariumItem : MonoBehaviour
{
    public StoreItem StoreItem;
    

    internal void ShowIfBought()
    {
        gameObject.SetActive(Main.main.Player.SaveData.BoughtAquariumItems.Contains(StoreItem.name));
    }

    void OnEnable()
    {
        if (GetComponent<Animator>())
        {
            // Starts the clip at a random point between 0 and 1, so animated items do not move in
            // step.
            GetComponent<Animator>().SetTimeForCurrentClip(Random.value);
        }
    }

    public void Buy()
    {
        MasterAudio.PlaySound("sfx_splash");
        MasterAudio.PlaySound("sfx_buy");
        DOVirtual.DelayedCall(0.5f,
            () =>
            {
                CoinUse.SpawnAquarium(StoreItem.Price, transform.position);
                if(StoreItem.DiamondBonus >0)
                    DiamondBonus.SpawnAquarium(transform.position,AquariumUI.instance.DiamondBar.transform.position, StoreItem.DiamondBonus);
            }
            );

        gameObject.SetActive(true);
        // The item is stored by asset name, the same key ShowIfBought looks up.
        Main.main.Player.SaveData.BoughtAquariumItems.Add(StoreItem.name);
        Main.main.Save();
        var renderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in renderers)
        {
            // Every child sprite starts fully transparent and fades to opaque over 2 seconds.
            spriteRenderer.color = new Color(1,1,1,0);
            spriteRenderer.DOFade(1, 2f);
        }
        GetComponentInChildren<ParticleSystem>().Play();
        Main.main.SetBlockedUITickCount(3f);
    }
}
