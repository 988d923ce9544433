// Stand-in for the enum-extending helper mod: adds new names to existing enums at run time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PastebinMachine.EnumExtender
{
    public class EnumExtender
    {
        private static readonly HashSet<object> keptCaches = new HashSet<object>();
        private static readonly List<KeyValuePair<Type, string>> declarations = new List<KeyValuePair<Type, string>>();

        public static void AddDeclaration(Type enumType, string name)
        {
            KeyValuePair<Type, string> declaration = new KeyValuePair<Type, string>(enumType, name);
            if (!declarations.Contains(declaration))
            {
                declarations.Add(declaration);
            }
        }

        public static void ExtendEnumsAgain()
        {
            foreach (KeyValuePair<Type, string> declaration in declarations)
            {
                if (Array.IndexOf(Enum.GetNames(declaration.Key), declaration.Value) < 0)
                {
                    Extend(declaration.Key, declaration.Value);
                }
            }
        }

        // The runtime caches each enum's sorted names and values in one info object; the new name
        // is appended there with the next value above the largest one.
        private static void Extend(Type enumType, string name)
        {
            Type storage = Enum.GetUnderlyingType(enumType);
            MethodInfo getInfo = typeof(Enum).GetMethod("GetEnumInfo", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(storage);
            object info = getInfo.Invoke(null, new object[] { enumType, true });
            // The type holds its cache weakly; held here, the extended names outlive a collection.
            keptCaches.Add(enumType.GetType().GetProperty("Cache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enumType));
            Type infoType = info.GetType();
            string[] names = (string[])infoType.GetField("Names").GetValue(info);
            Array values = (Array)infoType.GetField("Values").GetValue(info);

            long next = 0;
            foreach (object value in values)
            {
                next = Math.Max(next, Convert.ToInt64(value) + 1);
            }
            string[] newNames = new string[names.Length + 1];
            Array newValues = Array.CreateInstance(storage, values.Length + 1);
            names.CopyTo(newNames, 0);
            values.CopyTo(newValues, 0);
            newNames[names.Length] = name;
            newValues.SetValue(Convert.ChangeType(next, storage), values.Length);

            bool sequential = true;
            for (int i = 0; i < newValues.Length; i++)
            {
                sequential &= Convert.ToInt64(newValues.GetValue(i)) == i;
            }
            infoType.GetField("Names").SetValue(info, newNames);
            infoType.GetField("Values").SetValue(info, newValues);
            infoType.GetField("ValuesAreSequentialFromZero").SetValue(info, sequential);
        }
    }
}
