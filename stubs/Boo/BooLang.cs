// Stands in for the Boo runtime (Boo.Lang.dll) that UnityScript-compiled code calls: ICallable and RuntimeServices.
using System;

namespace Boo.Lang
{
    /// <summary>Anything that can be called with a list of arguments.</summary>
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // The "+" of UnityScript when one side is a string: concatenation of the values' text.
        public static string op_Addition(string lhs, string rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(string lhs, object rhs) { return string.Concat(lhs, rhs); }
        public static string op_Addition(object lhs, string rhs) { return string.Concat(lhs, rhs); }

        // "==" of UnityScript: a value that counts itself equal to null (a destroyed engine object) equals null.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            return lhs == rhs || (lhs != null ? lhs.Equals(rhs) : rhs.Equals(null));
        }

        // Truth of a value in a condition: null is false, a bool is itself, anything else is true.
        public static bool ToBool(object value)
        {
            return value is bool b ? b : value != null;
        }
    }
}

namespace Boo.Lang.Builtins
{
    // Boo.Lang.Builtins is a class in Boo; the game's files import it as a namespace and call nothing in it.
    internal static class Builtins { }
}
