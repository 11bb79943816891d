-- Stand-in for the game's update_check script (content its servers deliver), written from the C# side that calls it:
-- UpdateManager.GetLocalVersion runs it and calls update_check.connectserver(local version JSON from the DB row
-- "uy_local_version"); DataConver.GetTable("update_check.updatetable") starts UpdateManager.StartUpdateByHash, whose
-- download calls back addtodonelist / addtoerrorlist and then saveserverversion, or savelocalversion and (mandatory
-- update) retrydownload; DownLoadData calls tonext; UpdateManager.Update calls onGatewayReqFinish.
-- Settings: PlayerPrefs "set_gateip" ("host", "host:port" or "host,port"; else GameManager.strLocalIP, port
-- update_check.gateport) and "set_cdn" (the CDN base URL; else "http://" .. strLocalIP .. ":9999/cdn/"), as
-- SelServerUI writes them.
update_check = {}
local M = update_check
M.gateport = 7890
M.versionfile = "version.txt"
M.updatetable, M.errortable, M.donelist = {}, {}, {}

local function int(x) return type(x) == "number" and math.tointeger(x) or x end
local function gm() return LuaFramework.LuaHelper.GetGameManager() end
local function um() return gm().gameObject:GetComponent(typeof(LuaFramework.UpdateManager)) end
local function setting(key)
  local s = UnityEngine.PlayerPrefs.GetString(key)
  if s ~= nil and s ~= "" then return s end
end

local function gateway()
  local s = setting("set_gateip") or gm().strLocalIP
  local host, port = s:match("^%s*([^:,%s]+)%s*[:,]%s*(%d+)")
  if host then return host, int(tonumber(port)) end
  return (s:gsub("%s", "")), M.gateport
end

local function cdn()
  local s = setting("set_cdn") or ("http://" .. gm().strLocalIP .. ":9999/cdn/")
  if s:sub(-1) ~= "/" then s = s .. "/" end
  return s
end

-- {"gameversion":"..","fileversion":n,"abversion":{"name":n,...}} (the JSON DBManager.SaveVerSion writes)
local function parse(s)
  local v = { gameversion = "", fileversion = 0, abversion = {} }
  if type(s) ~= "string" then return v end
  v.gameversion = s:match('"gameversion"%s*:%s*"([^"]*)"') or ""
  v.fileversion = tonumber(s:match('"fileversion"%s*:%s*(%d+)')) or 0
  local ab = s:match('"abversion"%s*:%s*(%b{})')
  if ab then
    for k, n in ab:gmatch('"([^"]+)"%s*:%s*(%d+)') do v.abversion[k] = tonumber(n) end
  end
  return v
end

local function copy(v)
  local ab = {}
  for k, n in pairs(v.abversion) do ab[k] = n end
  return { gameversion = v.gameversion, fileversion = v.fileversion, abversion = ab }
end

-- hands update_check.updatetable ({file = folder}) to UpdateManager: StartUpdateData, then GetTable
local function download()
  local n = 0
  for _ in pairs(M.updatetable) do n = n + 1 end
  um():StartUpdateData(cdn(), n, false)
  GetTable("update_check.updatetable")
end

function M.connectserver(localjson)
  M.localversion = parse(localjson)
  local text
  local host, port = gateway()
  local ok = um():GetDataFromGate("file", host, port, host, port, M.versionfile, function(t) text = t end)
  if not ok or text == nil then
    M.state = "gatefail"
    print("update_check: no server version from the gateway " .. tostring(host) .. ":" .. tostring(port))
    return
  end
  M.serverversion = parse(text)
  M.updatetable = {}
  for name, ver in pairs(M.serverversion.abversion) do
    if (M.localversion.abversion[name] or 0) < ver then M.updatetable[name] = ver end
  end
  M.state = "update"
  download()
end

function M.addtodonelist(name, folder)
  folder = int(folder)
  M.donelist[name] = folder
  M.localversion.abversion[name] = folder
end

function M.addtoerrorlist(name, folder)
  M.errortable[name] = int(folder) or M.updatetable[name] or 0
end

function M.saveserverversion()
  game_server_version = copy(M.serverversion)
  GetTable("game_server_version")
  M.localversion = copy(M.serverversion)
  M.state = "done"
end

function M.savelocalversion()
  game_local_version = copy(M.localversion)
  GetTable("game_local_version")
end

function M.retrydownload()
  M.updatetable, M.errortable = M.errortable, {}
  download()
end

function M.tonext() end

function M.onGatewayReqFinish() end
