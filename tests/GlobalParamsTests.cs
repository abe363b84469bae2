/*
 * Remote params: the request, the answer applied and saved, the network-error fallback.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class GlobalParamsTests : SceneTest
{
    [Fact]
    public void AnswerIsAppliedSavedAndReadAtTheNextStart()
    {
        // The answer uses snake_case keys such as sc_type and vip_ql_product_id, and the test
        // reads them back from the fields scType and vipQlProductId.
        StartServer("{\"data\":{\"ms\":\"ql\",\"fv\":true,\"sc_type\":2,\"vip_ql_product_id\":\"vip.ql\"}}");
        Start();
        // The temp data path is new, so nothing is stored before the answer arrives.
        Assert.False(RENRIRENGlobalParams.instance.HaveLocal());
        RunUntilParamsArrive();
        Assert.True(RENRIRENGlobalParams.IsQlMs() && RENRIRENGlobalParams.ShowInFirstView());
        Assert.True(File.Exists(dataPath + "/SBSGlobalParamsInfo.dat"));

        // These asserts come straight after Start, before any wait, so their values are the ones
        // read back from SBSGlobalParamsInfo.dat.
        Start();
        Assert.Equal((2, "vip.ql"), (RENRIRENGlobalParams.instance.data.scType, RENRIRENGlobalParams.instance.data.vipQlProductId));
        Assert.True(RENRIRENGlobalParams.IsQlMs());
    }

    [Fact]
    public void MsOnceSetIsKept()
    {
        StartServer("{\"data\":{\"ms\":\"pt\",\"main_vip_type\":\"week\"}}");
        Start();
        // ms is set to ql before the answer arrives, and the answer's pt does not replace it,
        // while mainVipType is still taken from the answer.
        RENRIRENGlobalParams.instance.data.ms = "ql";
        RunUntilParamsArrive();
        Assert.Equal(("ql", "week"), (RENRIRENGlobalParams.instance.data.ms, RENRIRENGlobalParams.instance.data.mainVipType));
    }

    [Fact]
    public void NetworkErrorFallsBackToShAndStillFinishes()
    {
        // No server is started here, so the request goes to the closed port set in the SceneTest
        // constructor and fails.
        Start();
        RunUntilParamsArrive();
        int completions = 0;
        int finishes = 0;
        OLFXIOSManager.Instance.OnGetGlobalFinish = () => finishes++;
        // The second update's completion callback and OnGetGlobalFinish each run once, ms falls
        // back to sh, and the purchaser is initialized once across both updates.
        RENRIRENGlobalParams.instance.UpdateParams(() => completions++);
        RunUntilParamsArrive();
        Assert.True(RENRIRENGlobalParams.IsShMs());
        Assert.Equal((1, 1), (completions, finishes));
        Assert.Single(Regex.Matches(log.ToString(), "Purchaser initialized"));
    }

    [Fact]
    public void HttpErrorStatusIsNotTakenForParams()
    {
        StartServer("{\"data\":{\"ms\":\"ql\"}}");
        // Adding /missing sends the request to another path, and the test expects the answer from
        // there not to be taken as params, leaving sh and nothing saved.
        Environment.SetEnvironmentVariable("URL_MAP", Environment.GetEnvironmentVariable("URL_MAP") + "/missing");
        Start();
        RunUntilParamsArrive();
        Assert.True(RENRIRENGlobalParams.IsShMs());
        Assert.False(RENRIRENGlobalParams.instance.HaveLocal());
    }

    [Fact]
    public void SecondUpdateWhileOneRunsSendsNothing()
    {
        StartServer("{\"data\":{}}");
        Start();
        bool completed = false;
        // This update is called while the start request is still running, so its callback never
        // fires and only one query is logged.
        RENRIRENGlobalParams.instance.UpdateParams(() => completed = true);
        RunUntilParamsArrive();
        Assert.False(completed);
        Assert.Single(Regex.Matches(log.ToString(), "query:"));
    }
}
