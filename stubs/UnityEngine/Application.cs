// Stand-in for the Unity engine: Application, the app's save folder and its requests to the host.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        /// <summary>
        /// The save folder, made when asked for. The host may set it (stand-in only); by default it is
        /// "save" in the working directory.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = dataPath ?? Path.Combine(Environment.CurrentDirectory, "save");
                Directory.CreateDirectory(path);
                return path;
            }
            set { dataPath = value; }
        }

        public static bool isPlaying => true;

        // Stand-in only: set by Quit for the host to read.
        public static bool quitRequested { get; internal set; }

        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            quitRequested = true;
        }
    }
}
