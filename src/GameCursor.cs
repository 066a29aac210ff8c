/*
 * Draws a software cursor image that follows the mouse on the cursor canvas. The object is
 * deactivated on iPhone and Android. The image is hidden on start and after each scene change
 * until the mouse moves horizontally.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameCursor : MonoBehaviour
{
    public UnityEngine.UI.Image Image;
    private Vector2 pos;
    public int LastScene = -1;

    void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            gameObject.SetActive(false);
        Image.enabled = false;
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex != LastScene)
        {
            Image.enabled = false;
            LastScene = SceneManager.GetActiveScene().buildIndex;
        }
        if (Input.GetAxis("Mouse X") != 0)
        {
            Image.enabled = true;
        }
        // Converts the mouse's screen position to the canvas's local space, then back to world
        // space, with Translate(0, 0, -100) applied.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.CanvasCursor.transform as RectTransform,
          Input.mousePosition, Main.main.CanvasCursor.worldCamera, out pos);
        transform.position = Main.main.CanvasCursor.transform.TransformPoint(pos).Translate(0,0, -100);
    }
}
