/*
 * Stand-in for the Android system's part: creates the app's activity and calls OnCreate, which
 * runs the game, then OnDestroy once the game has ended. The current directory is the program's
 * folder, where Content/ and Data/ lie.
 */
using System;
using System.IO;
using AnimalsBookAndroid;

namespace AndroidHost
{
    public static class Program
    {
        public static void Main()
        {
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            var activity = new Activity1();
            activity.Create(null);
            activity.Destroy();
        }
    }
}
