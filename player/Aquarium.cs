using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// The shop's goods, the StoreItem assets: name (purchase key and term), price in coins,
        /// diamond bonus and the level that unlocks it. The first of each list is the first fish
        /// or decoration of the tutorial.
        /// </summary>
        static readonly (string Name, int Price, int Bonus, int Level)[] Fish =
        {
            ("Goldfish", 100, 5, 2), ("Clownfish", 300, 10, 6), ("SeaHorse", 500, 15, 10),
            ("PufferFish", 800, 20, 15), ("RedHind", 1200, 25, 20), ("Octopus", 2000, 30, 30)
        };

        static readonly (string Name, int Price, int Bonus, int Level)[] Decorations =
        {
            ("Pumpkin", 150, 5, 3), ("CreepyHand", 400, 10, 8), ("BlackCat", 600, 15, 12),
            ("Cauldron", 1000, 20, 18), ("WitchStatue", 1500, 25, 25)
        };

        /// <summary>
        /// The aquarium: the hub with its story dialog, menu and shop, the items bought, and the
        /// board with the level stack, hidden until Play.
        /// </summary>
        static void AquariumScene()
        {
            var board = BoardRoot(null);
            var aquarium = Add<AquariumUI>("AquariumUI");
            aquarium.Level = Obj("Level", null, false);
            aquarium.CameraLevel = Obj("CameraLevel", aquarium.Level.transform, false);
            board.LevelUI = LevelStack(aquarium.CameraLevel.transform, aquarium);
            aquarium.CanvasGroupBackground = Add<CanvasGroup>("CanvasGroupBackground");
            aquarium.CanvasGroupBackground.gameObject.AddComponent<Camera>();
            aquarium.CanvasGroupBackground.alpha = 0;
            aquarium.ArrowHelp = Arrow("ArrowHelp", aquarium);
            aquarium.ArrowFirstFish = Arrow("ArrowFirstFish", aquarium);
            aquarium.ArrowFirstDecoration = Arrow("ArrowFirstDecoration", aquarium);
            aquarium.btPlay = Wire(aquarium, "btPlay", aquarium.Play).GetComponent<RectTransform>();
            aquarium.btShop = Wire(aquarium, "btShop", aquarium.Shop).GetComponent<RectTransform>();
            aquarium.btBook = Wire(aquarium, "btBook", aquarium.Book).GetComponent<RectTransform>();
            Wire(aquarium, "Menu");
            Label("Level", aquarium.btPlay, PlayerLabelInfo.LevelFormatted);
            Label("Coins", aquarium, PlayerLabelInfo.Coins);
            aquarium.DiamondBar = Add<RectTransform>("DiamondBar", aquarium);
            Label("Diamonds", aquarium.DiamondBar, PlayerLabelInfo.Diamonds);

            var dialog = Dialog<AquariumDialog>("AquariumDialog", aquarium);
            dialog.gameObject.AddComponent<Button>().onClick.AddPersistentListener(dialog.ShowNext);
            dialog.GetComponent<Dialog>().AfterShow.AddPersistentListener(dialog.ShowCompleted);
            aquarium.AquariumDialog = dialog;

            var menu = Dialog<Dialog>("formMemu", aquarium);
            Wire(menu, "Options", aquarium.Options);
            Wire(menu, "MainMenu", aquarium.MainMenu);
            Wire(menu, "ViewSanctuarium", aquarium.ViewSanctuarium);
            aquarium.formMemu = menu;
            Closer(menu);

            var shop = Dialog<frameShop>("frameShop", aquarium);
            aquarium.frameShop = shop;
            shop.rtTabs = Add<RectTransform>("Tabs", shop);
            shop.rtTabs.gameObject.AddComponent<CanvasGroup>();
            Wire(shop, "Left", "Right");
            shop.Info = Add<CanvasGroup>("Info", shop, false);
            shop.btBuy = Wire(shop.Info, "btBuy", shop.Buy);
            Wire(shop.Info, "CloseInfo", shop.CloseInfo);
            shop.NotEnoughCoins = Notice<CanvasGroup>("NotEnoughCoins", shop.Info, "notenoughcoins");
            Closer(shop);
            shop.ItemImage = Add<Image>("ItemImage", shop.Info);
            shop.labelTitle = Add<TextMeshProUGUI>("labelTitle", shop.Info);
            shop.labelDescription = Add<TextMeshProUGUI>("labelDescription", shop.Info);
            shop.labelBonus = Add<TextMeshProUGUI>("labelBonus", shop.Info);
            shop.labelPrice = Add<TextMeshProUGUI>("labelPrice", shop.Info);
            aquarium.btBuy = shop.btBuy.GetComponent<RectTransform>();
            var items = Obj("AquariumItems", aquarium).transform;
            var tabs = new[] { Fish, Decorations };
            for (int t = 0; t < tabs.Length; t++)
            {
                var tab = Add<frameShopTab>(t == 0 ? "Fish" : "Decoration", shop.rtTabs);
                tab.frameShop = shop;
                tab.Content = Add<RectTransform>("Content", tab);
                tab.ContentToScroll = Add<RectTransform>("ContentToScroll", tab.Content);
                shop.Tabs.Add(tab);
                foreach (var goods in tabs[t])
                {
                    var item = ScriptableObject.CreateInstance<StoreItem>();
                    item.name = goods.Name;
                    item.Price = goods.Price;
                    item.DiamondBonus = goods.Bonus;
                    item.UnlockOnLevel = goods.Level;
                    item.ItemSprite = BlankSprite(goods.Name, 64);
                    var card = Add<StoreItemCard>(goods.Name, tab.ContentToScroll);
                    card.StoreItem = item;
                    shop.StoreItemCards.Add(card);
                    var field = typeof(AquariumUI).GetField(goods.Name) ?? typeof(AquariumUI).GetField(t == 0 ? "btFirstFish" : "btFirstDecoration");
                    field.SetValue(aquarium, card);
                    var shown = Add<AquariumItem>(goods.Name, items);
                    shown.StoreItem = item;
                    shown.gameObject.AddComponent<SpriteRenderer>().sprite = item.ItemSprite;
                    shown.gameObject.AddComponent<ParticleSystem>();
                    aquarium.AquariumItems.Add(shown);
                }
            }
            aquarium.TabDecoration = shop.Tabs[1].GetComponent<RectTransform>();

            BoardPools("BoardItems");
            PoolManager.Create("Aquarium", Prefab("CoinUseAquarium", null, typeof(CoinUse)), Prefab("DiamondBonus", null, typeof(SpriteRenderer), typeof(DiamondBonus)));
        }

        /// <summary>A text that shows one of the player's values.</summary>
        static void Label(string name, Component parent, PlayerLabelInfo info)
        {
            Add<TextMeshProUGUI>(name, parent).gameObject.AddComponent<PlayerLabel>().Info = info;
        }

        /// <summary>A help arrow, hidden at start.</summary>
        static ArrowHelp Arrow(string name, Component parent)
        {
            var arrow = Add<ArrowHelp>(name, parent, false);
            arrow.Animator = arrow.gameObject.AddComponent<Animator>();
            HideClip(arrow.Animator);
            return arrow;
        }

        /// <summary>The animator's "Hide" clip ends by turning its object off (AnimationUtils.Disable).</summary>
        static void HideClip(Animator animator)
        {
            animator.gameObject.AddComponent<AnimationUtils>();
            animator.AddEvent("Hide", 0.5f, "Disable");
        }
    }
}
