// Stand-in for SLua (working replacement on KeraLua, Lua 5.4): the Lua state, the server that starts it
// and runs the bind list, and the table/function handles C# keeps.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace SLua
{
    public enum LuaSvrFlag { LSF_BASIC = 0 }

    /// <summary>Creates the main state; init runs the project's bind list and then calls complete.</summary>
    public class LuaSvr
    {
        public static LuaState mainState;
        readonly LuaState state;

        public LuaSvr()
        {
            state = new LuaState();
            mainState = state;
        }

        /// <summary>
        /// The flag argument is ignored here, so no debugger or extra Lua libraries are opened; in
        /// SLua the flag selects such extras during init.
        /// </summary>
        public void init(Action<int> tick, Action complete, LuaSvrFlag flag)
        {
            var assemblies = LoadAssemblies();
            Type bind = assemblies.Select(a => a.GetType("BindCustom", false)).FirstOrDefault(t => t != null);
            if (bind == null)
                UnityEngine.Debug.LogWarning("SLua: no BindCustom class found, only reflection access is registered");
            else
                foreach (var reg in (Action<IntPtr>[])bind.GetMethod("GetBindList").Invoke(null, null))
                    reg(state.L);
            // [CustomLuaClass] types without a generated binding get a reflection table.
            string mine = typeof(LuaSvr).Assembly.GetName().Name;
            foreach (var a in assemblies)
            {
                if (a.GetName().Name != mine && !a.GetReferencedAssemblies().Any(r => r.Name == mine)) continue;
                foreach (var t in Types(a))
                    if (t.IsDefined(typeof(CustomLuaClassAttribute), false) && !t.IsGenericTypeDefinition && !state.registered.Contains(t))
                        state.RegisterReflection(t);
            }
            // Progress is reported once, as 100, after all binding has already run synchronously;
            // SLua instead reports rising percentages while it works through the bind list.
            tick?.Invoke(100);
            complete?.Invoke();
        }

        static IEnumerable<Type> Types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        /// <summary>The loaded assemblies plus the project assemblies they reference (a test may not have touched Game.dll yet).</summary>
        static List<Assembly> LoadAssemblies()
        {
            var list = AppDomain.CurrentDomain.GetAssemblies().ToList();
            var seen = new HashSet<string>(list.Select(a => a.GetName().Name));
            for (int i = 0; i < list.Count; i++)
            {
                if (IsFramework(list[i].GetName().Name)) continue;
                foreach (var r in list[i].GetReferencedAssemblies())
                {
                    if (IsFramework(r.Name) || !seen.Add(r.Name)) continue;
                    try { list.Add(Assembly.Load(r)); } catch (Exception) { }
                }
            }
            return list;
        }

        static bool IsFramework(string n) =>
            n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib";
    }

    /// <summary>One Lua state: object cache, registered metatables and the entry points C# uses.</summary>
    public class LuaState
    {
        public delegate byte[] LoaderDelegate(string fn, ref string absoluteFn);

        /// <summary>Feeds require: returns the chunk for a module name, or null when there is none.</summary>
        public LoaderDelegate loaderDelegate;
        public IntPtr L { get; private set; }

        internal readonly Lua lua;
        internal readonly object sync = new object();
        internal readonly HashSet<Type> registered = new HashSet<Type>();
        internal readonly Dictionary<Type, int> mtRefs = new Dictionary<Type, int>();
        internal readonly Dictionary<Type, int> resolved = new Dictionary<Type, int>();
        internal readonly Dictionary<int, object> objs = new Dictionary<int, object>();
        internal readonly Dictionary<object, int> ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        internal readonly ConcurrentQueue<int> released = new ConcurrentQueue<int>();
        internal LuaObject.TypeBuilder pending;
        internal int nextId, sRef, cacheRef, tracebackRef;

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        static LuaState last;

        public LuaState()
        {
            lua = new Lua(true);
            lua.Encoding = Encoding.UTF8;
            L = lua.Handle;
            lock (states) states[L] = this;
            last = this;
            lua.LoadBuffer(Encoding.UTF8.GetBytes(Prelude), "=[slua]");
            lua.NewTable();
            foreach (var kv in LuaObject.Internals)
            {
                lua.PushString(kv.Key);
                LuaObject.PushFunction(lua, kv.Value);
                lua.RawSet(-3);
            }
            if (lua.PCall(1, 1, 0) != LuaStatus.OK) throw new Exception(lua.ToString(-1, false));
            sRef = lua.Ref(LuaRegistry.Index);
            lua.NewTable();
            lua.NewTable();
            lua.PushString("__mode");
            lua.PushString("v");
            lua.RawSet(-3);
            lua.SetMetaTable(-2);
            cacheRef = lua.Ref(LuaRegistry.Index);
            PushS(lua, "traceback");
            tracebackRef = lua.Ref(LuaRegistry.Index);
        }

        /// <summary>The state and the Lua handle (main state or coroutine) for a pointer Lua passed in.</summary>
        internal static LuaState Get(IntPtr l, out Lua L)
        {
            var s = last;
            if (s != null && s.L == l) { L = s.lua; return s; }
            L = Lua.FromIntPtr(l);
            if (L == null) throw new InvalidOperationException("not a Lua state");
            lock (states)
                if (states.TryGetValue(L.MainThread.Handle, out s)) return s;
            throw new InvalidOperationException("Lua state not created by LuaState");
        }

        /// <summary>Runs a chunk; a Lua error becomes a C# exception carrying the message and traceback.</summary>
        public object doString(string chunk)
        {
            lock (sync)
            {
                Drain();
                int top = lua.GetTop();
                lua.RawGetInteger(LuaRegistry.Index, tracebackRef);
                if (lua.LoadBuffer(Encoding.UTF8.GetBytes(chunk), chunk) != LuaStatus.OK)
                {
                    string msg = lua.ToString(-1, false);
                    lua.SetTop(top);
                    throw new Exception(msg);
                }
                return Call(top, 0);
            }
        }

        /// <summary>The table at a global (dotted) name, or null when there is none.</summary>
        public LuaTable getTable(string name)
        {
            lock (sync)
            {
                Drain();
                int top = lua.GetTop();
                lua.RawGetInteger(LuaRegistry.Index, tracebackRef);
                PushS(lua, "path");
                lua.PushString(name);
                Call(top, 1, true);
                var t = lua.Type(-1) == LuaType.Table ? new LuaTable(this, lua, -1) : null;
                lua.SetTop(top);
                return t;
            }
        }

        public static byte[] CleanUTF8Bom(byte[] data)
        {
            if (data != null && data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                return data.Skip(3).ToArray();
            return data;
        }

        /// <summary>Calls the function above the traceback handler at top+1; returns null, one value or object[].</summary>
        internal object Call(int top, int nargs, bool keep = false)
        {
            if (lua.PCall(nargs, -1, top + 1) != LuaStatus.OK)
            {
                string msg = lua.ToString(-1, false);
                lua.SetTop(top);
                throw new Exception(msg);
            }
            if (keep) return null;
            int n = lua.GetTop() - top - 1;
            object ret = null;
            if (n == 1) ret = LuaObject.ToObject(this, lua, top + 2);
            else if (n > 1)
            {
                var arr = new object[n];
                for (int i = 0; i < n; i++) arr[i] = LuaObject.ToObject(this, lua, top + 2 + i);
                ret = arr;
            }
            lua.SetTop(top);
            return ret;
        }

        internal static void PushS(Lua L, string name)
        {
            var s = Get(L.Handle, out _);
            L.RawGetInteger(LuaRegistry.Index, s.sRef);
            L.PushString(name);
            L.RawGet(-2);
            L.Remove(-2);
        }

        /// <summary>Calls a prelude helper with nargs pushed after it (no metamethods can fail there).</summary>
        internal static void CallS(Lua L, int nargs, int nres)
        {
            if (L.PCall(nargs, nres, 0) != LuaStatus.OK)
            {
                string msg = L.ToString(-1, false);
                L.Pop(1);
                throw new Exception(msg);
            }
        }

        internal void Drain()
        {
            while (released.TryDequeue(out int r)) lua.Unref(LuaRegistry.Index, r);
        }

        /// <summary>A global table for a [CustomLuaClass] type reached only by reflection.</summary>
        internal void RegisterReflection(Type t)
        {
            PushS(lua, "statics");
            lua.PushString(t.FullName.Replace('+', '.'));
            LuaObject.PushObject(this, lua, t, null);
            lua.PushBoolean(false);
            lua.NewTable();
            lua.NewTable();
            lua.NewTable();
            CallS(lua, 6, 0);
        }

        /// <summary>Pushes the object's userdata, reusing the cached one for a reference type.</summary>
        internal void PushUserdata(Lua L, object o, Type mtType)
        {
            Type t = o.GetType();
            bool cached = !t.IsValueType;
            if (cached && ids.TryGetValue(o, out int id))
            {
                L.RawGetInteger(LuaRegistry.Index, cacheRef);
                L.RawGetInteger(-1, id);
                L.Remove(-2);
                if (L.Type(-1) == LuaType.UserData) return;
                L.Pop(1);
                ids.Remove(o);
            }
            id = ++nextId;
            objs[id] = o;
            Marshal.WriteInt32(L.NewUserData(4), id);
            L.RawGetInteger(LuaRegistry.Index, MetaRef(L, mtType != null && mtRefs.ContainsKey(mtType) ? mtType : t));
            L.SetMetaTable(-2);
            if (!cached) return;
            ids[o] = id;
            L.RawGetInteger(LuaRegistry.Index, cacheRef);
            L.PushCopy(-2);
            L.RawSetInteger(-2, id);
            L.Pop(1);
        }

        /// <summary>The metatable for a type: its own or a base type's generated one, else a reflection one.</summary>
        int MetaRef(Lua L, Type t)
        {
            if (resolved.TryGetValue(t, out int r)) return r;
            for (Type b = t; b != null; b = b.BaseType)
                if (mtRefs.TryGetValue(b, out r)) return resolved[t] = r;
            PushS(L, "class");
            L.PushInteger(TypeKey(t));
            L.PushNil();
            L.PushString(t.FullName ?? t.Name);
            L.NewTable();
            L.NewTable();
            L.NewTable();
            CallS(L, 6, 1);
            return resolved[t] = L.Ref(LuaRegistry.Index);
        }

        static readonly Dictionary<Type, int> keys = new Dictionary<Type, int>();
        internal static int TypeKey(Type t)
        {
            lock (keys)
            {
                if (!keys.TryGetValue(t, out int k)) keys[t] = k = keys.Count + 1;
                return k;
            }
        }

        internal object ObjectOf(int id) => objs.TryGetValue(id, out var o) ? o : null;

        /// <summary>Called from __gc: the userdata is gone, so its id is too.</summary>
        internal void Forget(int id)
        {
            if (!objs.TryGetValue(id, out var o)) return;
            objs.Remove(id);
            if (!o.GetType().IsValueType && ids.TryGetValue(o, out int cur) && cur == id) ids.Remove(o);
        }

        const string Prelude = @"
local C = ...
local error, type, rawget, rawset, pairs, tostring = error, type, rawget, rawset, pairs, tostring
local setmetatable, getinfo, traceback, load = setmetatable, debug.getinfo, debug.traceback, load
local S, mts, calls = {}, {}, {}
-- raise at the first frame outside this chunk and outside C, so messages point at the script line
local function raise(msg)
  local lvl = 2
  while true do
    local info = getinfo(lvl, 'S')
    if info == nil then lvl = 0 break end
    if info.what ~= 'C' and info.source ~= '=[slua]' then break end
    lvl = lvl + 1
  end
  error(msg, lvl)
end
local function check(ok, ...)
  if ok then return ... end
  raise((...))
end
local function wrap(f) return function(...) return check(f(...)) end end
local rget, rset, rcall, rsget, rsset, rscall, rnew = C.rget, C.rset, C.rcall, C.rsget, C.rsset, C.rscall, C.rnew
local function caller(k)
  local f = calls[k]
  if f == nil then
    f = function(...) return check(rcall(k, ...)) end
    calls[k] = f
  end
  return f
end
local function lookup(mt, self, k)
  repeat
    local f = mt.__methods[k]
    if f ~= nil then return true, f end
    f = mt.__getters[k]
    if f ~= nil then return true, f(self) end
    mt = mts[mt.__parent]
  until mt == nil
  return false
end
local function setter(mt, k)
  repeat
    local f = mt.__setters[k]
    if f ~= nil then return f end
    mt = mts[mt.__parent]
  until mt == nil
end
local function index(mt, self, k)
  if type(k) == 'string' then
    local found, v = lookup(mt, self, k)
    if found then return v end
    local kind
    kind, v = check(rget(self, k))
    if kind == 2 then return caller(k) end
    if kind == 1 then return v end
  end
  local found, gi = lookup(mt, self, 'getItem')
  if found then return gi(self, k) end
  if type(k) == 'number' then
    local kind, v = check(rget(self, k))
    return v
  end
end
local function newindex(mt, self, k, v)
  local f = setter(mt, k)
  if f then return f(self, v) end
  if type(k) == 'string' and check(rset(self, k, v)) then return end
  local found, si = lookup(mt, self, 'setItem')
  if found then return si(self, k, v) end
  if type(k) == 'number' and check(rset(self, k, v)) then return end
  raise('cannot set ' .. tostring(k) .. ' on ' .. mt.__name)
end
local function wrapall(t)
  for k, f in pairs(t) do t[k] = wrap(f) end
  return t
end
function S.class(key, parent, name, methods, getters, setters)
  local mt = {__slua = true, __name = name, __parent = parent,
    __methods = wrapall(methods), __getters = wrapall(getters), __setters = wrapall(setters)}
  mt.__index = function(self, k) return index(mt, self, k) end
  mt.__newindex = function(self, k, v) return newindex(mt, self, k, v) end
  mt.__tostring = function(self) return check(C.rtostring(self)) end
  mt.__eq = function(a, b) return check(C.req(a, b)) end
  mt.__len = function(self) return check(C.rlen(self)) end
  mt.__gc = C.gc
  mts[key] = mt
  return mt
end
local function global(name)
  local t = _G
  for part in name:gmatch('[^%.]+') do
    local n = rawget(t, part)
    if n == nil then n = {} rawset(t, part, n) end
    t = n
  end
  return t
end
S.global = global
-- ctor: a function (generated), false (reflection constructors) or nil (no constructor)
function S.statics(name, typeobj, ctor, statics, sgetters, ssetters)
  local T = global(name)
  rawset(T, '__type', typeobj)
  for k, f in pairs(statics) do rawset(T, k, wrap(f)) end
  wrapall(sgetters)
  wrapall(ssetters)
  local meta = {__name = name}
  meta.__index = function(t, k)
    local g = sgetters[k]
    if g then return g(t) end
    if type(k) ~= 'string' then return nil end
    local kind, v = check(rsget(t, k))
    if kind == 2 then
      v = function(...) return check(rscall(t, k, ...)) end
      rawset(t, k, v)
    end
    return v
  end
  meta.__newindex = function(t, k, v)
    local s = ssetters[k]
    if s then return s(t, v) end
    if type(k) == 'string' and check(rsset(t, k, v)) then return end
    rawset(t, k, v)
  end
  if ctor then
    meta.__call = wrap(ctor)
  elseif ctor == false then
    meta.__call = function(...) return check(rnew(...)) end
  else
    meta.__call = function() raise(name .. ' has no constructor') end
  end
  setmetatable(T, meta)
end
function S.get(t, k) return t[k] end
function S.set(t, k, v) t[k] = v end
function S.path(name)
  local t = _G
  for part in name:gmatch('[^%.]+') do
    if type(t) ~= 'table' then return nil end
    t = t[part]
  end
  return t
end
function S.traceback(msg)
  return traceback(type(msg) == 'string' and msg or tostring(msg), 2)
end
local loader, log = C.load, C.log
package.searchers = {package.searchers[1], function(name)
  local chunk, path = check(loader(name))
  if chunk == nil then return '\n\tno module ' .. name .. ' from LuaState.loaderDelegate' end
  local f, err = load(chunk, '@' .. path)
  if f == nil then raise(err) end
  return f, path
end}
print = function(...)
  local n, t = select('#', ...), {...}
  for i = 1, n do t[i] = tostring(t[i]) end
  check(log(table.concat(t, '\t', 1, n)))
end
return S
";
    }

    /// <summary>A Lua value C# holds through a registry reference.</summary>
    public abstract class LuaVar
    {
        internal readonly LuaState state;
        internal readonly int valueref;

        internal LuaVar(LuaState s, Lua L, int idx)
        {
            state = s;
            L.PushCopy(idx);
            valueref = L.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Registry references are released only after the finalizer runs, and only by the next
        /// locked call that drains the queue; this stub's LuaVar has no Dispose, unlike SLua's,
        /// which is IDisposable and can free its reference at once.
        /// </summary>
        ~LuaVar() { state.released.Enqueue(valueref); }

        internal void Push(Lua L) => L.RawGetInteger(LuaRegistry.Index, valueref);
    }

    public class LuaTable : LuaVar
    {
        internal LuaTable(LuaState s, Lua L, int idx) : base(s, L, idx) { }

        /// <summary>
        /// Only string keys are offered here; SLua's LuaTable also has an integer indexer for array
        /// slots.
        /// </summary>
        public object this[string key] { get => Get(key); set => Set(key, value); }

        object Get(string key)
        {
            lock (state.sync)
            {
                state.Drain();
                Lua L = state.lua;
                int top = L.GetTop();
                L.RawGetInteger(LuaRegistry.Index, state.tracebackRef);
                LuaState.PushS(L, "get");
                Push(L);
                LuaObject.PushObject(state, L, key, null);
                return state.Call(top, 2);
            }
        }

        void Set(string key, object value)
        {
            lock (state.sync)
            {
                state.Drain();
                Lua L = state.lua;
                int top = L.GetTop();
                L.RawGetInteger(LuaRegistry.Index, state.tracebackRef);
                LuaState.PushS(L, "set");
                Push(L);
                LuaObject.PushObject(state, L, key, null);
                LuaObject.PushObject(state, L, value, null);
                state.Call(top, 3);
            }
        }
    }

    public class LuaFunction : LuaVar
    {
        internal LuaFunction(LuaState s, Lua L, int idx) : base(s, L, idx) { }

        /// <summary>Returns null (no results), the one result, or object[] for several; Lua errors throw.</summary>
        public object call(params object[] args)
        {
            lock (state.sync)
            {
                state.Drain();
                Lua L = state.lua;
                int top = L.GetTop();
                L.RawGetInteger(LuaRegistry.Index, state.tracebackRef);
                Push(L);
                int n = args == null ? 0 : args.Length;
                for (int i = 0; i < n; i++) LuaObject.PushObject(state, L, args[i], null);
                return state.Call(top, n);
            }
        }
    }
}
