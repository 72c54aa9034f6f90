//============================================================
// GAMEENGINE : GE_GameData
//
// holds values to be cached upon close of app
// this will be loaded from disk, upon app restart
//============================================================
public class GE_GameData
{
}
