/*
 * Shows a floating "+N" score label, optionally with an "x M" multiplier label, and adds the
 * multiplied score to saved data and level statistics. Spawn takes the effect from "BoardItems"
 * and runs Animate. It then sets the sorting order, the multiplier label, and the layer of the
 * object and its RectTransform children. Animate pops the label in, fades the labels, and moves
 * the effect down 50 units over 2 s, after which it despawns. OnSpawned restores label alpha on
 * reuse.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using PathologicalGames;

public class ScoreEffect : MonoBehaviour {

    public TextMeshPro label;
    public TextMeshPro labelMultiplier;

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _score, Vector3 _position, float Multiplier = 1f, bool NoBoard = true)
    {
        

        ScoreEffect Effect = PoolManager.Pools["BoardItems"].Spawn("prefab_score", _position, Quaternion.identity).GetComponent<ScoreEffect>();
        // The score is cast to int before Animate, while the totals use the float. For example,
        // 10.7 with multiplier 2 displays "+20" but adds 21.
        Effect.Animate((int)_score, Multiplier);
        
        Effect.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;

        Main.main.Player.SaveData.Score += (int)(_score * Multiplier);
        Board.board.Statistics.Score += (int)(_score * Multiplier);

        Effect.labelMultiplier.text = "x " + Multiplier.ToString();
        Effect.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        // The multiplier label appears only when Multiplier > 1, which is also the only case in
        // which Animate fades it.
        Effect.labelMultiplier.gameObject.SetActive(Multiplier > 1);

        // As written, NoBoard true selects the "Board" layer and false selects "UIGlobal".
        Effect.gameObject.layer = NoBoard ? LayerMask.NameToLayer("Board") : LayerMask.NameToLayer("UIGlobal");

        // GetComponentsInChildren skips inactive children by default, so a multiplier label hidden
        // just above keeps its old layer.
        var itemsTransform = Effect.gameObject.GetComponentsInChildren<RectTransform>();
        foreach (RectTransform _item in itemsTransform)
        {
            _item.gameObject.layer = NoBoard ? LayerMask.NameToLayer("Board") : LayerMask.NameToLayer("UIGlobal");
        }
    }

    void Animate(float score, float BonusMultiplier)
    {
        label.text = "+" + (int)(score * BonusMultiplier);
        label.transform.localScale = new Vector3(0, 0, 1);
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);

        if (BonusMultiplier > 1f)
        {
            labelMultiplier.color = new Color(labelMultiplier.color.r, labelMultiplier.color.g, labelMultiplier.color.b, 1);

            DOTween.ToAlpha(() => labelMultiplier.color, x => labelMultiplier.color = x, 0, 0.8f).SetDelay(0.7f);
        }

        // This 2 s move sets the effect's lifetime; the label fades finish earlier, at 1.5 s.
        this.transform.DOLocalMoveY(-50f, 2f).SetRelative().OnComplete(() =>
        {
            Some();
        });
        label.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        DOTween.ToAlpha(() => label.color, x => label.color = x, 0, 0.8f).SetDelay(0.7f);
    }

    void Some()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
