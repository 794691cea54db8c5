/*
 * Each test copies the fixture files into its own temporary folder and serves that folder from a
 * local web server on a free loopback port. The app is pointed at that server through an
 * environment variable, and Dispose stops the server and deletes the folder. The tests launch an
 * app host and drive it with scripted commands and waits. They then check what the app shows and
 * the request paths the server recorded. Some tests stop the server partway through, to show that
 * failed requests change nothing or that the web player ends in the "none" level.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>What fetches from the web server stand-in: the splash promo, the web player's start and log tab, and the info screen's blog.</summary>
public class WebTests : AppTest
{
    /// <summary>
    /// Base64 image bytes that the promo test writes over the served ad file; the test then checks
    /// the loaded texture's width.
    /// </summary>
    const string png2x2 = "iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR4nGP438DwH4QZYAwAWsoJ+e+uaqEAAAAASUVORK5CYII=";
    const string player = "http://app.example/pranayama.html";
    /// <summary>
    /// A fresh GUID folder per test instance, so a test that overwrites a served file leaves the
    /// shipped fixtures and other tests untouched.
    /// </summary>
    readonly string data_ = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    readonly WebServer server_;

    public WebTests()
    {
        Directory.CreateDirectory(data_);
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "webdata")))
            File.Copy(file, Path.Combine(data_, Path.GetFileName(file)));
        // Binding to port 0 makes the OS pick a free port; the probe is then stopped so the web
        // server can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server_ = new WebServer(port, data_);
        server_.start();
        // Set after the server has started, so the app's first request already goes to the local
        // server.
        Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "http://127.0.0.1:" + port);
    }

    public override void Dispose()
    {
        // The server is stopped before its folder is deleted, so no request is served while the
        // files are being removed.
        server_.stop();
        Directory.Delete(data_, true);
        base.Dispose();
    }

    static GameObject promo() { return find<Bootstrap>("splash").remoteMessaging; }

    [Fact]
    public void thePromoImageShowsForThreeAndAHalfSecondsAndATapOpensTheStore()
    {
        File.WriteAllBytes(Path.Combine(data_, "androidlite.jpg"), Convert.FromBase64String(png2x2));
        var host = new AppHost();
        host.start();
        host.wait(0.1f);
        // The promo only becomes active after its image download completes, so the test polls for
        // it rather than using a fixed wait.
        waitFor(host, () => promo().activeSelf);
        Assert.Equal(2, promo().renderer.material.mainTexture.width);
        // Single() also asserts that exactly one fetch happened; the cachebuster query differs per
        // run, so only the prefix is compared.
        Assert.StartsWith("/mobile/ads/universalpranayama/android/androidlite.jpg?cachebuster=", server_.requests.Single());
        host.execute("send remoteMessaging didClickMessage");
        Assert.Contains("OpenURL http://short.example/bcny", log);
        // After the tap, the promo is still shown 3.4 s later but is gone by 3.6 s, which brackets
        // the three-and-a-half-second display.
        host.execute("wait 3.4");
        Assert.True(promo().activeSelf);
        host.execute("wait 0.2");
        Assert.False(promo().activeSelf);
        host.execute("wait 1");
        Assert.Equal(2, Application.loadedLevel);
    }

    [Theory]
    [InlineData("<html><body>moved</body></html>")]
    [InlineData("no image at all")]
    public void anAnswerThatIsNoImageIsNotShown(string answer)
    {
        File.WriteAllText(Path.Combine(data_, "androidlite.jpg"), answer);
        var host = new AppHost();
        host.start();
        host.wait(0.1f);
        GameObject remote = promo();
        bool shown = false;
        // The |= keeps any moment of visibility, even a brief one. The wait ends either when the
        // promo shows or when level 2 loads without it.
        waitFor(host, () => (shown |= remote.activeSelf) || Application.loadedLevel == 2);
        Assert.False(shown);
        Assert.Single(server_.requests);
    }

    [Fact]
    public void theFullEditionFetchesOnceADayUnlessTwoFingersForceIt()
    {
        setEdition(AppFeatureMode.full);
        launch();
        // The second launch on the same day makes no request, so the server log still holds one
        // entry.
        launch();
        Assert.Single(server_.requests);
        Assert.EndsWith("androidpaid.jpg", server_.requests[0].Split('?')[0]);
        // Two touches at launch bypass the once-a-day limit and add a second request.
        launch("--touches", "2");
        Assert.Equal(2, server_.requests.Count);
    }

    static AppHost startWebPlayer()
    {
        var host = new AppHost("--web", player + "?usercode=a1b2c3");
        host.start();
        // The description label gets text only after the user's preferences have arrived from the
        // server, so this marks a finished web start.
        return waitFor(host, () => GameObject.Find("Description") != null && text("Description").Length > 0);
    }

    [Fact]
    public void aKnownUserCodeStartsTheWebPlayer()
    {
        startWebPlayer();
        Assert.Equal("Beginner - 1_2_ (4 counts)", text("Description"));
        ApplicationController app = find<ApplicationController>("Application");
        Assert.Equal(("asha", "a1b2c3", true), (app.webUser_userName, app.webUser_userCode, (bool)app.webUser_prefs["success"]));
    }

    [Theory]
    [InlineData("?usercode=nobody", true)]
    [InlineData("", true)]
    [InlineData("?usercode=a1b2c3", false)]
    public void anUnknownUserAMissingCodeOrNoServerEndsInLevelNone(string query, bool serverUp)
    {
        // Only the case with a known code stops the server, so all three cases reach the "none"
        // level for different reasons.
        if (!serverUp) server_.stop();
        AppHost host = new AppHost("--web", player + query);
        host.start();
        waitFor(host, () => Application.loadedLevelName == "none");
        Assert.Equal("none", Application.loadedLevelName);
        Assert.Empty(Engine.allObjects);
    }

    [Fact]
    public void theWebPlayersLogTabShowsTheServerLogAndAFailedRequestChangesNothing()
    {
        // Opening the log outside the web player must not ask the server for the traditional log.
        openMenu("didSelectLog").wait(0.5f);
        Assert.DoesNotContain(server_.requests, request => request.Contains("get_traditional_log"));

        AppHost host = startWebPlayer();
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("wait 0.6");
        host.execute("send MenuSelector didSelectLog");
        LogViewController logView = find<LogViewController>("Log");
        // Lotus 2 becoming visible signals that the log response has been applied.
        waitFor(host, () => logView.seltadexLotus[2].renderer.enabled);

        Assert.Same(logView.materials[0], logView.seltadexLotus[2].renderer.material);
        Assert.Same(logView.materials[2], logView.seltadexLotus[10].renderer.material);
        Assert.StartsWith("/images/stories/vendor/registered/pranayama/pranayama_get_traditional_log.php?user=asha&usercode=a1b2c3", server_.requests.Last());

        server_.stop();
        // This reruns the same request against a stopped server; lotus 10 must stay visible, and
        // no error may be logged.
        logView.StartCoroutine(WorkoutLog.getLogDataFromServer(logView.gameObject, "webLogRequestDidComplete"));
        host.wait(1f);
        Assert.True(logView.seltadexLotus[10].renderer.enabled);
        Assert.Equal(0, Debug.errorCount);
    }

    [Fact]
    public void theBlogFeedBecomesButtonsThatOpenTheirPosts()
    {
        AppHost host = launch();
        host.execute("send MenuBar didSelectMenuTitle");
        host.execute("send MenuSelector didSelectInfo");
        host.execute("wait 0.1");
        host.execute("send Info didSelectBlog");
        UIScrollList list = find<Transform>("blogPanel").FindChild("TextScroller").GetComponent<UIScrollList>();
        waitFor(host, () => list.items.Count > 0);

        Assert.Equal(new[] { "Alternate nostril breathing for calm evenings...", "Why counts matter" }, list.items.Select(item => item.Text));
        // A loading sprite width of zero shows the spinner was hidden once the feed loaded.
        Assert.Equal(0f, find<Transform>("blogPanel").FindChild("loadingSprite").GetComponent<PackedSprite>().width);
        // item1 is the second entry, so its tap opens the second post's link.
        host.execute("send item1 tap");
        Assert.Contains("OpenURL http://blog.example/why-counts-matter", log);

        // After a language change the blog panel is reopened, and the list must again hold two
        // items.
        host.execute("send Application languageDidChange deutsch");
        host.execute("send MenuSelector didSelectLog");
        host.execute("send MenuSelector didSelectInfo");
        host.execute("wait 0.2");
        host.execute("send Info didSelectBlog");
        waitFor(host, () => list.items.Count > 0);
        Assert.Equal(2, list.items.Count);
    }
}
