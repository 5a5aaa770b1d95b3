/*
 * Checks that adverts fetched from the ad server script reach the game's advert buttons. Each test
 * runs the game through Host, waiting in real time with FramesUntil. It then finds the advert
 * behind each button's texture and checks its slot, link or image size, or the URL a click opens.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the ad server stand-in (stubs/ias/server.py) once for the test run and points http_proxy
/// at it before any test makes a WWW: HttpClient reads its default proxy once per process.
/// </summary>
static class AdServer {
	static Process server;

	[ModuleInitializer]
	internal static void Start() {
		// Starts at the build output folder and walks up until it finds one that holds the server
		// script; that folder then becomes the server's working folder.
		string root = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "stubs", "ias", "server.py"))) root = Path.GetDirectoryName(root);
		server = Process.Start(new ProcessStartInfo("python3", "stubs/ias/server.py 0") { WorkingDirectory = root, RedirectStandardOutput = true });
		// The first line the server writes is taken as its port; ReadLine waits for it.
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.StandardOutput.ReadLine());
		AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill(true);
	}
}

public class AdvertTests {
	/// <summary>Runs frames, letting the downloads' real time pass, until done holds (at most max frames of 10 ms, 5 s by default).</summary>
	static void FramesUntil(Func<bool> done, int max = 500) {
		// The sleep lets the HttpClient downloads run between frames; the closing Assert fails the
		// test when done is still false after max frames.
		for (int i = 0; i < max && !done(); i++) { Host.Frames(1); Thread.Sleep(10); }
		Assert.True(done());
	}

	static Moo_BackScreen ToExitScreen() {
		GameRun.ToIntro();
		FramesUntil(() => BackScreenConnect.downloadedAdverts.Count == 5);
		Host.Key(KeyCode.Escape, 2);
		Assert.True(Persistent.inBackScreen);
		Host.Frames(10);
		return (Moo_BackScreen)Persistent.self.backScreen;
	}

	/// <summary>The downloaded advert whose image the button shows.</summary>
	static IASAdvert Shown(MooAdvertButton button, System.Collections.Generic.List<IASAdvert> adverts) {
		// Single fails the test unless exactly one advert holds the very texture object that the
		// button's material shows.
		return adverts.Single(a => a.tempTex != null && a.tempTex == button.renderer.material.mainTexture);
	}

	[Fact]
	public void J17_AdvertsDownloadAndAnAdvertButtonShowsOne() {
		GameRun.ToIntro();
		FramesUntil(() => IASConnect.downloadedAdverts.Count == 5);
		MooAdvertButton holder = GameObject.Find("adholder").GetComponent<MooAdvertButton>();
		Host.Frames(25);
		IASAdvert shown = Shown(holder, IASConnect.downloadedAdverts);
		Assert.StartsWith("2", shown.getSlotName());
		Assert.DoesNotContain(StaticBits.bundleID, shown.getLinkURL());
		// Texture2D.LoadImage reads this size from the PNG header, so the check shows the served
		// image arrived.
		Assert.Equal(new[] { 4, 2 }, new[] { shown.tempTex.width, shown.tempTex.height });
		Assert.True(holder.renderer.enabled);
	}

	[Fact]
	public void ListsArriveWhileSlotsArePolledAndATallBackScreenAdvertIsNeverSlotOne() {
		GameRun.Start();
		FramesUntil(() => IASConnect.downloadedAdverts != null && BackScreenConnect.downloadedAdverts != null);
		// The single & calls both getRandomSlot methods on every check, so each is polled while
		// its list arrives.
		FramesUntil(() => IASConnect.getRandomSlot("2") != "" & BackScreenConnect.getRandomSlot() != "", 100);
		FramesUntil(() => BackScreenConnect.downloadedAdverts.Count == 5);
		string slotOne = BackScreenConnect.advertFromID("slot1").getLinkURL();
		for (int i = 0; i < 20; i++) {
			Assert.NotNull(BackScreenConnect.getRandomTexture(true));
			Assert.NotEqual(slotOne, MooAdvertButton.lastURL);
		}
	}

	[Fact]
	public void ExitScreenFillsThreeDifferentAdvertsNeverTheGamesOwn() {
		Moo_BackScreen back = ToExitScreen();
		IASAdvert[] shown = new[] { back.btn1, back.btn2, back.btn3 }.Select(b => Shown(b, BackScreenConnect.downloadedAdverts)).ToArray();
		Assert.Equal(3, shown.Select(a => a.getLinkURL()).Distinct().Count());
		Assert.All(shown, a => Assert.DoesNotContain(StaticBits.bundleID, a.getLinkURL()));
	}

	[Fact]
	public void ClickOnAnAdvertOpensItsLink() {
		Moo_BackScreen back = ToExitScreen();
		Assert.True(Host.Click("advert2"));
		Assert.Equal(Shown(back.btn2, BackScreenConnect.downloadedAdverts).getLinkURL(), Engine.openedURLs.Last());
	}
}
