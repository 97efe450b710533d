using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewGameShowsTheOpeningAndAsksForBanner1()
    {
        Play.Start();
        Play.Wait(2);

        Assert.True(Play.Active("OP1(Clone)"));
        Assert.True(Play.Active("OPTap(Clone)"));
        Assert.Equal("OP", Play.Playing("BGM"));
        Assert.True(AdsManager.instance.C_AdBanner[0].gcAdBanner.bBannerShow);
        Assert.Equal(0, Host.Errors);
    }
}
