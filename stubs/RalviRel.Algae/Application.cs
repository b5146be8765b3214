// Stand-in for RalviRel.Algae (platform): application loop driven by key lines from a text reader.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using RalviRel.Algae.Graphics;
using RalviRel.Algae.Platform;

namespace RalviRel.Algae {
    public class Application : IDisposable {
        private bool exited;

        public Application() {
            Renderer = new Renderer();
            Display = new Display();
            Input = Console.In;
        }

        public Renderer Renderer { get; private set; }
        public Display Display { get; private set; }
        public float UpdateInterval { get; } = 1 / 60f;
        public TextReader Input { get; set; }

        protected virtual void OnInitialize() {
        }

        public virtual void LoadContent() {
        }

        public virtual void Update() {
        }

        public virtual void Draw() {
        }

        public virtual void OnKeyDown(KeyboardEventArgs e) {
        }

        public virtual void OnKeyUp(KeyboardEventArgs e) {
        }

        public virtual void OnClose(EventArgs e) {
        }

        public void Exit() {
            exited = true;
        }

        public void Run() {
            OnInitialize();
            LoadContent();
            var watch = new Stopwatch();
            while (!exited) {
                watch.Restart();
                string line = Input.ReadLine();
                if (line == null) {
                    // end of input is the window closing
                    OnClose(EventArgs.Empty);
                    break;
                }
                Deliver(line);
                if (exited) {
                    break;
                }
                Renderer.BeginFrame();
                Update();
                Draw();
                int rest = (int)(UpdateInterval * 1000 - watch.Elapsed.TotalMilliseconds);
                if (rest > 0) {
                    Thread.Sleep(rest);
                }
            }
        }

        private void Deliver(string line) {
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) {
                return;
            }
            KeyCode key;
            if (parts.Length == 2 && ParseKey(parts[1], out key)) {
                if (parts[0] == "down") {
                    OnKeyDown(new KeyboardEventArgs(key));
                    return;
                }
                if (parts[0] == "up") {
                    OnKeyUp(new KeyboardEventArgs(key));
                    return;
                }
            }
            Console.Error.WriteLine("Unrecognised input line: " + line);
        }

        private static bool ParseKey(string name, out KeyCode key) {
            foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) {
                if (string.Equals(k.ToString(), name, StringComparison.OrdinalIgnoreCase)) {
                    key = k;
                    return true;
                }
            }
            key = default(KeyCode);
            return false;
        }

        public virtual void Dispose() {
        }
    }
}
