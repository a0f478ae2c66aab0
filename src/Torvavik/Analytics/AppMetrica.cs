using System;
using UnityEngine;

namespace Torvavik.Analytics
{
    /// <summary>
    /// Thin static wrapper that forwards event names and parameters to a Java analytics class.
    /// </summary>
    public class AppMetrica : MonoBehaviour
    {
        private const string JavaClassPath = "com.torvavik.analytics.AppMetrica";

        /// <summary>
        /// Event names are the exact strings sent to analytics. Renaming a value splits its reports
        /// from earlier data.
        /// </summary>
        public class AppMetricaEvents
        {
            public static string WindowOpen = "window.open";
            
            /*Start of the level.*/
            public static string GamePuzzleStart = "game.puzzle.start";
            
            /*Continue game after leaving.*/
            public static string GamePuzzleContinue = "game.puzzle.continue";
            
            /*Decomposition of puzzles for the first time.*/
            public static string GamePuzzleFirst_use = "game.puzzle.first_use";
            
            /*The first connection of parts.*/
            public static string GamePuzzleFirst_join = "game.puzzle.first_join";
            
            /*Switch the position of the board.*/
            public static string GamePuzzleBorderSwitch = "game.puzzle.border.switch";
            
            /*Completed assembly of the board.*/
            public static string GamePuzzleBorderComplete = "game.puzzle.border.complete";
            
            /*Completed assembly of entire puzzle.*/
            public static string GamePuzzleComplete = "game.puzzle.complete";
            
            /*Left level.*/
            public static string GamePuzzleQuit = "game.puzzle.quit";
            
            /*Restart the level.*/
            public static string GamePuzzleRestart = "game.puzzle.restart";
            
            /*Sticking of two or more parts.*/
            public static string GamePuzzleSticking = "game.puzzle.sticking";
            
            /*Edit the level using the backlight.*/
            public static string GamePuzzleBacklightSwitch = "game.puzzle.backlight.switch";
            
            /*Show the prompt.*/
            public static string GamePuzzleHint = "game.puzzle.hint";
            
            /*Change image mode.*/
            public static string GamePuzzleMinPictureSwitch = "game.puzzle.min_picture.switch";
            
            /*Cross-promotional advertising click.*/
            public static string CrossPromoClick = "cross.click";
            
            /*Cross-promotional advertising install.*/
            public static string CrossPromoInstall = "cross.install";
        }
        
        /// <summary>
        /// Send event to AppMetrica without parameters
        /// </summary>
        public static void SendEvent(string eventName)
        {
            // Passes a null array for params, so the Java side receives no parameter list rather
            // than an empty one.
            SendEvent(eventName, null);
        }

        public static void SendEventJson(string eventName, string param)
        {
            // A new AndroidJavaClass is created and disposed on every call, and the JSON string is
            // forwarded unparsed.
            AndroidJavaClass jc = new AndroidJavaClass(JavaClassPath);
            jc.CallStatic("SendEventJson", eventName, param);
            jc.Dispose();
        }

        /// <summary>
        /// Send event to AppMetrica with required parameters
        /// </summary>
        /// <param name="parametrs">String list with parameters to send</param>
        public static void SendEvent(string eventName, params string[] parametrs)
        {
            AndroidJavaClass jc = new AndroidJavaClass(JavaClassPath);
            // The params array crosses into Java as a string array, one element per parameter, in
            // the order given.
            jc.CallStatic("SendEvent", eventName, parametrs);
            jc.Dispose();
        }
    }
}
