/*
 * Plays a power-up spawn effect. The object starts offset sideways at zero scale and grows while
 * it flies onto a target token. When it arrives, it reconfigures that token as the given type,
 * refreshes the token's sprite and returns itself to the "BoardItems" pool.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using PathologicalGames;
using UnityEngine;

public class BonusPowerUp : MonoBehaviour
{
    public Token TokenToTurn;
    public TipoToken SpawnWhat;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void Animate(Token _token, TipoToken spawn)
    {
        MasterAudio.PlaySound("sfx_generate_powerup");

        TokenToTurn = _token;
        SpawnWhat = spawn;
        // Shifts 30 units along local x, so the flight begins beside the spawn point.
        transform.Translate(30, 0, 0);
        transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(DG.Tweening.Ease.OutSine);
        transform.DOMove(TokenToTurn.transform.position, 0.5f).SetEase(DG.Tweening.Ease.InOutSine).OnComplete(() =>
        {
            TokenToTurn.Info.Configure(SpawnWhat);
            TokenToTurn.tokenSprite.sprite = Main.main.LevelSpriteAtlas.GetSprite(TokenToTurn.Info.TokenSprite);

            PoolManager.Pools["BoardItems"].Despawn(transform);
        });
    }
}
