/*
 * One book tab: pointer enter and exit set its MouseIsOver animator flag, and a press plays a
 * click sound and asks the book's static instance, set in its Awake, to select this tab.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;

public class frameBookTab : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    public Animator Animator;
    public RectTransform RectTransform;


    public void OnPointerEnter(PointerEventData eventData)
    {
        Animator.SetBool("MouseIsOver", true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Animator.SetBool("MouseIsOver", false);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        MasterAudio.PlaySound("sfx_click");

        frameBook.instance.SetSelectedTab(this);
    }
}
