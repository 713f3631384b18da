// Stand-in for SLua (working replacement on KeraLua, Lua 5.4): LuaObject, the base of the generated
// Lua_X bindings: type registration, pushing C# values to Lua and checking Lua values in C#.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using KeraLua;

namespace SLua
{
    public partial class LuaObject
    {
        /// <summary>Members collected between getTypeTable and createTypeMetatable.</summary>
        internal class TypeBuilder
        {
            public string name;
            public Dictionary<string, LuaCSFunction> methods = new(), getters = new(), setters = new(),
                statics = new(), sgetters = new(), ssetters = new();
        }

        // ---- registration ----

        public static void getTypeTable(IntPtr l, string name)
        {
            // SLua leaves its type tables on the Lua stack here for createTypeMetatable to fill.
            // This stub pushes nothing: it only starts a C# builder, so addMember must come after
            // this call and before createTypeMetatable, with nothing else registered in between.
            LuaState.Get(l, out _).pending = new TypeBuilder { name = name };
        }

        /// <summary>Pushes the (nested) global table for an enum; reg fills it and pops it.</summary>
        public static void getEnumTable(IntPtr l, string name)
        {
            var st = LuaState.Get(l, out Lua L);
            st.pending = null;
            LuaState.PushS(L, "global");
            L.PushString(name);
            LuaState.CallS(L, 1, 1);
        }

        /// <summary>Adds a method; a name ending in _s is static (on the type table, without the suffix).</summary>
        public static void addMember(IntPtr l, LuaCSFunction func)
        {
            var b = Pending(l);
            string n = func.Method.Name;
            if (n.EndsWith("_s")) b.statics[n.Substring(0, n.Length - 2)] = func;
            else b.methods[n] = func;
        }

        /// <summary>Adds a property; instance ones live in the instance metatable, static ones on the type table.</summary>
        public static void addMember(IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
        {
            var b = Pending(l);
            if (get != null) (instance ? b.getters : b.sgetters)[name] = get;
            if (set != null) (instance ? b.setters : b.ssetters)[name] = set;
        }

        /// <summary>Adds an enum constant to the table getEnumTable pushed.</summary>
        public static void addMember(IntPtr l, int v, string name)
        {
            LuaState.Get(l, out Lua L);
            L.PushString(name);
            L.PushInteger(v);
            L.RawSet(-3);
        }

        /// <summary>Finishes the registration: the global type table and the instance metatable for self.</summary>
        public static void createTypeMetatable(IntPtr l, LuaCSFunction con, Type self, Type parent = null)
        {
            var st = LuaState.Get(l, out Lua L);
            var b = st.pending ?? throw new InvalidOperationException("createTypeMetatable without getTypeTable");
            st.pending = null;
            LuaState.PushS(L, "class");
            L.PushInteger(LuaState.TypeKey(self));
            if (parent != null) L.PushInteger(LuaState.TypeKey(parent)); else L.PushNil();
            L.PushString(b.name);
            PushFunctions(L, b.methods);
            PushFunctions(L, b.getters);
            PushFunctions(L, b.setters);
            LuaState.CallS(L, 6, 1);
            st.mtRefs[self] = L.Ref(LuaRegistry.Index);
            st.registered.Add(self);
            st.resolved.Clear();
            LuaState.PushS(L, "statics");
            L.PushString(b.name);
            PushObject(st, L, self, null);
            if (con != null) PushFunction(L, con); else L.PushNil();
            PushFunctions(L, b.statics);
            PushFunctions(L, b.sgetters);
            PushFunctions(L, b.ssetters);
            LuaState.CallS(L, 6, 0);
        }

        static TypeBuilder Pending(IntPtr l) =>
            LuaState.Get(l, out _).pending ?? throw new InvalidOperationException("addMember without getTypeTable");

        static void PushFunctions(Lua L, Dictionary<string, LuaCSFunction> fs)
        {
            L.NewTable();
            foreach (var kv in fs)
            {
                L.PushString(kv.Key);
                PushFunction(L, kv.Value);
                L.RawSet(-3);
            }
        }

        // Native code only holds a function pointer: the delegates stay here for the life of the process.
        static readonly Dictionary<LuaCSFunction, KeraLua.LuaFunction> alive = new();

        internal static void PushFunction(Lua L, LuaCSFunction f)
        {
            KeraLua.LuaFunction k;
            lock (alive)
                if (!alive.TryGetValue(f, out k)) alive[f] = k = new KeraLua.LuaFunction(f);
            L.PushCFunction(k);
        }

        // ---- results ----

        /// <summary>Pushes false and the message; the Lua wrapper raises it as a Lua error.</summary>
        public static int error(IntPtr l, Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return error(l, e.Message);
        }

        public static int error(IntPtr l, string err)
        {
            LuaState.Get(l, out Lua L);
            L.PushBoolean(false);
            L.PushString(err ?? "error");
            return 2;
        }

        public static void pushValue(IntPtr l, bool v) { LuaState.Get(l, out Lua L); L.PushBoolean(v); }
        public static void pushValue(IntPtr l, int v) { LuaState.Get(l, out Lua L); L.PushInteger(v); }
        public static void pushValue(IntPtr l, long v) { LuaState.Get(l, out Lua L); L.PushInteger(v); }
        public static void pushValue(IntPtr l, float v) { LuaState.Get(l, out Lua L); L.PushNumber(v); }
        public static void pushValue(IntPtr l, double v) { LuaState.Get(l, out Lua L); L.PushNumber(v); }
        public static void pushValue(IntPtr l, string v) { LuaState.Get(l, out Lua L); if (v == null) L.PushNil(); else L.PushString(v); }
        // UnityEngine.Object converts to bool implicitly: without this overload pushValue(bool) would win.
        public static void pushValue(IntPtr l, UnityEngine.Object o) { var st = LuaState.Get(l, out Lua L); PushObject(st, L, o, null); }
        public static void pushValue(IntPtr l, object o) { var st = LuaState.Get(l, out Lua L); PushObject(st, L, o, null); }
        public static void pushEnum(IntPtr l, int e) { LuaState.Get(l, out Lua L); L.PushInteger(e); }

        /// <summary>Pushes o with the metatable registered for t (an interface or base type) when it is new to Lua.</summary>
        public static void pushInterface(IntPtr l, object o, Type t)
        {
            var st = LuaState.Get(l, out Lua L);
            PushObject(st, L, o, t);
        }

        /// <summary>Native values for null, strings, numbers, bools, enums, byte[] and Lua handles; userdata otherwise.</summary>
        internal static void PushObject(LuaState st, Lua L, object o, Type mtType)
        {
            switch (o)
            {
                case null: L.PushNil(); return;
                case UnityEngine.Object u when u == null: L.PushNil(); return;
                case string s: L.PushString(s); return;
                case bool b: L.PushBoolean(b); return;
                case byte[] bytes: L.PushBuffer(bytes); return;
                case LuaVar v: v.Push(L); return;
                case IntPtr p: L.PushLightUserData(p); return;
                case float or double or decimal: L.PushNumber(Convert.ToDouble(o)); return;
                case ulong n: L.PushInteger(unchecked((long)n)); return;
                case char c: L.PushInteger(c); return;
            }
            Type t = o.GetType();
            if (t.IsEnum || t.IsPrimitive) L.PushInteger(Convert.ToInt64(o));
            else st.PushUserdata(L, o, mtType);
        }

        // ---- checks (all in managed code: a mismatch throws, the binding's catch turns it into error()) ----

        public static object checkSelf(IntPtr l)
        {
            var st = LuaState.Get(l, out Lua L);
            return HeldObject(st, L, 1) ?? throw new ArgumentException("expect self object at argument 1, got " + Describe(L, 1));
        }

        public static bool checkType<T>(IntPtr l, int p, out T v)
        {
            var st = LuaState.Get(l, out Lua L);
            v = (T)ToType(st, L, L.AbsIndex(p), typeof(T));
            return true;
        }

        public static bool checkArray<T>(IntPtr l, int p, out T[] v) => checkType(l, p, out v);
        public static bool checkEnum<T>(IntPtr l, int p, out T v) => checkType(l, p, out v);
        public static bool checkDelegate<T>(IntPtr l, int p, out T v) => checkType(l, p, out v);

        /// <summary>Gathers the arguments from slot p to the top.</summary>
        public static bool checkParams<T>(IntPtr l, int p, out T[] v)
        {
            var st = LuaState.Get(l, out Lua L);
            int top = L.GetTop();
            v = new T[Math.Max(0, top - p + 1)];
            for (int i = 0; i < v.Length; i++) v[i] = (T)ToType(st, L, p + i, typeof(T));
            return true;
        }

        /// <summary>True when the Lua values in slots from..total match t; a last array type may also take any
        /// number of values of its element type, which the binding gathers with checkParams.</summary>
        public static bool matchType(IntPtr l, int total, int from, params Type[] t)
        {
            var st = LuaState.Get(l, out Lua L);
            int n = t.Length, count = total - from + 1;
            bool rest = n > 0 && t[n - 1].IsArray;
            if (count != n && !(rest && count >= n - 1)) return false;
            for (int i = 0; i < n - 1; i++)
                if (Score(st, L, from + i, t[i]) == 0) return false;
            if (n == 0 || (count == n && Score(st, L, total, t[n - 1]) > 0)) return true;
            for (int i = from + n - 1; rest && i <= total; i++)
                if (Score(st, L, i, t[n - 1].GetElementType()) == 0) return false;
            return rest;
        }

        /// <summary>True when the Lua value in slot p (of Lua type lt) matches t.</summary>
        public static bool matchType(IntPtr l, int p, LuaTypes lt, Type t)
        {
            var st = LuaState.Get(l, out Lua L);
            return Score(st, L, p, t) > 0;
        }

        // ---- conversions ----

        internal static string Describe(Lua L, int i)
        {
            if (L.Type(i) == LuaType.UserData)
            {
                var st = LuaState.Get(L.Handle, out _);
                var o = HeldObject(st, L, i);
                if (o != null) return o.GetType().FullName;
            }
            return L.TypeName(i);
        }

        static Exception Mismatch(Lua L, int i, Type t) =>
            new ArgumentException("expect " + t.FullName + " at argument " + i + ", got " + Describe(L, i));

        /// <summary>The C# object a userdata made here holds, else null.</summary>
        internal static object HeldObject(LuaState st, Lua L, int i)
        {
            if (L.Type(i) != LuaType.UserData || !L.GetMetaTable(i)) return null;
            L.PushString("__slua");
            L.RawGet(-2);
            bool ours = L.ToBoolean(-1);
            L.Pop(2);
            return ours ? st.ObjectOf(Marshal.ReadInt32(L.ToUserData(i))) : null;
        }

        /// <summary>nil->null, bool, number->double, string, table->LuaTable, function->LuaFunction, userdata->object.</summary>
        internal static object ToObject(LuaState st, Lua L, int i)
        {
            switch (L.Type(i))
            {
                case LuaType.Boolean: return L.ToBoolean(i);
                case LuaType.Number: return L.ToNumber(i);
                case LuaType.String: return L.ToString(i, false);
                case LuaType.Table: return new LuaTable(st, L, i);
                case LuaType.Function: return new LuaFunction(st, L, i);
                case LuaType.UserData: return HeldObject(st, L, i);
                case LuaType.LightUserData: return L.ToUserData(i);
                default: return null;
            }
        }

        static bool IsNumeric(Type u) =>
            (u.IsPrimitive && u != typeof(bool) && u != typeof(IntPtr) && u != typeof(UIntPtr)) || u == typeof(decimal);

        static bool IsIntegral(Type u) => IsNumeric(u) && u != typeof(float) && u != typeof(double) && u != typeof(decimal);

        /// <summary>The Lua value at absolute slot i as a t; throws when it cannot be one.</summary>
        internal static object ToType(LuaState st, Lua L, int i, Type t)
        {
            if (t == typeof(object)) return ToObject(st, L, i);
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            switch (L.Type(i))
            {
                case LuaType.None:
                case LuaType.Nil:
                    if (!t.IsValueType || u != t) return null;
                    if (t == typeof(bool)) return false;
                    break;
                case LuaType.Boolean:
                    if (u == typeof(bool)) return L.ToBoolean(i);
                    break;
                case LuaType.Number:
                case LuaType.String when IsNumeric(u) && L.IsNumber(i):
                    if (u.IsEnum) return Enum.ToObject(u, LuaDLL.luaL_checkinteger(L.Handle, i));
                    if (u == typeof(string)) return L.ToString(i, false);
                    if (IsNumeric(u))
                    {
                        if (L.IsInteger(i)) return Convert.ChangeType(L.ToInteger(i), u);
                        double d = L.ToNumber(i);
                        return Convert.ChangeType(IsIntegral(u) ? Math.Truncate(d) : d, u);
                    }
                    break;
                case LuaType.String:
                    if (u == typeof(string)) return L.ToString(i, false);
                    if (u == typeof(byte[])) return L.ToBuffer(i, false);
                    if (u == typeof(Type)) return FindType(L.ToString(i, false)) ?? throw new ArgumentException("unknown type " + L.ToString(i, false));
                    break;
                case LuaType.Table:
                    if (u == typeof(LuaTable)) return new LuaTable(st, L, i);
                    if (u == typeof(Type) && TableType(st, L, i) is Type tt) return tt;
                    if (u.IsArray)
                    {
                        var arr = Array.CreateInstance(u.GetElementType(), (int)L.RawLen(i));
                        for (int k = 0; k < arr.Length; k++)
                        {
                            L.RawGetInteger(i, k + 1);
                            try { arr.SetValue(ToType(st, L, L.GetTop(), u.GetElementType()), k); }
                            finally { L.Pop(1); }
                        }
                        return arr;
                    }
                    break;
                case LuaType.Function:
                    if (u == typeof(LuaFunction)) return new LuaFunction(st, L, i);
                    if (typeof(Delegate).IsAssignableFrom(u)) return SameDelegate(st, L, i, u);
                    break;
                case LuaType.UserData:
                    var o = HeldObject(st, L, i);
                    if (o != null && u.IsInstanceOfType(o)) return o;
                    break;
                case LuaType.LightUserData:
                    if (u == typeof(IntPtr)) return L.ToUserData(i);
                    break;
            }
            throw Mismatch(L, i, t);
        }

        /// <summary>How well the Lua value at slot i fits t: 0 not at all, higher is closer.</summary>
        internal static int Score(LuaState st, Lua L, int i, Type t)
        {
            if (t == typeof(object)) return 1;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            switch (L.Type(i))
            {
                case LuaType.None:
                case LuaType.Nil: return !t.IsValueType || u != t ? 1 : 0;
                case LuaType.Boolean: return u == typeof(bool) ? 3 : 0;
                case LuaType.Number:
                    if (u.IsEnum) return 2;
                    if (!IsNumeric(u)) return 0;
                    if (L.IsInteger(i)) return IsIntegral(u) ? 3 : 2;
                    if (!IsIntegral(u)) return 3;
                    double d = L.ToNumber(i);
                    return d == Math.Floor(d) ? 2 : 1;
                case LuaType.String:
                    return u == typeof(string) ? 3 : u == typeof(byte[]) ? 2 : u == typeof(Type) ? 1 : 0;
                case LuaType.Table:
                    if (u == typeof(LuaTable)) return 3;
                    if (u == typeof(Type)) return TableType(st, L, i) != null ? 3 : 0;
                    return u.IsArray ? 1 : 0;
                case LuaType.Function:
                    return u == typeof(LuaFunction) ? 3 : typeof(Delegate).IsAssignableFrom(u) ? 2 : 0;
                case LuaType.UserData:
                    var o = HeldObject(st, L, i);
                    return o == null ? 0 : o.GetType() == u ? 4 : u.IsInstanceOfType(o) ? 3 : 0;
                case LuaType.LightUserData: return u == typeof(IntPtr) ? 2 : 0;
            }
            return 0;
        }

        /// <summary>The Type a type table stands for (its __type field).</summary>
        internal static Type TableType(LuaState st, Lua L, int i)
        {
            L.PushString("__type");
            L.RawGet(i);
            var t = HeldObject(st, L, -1) as Type;
            L.Pop(1);
            return t;
        }

        static readonly Dictionary<string, Type> typeNames = new();

        internal static Type FindType(string name)
        {
            lock (typeNames)
            {
                if (typeNames.TryGetValue(name, out var t)) return t;
                t = Type.GetType(name);
                var asms = AppDomain.CurrentDomain.GetAssemblies();
                t ??= asms.Select(a => a.GetType(name, false)).FirstOrDefault(x => x != null);
                t ??= asms.SelectMany(a => { try { return a.GetExportedTypes(); } catch (Exception) { return Type.EmptyTypes; } })
                    .FirstOrDefault(x => x.Name == name);
                if (t != null) typeNames[name] = t;
                return t;
            }
        }

        /// <summary>A result from Lua as a t (delegate returns, default arguments).</summary>
        internal static object ChangeType(object v, Type t)
        {
            if (t == typeof(void)) return null;
            if (v is object[] many && t != typeof(object[])) v = many.Length > 0 ? many[0] : null;
            if (v == null) return t.IsValueType && Nullable.GetUnderlyingType(t) == null ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(v)) return v;
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            if (u.IsEnum) return Enum.ToObject(u, Convert.ToInt64(v));
            if (v is LuaFunction f && typeof(Delegate).IsAssignableFrom(u)) return MakeDelegate(u, f);
            if (v is IConvertible && (IsNumeric(u) || u == typeof(string) || u == typeof(bool)))
                return Convert.ChangeType(IsIntegral(u) && v is double d ? Math.Truncate(d) : v, u);
            throw new InvalidCastException("cannot convert " + v.GetType().FullName + " to " + t.FullName);
        }

        // ---- delegates around Lua functions ----

        static readonly Dictionary<Type, Func<LuaFunction, Delegate>> factories = new();
        static readonly Dictionary<(LuaState, Type, IntPtr), Delegate> delegates = new();

        /// <summary>The one delegate of type dt for the Lua function at slot i, so a listener added from Lua can be removed with the same function.</summary>
        static Delegate SameDelegate(LuaState st, Lua L, int i, Type dt)
        {
            lock (delegates)
            {
                var key = (st, dt, L.ToPointer(i));
                if (!delegates.TryGetValue(key, out var d)) delegates[key] = d = MakeDelegate(dt, new LuaFunction(st, L, i));
                return d;
            }
        }
        static readonly MethodInfo callMethod = typeof(LuaFunction).GetMethod("call");
        static readonly MethodInfo changeMethod = typeof(LuaObject).GetMethod(nameof(ChangeType), BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>A delegate of type dt whose body calls f with its arguments and converts the result.</summary>
        internal static Delegate MakeDelegate(Type dt, LuaFunction f)
        {
            Func<LuaFunction, Delegate> make;
            lock (factories)
            {
                if (!factories.TryGetValue(dt, out make))
                {
                    var invoke = dt.GetMethod("Invoke");
                    var ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
                    var fn = Expression.Parameter(typeof(LuaFunction), "fn");
                    Expression body = Expression.Call(fn, callMethod,
                        Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
                    if (invoke.ReturnType != typeof(void))
                        body = Expression.Convert(Expression.Call(changeMethod, body, Expression.Constant(invoke.ReturnType, typeof(Type))), invoke.ReturnType);
                    var inner = Expression.Lambda(dt, body, ps);
                    make = Expression.Lambda<Func<LuaFunction, Delegate>>(Expression.Convert(inner, typeof(Delegate)), fn).Compile();
                    factories[dt] = make;
                }
            }
            return make(f);
        }
    }
}
