/*
 * Sets the board editor's active operation to this button's configured one as soon as the pointer
 * presses the button, without waiting for a click.
 */
using UnityEngine.EventSystems;

public class BoardEditorButton : UnityEngine.MonoBehaviour, IPointerDownHandler
{
    public EditorOperation EditorOperation;

    public void OnPointerDown(PointerEventData eventData)
    {
        Board.board.Editor.ActiveOperation = EditorOperation;
    }
}
