/*
 * These are the name lists for the two sprite atlases that Scenes.Splash builds. Game fills
 * GameSpriteAtlas, and Level followed by Tokens fills LevelSpriteAtlas, so the token names come
 * after every level name.
 */
namespace UnityPlayer
{
    /// <summary>The sprite names the two atlases hold (blank art); the game asks for them by name.</summary>
    public static class Sprites
    {
        /// <summary>
        /// Two book level states and one flag for each GameLanguage except AutoDetect, seven flags
        /// in all.
        /// </summary>
        public static readonly string[] Game =
        {
            "book_level", "book_level.selected", "flag_english", "flag_french", "flag_german",
            "flag_spanish", "flag_dutch", "flag_italian", "flag_portuguese"
        };

        /// <summary>The tokens' sprites, one a kind: the editor's AvailableTokens toggles name them.</summary>
        public static readonly string[] Tokens = { "bat", "cat", "eye", "ghost", "hat", "moon", "potion", "skull" };

        /// <summary>
        /// Tiles, obstacles, board power-ups and chests. Lookups go by exact name, so each entry
        /// must match the name the game asks for, spelling included.
        /// </summary>
        public static readonly string[] Level =
        {
            "tile1", "tab_grid", "b1", "b2", "b3", "b4", "b5", "b6", "b7", "b8", "b9", "b10", "b11", "b12",
            "b13", "b14", "b15", "b16", "b17", "golden_tile", "moss", "gold_nugget_big", "rock_01",
            "rock_02", "bigrock_01_1", "bigrock_01_2", "bigrock_02_1", "bigrock_02_2", "bigrock_03_1",
            "bigrock_03_2", "bigrock_04_1", "bigrock_04_2", "bigrock_05_1", "bigrock_05_2", "bigrock_06_1",
            "bigrock_06_2", "bigrock_07_1", "bigrock_07_2", "bigrock_08_1", "bigrock_08_2", "metal_01",
            "metal_02", "metal_03", "chain", "ice_01", "ice_02", "earth_01", "earth_02",
            "earth_gold_nugget_1", "earth_gold_nugget_2", "earth_bomb", "earth_tnt_barrel", "earth_dynamite",
            "box", "imp", "stone_lava", "key", "lock", "lock_open", "dynamite", "bomb", "tnt_barrel",
            "tnt_barrel_vertical", "powerup_hammer", "powerup_lighning", "powerup_stake", "powerup_torch",
            "powerup_wand", "powerup_whirlwind", "powerup_shovel", "chest_closed", "chest_opened"
        };
    }
}
