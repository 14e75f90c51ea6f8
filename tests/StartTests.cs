using MyTPS.Example;
using UnityEngine;
using Xunit;

namespace MyTPS.Tests
{
    public class StartTests : GameTest
    {
        // The start: New Game in the menu loads the city, the intro is skipped, the player leaves
        // the car and walks with the joystick.
        [Fact]
        public void TheExampleRunsFromTheMenuIntoTheCity()
        {
            CityScene.Handles city = Program.Play();
            Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
            Assert.Same(city.playerManager, PlayerManager.inst);
            Assert.Equal(CharState.normal, city.player.curState);
            Assert.True(city.player.transform.position.z > 8f, "walked: " + city.player.transform.position);
            Assert.Equal(VehicleStatus.EmptyOn, city.Car().vehicleStatus);
            Assert.Equal(1, PlayerPrefs.GetInt("FirstPlay", 0));
        }
    }
}
