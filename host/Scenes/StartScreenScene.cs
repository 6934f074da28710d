/*
 * Builds the touch and keyboard-and-mouse start menu in code. MenuFrontend supplies the scene root
 * and the music-playing Frontend object; a Frontend and a StartScreen are added to it, then the
 * views the menu switches between (main menu, game options, hints, rate-us) as its children, plus
 * a separate ads object. Each button is bound by method name to a target component, and MenuButton
 * also adds a PlayClickSound listener on the StartScreen.
 */
using Game.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Layout;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The menu of the touch and keyboard-and-mouse flavours.</summary>
        private static void BuildStartScreen()
        {
            GameObject frontendObject = MenuFrontend();
            Frontend frontend = frontendObject.AddComponent<Frontend>();
            StartScreen screen = frontendObject.AddComponent<StartScreen>();
            // The fields are set by name, so these strings must match the fields StartScreen
            // declares.
            screen.Set("m_ClickSound", Sound("Click", 0.2f)).Set("m_LoadingPrefab", LoadingPrefab());
            Add<Image>("BlackScreen", frontendObject.transform).gameObject.AddComponent<HDK_UIFade>();

            Transform mainMenu = Add<MainMenuView>("MainMenuView", frontendObject.transform).transform;
            // The main menu is the view the Frontend starts on.
            frontend.Set("m_DefaultView", mainMenu.GetComponent<MainMenuView>());
            Label("TextTitle", mainMenu, "HOUSE");
            MenuButton("ButtonNormalMode", mainMenu, "Normal", screen, "StartNormalMode");
            MenuButton("ButtonDarkMode", mainMenu, "Dark", screen, "StartDarkMode");
            MenuButton("ButtonHints", mainMenu, "Hints", screen, "OpenHint");
            MenuButton("ButtonMoreGames", mainMenu, "More games", screen, "RedirectToMoreGames");
            MenuButton("ButtonGooglePlus", mainMenu, "Google+", screen, "RedirectToGooglePlus");
            MenuButton("ButtonFacebook", mainMenu, "Facebook", screen, "RedirectToFacebook");
            MenuButton("ButtonYouTube", mainMenu, "YouTube", screen, "RedirectToYouTube");
            // Exit calls the Frontend rather than the StartScreen, but it still gets the click
            // sound from MenuButton.
            MenuButton("ButtonExit", mainMenu, "Exit", frontend, "ExitGame");

            Transform options = Add<GameOptionsView>("GameOptionsView", frontendObject.transform).transform;
            Add<Dropdown>("DropdownDifficulty", options);
            Label("TextDescription", options, "");
            Toggle("ToggleExtraLocks", options, "Extra locks");
            // Play passes the House scene name as the argument of StartGame.
            MenuButton("ButtonPlay", options, "Play", screen, "StartGame", House);
            MenuButton("ButtonBack", options, "Back", screen, "Back");

            Transform hints = Add<HintsView>("HintsView", frontendObject.transform).transform;
            Label("TextHints", hints, "Find the way out. Hide when you hear it coming.");
            MenuButton("ButtonBack", hints, "Back", screen, "Back");

            var rateUs = Add<RateUsView>("RateUsView", frontendObject.transform);
            Label("TextRateUs", rateUs.transform, "Do you like the game? Rate it!");
            // The rate-us buttons target the RateUsView itself, yet their click sound still comes
            // from the StartScreen.
            MenuButton("ButtonLater", rateUs.transform, "Later", rateUs, "Postpone");
            MenuButton("ButtonRate", rateUs.transform, "Rate", rateUs, "RateUs");

            GameObject ads = Object("Reklama");
            ads.tag = "Reklama";
            ads.AddComponent<Reklamy>();
        }

        /// <summary>A menu button: the click sound, then its action.</summary>
        private static void MenuButton(string name, Transform parent, string caption, Object target, string method, object argument = null)
        {
            Button button = Button(name, parent, caption, target, method, argument);
            button.onClick.AddPersistentListener(parent.root.GetComponentInChildren<StartScreen>(true), "PlayClickSound");
        }

        /// <summary>The loading screen that StartScreen hands to HDK_LoadingScreen.</summary>
        private static GameObject LoadingPrefab()
        {
            GameObject prefab = Prefab("LoadingScreen");
            Label("TextLoading", prefab.transform, "Loading...");
            return prefab;
        }
    }
}
