// Stand-in for the Xbox 360 controller: pad One driven by lines on standard input, and a text report of the last frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public static class ConsoleController
    {
        static readonly object sync = new object();
        static readonly Queue<Buttons> presses = new Queue<Buttons>();
        static readonly List<string> sounds = new List<string>();
        static List<string> drawing = new List<string>();
        static List<string> lastFrame = new List<string>();
        static Buttons held;
        static long framesDrawn;
        static volatile bool running;

        public static IList<string> LastFrame
        {
            get
            {
                lock (sync)
                    return lastFrame.AsReadOnly();
            }
        }

        public static void Press(Buttons button)
        {
            lock (sync)
                presses.Enqueue(button);
        }

        public static string Look()
        {
            StringBuilder text = new StringBuilder();
            lock (sync)
            {
                foreach (string line in lastFrame)
                    text.AppendLine(line);
                if (lastFrame.Count == 0)
                    text.AppendLine("(nothing drawn)");
            }
            string guide = Guide.Describe();
            if (guide != null)
                text.AppendLine("Guide: " + guide);
            string song = MediaPlayer.Describe();
            if (song != null)
                text.AppendLine("Song: " + song);
            lock (sync)
            {
                if (sounds.Count > 0)
                    text.AppendLine("Sounds: " + string.Join(", ", sounds));
                sounds.Clear();
            }
            return text.ToString();
        }

        internal static Buttons Held { get { return held; } }

        internal static void Show(string line)
        {
            lock (sync)
                drawing.Add(line);
        }

        internal static void Played(string soundName)
        {
            lock (sync)
                sounds.Add(soundName);
        }

        internal static void BeginUpdate()
        {
            Buttons button = 0;
            lock (sync)
            {
                if (held == 0 && presses.Count > 0)
                    button = presses.Dequeue();
                held = button;
                Monitor.PulseAll(sync);
            }
            if (button != 0 && Guide.IsVisible)
            {
                Guide.Press(button);
                held = 0;
            }
        }

        internal static void BeginFrame()
        {
            lock (sync)
                drawing = new List<string>();
        }

        internal static void EndFrame()
        {
            lock (sync)
            {
                lastFrame = drawing;
                drawing = new List<string>();
                framesDrawn++;
                Monitor.PulseAll(sync);
            }
        }

        internal static void Start(Game game)
        {
            running = true;
            Console.WriteLine("Controller: type a button (A B X Y Start Back DPadUp DPadDown DPadLeft DPadRight LeftShoulder RightShoulder LeftThumbstickUp ...), 'wait N' (seconds), 'look' or 'quit'.");
            new Thread(() => Read(game)) { IsBackground = true, Name = "Console_Controller" }.Start();
        }

        internal static void Stop()
        {
            running = false;
        }

        static void Read(Game game)
        {
            string line;
            while (running && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                Buttons button;
                double seconds;
                if (line.Length == 0)
                    continue;
                if (line.Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                if (line.Equals("look", StringComparison.OrdinalIgnoreCase))
                    Console.Write(Look());
                else if (line.StartsWith("wait ", StringComparison.OrdinalIgnoreCase)
                    && double.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
                    Thread.Sleep(TimeSpan.FromSeconds(seconds));
                else if (TryParse(line, out button))
                {
                    Press(button);
                    Settle();
                }
                else
                    Console.WriteLine("Unknown: " + line + " (a button name, wait N, look or quit)");
            }
            if (running)
                game.Exit();
        }

        static bool TryParse(string name, out Buttons button)
        {
            string match = Enum.GetNames(typeof(Buttons)).FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
            button = match == null ? 0 : (Buttons)Enum.Parse(typeof(Buttons), match);
            return match != null;
        }

        static void Settle()
        {
            lock (sync)
            {
                while (running && (presses.Count > 0 || held != 0))
                    Monitor.Wait(sync, 100);
                long target = framesDrawn + 1;
                while (running && framesDrawn < target)
                    Monitor.Wait(sync, 100);
            }
        }
    }
}
