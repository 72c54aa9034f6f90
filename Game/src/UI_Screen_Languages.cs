/*
 * Builds a language picker of thirteen toggle buttons, seven in the left column and six in the
 * right; pressing one stores that language, refreshes fonts, logs the change and reopens the
 * settings screen. Each toggle carries its language as an integer on its interaction, and
 * ChangeLanguage casts that integer back to the enum.
 */
using UnityEngine;

internal class UI_Screen_Languages : UI_Screen_Thumbdrift_Base
{
protected override void createScreenArrangement()
{
base.createScreenArrangement();

createBackBtn(false);

int x = 0;
// Rows start a quarter of the screen height below the top border; with topBorder 960 and height
// 1920, for example, yBase is 960 - 480 = 480.
int yBase = (int)topBorder - (int)(height * 0.25f);

// two columns, seven rows
int col = 300; // col 0 shit position, increasement position | -col/2, +col/2
int row = -150; // vertical increasement on each row |  yBase + row * 0, yBase + row * 1, yBase + row * 2, yBase + row * 3, yBase + row * 4, yBase + row * 5, yBase + row * 6

// The left column sits at x = -150 and each row is 150 lower than the one before, so the seventh
// entry (row 6) lands at yBase - 900.
AddLanguage(DTranslation.eLanguage.en, new Vector3(x - col / 2, yBase + row * 0, 0));
AddLanguage(DTranslation.eLanguage.es, new Vector3(x - col / 2, yBase + row * 1, 0));
AddLanguage(DTranslation.eLanguage.zh_CN, new Vector3(x - col / 2, yBase + row * 2, 0));
AddLanguage(DTranslation.eLanguage.ja, new Vector3(x - col / 2, yBase + row * 3, 0));
AddLanguage(DTranslation.eLanguage.ko, new Vector3(x - col / 2, yBase + row * 4, 0));
AddLanguage(DTranslation.eLanguage.it, new Vector3(x - col / 2, yBase + row * 5, 0));
AddLanguage(DTranslation.eLanguage.fr, new Vector3(x - col / 2, yBase + row * 6, 0));

AddLanguage(DTranslation.eLanguage.de, new Vector3(x + col / 2, yBase + row * 0, 0));
AddLanguage(DTranslation.eLanguage.ru, new Vector3(x + col / 2, yBase + row * 1, 0));
AddLanguage(DTranslation.eLanguage.pt_PT, new Vector3(x + col / 2, yBase + row * 2, 0));
AddLanguage(DTranslation.eLanguage.zh_TW, new Vector3(x + col / 2, yBase + row * 3, 0));
AddLanguage(DTranslation.eLanguage.ar, new Vector3(x + col / 2, yBase + row * 4, 0));
AddLanguage(DTranslation.eLanguage.car, new Vector3(x + col / 2, yBase + row * 5, 0));
}

private void AddLanguage(DTranslation.eLanguage lang, Vector3 coordinates)
{
MGBaseObject toggle = createSprite("gToggleBtn");
// The language travels as the interaction's integer value; ChangeLanguage reads it back from
// uii.intVal.
setObjectInteraction(toggle, ChangeLanguage, MGUIInteraction.interactionPhase.all, 1.5f, null, (int)lang);
toggle.x = coordinates.x;
toggle.y = coordinates.y;

MGTextField txt = createText(DisplayButtonLanguage(lang));
// The label's position is taken from the toggle's world position after x and y are set above, so
// it stays at the same offset from its button.
txt.transform.position = toggle.transform.position + new Vector3(-18, 30, -50);
}

private string DisplayButtonLanguage(DTranslation.eLanguage lang)
{
return Data.copy.setting_languagetranslated.GetCopy(lang);
}

private void ChangeLanguage(MGUIInteraction uii)
{
var lang = (DTranslation.eLanguage)uii.intVal;
GE_GameSettings.chosenLanguage = lang;
// Fonts are refreshed before the settings screen opens, so that screen is built after the language
// change.
GE_Assets.instance.RefreshFonts();
GE_Analytics.ChangeLanguage(lang.ToString());
MGMenuSystem.instance.openUIScreen<UI_Screen_Settings>();
}

public override void Update()
{
base.Update();
}
}
