/*
 * Opens the info screen and switches its pages by selector messages, then checks which selector is
 * active, the text items in each page's scroll list, and the links its buttons open. The blog page
 * fetches from a server that cannot be reached here, so the test waits for its error line and then
 * checks that nothing is fetched again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The info screen, without the blog feed.</summary>
public class InfoTests : AppTest
{
    /// <summary>
    /// Gets the scroll list under the named page's TextScroller child.
    /// </summary>
    static UIScrollList scroller(string page) { return find<Transform>(page).FindChild("TextScroller").GetComponent<UIScrollList>(); }

    [Fact]
    public void thePagesShowWordWrappedTextAndScroll()
    {
        AppHost host = openMenu("didSelectInfo");
        Assert.Equal(("Active", "v: 2.10.0"), (find<UIStateToggleBtn>("videoSelector").StateName, text("versionInfo")));

        host.execute("send Info didSelectPranayama");
        Assert.Equal(("Normal", "Active"), (find<UIStateToggleBtn>("videoSelector").StateName, find<UIStateToggleBtn>("pranayamaSelector").StateName));
        Assert.Null(GameObject.Find("videoPanel"));
        host.execute("send Info didSelectCustom");
        // The custom selector leaves the pranayama page active and logs no error.
        Assert.Equal(("Active", 0), (find<UIStateToggleBtn>("pranayamaSelector").StateName, Debug.errorCount));
        UIScrollList list = scroller("pranayamaPanel");
        // Each of six items holds two consecutive text keys: item 0 is "info_pranayama1
        // info_pranayama2" and item 5 is "info_pranayama11 info_pranayama12".
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "info_pranayama" + (2 * i + 1) + " info_pranayama" + (2 * i + 2)), list.items.Select(item => item.Text));

        // Twenty steps are more than the list needs, so the position rests at each end; the ranges
        // allow a little overshoot.
        for (int i = 0; i < 20; i++) host.execute("send Info didSelectScrollDown");
        Assert.InRange(list.ScrollPosition, 0.98f, 1.05f);
        for (int i = 0; i < 20; i++) host.execute("send Info didSelectScrollUp");
        Assert.InRange(list.ScrollPosition, -0.05f, 0.02f);
    }

    [Fact]
    public void theBlogWithoutItsServerShowsTheErrorLineAndIsNotFetchedAgain()
    {
        AppHost host = openMenu("didSelectInfo");
        host.execute("send Info didSelectBlog");
        // Polls the host until the blog list has an item.
        waitFor(host, () => scroller("blogPanel").items.Count > 0);
        Assert.Equal(new[] { "blogError" }, scroller("blogPanel").items.Select(item => item.Text));

        host.execute("send Info didSelectVideo");
        // Returning to the blog page reuses the earlier result, so no request is pending.
        host.execute("send Info didSelectBlog");
        Assert.Equal(0, WWW.pendingRequests);
        Assert.Equal("Active", find<UIStateToggleBtn>("blogSelector").StateName);
    }

    [Fact]
    public void theEmailAndDemoLinksOpen()
    {
        AppHost host = openMenu("didSelectInfo");
        host.execute("send Info sendEmailWasPressed");
        host.execute("send Info demoButtonWasSelected");
        Assert.Contains("OpenURL mailto:info@seltadex.example", log);
        Assert.Contains("OpenURL http://link.example/demo", log);
    }
}
