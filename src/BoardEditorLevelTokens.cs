using System;

/// <summary>
/// The level editor's token panel. BoardEditor refreshes its counts and toggles itself, so there
/// is nothing to do each frame.
/// </summary>
[Serializable]
public class BoardEditorLevelTokens
{
    public void Update()
    {
    }
}
