// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): GameComponentCollection (safe to add to from any thread) and GameServiceContainer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        readonly Game game;

        internal GameComponentCollection(Game game)
        {
            this.game = game;
        }

        internal object SyncRoot { get { return ((System.Collections.ICollection)Items).SyncRoot; } }

        internal IGameComponent[] Snapshot()
        {
            lock (SyncRoot)
            {
                IGameComponent[] copy = new IGameComponent[Count];
                CopyTo(copy, 0);
                return copy;
            }
        }

        /// <summary>
        /// Adding the same component twice is accepted here, while XNA's collection throws
        /// ArgumentException.
        /// </summary>
        protected override void InsertItem(int index, IGameComponent item)
        {
            lock (SyncRoot)
            {
                base.InsertItem(index, item);
            }
            game.ComponentAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item;
            lock (SyncRoot)
            {
                item = this[index];
                base.RemoveItem(index);
            }
            game.ComponentRemoved(item);
        }
    }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            lock (services)
                services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            lock (services)
                return services.TryGetValue(type, out provider) ? provider : null;
        }
    }
}
