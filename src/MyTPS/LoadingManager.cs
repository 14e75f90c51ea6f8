using UnityEngine.SceneManagement;

namespace MyTPS
{
    /// <summary>
    /// Scene changes by build index: 1 is the main menu, 2 the city.
    /// </summary>
    public static class LoadingManager
    {
        public static void LoadScene(int index)
        {
            SceneManager.LoadScene(index);
        }
    }
}
