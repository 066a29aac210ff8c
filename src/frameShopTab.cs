/*
 * Acts as one shop tab header. A pointer press plays a click sound and asks frameShop to select
 * this tab, and hover toggles the Animator's "MouseOver". Selecting happens in frameShop.ShowTab,
 * while UnSelect hides the content and clears "Selected".
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;

public class frameShopTab : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public frameShop frameShop;
    public Animator Animator;
    public RectTransform Content;
    public RectTransform ContentToScroll;

    #region IPointerDownHandler Members

    public void OnPointerDown(PointerEventData eventData)
    {        
        MasterAudio.PlaySound("sfx_click");
        frameShop.ShowTab(this);
    }

    #endregion


    #region IPointerExitHandler Members

    public void OnPointerExit(PointerEventData eventData)
    {
        Animator.SetBool("MouseOver", false);
    }

    #endregion

    #region IPointerEnterHandler Members

    /// <summary>
    /// Implemented explicitly, so it is reachable only through IPointerEnterHandler, which is how
    /// the EventSystem calls it.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        Animator.SetBool("MouseOver", true);
    }

    #endregion

    public void UnSelect()
    {
        Content.gameObject.SetActive(false);
       
        Animator.SetBool("Selected", false);
    }

}
