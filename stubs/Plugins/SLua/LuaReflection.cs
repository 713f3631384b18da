// Stand-in for SLua (working replacement on KeraLua, Lua 5.4): reflection access for types without a
// generated binding, and the other native helpers the Lua prelude calls (same true/false-first protocol).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using KeraLua;

namespace SLua
{
    public partial class LuaObject
    {
        /// <summary>Public members of a type by Lua name (a [LuaOverride] name replaces the method's own).</summary>
        class Members
        {
            public readonly Dictionary<string, List<MethodBase>> methods = new();
            public readonly Dictionary<string, MemberInfo> vars = new();
            static readonly Dictionary<(Type, bool), Members> cache = new();

            public static Members Of(Type t, bool statics)
            {
                lock (cache)
                {
                    if (cache.TryGetValue((t, statics), out var m)) return m;
                    m = new Members();
                    var flags = BindingFlags.Public | (statics ? BindingFlags.Static | BindingFlags.FlattenHierarchy : BindingFlags.Instance);
                    foreach (var mi in t.GetMethods(flags))
                    {
                        if (mi.IsSpecialName || mi.IsGenericMethodDefinition) continue;
                        string n = mi.GetCustomAttribute<LuaOverrideAttribute>()?.fn ?? mi.Name;
                        if (!m.methods.TryGetValue(n, out var list)) m.methods[n] = list = new List<MethodBase>();
                        list.Add(mi);
                    }
                    foreach (var f in t.GetFields(flags)) m.vars[f.Name] = f;
                    foreach (var p in t.GetProperties(flags))
                        if (p.GetIndexParameters().Length == 0) m.vars[p.Name] = p;
                    return cache[(t, statics)] = m;
                }
            }
        }

        internal static readonly Dictionary<string, LuaCSFunction> Internals = new()
        {
            ["rget"] = RGet, ["rset"] = RSet, ["rcall"] = RCall, ["rsget"] = RSGet, ["rsset"] = RSSet,
            ["rscall"] = RSCall, ["rnew"] = RNew, ["rtostring"] = RToString, ["req"] = REq, ["rlen"] = RLen,
            ["load"] = Load, ["log"] = Log, ["gc"] = Gc,
        };

        static object Self(LuaState st, Lua L, int i) =>
            HeldObject(st, L, i) ?? throw new ArgumentException("expect C# object at argument " + i + ", got " + Describe(L, i));

        static Type StaticType(LuaState st, Lua L) =>
            TableType(st, L, 1) ?? throw new ArgumentException("expect type table at argument 1");

        /// <summary>Pushes true, then 0 (no member), 1 and the value, or 2 (a method).</summary>
        static int Get(LuaState st, Lua L, Type t, object target, bool statics)
        {
            L.PushBoolean(true);
            if (L.Type(2) == LuaType.Number)
            {
                if (target is IList list && L.IsInteger(2) && L.ToInteger(2) >= 0 && L.ToInteger(2) < list.Count)
                {
                    L.PushInteger(1);
                    PushObject(st, L, list[(int)L.ToInteger(2)], null);
                    return 3;
                }
                L.PushInteger(0);
                return 2;
            }
            var m = Members.Of(t, statics);
            string name = L.ToString(2, false);
            if (m.vars.TryGetValue(name, out var v))
            {
                L.PushInteger(1);
                PushObject(st, L, v is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)v).GetValue(target), null);
                return 3;
            }
            L.PushInteger(m.methods.ContainsKey(name) ? 2 : 0);
            return 2;
        }

        /// <summary>Sets a field, property or list element from slot 3; pushes true and whether there was one.</summary>
        static int Set(LuaState st, Lua L, Type t, object target, bool statics)
        {
            bool done = false;
            if (L.Type(2) == LuaType.Number)
            {
                if (target is IList list)
                {
                    Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : typeof(object);
                    list[(int)LuaDLL.luaL_checkinteger(L.Handle, 2)] = ToType(st, L, 3, et);
                    done = true;
                }
            }
            else if (Members.Of(t, statics).vars.TryGetValue(L.ToString(2, false), out var v))
            {
                if (v is FieldInfo f) f.SetValue(target, ToType(st, L, 3, f.FieldType));
                else ((PropertyInfo)v).SetValue(target, ToType(st, L, 3, ((PropertyInfo)v).PropertyType));
                done = true;
            }
            L.PushBoolean(true);
            L.PushBoolean(done);
            return 2;
        }

        static int RGet(IntPtr l) => Guard(l, (st, L) => { var o = Self(st, L, 1); return Get(st, L, o.GetType(), o, false); });
        static int RSet(IntPtr l) => Guard(l, (st, L) => { var o = Self(st, L, 1); return Set(st, L, o.GetType(), o, false); });
        static int RSGet(IntPtr l) => Guard(l, (st, L) => Get(st, L, StaticType(st, L), null, true));
        static int RSSet(IntPtr l) => Guard(l, (st, L) => Set(st, L, StaticType(st, L), null, true));

        /// <summary>rcall(name, self, args...): an instance method picked by the arguments.</summary>
        static int RCall(IntPtr l) => Guard(l, (st, L) =>
        {
            var o = Self(st, L, 2);
            string name = L.ToString(1, false);
            Members.Of(o.GetType(), false).methods.TryGetValue(name, out var list);
            return Invoke(st, L, list, o, 3, o.GetType().Name + "." + name);
        });

        /// <summary>rscall(typetable, name, args...): a static method picked by the arguments.</summary>
        static int RSCall(IntPtr l) => Guard(l, (st, L) =>
        {
            var t = StaticType(st, L);
            string name = L.ToString(2, false);
            Members.Of(t, true).methods.TryGetValue(name, out var list);
            return Invoke(st, L, list, null, 3, t.Name + "." + name);
        });

        /// <summary>rnew(typetable, args...): a constructor picked by the arguments.</summary>
        static int RNew(IntPtr l) => Guard(l, (st, L) =>
        {
            var t = StaticType(st, L);
            if (t.IsValueType && L.GetTop() == 1)
            {
                L.PushBoolean(true);
                PushObject(st, L, Activator.CreateInstance(t), null);
                return 2;
            }
            return Invoke(st, L, t.GetConstructors().Cast<MethodBase>().ToList(), null, 2, t.Name);
        });

        static int RToString(IntPtr l) => Guard(l, (st, L) =>
        {
            L.PushBoolean(true);
            L.PushString(Self(st, L, 1).ToString() ?? "");
            return 2;
        });

        static int REq(IntPtr l) => Guard(l, (st, L) =>
        {
            var a = HeldObject(st, L, 1);
            L.PushBoolean(true);
            L.PushBoolean(a != null && a.Equals(HeldObject(st, L, 2)));
            return 2;
        });

        static int RLen(IntPtr l) => Guard(l, (st, L) =>
        {
            var o = Self(st, L, 1) as ICollection ?? throw new InvalidOperationException("object has no length");
            L.PushBoolean(true);
            L.PushInteger(o.Count);
            return 2;
        });

        /// <summary>load(name): true, chunk bytes and path from loaderDelegate, or true, nil.</summary>
        static int Load(IntPtr l) => Guard(l, (st, L) =>
        {
            string name = L.ToString(1, false), path = name;
            byte[] bytes = st.loaderDelegate?.Invoke(name, ref path);
            L.PushBoolean(true);
            if (bytes == null) { L.PushNil(); return 2; }
            L.PushBuffer(LuaState.CleanUTF8Bom(bytes));
            L.PushString(path ?? name);
            return 3;
        });

        static int Log(IntPtr l) => Guard(l, (st, L) =>
        {
            UnityEngine.Debug.Log(L.ToString(1, false));
            L.PushBoolean(true);
            return 1;
        });

        /// <summary>__gc: forget the object a collected userdata held (no flag, never fails).</summary>
        static int Gc(IntPtr l)
        {
            try
            {
                var st = LuaState.Get(l, out Lua L);
                st.Forget(Marshal.ReadInt32(L.ToUserData(1)));
            }
            catch (Exception) { }
            return 0;
        }

        static int Guard(IntPtr l, Func<LuaState, Lua, int> body)
        {
            try
            {
                var st = LuaState.Get(l, out Lua L);
                return body(st, L);
            }
            catch (Exception e)
            {
                try { return error(l, e); } catch (Exception) { return 0; }
            }
        }

        /// <summary>Calls the best-fitting overload with the Lua arguments from slot first; pushes true and the result.</summary>
        static int Invoke(LuaState st, Lua L, List<MethodBase> candidates, object target, int first, string what)
        {
            int argc = Math.Max(0, L.GetTop() - first + 1), best = 0;
            MethodBase pick = null;
            bool pickExpand = false;
            foreach (var m in candidates ?? new List<MethodBase>())
            {
                int s = Fit(st, L, m.GetParameters(), first, argc, out bool expand);
                if (s > best) { best = s; pick = m; pickExpand = expand; }
            }
            if (pick == null) throw new ArgumentException("no overload of " + what + " takes the " + argc + " given argument(s)");
            var ps = pick.GetParameters();
            var args = new object[ps.Length];
            int fixedN = pickExpand ? ps.Length - 1 : ps.Length;
            for (int i = 0; i < fixedN; i++)
                args[i] = i < argc ? ToType(st, L, first + i, ps[i].ParameterType)
                    : ChangeType(ps[i].HasDefaultValue ? ps[i].DefaultValue : null, ps[i].ParameterType);
            if (pickExpand)
            {
                Type et = ps[fixedN].ParameterType.GetElementType();
                var rest = Array.CreateInstance(et, Math.Max(0, argc - fixedN));
                for (int i = 0; i < rest.Length; i++) rest.SetValue(ToType(st, L, first + fixedN + i, et), i);
                args[fixedN] = rest;
            }
            object ret;
            try { ret = pick is ConstructorInfo c ? c.Invoke(args) : pick.Invoke(target, args); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            L.PushBoolean(true);
            if (pick is MethodInfo mi && mi.ReturnType == typeof(void)) return 1;
            PushObject(st, L, ret, null);
            return 2;
        }

        /// <summary>How well the arguments fit the parameters (0: they do not); expand: a params array collects the rest.</summary>
        static int Fit(LuaState st, Lua L, ParameterInfo[] ps, int first, int argc, out bool expand)
        {
            int n = ps.Length;
            expand = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute))
                && !(argc == n && Score(st, L, first + n - 1, ps[n - 1].ParameterType) > 0);
            int fixedN = expand ? n - 1 : n, score = 1;
            if (argc > fixedN && !expand) return 0;
            for (int i = 0; i < fixedN; i++)
            {
                if (ps[i].ParameterType.IsByRef) return 0;
                if (i >= argc) { if (!ps[i].IsOptional) return 0; continue; }
                int s = Score(st, L, first + i, ps[i].ParameterType);
                if (s == 0) return 0;
                score += s;
            }
            for (int i = fixedN; i < argc; i++)
            {
                int s = Score(st, L, first + i, ps[n - 1].ParameterType.GetElementType());
                if (s == 0) return 0;
                score += s;
            }
            return score;
        }
    }
}
