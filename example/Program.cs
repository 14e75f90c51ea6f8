using System;
using CnControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace MyTPS.Example
{
    // The start: Unity's part of running the game. Loading a scene builds it (the start scene 0,
    // which opens the menu 1; the city 2); the program loads scene 0 and then plays as a player
    // would: accepts the privacy panel and presses New Game in the menu, then in the city it skips
    // the intro, leaves the car and walks with the movement joystick.
    public static class Program
    {
        public static MenuScene.Handles Menu;
        public static CityScene.Handles City;

        public static void Main()
        {
            Play(true);
        }

        // Builds each scene as it loads, from now on (Engine.Reset ends it).
        public static void Host()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.buildIndex == 0) LoadingManager.LoadScene(1);
            else if (scene.buildIndex == 1) Menu = MenuScene.Build();
            else if (scene.buildIndex == 2) City = CityScene.Build();
        }

        // Loads the start scene, which opens the menu, presses New Game, builds the city it loads
        // and walks the player; returns the city's handles.
        public static CityScene.Handles Play(bool print = false)
        {
            Menu = null; City = null;
            Host();
            SceneManager.LoadScene(0);
            Engine.Run(2);
            if (print) Console.WriteLine("Menu: money " + Menu.menu.money.text + ", car " + Menu.menu.car);

            // The privacy panel accepted, then New Game, clicked as the buttons are.
            Click(Menu.accept);
            Click(Menu.newGame);
            Engine.Run(2);
            if (City == null) throw new InvalidOperationException("New Game did not load the city");

            // The intro: the car drives itself; skip it, then leave the car with the HUD's out button.
            Engine.RunFor(1f);
            if (print) Console.WriteLine("Intro: player " + Describe(City) + ", car at " + City.player.transform.root.position);
            Click(City.skipIntro);
            Engine.RunFor(2f);
            Click(City.getOutCar);
            Engine.RunFor(1.5f);
            if (print) Console.WriteLine("City: player " + Describe(City));

            // Walk: the movement joystick pushed up for two seconds.
            Vector3 start = City.player.transform.position;
            City.moveJoystick.OnPointerDown(new PointerEventData(EventSystem.current) { position = Vector2.zero });
            City.moveJoystick.OnDrag(new PointerEventData(EventSystem.current) { position = new Vector2(0, City.moveJoystick.MovementRange) });
            Engine.RunFor(2f);
            City.moveJoystick.OnPointerUp(new PointerEventData(EventSystem.current));
            Engine.RunFor(0.5f);
            if (print)
            {
                Console.WriteLine("Walked " + (City.player.transform.position - start).magnitude.ToString("0.0") + " m");
                Console.WriteLine("City: player " + Describe(City));
                foreach (string m in Debug.messages) if (m.StartsWith("Error") || m.StartsWith("Exception")) Console.WriteLine(m);
            }
            return City;
        }

        static void Click(UnityEngine.UI.Button b)
        {
            if (!b.gameObject.activeInHierarchy) throw new InvalidOperationException(b.name + " is not on screen");
            b.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        static string Describe(CityScene.Handles c)
        {
            PlayerManager pm = c.playerManager;
            return "money " + pm.moneyText.text + ", health " + c.player.curHealth + "/" + c.player.maxHealth
                + " (bar " + pm.healthBar.fillAmount.ToString("0.000") + "), ammo '" + pm.ammoText.text + "' (" + c.player.curWeapon.w_actual.name + ")"
                + ", state " + c.player.curState + ", at " + c.player.transform.position;
        }
    }
}
