/*
 * Positions a help arrow, rotates it to one of four directions and plays its Animator "Show"
 * trigger; Hide and a mouse click play "Hide" instead.
 */
using UnityEngine;
using DG.Tweening;

public enum ArrowDirection { Right, Down, Left, Up};
public class ArrowHelp : MonoBehaviour
{
    public Animator Animator;
    public ArrowDirection ArrowDirection;
    public void Show(Vector3 pos, ArrowDirection _dir )
    {
        gameObject.SetActive(true);
        transform.position = pos;
        ArrowDirection = _dir;

        // Each enum step turns the arrow a further -90 degrees about Z (Right 0, Down -90, Left
        // -180, Up -270), so the art must point right at zero rotation.
        switch(_dir)
        {
            case ArrowDirection.Right:
                transform.localEulerAngles = Vector3.zero;
                break;
            case ArrowDirection.Down:
                transform.localEulerAngles = new Vector3(0, 0, -90);                
                break;
            case ArrowDirection.Left:
                transform.localEulerAngles = new Vector3(0, 0, -180);
                break;
            case ArrowDirection.Up:
                transform.localEulerAngles = new Vector3(0, 0, -270);
                break;
        }

        // Clearing the opposite trigger first keeps a pending "Hide" from a quick Hide/Show pair
        // from firing after this Show.
        Animator.ResetTrigger("Hide");
        Animator.SetTrigger("Show");




    }


    public void Hide()
    {
        // The object is not deactivated here, and an inactive arrow gets no trigger.
        if (gameObject.activeSelf)
        {
            Animator.ResetTrigger("Show");
            Animator.SetTrigger("Hide");
        }
    }

    public void OnMouseDown()
    {
        Hide();
    }
}
