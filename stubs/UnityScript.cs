// Stand-in for the UnityScript runtime (Boo.Lang and UnityScript.Lang, not served by NuGet) that the converted scripts call.
namespace Boo.Lang.Runtime {
    public static class RuntimeServices {
        public static string op_Addition(string left, object right) => left + right;
    }
}

namespace UnityScript.Lang {
    public static class UnityBuiltins {
        public static int parseInt(float value) => (int)value;
    }
}
