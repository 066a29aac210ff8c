using System;

/// <summary>
/// The level editor's import of level items. BoardEditor keeps one; nothing else uses it.
/// </summary>
[Serializable]
public class LevelItemsImport
{
}
