/*
 * Test helpers that read non-public fields by reflection and look up named child controls on a
 * form.
 */
using System.Reflection;
using System.Windows.Forms;

namespace RevitCommonLib.Tests
{
    static class Ui
    {
        /// <summary>
        /// Passing a Type reads a static field with a null target; any other object reads a field
        /// on its own runtime type.
        /// </summary>
        public static T Field<T>(object owner, string name) =>
            (T)(owner as System.Type ?? owner.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner is System.Type ? null : owner);

        /// <summary>
        /// Searches nested controls too and returns the first match, so a missing name throws
        /// rather than returning null.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];
    }
}
