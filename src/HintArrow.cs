/*
 * Drives a single hint arrow, reachable through the static instance set in Awake. Show places and
 * rotates the arrow and starts a yoyo tween along its pointing axis. Update fades the arrow in
 * while TickCount is under 5 seconds, fades it out after that, and deactivates it once it is fully
 * transparent. Hide stops it at once.
 */
using DG.Tweening;
using UnityEngine;

public class HintArrow : MonoBehaviour
{
    public SpriteRenderer Arrow;
    public SpriteRenderer Glow;

    public HintArrowDirection Direction;

    public float TickCount;

    public static HintArrow instance;

    private void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // Alpha moves by deltaTime each frame, so a full fade takes about one second; TickCount
        // counts seconds since Show.
        Arrow.color = TickCount < 5
            ? new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a + Time.deltaTime, 0, 1))
            : new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));

        if (TickCount > 5 && Arrow.color.a == 0)
        {
            gameObject.SetActive(false);
            DOTween.Kill(transform);
        }

        TickCount += Time.deltaTime;
    }

    public void Show(HintArrowDirection _dir, Vector3 _position)
    {
        Direction = _dir;

        gameObject.transform.position = _position;
        gameObject.SetActive(true);

        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0f;

        // Kills any tween left from an earlier Show so two movements don't stack on the transform.
        DOTween.Kill(transform);

        switch (_dir)
        {
            case HintArrowDirection.Left:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);

                // A relative 50-unit swing looped 10 times as a yoyo moves out and back 5 times
                // over about 10 seconds.
                transform.DOLocalMoveX(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Right:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);

                transform.DOLocalMoveX(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Up:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);

                transform.DOLocalMoveY(50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;
            case HintArrowDirection.Down:
                transform.DOLocalMoveY(-50, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);

                gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
        }

        Update();
    }

    public void Hide()
    {
        DOTween.Kill(transform);

        gameObject.SetActive(false);
    }
}
