/*
 * Button handler that asks the level UI to restart the current level.
 */
using UnityEngine;

public class formRestartGameMode : MonoBehaviour {

	public void RestartLevel()
    {
        LevelUI.instance.RestartLevel();
    }

}
