/*
 * Builds the about screen: a back button, a version label, a logo link, follow-us text and social
 * link buttons, and a credits header with two-column name rows. It adds a soundtrack link, a
 * licence note scaled to fit, and resizes the background. Layout runs top to bottom, with each
 * element placed below the previous one using its height members and a gap. The credits rows
 * accumulate their offset in yStack. Opening the screen unlocks the view-credits achievement. Each
 * link button logs an analytics link-out before opening its page in the browser.
 */
using UnityEngine;

public class UI_Screen_About : UI_Screen_Thumbdrift_Base
{
    /// <summary>
    /// Defaults to false and nothing in this class sets it, so role titles render as empty strings.
    /// </summary>
    private bool _showRolesInCredits;

    public override void init()
    {
        base.init();

        straightUI = true;
    }

    protected override void createScreenArrangement() {
        base.createScreenArrangement();

        createBackBtn(false);

        // The version label is faint grey with 0.4 alpha and uses the English font.
        MGTextField versionText = createText("v" + GE_Main.instance.vnum, new UnityEngine.Color(0.8f, 0.8f, 0.8f, 0.4f));
        versionText.uText.fontSize = 24;
        versionText.uText.font = GE_Assets.instance.englishFont;
        versionText.rz = 0;
        // Sits near the right border, pulled in by 0.6 of w2, and offset below topBorder by h2.
        versionText.x = rightBorder - versionText.w2 * 0.6f;
        versionText.y = topBorder - versionText.h2;

        // The logo button uses the same handler as the site button further down.
        MGButton _lbtn = createButtonSprite("gCALVAVEXLogoTrans", handleSite, string.Empty);
        _lbtn.y = topBorder - _lbtn.h2 - 50;
        _lbtn.y = topBorder - _lbtn.h2 - 25;

        MGTextField _followUsText = createText(GE_CopyDeck.FollowUs, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.currentFont, 24);
        _followUsText.s = 0;
        _followUsText.y = _lbtn.y - _lbtn.h2 - _followUsText.h2 - 40;

        MGButton _youtubeLink = createButtonSprite("gLogoYT", handleYT, string.Empty);
        // All four social buttons get x of -9999 and the same y below the follow-us text.
        _youtubeLink.x = -9999;
        _youtubeLink.y = _followUsText.y - _followUsText.h2 - _youtubeLink.h2 - 30;

        MGButton _facebookLink = createButtonSprite("gLogoFB", handleFB, string.Empty);
        _facebookLink.x = -9999;
        _facebookLink.y = _followUsText.y - _followUsText.h2 - _facebookLink.h2 - 30;

        MGButton _twitterLink = createButtonSprite("gLogoTwitter", handleTwitter, string.Empty);
        _twitterLink.x = -9999;
        _twitterLink.y = _followUsText.y - _followUsText.h2 - _twitterLink.h2 - 30;

        MGButton _calvavexLink = createButtonSprite("gLogoCALVAVEXSite", handleSite, string.Empty);
        _calvavexLink.x = -9999;
        _calvavexLink.y = _followUsText.y - _followUsText.h2 - _calvavexLink.h2 - 30;

        MGTextField _creditsText = createText(GE_CopyDeck.Credits, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.currentFont, 24);
        _creditsText.rz = 0;
        _creditsText.y = _calvavexLink.y - _calvavexLink.h2 - _creditsText.h2 - 20;

        // yStack starts under the credits header; each AddCredits returns its row height so the
        // next row goes below it.
        float yStack = _creditsText.y - _creditsText.h2;

        yStack -= AddCredits("Avery Lindqvist", "Lead Game Designer / Developer",  "Bruno Halvorsen",       "Art Lead",      yStack);
        yStack -= AddCredits("Casey Moreau", "Game Developer",             "Dana Kowalczyk",                "Producer", yStack);
        yStack -= AddCredits("Elliot Brandt", "Biz",                 "Farah Okonkwo", "Biz", yStack);
        yStack -= AddCredits("Gideon Falk", "UI/Design",   "Harper Quill",                 "Concepting", yStack);
        yStack -= AddCredits("Ines Varga", "Concepting",                         "Jasper Nyberg",                "Concepting", yStack);
        yStack -= AddCredits("Kira Delacroix", "Testing",   "Lucan Petrov",       "Testing", yStack);
        yStack -= AddCredits("Mara Ellison", "Copy",      "Noel Prescott", "Producer", yStack);
        yStack -= AddCredits("Orla Fenwick", "Modelling", "Pascal Drury", "Game Developer", yStack);
        yStack -= AddCredits("Quinn Halloway", "Game Developer", "Rosa Templeton", "Server Stuff", yStack);
        yStack -= AddCredits("Silas Marlow", "Server Probably?!?", "Talia Borg", "Concepting", yStack);
        yStack -= AddCredits("Umar Castell", "Concepting", "Vera Lindholm", "Videos and Stuff", yStack);

        // Soundtrack

        MGTextField _soundtrackText = createText(GE_CopyDeck.BatterieText, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.currentFont, 24);
        _soundtrackText.rz = 0;
        // The soundtrack block sits at a fixed y of -600 rather than being chained to the credits.
        _soundtrackText.y = -600;

        MGButton _btnBatterie = createButtonSprite("gBatterie", handleBatterie, string.Empty);
        _btnBatterie.y = _soundtrackText.y - _soundtrackText.h - _btnBatterie.h2 - 10;

        MGTextField _androidLicenseText = createText(GE_CopyDeck.AndroidRobotLicense, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.currentFont, 13);
        // The licence line uses font size 13, smaller than the 24 of the other headings.
        _androidLicenseText.y = _btnBatterie.y - _btnBatterie.h - _androidLicenseText.h2 - 10;
        _androidLicenseText.rz = 0;

        ScaleTextFitObject(_androidLicenseText, rightBorder, 70f );

        // Simply opening this screen counts as viewing the credits.
        MGGameServices.SetAchievement(DAchievement.view_credits, true);
        
        _bg.ly = -83f;
        _bg.sy = 1.7f;
    }

    /// <summary>
    /// Places one credits row: two names at half of leftBorder and half of rightBorder, each with a
    /// role title below it, both measured from the same yStack.
    /// </summary>
    private float AddCredits( string name,
                              string title,
                              string name2,
                              string title2,
                              float yStack )
    {
        MGTextField _nameText = createText(name, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 42);
        _nameText.x = leftBorder / 2;
        _nameText.y = yStack - _nameText.h2 - 20;
        _nameText.rz = 0;

        // The role text is empty unless _showRolesInCredits is set, but the title field is still
        // created and still counts toward the row height.
        MGTextField _titleText = createText(_showRolesInCredits ? title : string.Empty, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.englishFont, 18);
        _titleText.x = _nameText.x;
        _titleText.y = _nameText.y - _nameText.h2 - _titleText.h2 - 6;
        _titleText.rz = 0;

        _nameText = createText(name2, MGTextField.hAlign.center, MGTextField.vAlign.center, Color.white, GE_Assets.instance.englishFont, 42);
        _nameText.x = rightBorder / 2;
        _nameText.y = yStack - _nameText.h2 - 20;
        _nameText.rz = 0;

        _titleText = createText(_showRolesInCredits ? title2 : string.Empty, MGTextField.hAlign.center, MGTextField.vAlign.center, new Color(0.5f, 0.5f, 0.5f, 0.5f), GE_Assets.instance.englishFont, 18);
        _titleText.x = _nameText.x;
        _titleText.y = _nameText.y - _nameText.h2 - _titleText.h2 - 6;
        _titleText.rz = 0;

        float _mar = 5;

        // Row height comes from the right column's fields only, plus a margin of 5; the 20 gap
        // above the names is not included.
        return _nameText.h + _titleText.h + _mar;
    }

    /// <summary>
    /// Each handler records a link-out label for analytics, then opens an external page via
    /// Application.OpenURL.
    /// </summary>
    private void handleYT(MGUIInteraction uii) {
        GE_Analytics.Linkout("youtube");
        Application.OpenURL("http://www.youtube.com/user/examplestudio");
    }

    private void handleFB(MGUIInteraction uii) {
        GE_Analytics.Linkout("facebook");
        Application.OpenURL("http://www.facebook.com/examplestudio");
    }

    private void handleTwitter(MGUIInteraction uii) {
        GE_Analytics.Linkout("twitter");
        Application.OpenURL("http://twitter.com/examplestudio");
    }

    private void handleSite(MGUIInteraction uii) {
        GE_Analytics.Linkout("calvavex site");
        Application.OpenURL("http://www.studio.example");
    }

    private void handleBatterie(MGUIInteraction uii)
    {
        GE_Analytics.Linkout("batterie");
        Application.OpenURL("http://batterie.com.au/listen");
    }

    public override void Update()
    {
        // Adds nothing to the base update.
        base.Update();
    }
}
