/*
 * Represents one shop card bound to a StoreItem. Awake finds the parent frameShop and fills the
 * card's sprite, price and unlock label, which an editor button can also do. OnEnable pushes the
 * bought and locked state to the Animator, and pointer hover sets "MouseIsOver". A click on a
 * locked item only plays a locked animation. Otherwise the click hands the item and this card to
 * frameShop.ShowInfo.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using NaughtyAttributes;

public class StoreItemCard : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public frameShop frameShop;
    public UnityEngine.UI.Image Image;
    public TextMeshProUGUI labelPrice;
    public TextMeshProUGUI labelUnlockOn;
    public Animator Animator;


    [Header("Config")]
    public StoreItem StoreItem;


    [Button("Update")]
    void UpdateItem()
    {
        // The object name combines item name and unlock level, e.g. "slot_shark 5", so cards can
        // be told apart in the hierarchy.
        name = "slot_" + StoreItem.name + " " + StoreItem.UnlockOnLevel;
        // Uses the store-specific sprite when one is assigned and falls back to the item sprite.
        Image.sprite = StoreItem.ItemSpriteStore ? StoreItem.ItemSpriteStore : StoreItem.ItemSprite;
        labelPrice.text = "<sprite name=coins>" + StoreItem.Price;

        // The label shows one less than UnlockOnLevel, e.g. 5 is displayed as 4.
        labelUnlockOn.SetText(I2.Loc.LocalizationManager.GetTermTranslation("unlockonlevel"), StoreItem.UnlockOnLevel - 1); 
    }


    #region IPointerDownHandler Members

    public void OnPointerDown(PointerEventData eventData)
    {
        if (StoreItem.Locked)
        {
            Animator.SetTrigger("LockedClick");
            return;
        }

        frameShop.ShowInfo(StoreItem, this);
    }

    #endregion

    void Awake()
    {
        // Replaces any inspector value with the nearest frameShop among the parents.
        frameShop = gameObject.GetComponentInParent<frameShop>();        
        UpdateItem();
    }

	void OnEnable()
	{
		// Set only on enable, so a purchase made while the card stays enabled is not reflected
		// until the shop reopens.
		Animator.SetBool("Bought", Bought);
		Animator.SetBool("Locked", Locked);
	}

    public bool Bought
    {
        get
        {            
            // Ownership is checked by the StoreItem asset name in the player's BoughtAquariumItems
            // list.
            return Main.main.Player.SaveData.BoughtAquariumItems.Contains(StoreItem.name);
        }
    }

    public bool Locked
    {
        get
        {           
            return StoreItem.Locked;
        }
    }

    #region IPointerEnterHandler Members

    public void OnPointerEnter(PointerEventData eventData)
    {
        Animator.SetBool("MouseIsOver", true);
    }

    #endregion


    #region IPointerExitHandler Members

    public void OnPointerExit(PointerEventData eventData)
    {
        Animator.SetBool("MouseIsOver", false);
    }

    #endregion

    public void CheckLocalization(string term)
    {
        // Reloads the localization sources and adds the term to the first source when it is
        // missing.
        I2.Loc.LocalizationManager.UpdateSources();
		I2.Loc.LanguageSourceData LanData = I2.Loc.LocalizationManager.Sources[0];
		if (!LanData.ContainsTerm(term))
		{
			LanData.AddTerm(term);
		}
    }    
}
