/*
 * Animates a level item collected from a token: it copies the token's item sprite, hides the
 * original, scatters the copy, flies it to the level goal's image and shrinks it out. Spawn sets
 * token and levelGoal before calling Animate, which reads both. A "chest_closed" sprite is swapped
 * for an opened chest and pays a coin bonus. Three power-up sprite names map to power-ups that are
 * unlocked and incremented when the final tween completes. After that the token is removed, and
 * Despawn credits the goal and returns the object to the pool.
 */
using UnityEngine;
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class LevelItemFound : MonoBehaviour
{
    [Header("Editor")]
    public SpriteRenderer SpriteRenderer;

    [Header("Runtime")]
    public Token token;
    public LevelGoal levelGoal;

    public void Animate()
    {
        // Counts this item as in flight toward the goal until it lands.
        levelGoal.QtdeCompletedAnimating++;

        Board.board.LastMovementTickCount = -5f;
        MasterAudio.PlaySound("levelitem_found");
        token.ItemSprite.enabled = false;
        token.ItemSprite.transform.localScale = new Vector3(0, 0, 1);
        SpriteRenderer.sprite = token.ItemSprite.sprite;
        if (token.ItemSprite.sprite.name == "chest_closed")
        {
            SpriteRenderer.sprite = Main.main.LevelSpriteAtlas.GetSprite("chest_opened");
            MasterAudio.PlaySound("sfx_chest_open");
            // The chest pays 500, or 50 on a replayed level, at the item's position converted to
            // interface coordinates.
            CoinBonus.Spawn(500f / (Board.board.IsReplayingLevel() ? 10 : 1), Board.board.BoardToInterfacePos(this.transform.position), 0);
            MasterAudio.PlaySound("sfx_gold");
        }

        LevelPowerUp PowerUp = null;

        // Any other sprite name leaves PowerUp null, so nothing is unlocked on completion.
        switch (token.ItemSprite.sprite.name)
        {
            case "powerup_lighning":
                PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Trident);
                break;
            case "powerup_shovel":
                PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand);
                break;
            case "powerup_whirlwind":
                PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlpool);
                break;
        }

        float rnd = Random.Range(1f, 1.5f);

        this.transform.localScale = Vector3.one;
        this.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1f * rnd).SetEase(Ease.OutBounce);
        // Z is taken from the goal image so the later move to that image stays on its depth plane.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, levelGoal.Image.transform.position.z);
        // With rnd 1.2, the scatter lasts 1.08 s and the move to the goal runs from 1.2 s to 2.4
        // s. The shrink runs from 1.8 s to 2.4 s, so it lands as it vanishes.
        this.transform.DOLocalMove(new Vector3(Random.Range(-300, 300), Random.Range(0, 150), 0), 0.9f * rnd).SetRelative().SetEase(Ease.InOutSine);
        this.transform.DOMove(levelGoal.Image.transform.position, 1f * rnd).SetEase(Ease.InOutSine).SetDelay(1f * rnd);
        this.transform.DOScale(new Vector3(0, 0, 1), 0.5f * rnd).SetEase(Ease.InBack).SetDelay(1.5f * rnd).OnComplete(() =>
        {
            if (PowerUp != null)
            {
                PowerUp.PowerUpSave.Unlocked = true;
                PowerUp.PowerUpSave.Qtde++;
                PowerUp.gameObject.SetActive(true);

            }

            token.Extermina();
            Despawn();
        });
    }

    public static void Spawn(Token _token, LevelGoal _levelgoal) {
        LevelItemFound LevelItem = PoolManager.Pools["BoardItems"].Spawn("LevelItemFound", _token.transform.position, Quaternion.identity).GetComponent<LevelItemFound>();
        LevelItem.token = _token;
        LevelItem.levelGoal = _levelgoal;
        LevelItem.Animate();
    }

    public void Despawn()
    {
        // The goal is credited before the object goes back to the pool.
        levelGoal.Add();
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
