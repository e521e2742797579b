/*
 * Builds one instance of every concrete class in T's assembly that derives from T and returns them
 * in a list. The same constructor arguments are passed to each instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.Helpers
{
    public static class ReflectiveEnumerator
    {
        static ReflectiveEnumerator() { }

        public static IEnumerable<T> GetEnumerableOfType<T>(params object[] constructorArgs) where T : class, IComparable<T>
        {
            var objects = new List<T>();
            foreach (var type in Assembly.GetAssembly(typeof(T)).GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(T))))
            {
                // Every matching subclass needs a constructor that fits constructorArgs, or
                // Activator throws and no list is returned.
                var instance = (T)Activator.CreateInstance(type, constructorArgs);
                objects.Add(instance);
            }
            return objects;
        }
    }
}
