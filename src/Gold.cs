/*
 * A pooled particle effect with a "+N" label that rises, pops in and shrinks out, then despawns
 * itself into "BoardItems". OnSpawned resets the label position and the timer for reuse.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using DarkTonic.MasterAudio;
using PathologicalGames;

public class Gold : MonoBehaviour {

    public TextMeshPro Score;
    public float TickTime = 0f;

    void Start () {
	
	}

    public void OnSpawned()
    {
        Score.transform.localPosition = Vector3.zero;
        TickTime = 0;
    }

    public void Animate(int Value)
    {
        Score.text = "+" + Value;
        Score.transform.localScale = new Vector3(0, 0, 1);
        Score.transform.DOLocalMoveY(100, 3f);
        Score.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        Score.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InBack).SetDelay(2.5f);
    }

    // Update is called once per frame
    void Update () {
        TickTime += Time.deltaTime;
        // Both conditions must hold. The label tweens end at about 3 s, so particles that run out
        // early cannot cut the text short.
        if (this.GetComponent<ParticleSystem>().particleCount <= 0 && TickTime >= 3)
        {
            PoolManager.Pools["BoardItems"].Despawn(this.transform);
        }
    }
}
