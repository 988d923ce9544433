// Stand-in for the runtime detour library's Hook (not the library; it records which method replaces which).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace MonoMod.RuntimeDetour
{
    public class Hook
    {
        private static readonly Dictionary<RuntimeMethodHandle, List<MethodInfo>> applied = new Dictionary<RuntimeMethodHandle, List<MethodInfo>>();

        // The newest hook is last; the stand-in method named by `from` calls it with an orig reaching the one before.
        public Hook(MethodBase from, MethodInfo to)
        {
            if (from == null || to == null)
            {
                throw new ArgumentNullException(from == null ? "from" : "to");
            }
            if (!applied.TryGetValue(from.MethodHandle, out List<MethodInfo> list))
            {
                applied[from.MethodHandle] = list = new List<MethodInfo>();
            }
            list.Add(to);
        }

        internal static List<MethodInfo> HooksOn(MethodBase from)
        {
            return applied.TryGetValue(from.MethodHandle, out List<MethodInfo> list) ? list : new List<MethodInfo>();
        }
    }
}
