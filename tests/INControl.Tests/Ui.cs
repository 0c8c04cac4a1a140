using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace INControl.Tests
{
    /// <summary>Reaches a form's private parts and runs its message loop, as the window tests need.</summary>
    internal static class Ui
    {
        internal static T Get<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(o);

        /// <summary>Calls a private method; a Type as target calls a static one.</summary>
        internal static object Call(object o, string name, params object[] args) =>
            (o as Type ?? o.GetType()).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(o is Type ? null : o, args);

        /// <summary>Runs the message loop until done holds or ms have passed; returns done.</summary>
        internal static bool Pump(Func<bool> done, int ms = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            while (!done() && DateTime.Now < end) {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }
    }
}
