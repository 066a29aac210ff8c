/*
 * A power-up button that a player drags onto the board, or taps in the whirlpool's case, to spend
 * one saved charge. StartPowerUp loads the PowerUpSave for this PowerUp and decides whether the
 * padlock hides the button. Update, run each frame and once directly from StartPowerUp, keeps the
 * count label, idle animations and a pending whirlpool shuffle in step with that save. The drag
 * handlers move the sprite onto GameCanvas and publish it as
 * LevelPowerUpBar.instance.ActivePowerUp. On drop, a non-empty TokensAfetados list starts one of
 * three coroutines, which copies the list, spends a charge, acts on the tokens and sends the
 * sprite home through BackToStartPosition. LevelPowerUpBar.instance.UsingPowerUp is set while a
 * coroutine runs and suppresses the hover help.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DigitalRuby.ThunderAndLightning;
using I2.Loc;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LevelPowerUp : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Used only by UseLightning, which rebuilds its path list on each strike: first this object,
    /// then each struck token.
    /// </summary>
    public LightningBoltPathScript LightningBoltPathScript;
    [Header("Base")]
    public Image ItemSprite;
    /// <summary>
    /// This rect is what moves: it is reparented to GameCanvas during a drag and back to OldCanvas
    /// in BackToStartPosition.
    /// </summary>
    public RectTransform ItemSpriteRect;
    public Image PowerFill;
    public RectTransform GameCanvas;
    public GameObject PowerUpSprite;
    public TextMeshProUGUI labelQtde;
    public RectTransform btBuyMore;
    public Image Locked;

    [Header("Config")]
    public LevelPowerUps PowerUp;
    public Sprite Sprite;
    public int DiamondPrice;
    public int DiamondPrice3;
    public int DiamondPrice6;
    [Header("RunTime")]
    public Vector2 OriginalAnchorPos;
    public PowerUpSave PowerUpSave;
    /// <summary>
    /// Set when Update starts the endless idle tweens and cleared when charges reach zero, so those
    /// tweens are started only once per availability; it also gates the hover help.
    /// </summary>
    public bool ReadyForUse;
    public Tweener ActiveTween2;
    public Tweener ActiveTween3;
    public Vector3 startPosition;
    public Vector3 globalMousePos;
    /// <summary>
    /// Parent of ItemSprite as found in StartPowerUp, restored after every drag.
    /// </summary>
    public RectTransform OldCanvas;
    /// <summary>
    /// OnEndDrag acts only when this is true, so a drag that OnBeginDrag/OnDrag refused, such as a
    /// whirlpool or zero charges, neither clears ActivePowerUp nor snaps the sprite back.
    /// </summary>
    public bool Draging = false;
    /// <summary>
    /// Set by MakeWhirpool and cleared by Update at the moment it starts the shuffle coroutine, so
    /// one charge gives exactly one shuffle.
    /// </summary>
    public bool ShuffleBoardWhenPossible;
    /// <summary>
    /// Added to the pointer's world position in OnDrag; a zero offset centres the sprite under the
    /// pointer.
    /// </summary>
    public Vector3 DragOffSet;

    public Vector2 CheckOffSet;
    public bool UnlockingNow;

    void Awake()
    {
        // Awake runs before any drag, so this is the layout position of the button itself.
        OriginalAnchorPos = GetComponent<RectTransform>().anchoredPosition;
        CheckOffSet = Vector3.zero;
    }

    /// <summary>
    /// Must run before Update touches PowerUpSave. Each of the four kinds shows the padlock when
    /// the save is not unlocked or the player's Help list lacks the matching entry; the count
    /// label, buy button and sprite are shown only while the padlock is hidden. Example: Hammer
    /// unlocked but "help_hammer" absent gives an active padlock, a hidden label and button, and a
    /// disabled sprite.
    /// </summary>
    public void StartPowerUp()
    {
        //se estiver no jogo ok, null ptr
        if (!Application.isPlaying){
            return;
        }

        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();
        startPosition = ItemSpriteRect.transform.position;
        ItemSprite.sprite = Sprite;
        PowerUpSave = Main.main.Player.GetPowerUpSave(PowerUp);

        LevelPowerUpBar.instance.Help.transform.gameObject.SetActive(false);

        // ShowUnlock leaves the padlock scaled to 1.2 and faded to alpha 0, so both are reset
        // before it may be shown again.
        Locked.transform.localScale = Vector3.one;
        Locked.color = Color.white;

        switch (PowerUp) {
            case LevelPowerUps.Wand:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.Player.SaveData.Help.Contains("help_wand"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                btBuyMore.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Hammer:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.Player.SaveData.Help.Contains("help_hammer"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                btBuyMore.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Whirlpool:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.Player.SaveData.Help.Contains("help_whirlpool"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                btBuyMore.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Trident:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.Player.SaveData.Help.Contains("help_trident"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                btBuyMore.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
        }

        // Running Update at once fills the label and ready state on the same frame instead of the
        // next one.
        Update();
    }

    void Update ()
    {
        // Skipped while the padlock shows. Example: Qtde 3 shows "3" with the buy button hidden;
        // Qtde 0 sets "+" but hides the label and shows btBuyMore.
        if (!Locked.gameObject.activeSelf) {
            labelQtde.text = PowerUpSave.Qtde>0?PowerUpSave.Qtde.ToString():"+";
            btBuyMore.gameObject.SetActive(PowerUpSave.Qtde<=0);
            labelQtde.gameObject.SetActive(PowerUpSave.Qtde>0);
        }

        if (ShuffleBoardWhenPossible)
        {
            // While a whirlpool shuffle waits for the board, this call repeats every frame until
            // the shuffle starts.
            Main.main.SetBlockedUITickCount(0.3f);
        }

        // Outside play mode only the GameObject name follows the PowerUp value, e.g.
        // "PowerUp_Hammer".
        if (!Application.isPlaying)
        {
            name = "PowerUp_" + PowerUp;
        }
        else
        {

            // The dragged power-up grows to 1.1 and the others return to 1. The IsTweening check
            // keeps a new scale tween from starting each frame; while the ActiveTween3 pulse loops
            // on the same rect, it also blocks these.
            if (LevelPowerUpBar.instance.ActivePowerUp == this)
            {
                if (ItemSpriteRect.transform.localScale.x <= 1.0f && !DOTween.IsTweening(ItemSpriteRect))
                {
                    ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
                }
            }
            else
            {
                if (ItemSpriteRect.transform.localScale.x > 1.0f)
                {
                    if (!DOTween.IsTweening(ItemSpriteRect))
                    {
                        ItemSpriteRect.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);
                    }
                }
            }

            // With charges and a visible sprite, two endless tweens start once: PowerUpSprite
            // spins -360 degrees every 16 seconds, and the sprite pulses between 1 and 1.1 each
            // second.
            if (PowerUpSave.Qtde > 0)
            {
                if (!ReadyForUse)
                {
                    if (ItemSprite.enabled)
                    {
                        ReadyForUse = true;
                        ActiveTween2 = PowerUpSprite.transform
                           .DOLocalRotate(new Vector3(0, 0, -360), 16, RotateMode.FastBeyond360)
                           .SetLoops(-1, LoopType.Incremental)
                           .SetEase(Ease.Linear);
                        ActiveTween3 = ItemSpriteRect.DOScale(Vector3.one * 1.1f, 1f)
                           .SetLoops(-1, LoopType.Yoyo)
                           .SetEase(Ease.InOutSine);
                        // The ready sound plays only once at least 0.5 seconds of play have passed
                        // after the first move.
                        if (Board.board.Statistics.TimePlayingAfterFirstMove >= 0.5f) {
                            MasterAudio.PlaySound("sfx-powerupready");
                        }
                    }
                }
            }
            else
            {
                // Kill runs on every frame at zero charges; only the first such frame after
                // ReadyForUse plays the reset spin and shrink.
                if (ActiveTween2 != null) ActiveTween2.Kill();
                if (ActiveTween3 != null) ActiveTween3.Kill();

                if (ReadyForUse)
                {
                    ReadyForUse = false;
                    PowerUpSprite.transform.DOLocalRotate(Vector3.zero, 2f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
                    ItemSpriteRect.transform.DOScale(Vector3.one, .2f).SetEase(Ease.InBack);
                }
            }

            // The fill shows only when there are charges, the save is unlocked and the sprite is
            // enabled.
            PowerFill.gameObject.SetActive(PowerUpSave.Qtde>0 && PowerUpSave.Unlocked && ItemSprite.enabled);

            if (ShuffleBoardWhenPossible)
            {
                // The shuffle waits until ParadoTickCount exceeds 0.5 and EstaTudoRealmenteParado
                // confirms it; the callback fades ItemSprite back in after MakeWhirpool faded it
                // to 0.
                if (Board.board.ParadoTickCount>0.5f)
                {
                    if (Board.board.EstaTudoRealmenteParado())
                    {
                        ShuffleBoardWhenPossible = false;
                        Board.board.StartCoroutine(Board.board.ShuffleBoardTokens(0,
                            ItemSprite.transform.position,
                            () => ItemSprite.DOFade(1, 1)));
                    }
                }
            }

        }
    }

    /// <summary>
    /// A locked button only shakes its padlock. With cheats on, holding LeftControl adds a charge
    /// before the Qtde check, so even an empty button proceeds. A whirlpool is spent here on press;
    /// the other kinds only enlarge and wait for a drag.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!PowerUpSave.Unlocked)
        {
            Locked.transform.DOShakeRotation(1f, 90, 10, 90);
            return;
        }

        if (Main.main.isCheatEnabled) {
            if (Input.GetKey(KeyCode.LeftControl)){
                PowerUpSave.Qtde += 1;
            }
        }

        if (PowerUpSave.Qtde < 1)
        {
            return;
        }

        if (PowerUp == LevelPowerUps.Whirlpool)
        {
            if (LevelUI.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                LevelUI.instance.formPowerUpUnlocked.Close();
            }
            MakeWhirpool();
            return;
        }

        ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The unlock form is closed even when the drag is then refused. Putting ItemSpriteRect last
    /// under GameCanvas draws it above the other canvas children while it follows the pointer.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (LevelUI.instance.formPowerUpUnlocked.gameObject.activeSelf)
        {
            LevelUI.instance.formPowerUpUnlocked.Close();
        }

        if (PowerUp == LevelPowerUps.Whirlpool) { return; }

        if (PowerUpSave.Qtde<1) { return; }

        LevelPowerUpBar.instance.ActivePowerUp = this;
        Draging = true;
        ItemSpriteRect.SetParent(GameCanvas);
        ItemSpriteRect.SetAsLastSibling();
    }

    /// <summary>
    /// The charge is spent at once, but the shuffle itself is started later by Update when the
    /// board is still.
    /// </summary>
    public void MakeWhirpool() {
        PowerUpSave.Qtde--;
        ShuffleBoardWhenPossible = true;

        ItemSprite.DOFade(0, 0.5f);
        Main.main.SetBlockedUITickCount(0.1f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (PowerUp == LevelPowerUps.Whirlpool) { return; }

        if (PowerUpSave.Qtde<1) { return; }

        // The screen point is projected onto GameCanvas's plane with the press camera; when that
        // fails, the sprite keeps its last position for this event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            ItemSpriteRect.position = globalMousePos + DragOffSet;
        }

        Draging = true;
        // Dragging hides any hover help that was open.
        HideHelp();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!Draging)
        {
            return;
        }

        // ActivePowerUp is cleared first, so Update shrinks the sprite back. A drop with an empty
        // TokensAfetados spends nothing and returns the sprite home.
        LevelPowerUpBar.instance.ActivePowerUp = null;
        Draging = false;
        switch (PowerUp) {
            case LevelPowerUps.Wand:
                if (LevelPowerUpBar.instance.TokensAfetados.Count>0) {
                    StartCoroutine(UseWand());
                    return;
                }
                break;
            case LevelPowerUps.Hammer:
                if (LevelPowerUpBar.instance.TokensAfetados.Count>0) {
                    StartCoroutine(UseHammer());
                    return;
                }
                break;
            case LevelPowerUps.Trident:
                if (LevelPowerUpBar.instance.TokensAfetados.Count>0) {
                    StartCoroutine(UseLightning());
                    return;
                }
                break;
        }

        BackToStartPosition();


    }

    /// <summary>
    /// Timeline: the charge is spent at once; the bolt and shaking run for 2 seconds; then the
    /// bubble burst and a 0.5 second fade; then the tokens are hit; finally UsingPowerUp stays set
    /// 1 more second. The list is copied so later changes to TokensAfetados do not affect this
    /// strike.
    /// </summary>
    IEnumerator UseLightning()
    {
        LevelPowerUpBar.instance.UsingPowerUp = true;

        PowerUpSave.Qtde--;

        MasterAudio.PlaySound("sfx_lightning");

        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        // Four yoyo loops of 0.2 seconds end back at the starting scale, because an even count
        // returns to the start.
        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetEase(Ease.InOutBounce).SetLoops(4, LoopType.Yoyo);

        // Clearing first drops the previous strike's path so the bolt starts at this power-up.
        LightningBoltPathScript.LightningPath.List.Clear();
        LightningBoltPathScript.LightningPath.List.Add(gameObject);
        LightningBoltPathScript.gameObject.SetActive(true);

        for (var c = 0; c < ToKill.Count; c++)
            {
                LightningBoltPathScript.LightningPath.List.Add(ToKill[c].gameObject);
                if (ToKill[c].PresoPattern == TabObstacle.None) {
                    ToKill[c].transform.DOScale(Vector3.one * 1.15f, 0.5f).SetEase(Ease.OutBounce);
                    ToKill[c].transform.DOShakeRotation(0.4f, new Vector3(0, 0, 90), 10, 90).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
                }
            }


        // A token matched away during the waits has left the board, or the pool has reused it as
        // another token: it is not struck.
        int kind = ToKill.Count > 0 ? ToKill[0].TokenID : -1;
        // The !token test uses Unity's overloaded null check, so it is true for a destroyed token
        // as well as a null one.
        bool Gone(Token token) => !token || !token.Anexasdoem || token.TokenID != kind;

        yield return new WaitForSeconds(2.0f);

        for ( int c = 0; c < ToKill.Count; c++)
        {
            if (Gone(ToKill[c])) continue;
            // Each burst effect is taken from the "BoardItems" pool and despawned back into it
            // after 5 seconds.
            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(
                PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("WaterBubbleExplode",
                    ToKill[c].transform.position, Quaternion.identity) ,5);

            // Trapped tokens (any PresoPattern other than none) skip the shake and fade because
            // they are hit through Mata, not faded away.
            if (ToKill[c].PresoPattern == TabObstacle.None) {
                ToKill[c].FadeOutWithTween(0.5f);
            }
        }

        yield return new WaitForSeconds(0.5f);

        for (int c = 0; c < ToKill.Count; c++)
        {
            // DOKill stops the endless shake loop started before the strike, on a gone token too.
            // The fall block holds the neighbourhood still briefly while the tokens are killed.
            if (ToKill[c]) ToKill[c].transform.DOKill();
            if (Gone(ToKill[c])) continue;
            ToKill[c].Anexasdoem.FallBlockedTickCount = 0.5f;
            // Only a token for which CheckTokenAndTabObstacle(0) returns false reaches Mata, and
            // only a true result from Mata goes on to the gold-tile check.
            if (!ToKill[c].CheckTokenAndTabObstacle(0)){
                if (ToKill[c].Mata(1,true,false,0)){
                    ToKill[c].CheckGoldTileObjectiveParticleAnexadoLaterais(true,false,0);
                }
            }
        }




        // The sprite heads home while the board reacts; UsingPowerUp stays true for one more
        // second.
        BackToStartPosition();


        yield return new WaitForSeconds(1);




        LevelPowerUpBar.instance.UsingPowerUp = false;


        LightningBoltPathScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Requires at least one token for ToKill[0], which OnEndDrag guarantees. The sprite moves near
    /// the first token, then each token's Anexasdoem gets a wand particle 0.1 seconds apart. The
    /// tokens are not hit directly here. Example: three tokens take 0.5 + 0.3 seconds before the
    /// sprite returns.
    /// </summary>
    public IEnumerator UseWand()
    {
        LevelPowerUpBar.instance.UsingPowerUp = true;
        PowerUpSave.Qtde--;

        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(GameUtils.Translate(ToKill[0].transform.position, 150, 65)), 0.5f); 
        yield return new WaitForSeconds(0.5f);

        foreach (Token item in ToKill) {
            MasterAudio.PlaySound("sfx_use_wand");
            // Random.Range with int bounds excludes the maximum, so the last argument is from 1 to
            // 99.
            BombParticle.SpawnWandParticle(item.Anexasdoem, 0, GameUtils.Translate(ItemSpriteRect.transform.transform.position, 60, 100), Random.Range(1,100));
            yield return new WaitForSeconds(0.1f);
        }

        BackToStartPosition();

        LevelPowerUpBar.instance.UsingPowerUp = false;
    }

    /// <summary>
    /// For each token, the sprite moves to it and keeps swinging while the token exists, is not
    /// dying and its Anexasdoem reports HasObstacleActiveOrIsLocked. A token without any such state
    /// gets only a 0.5 second pause.
    /// </summary>
    public IEnumerator UseHammer()
    {
        LevelPowerUpBar.instance.UsingPowerUp = true;
        PowerUpSave.Qtde--;

        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(GameUtils.Translate(ToKill[0].transform.position, 65, 65)), 0.5f); 
        yield return new WaitForSeconds(0.3f);

        foreach (Token item in ToKill) {
            Token kill = item;
            ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(GameUtils.Translate(item.transform.position, 55, 30)), 0.5f); 
            
            // kill != null also uses Unity's overloaded check. Each pass takes about 1.05 seconds,
            // and the loop ends only when the calls below change IsDying or
            // HasObstacleActiveOrIsLocked.
            while (kill != null && !kill.IsDying && kill.Anexasdoem.HasObstacleActiveOrIsLocked) {
                yield return new WaitForSeconds(0.3f);
                ItemSpriteRect.DOLocalRotate(new Vector3(0,0, 120f), 0.5f).SetEase(Ease.InOutQuint);
                MasterAudio.PlaySound("sfx_whoosh");
                yield return new WaitForSeconds(0.6f);
                PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(
                    PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("HammerParticle",
                        kill.transform.position, Quaternion.identity), 5);                

                // CheckTokenLockedObstacle is called only when CheckTabObstacle(0) on the token's
                // Anexasdoem returns false.
                if (!kill.Anexasdoem.CheckTabObstacle(0)) {
                    kill.CheckTokenLockedObstacle();
                }
                MasterAudio.PlaySound("sfx_hammer");
                ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.45f).SetEase(Ease.InSine);
                yield return new WaitForSeconds(0.15f);
            }
            yield return new WaitForSeconds(0.5f); 
        }
        yield return new WaitForSeconds(0.5f);

        BackToStartPosition();


        LevelPowerUpBar.instance.UsingPowerUp = false;
    }

    private void BackToStartPosition()
    {
        // SetParent keeps the world position by default, so the sprite glides from where it was
        // dropped to its anchor over 0.5 seconds; the label and buy button are then moved last so
        // they draw above it.
        ItemSpriteRect.SetParent(OldCanvas);
        ItemSpriteRect.DOAnchorPos(OriginalAnchorPos, 0.5f).SetEase(Ease.InOutSine);
        labelQtde.transform.parent.gameObject.GetComponent<RectTransform>().SetAsLastSibling();
        btBuyMore.SetAsLastSibling();
    }


    public void OnPointerEnter(PointerEventData eventData){
        // Help appears only when no power-up is running or active, nothing is being dragged, the
        // panel is not already open and this button is ReadyForUse. It sits 120 units left of and
        // 30 units above the button and fades to alpha 0.95 over 0.3 seconds.
        if (LevelPowerUpBar.instance.UsingPowerUp) { return; }
        if (!Draging && LevelPowerUpBar.instance.ActivePowerUp == null && !LevelPowerUpBar.instance.Help.gameObject.activeSelf && ReadyForUse)
        {
            LevelPowerUpBar.instance.Help.gameObject.SetActive(true);
            LevelPowerUpBar.instance.Help.alpha = 0;
            LevelPowerUpBar.instance.Help.transform.position = new Vector3(transform.position.x - 120, transform.position.y + 30, 0);
            DOTween.To(() => LevelPowerUpBar.instance.Help.alpha, x => LevelPowerUpBar.instance.Help.alpha = x, 0.95f, 0.3f);
            switch (PowerUp) {
                case LevelPowerUps.Wand:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation("help_wand_mouseover");
                    break;
                case LevelPowerUps.Whirlpool:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation("help_whirlpool_mouseover");
                    break;
                case LevelPowerUps.Trident:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation("help_trident_mouseover");
                    break;
                case LevelPowerUps.Hammer:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation("help_hammer_mouseover");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData){
        HideHelp();
    }

    /// <summary>
    /// Static because it touches only the shared LevelPowerUpBar help panel; it kills tweens
    /// targeting that panel before hiding it.
    /// </summary>
    static void HideHelp() {
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf)
        {
            DOTween.Kill(LevelPowerUpBar.instance.Help);
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }

    public void BuyMore() {
        // Passing this lets the buy form act on this power-up.
        LevelUI.instance.formBuyPowerUp.Show(this);
    }

    /// <summary>
    /// Sets Qtde to exactly 1, replacing any earlier count. Timeline: the padlock bounces to 1.2
    /// during the first second, fades out from 1 to 2 seconds and is then deactivated; the sprite
    /// and fill fade in over the same span; the count label fades in from 4 to 5 seconds. Until the
    /// padlock deactivates, Update skips its label step.
    /// </summary>
    public void ShowUnlock()
    {
        MasterAudio.PlaySound("padlock_open");

        PowerUpSave.Unlocked = true;
        PowerUpSave.Qtde = 1;

        labelQtde.transform.parent.gameObject.SetActive(true);
        labelQtde.transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 0;

        Locked.gameObject.SetActive(true);
        Locked.transform.DOScale(Vector3.one * 1.2f, 1).SetEase(Ease.OutBounce);
        Locked.DOFade(0, 1).SetDelay(1).OnComplete(() =>{
            Locked.gameObject.SetActive(false);
        });
        labelQtde.transform.parent.gameObject.GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(4);

        ItemSprite.enabled = true;
        ItemSprite.color = new Color(1, 1, 1, 0);
        ItemSprite.DOFade(1, 1).SetDelay(1);

        PowerFill.gameObject.SetActive(true);
        PowerFill.color = new Color(1, 1, 1, 0);
        PowerFill.DOFade(1, 1).SetDelay(1);

    }
}
