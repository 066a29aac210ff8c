/*
 * Shows a coin or diamond counter that eases toward its target instead of jumping. On each physics
 * step it compares the rounded target with the saved total minus the amount still flying in from
 * bonus animations. When the two differ it retargets through SetValue, then writes the rounded
 * displayed number to the label. SetValue tweens CurrentValue toward Value with DOTween and kills
 * any running tween first, so only one tween drives the number at a time.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AnimatedValue : MonoBehaviour
{
    public TextMeshProUGUI label;
    public AnimatedValueEnum ValueType;
    public float AnimTime = 1;
    public Ease Easing = Ease.OutSine;

    [Header("Runtime")]
    public float Value;

    /// <summary>
    /// CurrentValue is the number on screen while a tween runs, and Value is the target it moves
    /// toward.
    /// </summary>
    public float CurrentValue;
    public Tweener AnimationTweener;
    public bool Started;


    private void Start()
    {
    }

    private void FixedUpdate()
    {
        // Coins still in flight are left out, so a saved total of 500 with 30 animating gives a
        // target of 470.
        if (ValueType == AnimatedValueEnum.Gold && Mathf.RoundToInt(Value) != Main.main.Player.SaveData.Coins - (int)BoardStatistics.CoinsAnimating)
        {
            SetValue(Main.main.Player.SaveData.Coins - (int)BoardStatistics.CoinsAnimating);
        }

        if (ValueType == AnimatedValueEnum.Diamond && Mathf.RoundToInt(Value) != Main.main.Player.SaveData.Diamonds - (int)DiamondBonus.DiamondsAnimating)
        {
            SetValue(Main.main.Player.SaveData.Diamonds - (int)DiamondBonus.DiamondsAnimating);
        }

        label.text = Mathf.RoundToInt(CurrentValue).ToString();
    }

    public void SetValue(float _Value, bool CancelAnimation = false)
    {
        if (CancelAnimation)
        {
            if (AnimationTweener != null)
            {
                AnimationTweener.Kill();
                AnimationTweener = null;
            }

            CurrentValue = _Value;
            Value = _Value;
        }

        // The first call snaps the display to the value, so a counter that has just appeared does
        // not count up from zero.
        if (!Started)
        {
            CurrentValue = _Value;
            Started = true;
        }

        // After a cancel, Value already equals _Value, so this block is skipped and no new tween
        // starts.
        if (Value != _Value)
        {
            Value = _Value;

            if (AnimationTweener != null)
            {
                AnimationTweener.Kill();
                AnimationTweener = null;
            }

            if (CurrentValue != Value)
            {
                AnimationTweener = DOTween.To(() => { return CurrentValue; }, x => { CurrentValue = x; },
                    Value, AnimTime).SetEase(Easing).OnComplete(() => { AnimationTweener = null; });
            }
        }

        label.text = Mathf.RoundToInt(CurrentValue).ToString();
    }
}
