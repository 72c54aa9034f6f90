using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The car select (garage) and the ways to get cars, played through the screens like a person.
[Collection("engine")]
public class GarageTests
{
	// A player past the first car and the tutorial, owning the given cars (the first one selected).
	static void start(int coins, params string[] owned)
	{
		start(coins, null, owned);
	}

	static void start(int coins, Action more, params string[] owned)
	{
		Play.menu(p =>
		{
			Play.returningPlayer(owned[0]);
			PlayerPrefs.SetInt("numCoins", coins);
			foreach (string id in owned) PlayerPrefs.SetInt("carOwned_" + id, 1);
			PlayerPrefs.SetInt("numCarsOwned", owned.Length);
			if (more != null) more();
		});
	}

	// Main menu Play -> level select -> the car at its top -> car select.
	static UI_Screen_CarSelect garage()
	{
		Play.tapButton("gBtnplayBase");
		Play.waitFor<UI_Screen_LevelSelect>();
		Play.tapButton("gBtnPlayIcon");
		UI_Screen_CarSelect s = Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(1);
		return s;
	}

	static MGUIInteraction thumb(string id)
	{
		return Play.buttons().First(i => i.parentObj is GE_PlayerCar && ((GE_PlayerCar)i.parentObj).carDataID == id);
	}

	static float screenX(MGUIInteraction i)
	{
		return Play.screen.screenCamera.WorldToScreenPoint(i.collider.bounds.center).x;
	}

	// Taps thumbnails on screen, stepping towards the car, until it is the large car.
	static GE_PlayerCar centre(string id)
	{
		for (int n = 0; n < 12 && !(Play.field<GE_PlayerCar>(Play.screen, "_currentCar") != null && Play.field<GE_PlayerCar>(Play.screen, "_currentCar").carDataID == id); n++)
		{
			float x = screenX(thumb(id));
			MGUIInteraction next = x > 100 && x < 980 ? thumb(id) : Play.buttons().Where(i => i.parentObj is GE_PlayerCar && screenX(i) > 100 && screenX(i) < 980).OrderBy(i => x > 540 ? -screenX(i) : screenX(i)).First();
			Play.tap(Play.screen.screenCamera.WorldToScreenPoint(next.collider.bounds.center));
			Play.wait(1.2f);
		}
		GE_PlayerCar car = Play.field<GE_PlayerCar>(Play.screen, "_currentCar");
		Assert.Equal(id, car.carDataID);
		return car;
	}

	static GE_PlayerCar run(string carId)
	{
		GE_PlayerCar car = Play.run(carId).activeCar;
		Assert.Equal(carId, car.carDataID);
		return car;
	}

	[Fact]
	public void carSelectScrollsSnapsShowsTheCarAndGoKeepsTheChoice()
	{
		start(5000, "TsubomashiEMO", "WongMobile");
		UI_Screen_CarSelect s = garage();
		Assert.Contains("TSUBOMASHI EMO", Play.texts());
		Assert.Contains("5,000", Play.texts());

		// A drag along the lower band scrolls the line-up, which comes to rest with a car in the middle.
		Play.drag(new Vector3(900, 420), new Vector3(400, 420));
		Play.wait(3);
		Transform inner = Play.field<MGBaseObject>(s, "_carScrollInner").transform;
		GE_PlayerCar middle = Play.field<GE_PlayerCar>(s, "_currentCar");
		Assert.NotEqual("TsubomashiEMO", middle.carDataID);
		Assert.Equal(-middle.thumRef.carUIX, inner.localPosition.x, 0);

		// A car priced in coins shows its price; tapping the locked large car selects nothing.
		centre("RadRexV8");
		Assert.Contains("RAD REX V8", Play.texts());
		Assert.Contains("3000", Play.texts());
		Play.tapButton("gCoinIcon");
		Assert.IsType<UI_Screen_CarSelect>(Play.screen);
		Assert.Equal("TsubomashiEMO", GE_GameSettings.selectedCar);

		centre("WongMobile");
		Play.tapButton("gBtnMedGo");
		Play.waitFor<UI_Screen_LevelSelect>();
		Assert.Equal("WongMobile", PlayerPrefs.GetString("selectedCar"));
		Assert.Contains("Wong Mobile", Play.texts());

		// Back leads to the level select it came from.
		Play.tapButton("gBtnPlayIcon");
		Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(1);
		Assert.Contains("WONG MOBILE", Play.texts());
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_LevelSelect>();
	}

	[Fact]
	public void firstPlayRevealsAnIntroCarThenGoStartsTheTutorial()
	{
		Play.menu();
		Play.tapButton("gBtnplayBase");
		UI_Screen_CarSelect s = Play.waitFor<UI_Screen_CarSelect>();
		Assert.DoesNotContain(Play.buttons(), i => i.parentObj.name.Contains("gBtnBack"));
		Play.wait(1);
		GE_PlayerCar car = Play.field<GE_PlayerCar>(s, "_currentCar");
		Assert.True(Data.Cars.GetCar(car.carDataID).isIntroCar);
		Assert.False(car.didEmitFanfareBlast);
		Assert.False(Play.field<MGButton>(s, "_goButton").visible);

		Play.wait(2.5f);
		Assert.True(car.didEmitFanfareBlast);
		Assert.Contains(car.carDisplayName.ToUpper(), Play.texts());
		Assert.Equal(1, PlayerPrefs.GetInt("didUnlockFirstCar"));
		Assert.Equal(car.carDataID, PlayerPrefs.GetString("selectedCar"));
		Assert.Equal(1, PlayerPrefs.GetInt("carOwned_" + car.carDataID));
		Assert.Equal(1, PlayerPrefs.GetInt("numCarsOwned"));

		Play.tapButton("gBtnMedGo");
		Play.waitFor<UI_Screen_Gameplay>();
		Assert.Equal(Data.Tracks.tutorial, GE_GameEngine.instance.level);
	}

	[Fact]
	public void randomCarCostsCoinsUnlessTooFewAndTheTimedCarIsFree()
	{
		start(400, "TsubomashiEMO");
		UI_Screen_CarSelect s = garage();
		MGButton buy = Play.field<MGButton>(s, "_btnBuyRandomThing");
		Assert.Equal("270", buy.label.uText.text);
		Assert.Equal(Color.black, buy.label.uText.color);
		Play.tapButton("270");
		Play.wait(3);
		Assert.Equal(130, GE_GameSettings.numCoins);
		Assert.Equal(2, PlayerPrefs.GetInt("numCarsOwned"));
		GE_PlayerCar car = Play.field<GE_PlayerCar>(s, "_currentCar");
		Assert.Equal(1, PlayerPrefs.GetInt("carOwned_" + car.carDataID));
		Assert.Contains(car.carDisplayName.ToUpper(), Play.texts());

		// Too few coins: the price shows red and the tap is refused.
		Assert.Equal("290", buy.label.uText.text);
		Assert.Equal(Color.red, buy.label.uText.color);
		Play.tapButton("290");
		Assert.Contains("NOT ENOUGH COINS", Play.log.ToString());
		Assert.Equal(130, GE_GameSettings.numCoins);
		Assert.Equal(2, PlayerPrefs.GetInt("numCarsOwned"));
		Assert.Equal("00:04:5", Play.field<MGTextField>(s, "_freeCarTextTime").uText.text.Substring(0, 7));

		// Ten minutes after the last free car, the next one (due after five) is free.
		start(0, () => PlayerPrefs.SetString("lastFreebieDate", DateTime.Now.AddMinutes(-10).ToString()), "TsubomashiEMO");
		s = garage();
		Assert.Contains("Available!", Play.texts());
		Play.tapButton("Free car!");
		AndroidDialog.answerOpen(true);
		Play.wait(3);
		Assert.Equal(2, PlayerPrefs.GetInt("numCarsOwned"));
		Assert.Equal(1, PlayerPrefs.GetInt("numFreebies"));
		Assert.Equal(0, GE_GameSettings.numCoins);
		Assert.Contains("Notification scheduled in 1799 s", Play.log.ToString());
		Assert.Equal("00:29:5", Play.field<MGTextField>(s, "_freeCarTextTime").uText.text.Substring(0, 7));

		// Back three days after the last free car, the next one is free at once.
		start(0, () => PlayerPrefs.SetString("lastFreebieDate", DateTime.Now.AddDays(-3).ToString()), "TsubomashiEMO");
		garage();
		Assert.Contains("Available!", Play.texts());
	}

	[Fact]
	public void specialPriceCarsForCoinsOrInAppPurchaseAndTheRestore()
	{
		start(7000, "TsubomashiEMO");
		garage();
		centre("RadRexV8");
		Play.tapButton("3000");
		Play.wait(3);
		Assert.Equal(4000, GE_GameSettings.numCoins);
		Assert.Equal(1, PlayerPrefs.GetInt("carOwned_RadRexV8"));
		Assert.Equal(2, PlayerPrefs.GetInt("numCarsOwned"));
		Assert.Contains("4,000", Play.texts());

		// 6000 coins with 4000 held: shown red, the tap is refused.
		centre("Interceptor");
		Assert.Equal(Color.red, Play.screen.GetComponentsInChildren<MGTextField>().First(t => t.uText.text == "6000").uText.color);
		Play.tapButton("6000");
		Play.wait(1);
		Assert.Equal(0, PlayerPrefs.GetInt("carOwned_Interceptor"));
		Assert.Equal(4000, GE_GameSettings.numCoins);

		// The store answers unpaid: the failure is shown and the car stays locked.
		GE_PlayerCar piggy = centre("PiggyBank");
		Play.tapButton("$1.99");
		Play.wait(1);
		Assert.Contains("Message: ", Play.log.ToString());
		Assert.False(piggy.isOwned);
		Assert.Equal(0, PlayerPrefs.GetInt("hasPurchasedIAP_piggybank"));

		// A product the store reports as owned is restored at start-up.
		AndroidInAppPurchaseManager.Instance.testMarkPurchased("piggybank");
		try
		{
			Play.restart();
			Play.wait(1);
			Play.waitFor<UI_Screen_MainMenu>(15);
			Assert.Equal(1, PlayerPrefs.GetInt("hasPurchasedIAP_piggybank"));
			garage();
			Assert.True(centre("PiggyBank").isOwned);
			Assert.NotNull(Play.field<MGButton>(Play.screen, "_goButton"));
		}
		finally
		{
			AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Clear();
		}
	}

	[Fact]
	public void facebookCarUnlocksAndTwitterSignInIsRefused()
	{
		start(0, "TsubomashiEMO");
		garage();
		centre("VoxeyLady");
		Play.tapButton("Connect");
		Play.waitFor<UI_Screen_FacebookUnlock>();
		Play.wait(2.5f);
		Assert.Contains("OpenURL: http://facebook.com/", Play.log.ToString());
		Play.wait(0.7f);
		Assert.Contains("Car Unlocked!", Play.texts());
		UI_Screen_CarSelect s = Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(4);
		Assert.Equal(1, PlayerPrefs.GetInt("carOwned_VoxeyLady"));
		Assert.Equal("VoxeyLady", Play.field<GE_PlayerCar>(s, "_currentCar").carDataID);
		Assert.Contains("VOXEY LADY", Play.texts());

		centre("Stallion");
		Play.tapButton("Connect");
		Play.waitFor<UI_Screen_Twitter>();
		Play.wait(1);
		Assert.Contains("Could not sign in to Twitter. Try again, or go back.", Play.texts());
		Assert.Equal(0, PlayerPrefs.GetInt("carOwned_Stallion"));
		Play.tapButton("gBtnBack");
		Play.waitFor<UI_Screen_CarSelect>();
	}

	[Fact]
	public void hittingTheBoulderUnlocksTheHiddenCar()
	{
		GE_PlayerCar car = run("TsubomashiEMO");
		Play.waitForMode(ENGINE_MODE.gameplay);
		Assert.Equal(0, PlayerPrefs.GetInt("hasHitBoulder"));
		GameObject rock = new GameObject("achievement_boulder");
		rock.layer = LayerMask.NameToLayer("obstacles");
		rock.AddComponent<BoxCollider>().size = new Vector3(20, 20, 20);
		rock.transform.position = car.colliderObj.transform.position;
		Play.waitForCrash(car);
		Assert.Equal(1, PlayerPrefs.GetInt("hasHitBoulder"));

		// The new car is announced at the end of the run; a tap goes on past it.
		Play.waitFor<UI_Screen_Notification>(15);
		Assert.Contains(GE_CopyDeck.NewCarUnlocked, Play.texts());
		Assert.Contains(Data.Cars.Treaded.nameSpreadsheet, Play.texts());
		Play.wait(0.6f);
		Play.tap(new Vector3(540, 960, 0));
		Assert.True(Play.screen is UI_Screen_Gameover || Play.screen is UI_Screen_DoubleCoins);

		Play.restart();
		Play.wait(1);
		Play.waitFor<UI_Screen_MainMenu>(15);
		garage();
		Assert.True(centre("Treaded").isOwned);
	}

	[Fact]
	public void coloursUnlockWithDistanceAndTheChoiceIsKept()
	{
		start(0, () => PlayerPrefs.SetInt("distanceInCarAlltime_TsubomashiEMO", 250000), "TsubomashiEMO");
		UI_Screen_CarSelect s = garage();
		Assert.Contains("25,000", Play.texts());
		Assert.Contains("30,000", Play.texts());
		var swatches = Play.buttons().Where(i => i.parentObj.name.Contains("gColorSwatch")).OrderBy(i => i.intVal).ToList();
		Assert.Equal(new[] { 0, 1, 2 }, swatches.Select(i => i.intVal));

		// The fourth swatch is locked: tapping it changes nothing.
		var all = Play.field<System.Collections.Generic.List<MGBaseObject>>(s, "_carColorSwatches");
		Play.tap(Play.screen.screenCamera.WorldToScreenPoint(all[3].transform.position));
		GE_PlayerCar car = Play.field<GE_PlayerCar>(s, "_currentCar");
		Assert.Equal(0, car.selectedCarColor);

		Play.tap(Play.screen.screenCamera.WorldToScreenPoint(swatches[2].collider.bounds.center));
		Assert.Equal(2, car.selectedCarColor);
		Assert.Equal(car.carRecolors.recolors[2].hue, car.GetCarBodyMaterial().GetFloat("_Hue"), 3);
		Play.tapButton("gBtnMedGo");
		Play.waitFor<UI_Screen_LevelSelect>();
		Assert.Equal(2, PlayerPrefs.GetInt("selectedCarColor"));

		Play.tapButton("gBtnPlayIcon");
		s = Play.waitFor<UI_Screen_CarSelect>();
		Play.wait(1);
		car = Play.field<GE_PlayerCar>(s, "_currentCar");
		Assert.Equal(2, car.selectedCarColor);
		Assert.Equal(car.carRecolors.recolors[2].hue, car.GetCarBodyMaterial().GetFloat("_Hue"), 3);
	}

	[Fact]
	public void specialCarsActInARun()
	{
		// Police: no siren in the car select, nor under 2000; past it the flares swap and the siren sounds.
		GE_PoliceCar police = (GE_PoliceCar)run("Interceptor");
		Play.wait(0.5f);
		Assert.False(police.sirenFlareRed.activeSelf);
		Assert.False(police.sirenSound.isPlaying);
		GE_GameEngine.instance.addDistanceReached(2100);
		Play.wait(0.1f);
		Assert.True(police.sirenFlareRed.activeSelf && police.sirenFlareBlue.activeSelf);
		Assert.True(police.sirenSound.isPlaying);
		float red = police.sirenFlareRed.transform.localScale.x;
		Play.wait(0.25f);
		Assert.NotEqual(red, police.sirenFlareRed.transform.localScale.x, 2);

		// Tank: the treads scroll and the turret turns while driving; the cannon fires on each 1000.
		GE_PlayerCar_Tank tank = (GE_PlayerCar_Tank)run("Treaded");
		Quaternion turret = tank._turretObject.transform.rotation;
		Play.waitForMode(ENGINE_MODE.gameplay);
		Play.wait(0.2f);
		Assert.NotEqual(0f, Play.field<float>(tank, "_treadOffset"));
		Assert.NotEqual(turret, tank._turretObject.transform.rotation);
		Assert.False(tank.particleSystems[0].isPlaying);
		GE_GameEngine.instance.addDistanceReached(1000 - GE_GameEngine.instance.getPlayerDist());
		Play.frames(1);
		Assert.True(tank.particleSystems.All(p => p.isPlaying));

		// Tractor: held back at the start of a run, puffing smoke from its pipe.
		GE_PlayerCar_Tractor tractor = (GE_PlayerCar_Tractor)run("Tractor");
		Play.waitForMode(ENGINE_MODE.gameplay);
		Play.wait(0.5f);
		Assert.True(tractor.speedModifier < 1f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<GE_TrackSmokeParticle>(), p => p.scaleUp == 0.0035f && p.clearMeshOnDestruct);

		// Debris car: past 5000 it breaks into its other gibs.
		GE_PlayerCar herbie = run("Outatime");
		GE_GameEngine.instance.addDistanceReached(5100);
		Play.waitForCrash(herbie);
		Assert.True(herbie.useAlternateGibs);
		Assert.True(herbie.alternateGibs.activeSelf);
		Assert.False(herbie.hullGibs.activeSelf);
	}
}
