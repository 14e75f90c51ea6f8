using UnityEngine;

namespace MyTPS.Example
{
    public static class Program
    {
        public static void Main()
        {
            Engine.Run(1);
        }
    }
}
