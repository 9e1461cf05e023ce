using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

namespace myChristmas.Tests
{
    /// <summary>
    /// Runs a test body in a fresh load of the game and its platform, so that the static state of one
    /// game (settings, screens, the Guide, the media player, sessions) does not carry into the next.
    /// </summary>
    static class Isolated
    {
        public static void Run(Action body)
        {
            Context context = new Context();
            try
            {
                Type type = context.LoadFromAssemblyPath(typeof(Isolated).Assembly.Location).GetType(body.Method.DeclaringType.FullName);
                type.GetMethod(body.Method.Name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        class Context : AssemblyLoadContext
        {
            public Context() : base(true) { }

            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) && !name.Name.StartsWith("xunit") ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
