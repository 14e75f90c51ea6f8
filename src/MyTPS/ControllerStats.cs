namespace MyTPS
{
    /// <summary>
    /// Speeds in units per second for StatesManager. rotateSpeed is the Slerp rate of the body's
    /// turn per second.
    /// </summary>
    [System.Serializable]
    public class ControllerStats
    {
        public float moveSpeed = 3;
        public float sprintSpeed = 6;
        public float crounhSpeed = 1.5f;
        public float rotateSpeed = 8;
        public float aimSpeed = 2;
    }
}
