/*
 * Runs the aquarium shop panel, made of tabs of StoreItemCards plus an info view for one item.
 * Enabling hides the info view, restores alphas and selects the first tab. ShowTab shows one tab's
 * content and unselects the others. ShowInfo fades the tabs and background out and fills the info
 * view from the clicked card, and CloseInfo fades back and reselects the active tab. Buy checks
 * coins and hands the purchase to the matching AquariumItem. Tutorial arrows on AquariumUI are
 * shown or hidden based on which "dialogN" entries the save holds and whether the first fish or
 * decoration is bought.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;

using DarkTonic.MasterAudio;
using TMPro;
public class frameShop : MonoBehaviour
{
    public List<frameShopTab> Tabs = new List<frameShopTab>();
    public List<StoreItemCard> StoreItemCards = new List<StoreItemCard>();

    private void OnEnable()
    {
        // Clears any help arrow left over from before the shop opened.
        AquariumUI.instance.ArrowHelp.Hide();

        // Earlier ShowInfo or CloseInfo fades may have changed these alphas, so the panel reopens
        // on the tab list at full alpha.
        Info.gameObject.SetActive(false);

        BackGround.alpha = 1;
        rtTabs.GetComponent<CanvasGroup>().alpha = 1;
        ShowTab(Tabs[0]);


        // Applies while dialog6 has been seen but not dialog7 and the first decoration is
        // unbought. The arrow then points down at the decoration tab, placed by
        // GameUtils.Translate from the tab position with 0, 125, 0.
        if (Main.main.Player.SaveData.AquariumDialogs.Contains("dialog6") && !Main.main.Player.SaveData.AquariumDialogs.Contains("dialog7")
            && !AquariumUI.instance.btFirstDecoration.Bought)
        {
            AquariumUI.instance.ArrowHelp.Show(GameUtils.Translate(AquariumUI.instance.TabDecoration.transform.position, 0, 125, 0), ArrowDirection.Down);
        }


    }

    private void OnDisable()
    {
        AquariumUI.instance.ArrowHelp.Hide();
    }

    internal void ShowTab(frameShopTab frameShopTab)
    {

        // Tabs are compared by reference. If the given tab is not in Tabs, every tab is unselected
        // and ActiveTab keeps its old value.
        foreach (var item in Tabs)
        {
            if (item != frameShopTab)
            {
                item.UnSelect();
            }
            else
            {
                ActiveTab = item;
                item.Content.gameObject.SetActive(true);
                item.Animator.SetBool("Selected", true);
            }
        }

        // This first-fish tutorial applies only on the first tab, after dialog4 and before
        // dialog5. The help arrow is swapped for one pointing left at the fish card.
        if (frameShopTab == Tabs[0] && Main.main.Player.SaveData.AquariumDialogs.Contains("dialog4") && !Main.main.Player.SaveData.AquariumDialogs.Contains("dialog5")
            && !AquariumUI.instance.btFirstFish.Bought)
        {
            AquariumUI.instance.ArrowHelp.Hide();
            AquariumUI.instance.ArrowFirstFish.Show(GameUtils.Translate(AquariumUI.instance.btFirstFish.transform.position, 100, 0, 0), ArrowDirection.Left);
        }

        // This is the decoration tutorial, applied on the second tab between dialog6 and dialog7.
        if (frameShopTab == Tabs[1] && Main.main.Player.SaveData.AquariumDialogs.Contains("dialog6") && !Main.main.Player.SaveData.AquariumDialogs.Contains("dialog7")
    && !AquariumUI.instance.btFirstDecoration.Bought)
        {
            AquariumUI.instance.ArrowHelp.Hide();
            AquariumUI.instance.ArrowFirstDecoration.Show(GameUtils.Translate(AquariumUI.instance.btFirstDecoration.transform.position, 100, 0, 0), ArrowDirection.Left);
        }


    }

    public void Left()
    {
        // Each press shifts the active tab's content by 570 local units relative to where it is,
        // over 0.1 s.
        ActiveTab.ContentToScroll.transform.DOLocalMoveX(570, 0.1f).SetRelative();
    }

    public void Right()
    {
        ActiveTab.ContentToScroll.transform.DOLocalMoveX(-570, 0.1f).SetRelative();
    }

    public CanvasGroup BackGround;
    public CanvasGroup Info;
    public RectTransform rtTabs;

    [Header("Fish Info")]
    public UnityEngine.UI.Button btBuy;
    public UnityEngine.UI.Image ItemImage;
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI labelDescription;
    public CanvasGroup NotEnoughCoins;
    public TextMeshProUGUI labelBonus;
    public TextMeshProUGUI labelPrice;

    public void CloseInfo()
    {

        AquariumUI.instance.ArrowHelp.Hide();
        rtTabs.gameObject.SetActive(true);
        rtTabs.GetComponent<CanvasGroup>().DOFade(1, 0.45f);
        // Info is deactivated only after its fade ends. ShowTab then runs again, so the tab's
        // tutorial arrow reappears.
        Info.DOFade(0, 0.45f).OnComplete(() =>
        {
            Info.gameObject.SetActive(false);
            ShowTab(ActiveTab);
        });
        BackGround.DOFade(1, 0.5f);
    }
    [Header("Runtime")]
    public frameShopTab ActiveTab;
    public StoreItem ActiveStoreItem;
    public void ShowInfo(StoreItem StoreItem, StoreItemCard button)
    {
        AquariumUI.instance.ArrowFirstDecoration.Hide();
        AquariumUI.instance.ArrowFirstFish.Hide();

        MasterAudio.PlaySound("sfx_click");


        rtTabs.GetComponent<CanvasGroup>().DOFade(0, 0.25f);

        // The clicked item's card is looked up in StoreItemCards, and the buy button is disabled
        // when that card reports it as bought.
        btBuy.interactable = !StoreItemCards.Find(ai => ai.StoreItem == StoreItem).Bought;
        Info.gameObject.SetActive(true);
        Info.alpha = 0;
        Info.DOFade(1, 0.25f);
        BackGround.DOFade(0, 0.25f);
        ActiveStoreItem = StoreItem;
        ItemImage.sprite = StoreItem.ItemSpriteStore ? StoreItem.ItemSpriteStore : StoreItem.ItemSprite;




        // The info image first takes the card image's box size. It switches to native size only
        // when the sprite is smaller in both height and width. E.g. an 80x60 sprite in a 120x120
        // box shows at 80x60, while a 200x60 sprite stays 120x120.
        ItemImage.GetComponent<RectTransform>().sizeDelta = button.Image.GetComponent<RectTransform>().sizeDelta;

        if (ItemImage.sprite.rect.height < ItemImage.GetComponent<RectTransform>().sizeDelta.y)
        {
            if (ItemImage.sprite.rect.width < ItemImage.GetComponent<RectTransform>().sizeDelta.x)
            {
                ItemImage.SetNativeSize();
            }
        }

        labelTitle.text = I2.Loc.LocalizationManager.GetTermTranslation(StoreItem.name);
        labelDescription.text = I2.Loc.LocalizationManager.GetTermTranslation(StoreItem.name + "_desc");

        labelBonus.SetText(I2.Loc.LocalizationManager.GetTermTranslation("storebonus"), StoreItem.DiamondBonus);
        labelPrice.SetText(string.Format("<sprite name=coins> {0}", StoreItem.Price), StoreItem.DiamondBonus);

        // While the first-fish or first-decoration tutorial step is pending and that card was
        // clicked, the help arrow points down at the buy button.
        if (Main.main.Player.SaveData.AquariumDialogs.Contains("dialog4") && !Main.main.Player.SaveData.AquariumDialogs.Contains("dialog5")
           && button == AquariumUI.instance.btFirstFish)
        {
            AquariumUI.instance.ArrowHelp.Show(GameUtils.Translate(AquariumUI.instance.btBuy.transform.position, 0, 110, 0), ArrowDirection.Down);
        }

        if (Main.main.Player.SaveData.AquariumDialogs.Contains("dialog6") && !Main.main.Player.SaveData.AquariumDialogs.Contains("dialog7")
   && button == AquariumUI.instance.btFirstDecoration)
        {
            AquariumUI.instance.ArrowHelp.Show(GameUtils.Translate(AquariumUI.instance.btBuy.transform.position, 0, 110, 0), ArrowDirection.Down);
        }

    }

    public void Buy()
    {
        AquariumUI.instance.ArrowHelp.Hide();

        // Having exactly the price in coins is enough. The purchase is handed to the AquariumItem
        // whose StoreItem matches the active one.
        if (Main.main.Player.SaveData.Coins >= ActiveStoreItem.Price)
        {
            MasterAudio.PlaySound("cash-register");
            AquariumUI.instance.AquariumItems.Find(ai => ai.StoreItem == ActiveStoreItem).Buy();
            Dialogs.CloseDialog(gameObject);
        }
        else
        {
            NotEnoughCoins.gameObject.SetActive(true);
            // The warning fades in over 0.2 s, fades out after a 3 s delay and is deactivated when
            // that fade completes.
            NotEnoughCoins.alpha = 0;
            NotEnoughCoins.DOFade(1, 0.2f);
            NotEnoughCoins.DOFade(0, 0.2f).SetDelay(3).OnComplete(() =>
            {
                NotEnoughCoins.gameObject.SetActive(false);
            });
        }
    }

}
