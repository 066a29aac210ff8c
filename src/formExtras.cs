/*
 * Menu handler whose Credits action loads the credits scene through the loading screen.
 */
using UnityEngine;

public class formExtras : MonoBehaviour
{

    public void Credits()
    {
        LoadingScreen.LoadLevel("credits");
    }
}
