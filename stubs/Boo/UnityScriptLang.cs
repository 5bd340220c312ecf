// Stands in for the UnityScript runtime (UnityScript.Lang.dll): its growable Array, parseInt/parseFloat and the length of a .NET array.
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's dynamic array: writing past the end grows it, and length can be set.</summary>
    public class Array
    {
        readonly List<object> items = new List<object>();

        public int length
        {
            get { return items.Count; }
            set
            {
                if (value < items.Count) items.RemoveRange(value, items.Count - value);
                while (items.Count < value) items.Add(null);
            }
        }

        public int Count { get { return items.Count; } }

        public object this[int index]
        {
            get { return items[index]; }
            set
            {
                if (index >= items.Count) length = index + 1;
                items[index] = value;
            }
        }

        public int Push(object value) { items.Add(value); return items.Count; }

        public void RemoveAt(int index) { items.RemoveAt(index); }

        public void sort() { items.Sort(System.Collections.Comparer.Default.Compare); }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
        public static float parseFloat(string value) { return float.Parse(value, CultureInfo.InvariantCulture); }
    }

    public static class Extensions
    {
        public static int get_length(System.Array array) { return array.Length; }
    }
}
