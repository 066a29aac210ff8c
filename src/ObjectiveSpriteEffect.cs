/*
 * Flies a copy of a level goal's image from a board tab to that goal's image along a Bezier path,
 * fading and shrinking near the end. Spawn skips null goals and goals whose Completed object is
 * active. PlayAnim then sets the sprite, resets the walker to t = 0 with a random travel time of 1
 * to 1.5 s, and counts the flight on the goal. Kill finishes the tweens, credits the goal and
 * despawns.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using BezierSolution;

public class ObjectiveSpriteEffect : MonoBehaviour {

    [Header("Editor")]
    public SpriteRenderer SpriteRenderer;
    public BezierWalkerWithTime BezierWalkerWithTime;
    public BezierPoint Origem;
    public BezierPoint Destiny;

    [Header("Runtime")]
    public LevelGoal Goal;

    void PlayAnim(LevelGoal goal)
    {
        Goal = goal;
        SpriteRenderer.sprite = goal.Image.sprite;
        SpriteRenderer.color = Color.white;
        BezierWalkerWithTime.transform.localScale = Vector3.zero;
        BezierWalkerWithTime.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        BezierWalkerWithTime.transform.position = this.transform.position;

        BezierWalkerWithTime.NormalizedT = 0;
        BezierWalkerWithTime.travelTime = Random.Range(1f, 1.5f);
        Origem.position = this.transform.position;
        Destiny.position = goal.Image.transform.position;

        // With travelTime 1.2, the fade starts at 0.7 s and the shrink at 0.2 s. Both last 1 s, so
        // they end after the walker arrives.
        SpriteRenderer.DOFade(0, 1).SetDelay(BezierWalkerWithTime.travelTime - 0.5f);

        BezierWalkerWithTime.transform.DOScale(Vector3.zero, 1).SetDelay(BezierWalkerWithTime.travelTime -1f).SetEase(Ease.InBack);

        Goal.QtdeCompletedAnimating++;
    }

    public void Kill()
    {
        // DOKill(true) completes the tweens, leaving the sprite and walker at their final fade and
        // scale before pooling.
        SpriteRenderer.DOKill(true);
        BezierWalkerWithTime.transform.DOKill(true);
        // QtdeCompleted is raised before CheckCompleted runs, and QtdeCompletedAnimating then
        // undoes the increment made in PlayAnim.
        Goal.QtdeCompleted++;
        Goal.CheckCompleted();
        Goal.QtdeCompletedAnimating--;
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }

    private void Update()
    {
        // Goal is set by PlayAnim, which Spawn calls right after spawning. The end point follows
        // the goal image if it moves during flight.
        Destiny.position = Goal.Image.transform.position;
    }

    public static void Spawn(BoardTab tab, LevelGoal goal)
    {
        if (!goal || goal.Completed.gameObject.activeSelf) return;

        ObjectiveSpriteEffect objectiveSpriteEffect = PoolManager.Pools["BoardItems"].Spawn("ObjectiveSpriteEffect", tab.transform.position, Quaternion.identity).GetComponent<ObjectiveSpriteEffect>();
        objectiveSpriteEffect.PlayAnim(goal);
    }
}
