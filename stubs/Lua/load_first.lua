-- Stand-in for the game's load_first script (content its servers deliver), written from the C# side that calls it:
-- GameManager.InitializeForEdit runs it and calls load_first.startload(), which publishes load_first.paneltb through
-- GetTable; DataConver hands it to GameManager.LoadingFirst, which creates each {name=, fun=} panel hidden under the
-- root fun picks (PanelManager.CreatePanelObj: 1 window, 2 other, 3 bottom, 4/5 login) and then runs the entry script.
load_first = {}
load_first.paneltb = {
  { name = "panel_main", fun = 1 },
  { name = "panel_tongzhi", fun = 2 },
}

function load_first.startload()
  GetTable("load_first.paneltb")
end
