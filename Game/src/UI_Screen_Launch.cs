/*
 * Runs the startup screen: it shows a preloader, requests server data and, half a second in, loads
 * the main assets. When the request finishes, dataLoaded copies the server's tuning values into
 * GE_GameSettings, keeping the current values as fallbacks, and compares app versions to set
 * _loadResponse. Update reads that field once assets are loaded, runs the matching step and then
 * sets it to waitingForInput so the step runs once. When proceedToMenu sets _hasFinishedLoading,
 * Update opens the loading screen with the main menu as its follow-up.
 */
using UnityEngine;
using System;

public partial class UI_Screen_Launch : UI_Screen_Thumbdrift_Base
{
/// <summary>
/// Written by dataLoaded and read by Update; it stays _loading until the server replies.
/// </summary>
private LOAD_RESPONSE _loadResponse = LOAD_RESPONSE._loading;
/// <summary>
/// Counts only after the main assets are loaded and drives both load timeouts in Update.
/// </summary>
private float _vnumCheckTimer = 0;
private string _serverVersion;
private MGBaseObject _loadingSprite;
private MGTextField _header;
/// <summary>
/// Reset in createScreenArrangement; asset loading waits until it passes 0.5 seconds.
/// </summary>
private float _loadStartTimer;
private bool _sentMainLoadedEvent;
private bool _assetsLoaded;
private bool _versionChecked = false;
private bool _didGiveRewardCoins;
/// <summary>
/// Once set, Update opens the loading screen every frame from then on.
/// </summary>
private bool _hasFinishedLoading = false;

public override void init()
{
// _versionChecked starts true here, so the dispatch in Update waits only on the assets being
// loaded.
_versionChecked = true;
base.init();
triggerSoundOnOpen = false;
_triggerMenuMusic = false;
_handleBackButton = true;
}

// ================================================================ LAUNCH

protected override void createScreenArrangement()
{
resetAnimationData();
_uiCamera.clearFlags = CameraClearFlags.SolidColor;
_loadStartTimer = 0;

LoadServerData();

// The flag is turned off only while the preloader is created and then restored, so later objects
// still get the animated UI.
animatedUIEnabledOnNewObjects = false;
_loadingSprite = createSprite("preloaderGraphic");
animatedUIEnabledOnNewObjects = true;
}

public void LoadServerData()
{
MGServerData.instance.loadData("https://ads.velrotia.com/data/android/Thumbdrift");
// The handler is removed again at the start of dataLoaded, so it runs for one load.
MGServerData.LoadFinished += dataLoaded;
}

private void createBaseNoticeDisplay(string title, Color titleColor)
{
if (_loadingSprite) _loadingSprite.destruct();

resetAnimationData();

// Music is on unless the stored musicOn value is 0 or lower; a missing key counts as 1.
if (MGLocalStorage.getInt("musicOn",1) > 0)
{
MGSoundManager.instance.setMusic("td_menuloop");
MGSoundManager.instance.ChangeMusicVolume(0.6f);
}

if (_bg == null) createBG("uiTitleScreen");

MGBaseObject tape = createSprite("gBlackTransBar");
// This makes the tape four times the width divided by the sprite width; with rightBorder 540 and w
// 100, sx is 21.6, wide enough to cover the screen when tilted.
tape.sx = rightBorder * 2 / tape.w * 2;
tape.sy = 3.5f;
tape.y = topBorder - tape.h2 + 150;
tape.rz = MathLib.degreesToRadians(10);

float baseY = topBorder - 200;
MGBaseObject band = createSprite("gBtnMedWhite",Color.black);
band.sx = rightBorder * 2 / band.w + 0.5f;
band.y = baseY - 0;
band.rz = MathLib.degreesToRadians(6);
band.sy *= 1.15f;



_header = createText(title, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.currentFont, 60);
_header.y = baseY + 10;

MGBaseObject shadowBand = createSprite("gPrimaryBtnHigh");
shadowBand.x = 0;
shadowBand.y = baseY - 30;
shadowBand.sx = 70 / shadowBand.w + 0.5f;
shadowBand.sy = 0.5f;
shadowBand.rz = MathLib.degreesToRadians(10);
}

private void buildUpdateNotes(string vnum)
{
MGTextField version =  createText(GE_CopyDeck.Version + " " + vnum, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f,0.5f,0.5f,0.5f), GE_Assets.instance.englishFont, 24);
version.rz = 0;
version.y = _header.y - _header.h2 - version.h2 - 100;

// Notes are stacked downward: each one moves nextY down by its own height plus 25. With nextY 25
// and a note 40 high, the next note sits at -40.
float nextY = version.y - version.h2 - 55;
foreach (string note in GE_Main.instance.updateNotes)
{
MGTextField notes = createText(note, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 36);
notes.rz = 0;
notes.y = nextY;
nextY -= notes.h + 25;
}

Color releaseNoteLargeColor = new Color(0.9f, 0.9f, 0.9f, 1);
MGTextField releaseNoteLarge = createText(GE_Main.instance.releaseNoteLarge, MGTextField.hAlign.center, MGTextField.vAlign.center, releaseNoteLargeColor, GE_Assets.instance.englishFont, 26, rightBorder * 1.5f);
releaseNoteLarge.rz = 0;
releaseNoteLarge.y = nextY - 50;
}

private void buildRewardDisplay(float baseY, Color headerColor, string subLine)
{
// An empty text object acts as the parent, so the band, texts and icon can be handled as one
// group.
MGBaseObject container = createText("", MGTextField.hAlign.center, MGTextField.vAlign.center, null, null, 0);

MGBaseObject band = createSprite("gGreyBand");
band.sx = rightBorder * 2 / band.w + 0.5f;
band.rz = MathLib.degreesToRadians(10);
band.visible = false;
band.y = bottomBorder + 300 + band.h + band.h2 * 1.15f;
band.transform.SetParent(container.transform);

MGTextField headerTxt = createText(GE_CopyDeck.UpdateReward, MGTextField.hAlign.center, MGTextField.vAlign.center, headerColor, null, 36);
// Adding half the width puts the text's left edge 50 units inside the left border; the sub line
// below uses the same rule.
headerTxt.x = leftBorder + headerTxt.w2 + 50;
headerTxt.y = band.y + headerTxt.h2 - 40;
headerTxt.z -= 50;
headerTxt.transform.SetParent(container.transform);

MGTextField subLineTxt = createText(subLine, MGTextField.hAlign.center, MGTextField.vAlign.center, null, null, 30);
subLineTxt.x = leftBorder + subLineTxt.w2 + 50;
subLineTxt.y = headerTxt.y - headerTxt.h2 - subLineTxt.h2 + 2.5f;
subLineTxt.z -= 50;
subLineTxt.transform.SetParent(container.transform);

MGTextField coinAmountTxt = createText(GE_GameSettings.updateRewardCoins.ToString(), MGTextField.hAlign.center, MGTextField.vAlign.center, null, GE_Assets.instance.englishFont, 76);
// Subtracting half the width puts the amount's right edge 50 units inside the right border.
coinAmountTxt.x = rightBorder - coinAmountTxt.w2 - 50;
coinAmountTxt.y = band.y + 64;
coinAmountTxt.z -= 50;
coinAmountTxt.transform.SetParent(container.transform);

MGBaseObject coinIcon = createSprite("gCoinIcon");
coinIcon.s = 0.5f;
// The icon is moved back along slantForward by both half-widths plus 10, so it sits just before
// the coin amount along the same slant.
coinIcon.transform.position = coinAmountTxt.transform.position - slantForward * (coinAmountTxt.w2 + coinIcon.w2 + 10);
coinIcon.transform.SetParent(container.transform);
}

private void setUpdateReminder(string latestV)
{
// no longer blocking update
// instead just going to the menu.
proceedToMenu(latestV);
}

private void handleUpdateOK(MGUIInteraction uii)
{
GE_Analytics.Linkout("game update");
// The link-out is logged before the store page is opened.
Application.OpenURL("https://play.google.com/store/apps/details?id=com.zentatix.thumbdrift");
}

private void dataLoaded(WWW www)
{
// Value that will not persist into local storage
// and thus will always be loaded from the server
MGServerData.omitKeysFromLocalStorage.Clear();
// The omit list is rebuilt before any value is read, so these keys are always fetched from the
// server rather than from local storage.
MGServerData.omitKeysFromLocalStorage.Add("versionParagraph");
MGServerData.omitKeysFromLocalStorage.Add("updateNotes");
MGServerData.omitKeysFromLocalStorage.Add("bulletinTitle");
MGServerData.omitKeysFromLocalStorage.Add("bulletinBody");

MGServerData.LoadFinished -= dataLoaded;
if (www.error == null)
{
_versionChecked = true;
string rawNotes = MGServerData.instance.getString("updateNotes",string.Empty);
// Notes are separated by '/': "Faster cars/New track" gives two notes. An empty value still gives
// one empty note, and notes are added to the existing list without clearing it.
string[] splitNotes = rawNotes.Split('/');
foreach (string s in splitNotes) GE_Main.instance.updateNotes.Add(s);
GE_Main.instance.releaseNoteLarge = MGServerData.instance.getString("versionParagraph", string.Empty, false);

_serverVersion = MGServerData.instance.getString("version", "0.0.0.0");
MGLocalStorage.setString("currentVersion", _serverVersion);
GE_GameSettings.timeTilMaxSpeed = MGServerData.instance.getFloat("timeTilMaxSpeed", GE_GameSettings.timeTilMaxSpeed);
GE_GameSettings.missionRewardBase = MGServerData.instance.getInt("missionRewardBase", GE_GameSettings.missionRewardBase);
GE_GameSettings.missionRewardInc = MGServerData.instance.getInt("missionRewardInc", GE_GameSettings.missionRewardInc);
GE_GameSettings.baseCarCost = MGServerData.instance.getInt("baseCarCost", GE_GameSettings.baseCarCost);
GE_GameSettings.carCostIncrease = MGServerData.instance.getInt("carCostIncrease", GE_GameSettings.carCostIncrease);
GE_Main.instance.setCarDataInterval(MGServerData.instance.getInt("carDataFrequency", 0));
// Ads are enabled only when the value is exactly "true"; any other text turns them off.
GE_GameSettings.useAds = MGServerData.instance.getString("showAds", "true") == "true" ? true : false;
GE_GameSettings.minimumDistanceToShowAd = MGServerData.instance.getFloat("adMinDistance", GE_GameSettings.minimumDistanceToShowAd);
GE_GameSettings.minimumMinutesToShowFirstAd = MGServerData.instance.getFloat("adMinMinutesInitial",GE_GameSettings.minimumMinutesToShowFirstAd);
GE_GameSettings.minimumMinutesBetweenAds = MGServerData.instance.getFloat("adMinMinutesBetween", GE_GameSettings.minimumMinutesBetweenAds);
GE_GameSettings.minimumRacesBetweenAds = MGServerData.instance.getInt("adMinRacesBetween", GE_GameSettings.minimumRacesBetweenAds);
GE_GameSettings.maxRacesBetweenAds = MGServerData.instance.getInt("adMaxRacesBetween", GE_GameSettings.maxRacesBetweenAds);
GE_GameSettings.showCrossPromoEvery = MGServerData.instance.getInt("showCrossPromoEvery", GE_GameSettings.showCrossPromoEvery);
GE_GameSettings.howManyHoursBeforeSecondRate = MGServerData.instance.getInt("howManyHoursBeforeSecondRate", GE_GameSettings.howManyHoursBeforeSecondRate);
GE_GameSettings.howManyTimesBeatRecordBeforeRate = MGServerData.instance.getInt("howManyTimesBeatRecordBeforeRate", GE_GameSettings.howManyTimesBeatRecordBeforeRate);
GE_GameSettings.howManyDeathsBeforeSecondRate = MGServerData.instance.getInt("howManyDeathsBeforeSecondRate", GE_GameSettings.howManyDeathsBeforeSecondRate);
GE_GameSettings.betaExpiryHours = MGServerData.instance.getInt("betaExpiryHours", GE_GameSettings.betaExpiryHours);
GE_GameSettings.betaExpiryDeadlineDate = DateTime.Parse(MGServerData.instance.getString("betaExpiryDeadlineDate", GE_GameSettings.betaExpiryDeadlineDate.ToShortDateString()));
GE_GameSettings.prereleaseVersion = MGServerData.instance.getString("prereleaseVersion", GE_GameSettings.prereleaseVersion);
GE_GameSettings.tutorialVideoURL = MGServerData.instance.getString("tutorialVideoURL", GE_GameSettings.tutorialVideoURL);
string platform = "Android";
GE_GameSettings.doesBetaExpire = Boolean.Parse(MGServerData.instance.getString("doesBetaExpireOn" + platform, GE_GameSettings.doesBetaExpire.ToString()));
GE_GameSettings.boomGateChance = MGServerData.instance.getFloat("boomGateChance", GE_GameSettings.boomGateChance);
GE_GameSettings.badRunDistance = MGServerData.instance.getFloat("badRunDistance", GE_GameSettings.badRunDistance);
GE_GameSettings.badRunSpeedStep = MGServerData.instance.getFloat("badRunSpeedStep", GE_GameSettings.badRunSpeedStep);
GE_GameSettings.badRunMinSpeedPercent = MGServerData.instance.getFloat("badRunMinSpeedPercent", GE_GameSettings.badRunMinSpeedPercent);
GE_GameSettings.overrideIntroCarUnlock = MGServerData.instance.getString("overrideIntroCarUnlock", GE_GameSettings.overrideIntroCarUnlock);
GE_GameSettings.showFailyBrakesButton = Boolean.Parse(MGServerData.instance.getString("showFailyBrakesButton", GE_GameSettings.showFailyBrakesButton.ToString()));
GE_GameSettings.failyBrakesURLiOS = MGServerData.instance.getString("failyBrakesURLiOS", GE_GameSettings.failyBrakesURLiOS);
GE_GameSettings.failyBrakesURLAndroid = MGServerData.instance.getString("failyBrakesURLAndroid", GE_GameSettings.failyBrakesURLAndroid);
GE_GameSettings.shareTextString = MGServerData.instance.getString("shareTextString", GE_GameSettings.shareTextString);
GE_GameSettings.offlineCoinsAllowed = Boolean.Parse(MGServerData.instance.getString("offlineCoinsAllowed", GE_GameSettings.offlineCoinsAllowed.ToString()));
Debug.Log("OFFLINE COINS: " + MGServerData.instance.getString("offlineCoinsAllowed", string.Empty, false) + "  :: " + GE_GameSettings.offlineCoinsAllowed.ToString());


string vnum = GE_Main.instance.vnum;
string lastSavedLocalVNum = MGLocalStorage.getString("lastSavedLocalVersion", "0.0.0.0");
// On first launch nothing is stored yet, so the current version is saved at once. This keeps the
// update-notes branch below from triggering on a fresh install.
if (lastSavedLocalVNum == "0.0.0.0") // if running for the first time, set this var to this version as don't want to show the local version info screen if first time the app is booted.
{
lastSavedLocalVNum = vnum;
MGLocalStorage.setString("lastSavedLocalVersion", lastSavedLocalVNum);

}
if (_serverVersion == "0.0.0.0")
{
_loadResponse = LOAD_RESPONSE.proceedNormal;
}
else if (MGServerData.IsVersionNewerOrEqual(vnum, _serverVersion))
{
// When the installed version passes the check against the server version, update notes are shown
// only if the last saved version does not pass the check against the installed one. The installed
// version is then saved, so the notes appear once per new version.
if (!MGServerData.IsVersionNewerOrEqual(lastSavedLocalVNum, vnum))
{
_loadResponse = LOAD_RESPONSE.showUpdateNotes;
MGLocalStorage.setString("lastSavedLocalVersion", vnum);
}

else
{
_loadResponse = LOAD_RESPONSE.proceedNormal;
}
}
else
{
// The update-requirement response leads through setUpdateReminder to proceedToMenu, so it does not
// block the player.
_loadResponse = LOAD_RESPONSE.showUpdateRequirement;
}
}
else
{
GE_Analytics.trackError("could not load vnum > Error: " + www.error.ToString());
Debug.Log("could not load vnum > Error: " + www.error.ToString());
// A failed request still lets the player continue to the menu.
_loadResponse = LOAD_RESPONSE.proceedNormal;
}
}

private void proceedToMenu(MGUIInteraction uii = null)
{
// Only flags completion; the screen change itself happens in Update.
if (!_hasFinishedLoading)
_hasFinishedLoading = true;
}

protected override void handleBack(MGUIInteraction uii = null)
{
proceedToMenu(uii);
}

public override void Update()
{
base.Update();
_loadStartTimer += MGTime.deltaTime;
// Main assets load on the first frame after half a second. The analytics start event is sent once,
// on a later frame after assets are loaded.
if (_loadStartTimer > 0.5f)
{
if (!_assetsLoaded)
{
GE_Assets.instance.loadMainAssets();
_assetsLoaded = true;
}
else
{
_vnumCheckTimer += MGTime.deltaTime;
if (!_sentMainLoadedEvent)
{
_sentMainLoadedEvent = true;
GE_Analytics.MainStart(GE_Main.instance.getLoadedSeconds());
}
}
}

// Because _versionChecked is already true from init, this block runs every frame once assets are
// loaded. While the response is still _loading it only changes to waitingForInput, and a later
// dataLoaded overwrites it with the real response for the next frame.
if (_assetsLoaded && _versionChecked)
{
switch (_loadResponse)
{
case LOAD_RESPONSE._loading: break;
case LOAD_RESPONSE.proceedNormal: proceedToMenu(); break;
case LOAD_RESPONSE.showUpdateNotes: setUpdateRewardDisplay(); break;
case LOAD_RESPONSE.showUpdateRequirement: setUpdateReminder(_serverVersion); break;
case LOAD_RESPONSE.waitingForInput: break;
default: proceedToMenu(); break;
}

_loadResponse = LOAD_RESPONSE.waitingForInput;
}

// After assets are loaded, the menu is reached anyway once _vnumCheckTimer passes 30 seconds, or 5
// seconds if the version is not yet checked.
if (((_assetsLoaded && !_versionChecked) &&_vnumCheckTimer > 5) || ((_assetsLoaded && _vnumCheckTimer > 30))) // 30 second loading timeout
{
proceedToMenu();
}

if (_hasFinishedLoading)
{
// The follow-up screen must be set before the loading screen opens.
UI_Screen_Loading.followUpScreen = typeof(UI_Screen_MainMenu);
MGMenuSystem.instance.openUIScreen<UI_Screen_Loading>();
}
}
}
