-- Start-up module: LuaManager calls InitLua.main after the PreLoad group, GameInit calls OnDestroy.
InitLua = {}

function InitLua.main(...)
    print('InitLua.main', ...)
end

function InitLua.OnDestroy()
    print('InitLua.OnDestroy')
end

return InitLua
