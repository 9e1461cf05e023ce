// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): Game, a fixed 1/60 s step paced to real time, rendering nothing.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        /// <summary>
        /// The step is fixed at 166667 ticks, about 1/60 s, and cannot be changed, unlike XNA's
        /// settable TargetElapsedTime.
        /// </summary>
        static readonly TimeSpan Step = TimeSpan.FromTicks(166667);

        readonly GameServiceContainer services = new GameServiceContainer();
        readonly GameComponentCollection components;
        readonly List<IGameComponent> active = new List<IGameComponent>();
        readonly Stopwatch clock = new Stopwatch();
        GameTime time = new GameTime();
        TimeSpan totalGameTime;
        bool started;
        bool initialized;
        bool resetElapsed;
        volatile bool exiting;

        public Game()
        {
            components = new GameComponentCollection(this);
            Content = new ContentManager(services);
            IsFixedTimeStep = true;
        }

        public event EventHandler Exiting;

        public GameServiceContainer Services { get { return services; } }
        public GameComponentCollection Components { get { return components; } }
        public ContentManager Content { get; set; }
        /// <summary>
        /// The stored value is never read, so Run always steps at a fixed rate, whereas XNA
        /// switches to a variable step when this is false.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)services.GetService(typeof(IGraphicsDeviceService));
                return service == null ? null : service.GraphicsDevice;
            }
        }

        public void Run()
        {
            ConsoleController.Start(this);
            try
            {
                Start();
                TimeSpan next = clock.Elapsed;
                while (!exiting)
                {
                    TimeSpan now = clock.Elapsed;
                    if (resetElapsed)
                        next = now;
                    if (now < next)
                    {
                        Thread.Sleep(next - now);
                        continue;
                    }
                    int updates = 0;
                    while (now >= next && updates < 5 && !exiting)
                    {
                        Tick(Step);
                        next += Step;
                        updates++;
                    }
                    if (now >= next)
                        next = now;
                    if (!exiting)
                        DrawFrame();
                }
            }
            finally
            {
                ConsoleController.Stop();
            }
        }

        public void RunOneFrame()
        {
            Start();
            Frame(Step);
        }

        public void Exit()
        {
            if (exiting)
                return;
            exiting = true;
            if (Exiting != null)
                Exiting(this, EventArgs.Empty);
        }

        public void ResetElapsedTime()
        {
            resetElapsed = true;
        }

        void Start()
        {
            if (started)
                return;
            started = true;
            IGraphicsDeviceManager manager = (IGraphicsDeviceManager)services.GetService(typeof(IGraphicsDeviceManager));
            if (manager != null)
                manager.CreateDevice();
            clock.Start();
            Initialize();
        }

        void Frame(TimeSpan elapsedGameTime)
        {
            Tick(elapsedGameTime);
            if (!exiting)
                DrawFrame();
        }

        void Tick(TimeSpan elapsedGameTime)
        {
            resetElapsed = false;
            totalGameTime += elapsedGameTime;
            // Elapsed real time is passed as zero, while XNA's GameTime carries the real time
            // since the previous update.
            time = new GameTime(clock.Elapsed, TimeSpan.Zero, totalGameTime, elapsedGameTime);
            ConsoleController.BeginUpdate();
            Update(time);
        }

        void DrawFrame()
        {
            ConsoleController.BeginFrame();
            Draw(time);
            ConsoleController.EndFrame();
        }

        internal void ComponentAdded(IGameComponent component)
        {
            if (initialized)
                component.Initialize();
            lock (active)
                active.Add(component);
        }

        internal void ComponentRemoved(IGameComponent component)
        {
            lock (active)
                active.Remove(component);
        }

        IGameComponent[] Active()
        {
            lock (active)
                return active.ToArray();
        }

        protected virtual void Initialize()
        {
            for (int i = 0; i < components.Count; i++)
                components[i].Initialize();
            initialized = true;
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            foreach (IUpdateable component in Active().OfType<IUpdateable>().OrderBy(c => c.UpdateOrder))
            {
                if (component.Enabled)
                    component.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            foreach (IDrawable component in Active().OfType<IDrawable>().OrderBy(c => c.DrawOrder))
            {
                if (component.Visible)
                    component.Draw(gameTime);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            if (initialized)
            {
                initialized = false;
                UnloadContent();
            }
            foreach (IGameComponent component in components.Snapshot())
            {
                IDisposable disposable = component as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            Content.Dispose();
            IDisposable manager = services.GetService(typeof(IGraphicsDeviceManager)) as IDisposable;
            if (manager != null)
                manager.Dispose();
        }
    }
}
