/*
 * Builds each scene and prefab of the game in code and registers it by name. Register pairs scene
 * names with builder methods. Scene wraps each builder so that, after it has made its objects, the
 * game scripts in all loaded roots, inactive ones included, get their empty fields filled by
 * Engine.FillBlanks. The builders share small helpers: Obj and Add make objects, Wire, Toggle and
 * Slider attach persistent listeners, Dialog, DialogOf and Closer make hidden dialogs and set
 * their OK and Escape buttons, and Notice makes hidden translated labels. DialogOf sets both
 * buttons, so any Closer call must come after it.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityPlayer
{
    /// <summary>
    /// The scenes and prefabs, built in code since the scene files are not here: each method
    /// creates what its scene holds beyond blank art, sets the references between the game's
    /// components and the Inspector values, and wires each handler to a Button named after it.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Each name is paired with its builder, and the builders run inside Scene's wrapper rather
        /// than here.
        /// </summary>
        public static void Register()
        {
            Scene("publisher", Publisher);
            Scene("splash", Splash);
            Scene("loadingscreen", Loading);
            Scene("mainmenu", MainMenuScene);
            Scene("aquarium", AquariumScene);
            Scene("credits", CreditsScene);
            Scene("paywall", Paywall);
            Scene("editor", EditorScene);
            LevelPrefabs();
            // The Cursor resource is also a builder: Engine.Asset wraps the lambda that makes a
            // GameCursor with an Image on the same object.
            Resources.Register("Cursor", Engine.Asset(() =>
            {
                var cursor = Add<GameCursor>("Cursor");
                cursor.Image = cursor.gameObject.AddComponent<Image>();
                return cursor.gameObject;
            }));
        }

        /// <summary>
        /// Registers a scene. As Unity's scene files do, it holds blank art in every empty
        /// serialized field, hidden objects included, before any of them wakes.
        /// </summary>
        static void Scene(string name, Action build)
        {
            SceneManager.Register(name, () =>
            {
                // The builder runs first, so every object it makes exists before any blanks are
                // filled.
                build();
                // Roots is copied with ToList before the loop. GetComponentsInChildren(true)
                // reaches inactive objects such as hidden dialogs. Components from UnityEngine's
                // own assembly, where GameObject lives, are skipped, so only game scripts are
                // filled.
                foreach (var root in Engine.Roots.ToList())
                    foreach (var component in root.GetComponentsInChildren<MonoBehaviour>(true))
                        if (component.GetType().Assembly != typeof(GameObject).Assembly) Engine.FillBlanks(component);
            });
        }

        public static GameObject Obj(string name, Component parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // This is Unity's bool test on parent: a null or destroyed parent leaves the object at
            // the scene root.
            if (parent) go.transform.SetParent(parent.transform);
            // An object made inactive here stays inactive until code activates it; dialogs rely on
            // this to start hidden.
            if (!active) go.SetActive(false);
            return go;
        }

        public static T Add<T>(string name, Component parent = null, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        /// <summary>A Button named after the handler, under its component's object.</summary>
        public static Button Wire(Component owner, string name, UnityAction call)
        {
            // The button is a new child of owner's object, named name, and it calls call when
            // clicked.
            var button = Add<Button>(name, owner);
            button.onClick.AddPersistentListener(call);
            return button;
        }

        /// <summary>Buttons for handlers without parameters, found by name as the Inspector does.</summary>
        public static void Wire(Component owner, params string[] handlers)
        {
            foreach (var handler in handlers)
            {
                // GetMethod with Type.EmptyTypes finds only a public method named handler that
                // takes no parameters. It is looked up once, here, and the lambda invokes it on
                // owner at each click: Wire(menu, "Play") makes a button named Play that calls
                // menu.Play().
                var method = owner.GetType().GetMethod(handler, Type.EmptyTypes);
                Wire(owner, handler, () => method.Invoke(owner, null));
            }
        }

        public static Toggle Toggle(string name, Component parent, ToggleGroup group = null, UnityAction<bool> call = null)
        {
            var toggle = Add<Toggle>(name, parent);
            // A null group leaves the toggle on its own. The options checkboxes pass null, while
            // the difficulty and mode toggles pass their ToggleGroup.
            toggle.group = group;
            // With no call, the toggle gets no listener.
            if (call != null) toggle.onValueChanged.AddPersistentListener(call);
            return toggle;
        }

        public static Slider Slider(string name, Component parent, UnityAction<float> call)
        {
            var slider = Add<Slider>(name, parent);
            slider.onValueChanged.AddPersistentListener(call);
            return slider;
        }

        /// <summary>A dialog: Dialog, its CanvasGroup and the form on one object, hidden at start.</summary>
        public static T Dialog<T>(string name, Component parent = null) where T : Component
        {
            // Obj creates the object inactive, so the dialog is hidden at start. Dialog requires a
            // CanvasGroup, which Unity adds along with it.
            var go = Obj(name, parent, false);
            go.AddComponent<Dialog>();
            // For T = Dialog, the existing component is returned; any other T is added as the form
            // beside it.
            return typeof(T) == typeof(Dialog) ? go.GetComponent<T>() : go.AddComponent<T>();
        }

        static Dialog DialogOf(Component form, Button ok = null, Button escape = null)
        {
            // form must share its object with a Dialog, which Dialog<T> ensures.
            var dialog = form.GetComponent<Dialog>();
            // Both buttons are assigned even when null, so a later DialogOf clears an EscapeButton
            // set by Closer. Callers that want both call Closer after DialogOf, as
            // formRestartGameMode and formCreatePlayer do.
            dialog.OkButton = ok;
            dialog.EscapeButton = escape;
            return dialog;
        }

        /// <summary>The dialog's close button, which is also its EscapeButton (none of these dialogs has another).</summary>
        static Button Closer(Component form, string name = "Close")
        {
            var dialog = form.GetComponent<Dialog>();
            // The button, named Close unless name says otherwise, goes under the dialog and calls
            // Dialog.Close. The assignment also returns it, which formCreatePlayer keeps as
            // btCancel.
            return dialog.EscapeButton = Wire(dialog, name, dialog.Close);
        }

        /// <summary>A notice, hidden until shown, with the text of its term.</summary>
        static T Notice<T>(string name, Component parent, string term) where T : Component
        {
            var notice = Add<T>(name, parent, false);
            (notice as TextMeshProUGUI ?? notice.gameObject.AddComponent<TextMeshProUGUI>()).text = I2.Loc.LocalizationManager.GetTranslation(term);
            return notice;
        }

        static void Publisher()
        {
            var splash = Add<PublisherSplash>("PublisherSplash");
            // The black fader gets a SpriteRenderer beside it and black as its Color.
            splash.Black = Add<SpriteFadeInOut>("Black", splash);
            splash.Black.gameObject.AddComponent<SpriteRenderer>();
            splash.Black.Color = Color.black;
        }

        /// <summary>The splash scene: Main with its dialogs, kept for the whole game, and a full-screen button to the menu.</summary>
        static void Splash()
        {
            var main = Add<Main>("Main");
            // Main starts with a new SaveData and a fixed config: a demo build in English, with
            // the editor and log switches taken from GamePlayer's build flags.
            main.SaveData = new SaveData();
            main.Config = new GameConfig
            {
                Demo = true,
                FullGame = false,
                LevelEditor = GamePlayer.EditorBuild,
                CanViewLogs = GamePlayer.LogsBuild,
                LogLevelsInfoOnTheCloud = GamePlayer.LogsBuild,
                GameLanguage = GameLanguage.English,
                Publisher = global::Publisher.GreenSauceGames,
                GameVersion = new GameVersion { Major = 1, Minor = 0, Build = 3 },
                VersionDate = new GameDate(new DateTime(2020, 10, 1)),
            };
            // BuildInfo starts hidden and holds the version and FPS labels.
            var info = Obj("BuildInfo", main, false);
            main.BuildVersion = Add<TextMeshProUGUI>("BuildVersion", info.transform);
            main.BuildFPS = Add<TextMeshProUGUI>("BuildFPS", info.transform);
            main.GameSpriteAtlas = Atlas("GameSpriteAtlas", main, Sprites.Game);
            // The level atlas holds the Level names followed by the Tokens names, joined into one
            // array by Concat.
            main.LevelSpriteAtlas = Atlas("LevelSpriteAtlas", main, Sprites.Level.Concat(Sprites.Tokens).ToArray());
            // There is one EventSystem, and it sits under Main.
            Add<EventSystem>("EventSystem", main);

            var options = Dialog<formOptions>("formOptions", main);
            // Language, LanguageClose and UpdateFlagSprite are found on formOptions by name.
            Wire(options, "Language", "LanguageClose", "UpdateFlagSprite");
            // Ok becomes the OkButton and Cancel the EscapeButton.
            DialogOf(options, Wire(options, "Ok", options.Ok), Wire(options, "Cancel", options.Cancel));
            options.MusicVolume = Slider("MusicVolume", options, options.SetMusicVolume);
            options.SFXVolume = Slider("SFXVolume", options, options.SetSFXVolume);
            // These four checkboxes have no group, so each toggles on its own and passes its new
            // state to its handler.
            options.cbFullScreen = Toggle("cbFullScreen", options, null, options.FullScreen);
            options.cbCustomCursor = Toggle("cbCustomCursor", options, null, options.CustomCursor);
            options.cbShowHelp = Toggle("cbShowHelp", options, null, options.ShowHelp);
            options.cbMatchHint = Toggle("cbMatchHint", options, null, options.MatchHint);
            // The difficulty and mode toggles go into ToggleGroups and get no listener.
            var difficulty = Add<ToggleGroup>("Difficulty", options);
            options.cbCasual = Toggle("cbCasual", options, difficulty);
            options.cbExpert = Toggle("cbExpert", options, difficulty);
            var mode = Add<ToggleGroup>("GameMode", options);
            options.cbRelaxed = Toggle("cbRelaxed", options, mode);
            options.cbChallenge = Toggle("cbChallenge", options, mode);
            options.cbTimed = Toggle("cbTimed", options, mode);
            // The language panel starts hidden and has an Image on it.
            options.LanguageGameObject = Obj("LanguageGameObject", options, false);
            options.LanguageGameObject.AddComponent<Image>();

            var quit = Dialog<formQuitGame>("formQuitGame", main);
            DialogOf(quit, Wire(quit, "QuitGame", quit.QuitGame), Wire(quit, "CloseQuitGame", quit.CloseQuitGame));
            // Main keeps the Dialog components of quit and options, not their forms.
            main.formQuitGame = quit.GetComponent<Dialog>();
            main.formOptions = options.GetComponent<Dialog>();
            main.formExtras = Extras(main);
            main.formDemoEnded = Dialog<Dialog>("formDemoEnded", main);
            // formDemoEnded is a bare Dialog; its BuyNow button calls Main, and it has a Close
            // button.
            Wire(main.formDemoEnded, "BuyNow", main.BuyNow);
            Closer(main.formDemoEnded);

            var gameMode = Dialog<formGameMode>("formGameMode", main);
            var modes = Add<ToggleGroup>("ToggleGroup", gameMode);
            gameMode.Relaxed = Toggle("Relaxed", gameMode, modes);
            gameMode.Challenge = Toggle("Challenge", gameMode, modes);
            gameMode.Timed = Toggle("Timed", gameMode, modes);
            // Only the OkButton is set, so the mode and difficulty forms have no EscapeButton.
            main.formGameMode = DialogOf(gameMode, Wire(gameMode, "Ok", gameMode.Ok));

            var gameDifficulty = Dialog<formGameDifficulty>("formDifficulty", main);
            var difficulties = Add<ToggleGroup>("ToggleGroup", gameDifficulty);
            gameDifficulty.Casual = Toggle("Casual", gameDifficulty, difficulties);
            gameDifficulty.Expert = Toggle("Expert", gameDifficulty, difficulties);
            main.formDifficulty = DialogOf(gameDifficulty, Wire(gameDifficulty, "Ok", gameDifficulty.Ok));

            var restart = Dialog<formRestartGameMode>("GameModeRestart", main);
            // DialogOf runs before Closer here; in the other order, DialogOf would clear the Close
            // button as EscapeButton.
            main.GameModeRestart = DialogOf(restart, Wire(restart, "RestartLevel", restart.RestartLevel));
            Closer(restart);
            main.formMoreGamesBigFish = Dialog<Dialog>("formMoreGamesBigFish", main);
            main.frameBook = Book(main);
            main.frameLog = Log(main);

            // SplashScreen is a separate root object whose MainMenu button calls main.MainMenu.
            var screen = Obj("SplashScreen");
            Wire(screen.transform, "MainMenu", main.MainMenu);
        }

        static GameSpriteAtlas Atlas(string name, Component parent, string[] sprites)
        {
            var atlas = Add<GameSpriteAtlas>(name, parent);
            // The atlas gets names only, and AddRange appends them in the array's order.
            atlas.Names.AddRange(sprites);
            return atlas;
        }

        /// <summary>Blank art: a sprite of that name, size pixels square, with no picture.</summary>
        static Sprite BlankSprite(string name, int size = 1)
        {
            // The texture is size by size pixels, the rectangle covers all of it, the pivot is at
            // the centre, and there are 100 pixels per unit, so the default 1-pixel sprite is 0.01
            // units wide.
            var sprite = Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f), 100);
            sprite.name = name;
            return sprite;
        }

        static Dialog Extras(Component parent)
        {
            var extras = Dialog<formExtras>("formExtras", parent);
            // Credits is found on formExtras by name.
            Wire(extras, "Credits");
            Closer(extras);
            return extras.GetComponent<Dialog>();
        }

        /// <summary>The book of levels: two tabs, levels 1-50 on the first page and 51-100 on the second.</summary>
        static frameBook Book(Component parent)
        {
            var book = Dialog<frameBook>("frameBook", parent);
            // t = 0 gives Tab1 and Page1 with levels 1 to 50, and t = 1 gives Tab2 and Page2 with
            // levels 51 to 100. Each page is a sibling of its tab under the book, and Tabs keeps
            // the tabs in order.
            for (int t = 0; t < 2; t++)
            {
                var tab = Add<frameBookTab>("Tab" + (t + 1), book);
                tab.Animator = tab.gameObject.AddComponent<Animator>();
                tab.RectTransform = Add<RectTransform>("Page" + (t + 1), book);
                book.Tabs.Add(tab);
                for (int level = t * 50 + 1; level <= t * 50 + 50; level++)
                    Add<LevelButton>("Level" + level, tab.RectTransform).Level = level;
            }
            book.btLogs = Wire(book, "btLogs", book.Logs).GetComponent<RectTransform>();
            Closer(book);
            return book;
        }

        /// <summary>
        /// The game log: the level picker, the loading notice, and the table (20 rows a page) with
        /// its page and export buttons.
        /// </summary>
        static frameLog Log(Component parent)
        {
            var log = Dialog<frameLog>("frameLog", parent);
            log.GameLogs = new GameLogs();
            // The toggle's new value is ignored; each change calls ChangeAllLevels.
            log.AllLevels = Toggle("AllLevels", log, null, _ => log.ChangeAllLevels());
            log.CanvasGroupLevels = Add<CanvasGroup>("CanvasGroupLevels", log);
            log.labelLevel = Add<TextMeshProUGUI>("labelLevel", log.CanvasGroupLevels);
            Wire(log.CanvasGroupLevels, "NextLevel", log.NextLevel);
            Wire(log.CanvasGroupLevels, "PriorLevel", log.PriorLevel);
            log.LogLoading = Add<RectTransform>("LogLoading", log);
            log.labelLoading = Add<TextMeshProUGUI>("labelLoading", log.LogLoading);
            log.LogValues = Add<CanvasGroup>("LogValues", log);
            log.labelLogs = Add<TextMeshProUGUI>("labelLogs", log.LogValues);
            // Page overflow splits the log text into pages that fit the 1600 by 480 label instead
            // of letting it run past the box.
            log.labelLogs.overflowMode = TextOverflowModes.Page;
            log.labelLogs.fontSize = 24;
            log.labelLogs.rectTransform.sizeDelta = new Vector2(1600, 480);
            log.labelPage = Add<TextMeshProUGUI>("labelPage", log.LogValues);
            log.btPriorPage = Wire(log.LogValues, "btPriorPage", log.PriorPage).GetComponent<RectTransform>();
            log.btNextPage = Wire(log.LogValues, "btNextPage", log.NextPage).GetComponent<RectTransform>();
            log.btExportExcel = Wire(log.LogValues, "btExportExcel", log.ExportToExcel).GetComponent<RectTransform>();
            Closer(log);
            return log;
        }

        static void Loading()
        {
            Add<LoadingScreen>("LoadingScreen");
        }

        static void MainMenuScene()
        {
            var menu = Add<MainMenu>("MainMenu");
            // Five menu handlers are found on MainMenu by name, and the editor's button is kept in
            // btLevelEditor.
            Wire(menu, "ShowOptions", "Players", "Play", "QuitGame", "Extras");
            menu.btLevelEditor = Wire(menu, "btLevelEditor", menu.LevelEditor);

            // With no parent, formError and the player dialogs are root objects of the main menu
            // scene.
            menu.formError = Dialog<formError>("formError");
            Closer(menu.formError);

            var players = Dialog<formPlayers>("formPlayers");
            players.ToggleGroup = Add<ToggleGroup>("ToggleGroup", players);
            for (int i = 0; i < 5; i++)
            {
                // index copies i so that each lambda keeps its own value: Player3's toggle calls
                // SetSelectedIndex(2). If the lambdas captured i, every toggle would see its final
                // value, 5.
                int index = i;
                var toggle = Toggle("Player" + (i + 1), players, players.ToggleGroup, _ => players.SetSelectedIndex(index));
                Add<TextMeshProUGUI>("PlayerName", toggle);
                players.PlayersList.Add(toggle);
            }
            players.btDelete = Wire(players, "btDelete", players.Delete);
            players.btNew = Wire(players, "btNew", players.New);
            DialogOf(players, Wire(players, "Ok", players.Ok));
            menu.formPlayers = players.GetComponent<Dialog>();

            var delete = Dialog<formDeletePlayer>("formDeletePlayer");
            delete.formPlayers = players;
            // The delete prompt's text label sits under formDeletePlayer, but formPlayers holds
            // the reference to it.
            players.deleteplayertext = Add<TextMeshProUGUI>("deleteplayertext", delete);
            players.dialogDeletePlayer = DialogOf(delete, Wire(delete, "DeletePlayerOk", delete.DeletePlayerOk), Wire(delete, "DeletePlayerCancel", delete.DeletePlayerCancel));

            var create = Dialog<formCreatePlayer>("formCreatePlayer");
            create.edName = Add<TMP_InputField>("edName", create);
            create.btOk = Wire(create, "btOk", create.Ok);
            Wire(create, "ShowKeyboard");
            // The OkButton is set before Closer runs, so btCancel stays the EscapeButton.
            menu.formCreatePlayer = DialogOf(create, create.btOk);
            create.btCancel = Closer(create, "btCancel");
            // Extras(null) makes formExtras a root object of this scene.
            menu.formExtras = Extras(null);
        }

        static void CreditsScene()
        {
            var credits = Add<Credits>("Credits");
            // These are Inspector values for the credits roll.
            credits.CreditsTime = 20;
            credits.MaxY = 2400;
        }

        /// <summary>The paywall: the store page the demo's buy button opens. It holds no scripts and unlocks nothing.</summary>
        static void Paywall()
        {
            // The scene holds only one empty root object.
            Obj("Paywall");
        }
    }
}
