using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyTPS.Tests
{
    // Each test starts on a fresh engine: no objects, time at zero, empty prefs and input.
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            Input.Clear();
            UnityEngine.Random.InitState(1);
        }

        public void Dispose() { Engine.Reset(); }
    }
}
