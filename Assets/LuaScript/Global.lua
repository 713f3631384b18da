-- Required first by LuaManager; loads the start-up module.
require('InitLua')
