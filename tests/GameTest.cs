using System;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyTPS.Tests
{
    // Each test starts on a fresh engine: no objects, time at zero, empty prefs, input and analytics.
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            Analytics.events.Clear();
            UnityEngine.Random.InitState(1);
        }

        public void Dispose() { Engine.Reset(); }

        // The button on c's object clicked, as a player can only click one on screen.
        protected static void Click(Component c)
        {
            Assert.True(c.gameObject.activeInHierarchy, c.name + " is not on screen");
            c.GetComponent<Button>().OnPointerClick(new PointerEventData(null));
        }

        // The stick pressed and pushed by (x, y) of its range.
        protected static void Push(SimpleJoystick j, float x, float y)
        {
            j.OnPointerDown(new PointerEventData(null) { position = Vector2.zero });
            j.OnDrag(new PointerEventData(null) { position = new Vector2(x, y) * j.MovementRange });
        }

        // The city's car `id`, as PlayerManager spawned it from its prefab.
        protected static AIVehicle Car(int id) { return UnityEngine.Object.FindObjectsOfType<AIVehicle>().Single(a => a.name == "Car " + id + "(Clone)"); }

        protected static void Near(Vector3 expected, Vector3 actual, float d = 0.01f)
        {
            Assert.True((expected - actual).magnitude < d, expected + " != " + actual);
        }
    }
}
