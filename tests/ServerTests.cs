using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    [Fact]
    public void TheGameGetsItsAnswersFromTheServerStandIn()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string baseUrl = Config.BASE_URL;
        using (var server = new GameServer(port))
        {
            server.Start();
            server.State.Players["someone-else"] = new GameServerStandIn.Player { Nickname = "Taken" };
            Config.BASE_URL = server.Url;
            try
            {
                JSONObject version = Answer(cb => MRWWW.instance.SendVersion(cb));
                Assert.True(MRUtil.CheckVersion(Config.CURRENT_GAME_VERSION, version.GetJSONObject("result").GetString("androidEnableVersion")));

                JSONObject named = Answer(cb => MRWWW.instance.Send(Config.URL_SET_NICKNAME, new Dictionary<string, object> { { "nickName", "Racer" } }, cb));
                Assert.True(named.GetBoolean("success"));
                Assert.Equal("Racer", named.GetJSONObject("result").GetString("nickName"));
                Assert.Equal("Racer", server.State.Players[NPBinding.GameServices.LocalUser.Identifier].Nickname);

                JSONObject taken = Answer(cb => MRWWW.instance.Send(Config.URL_SET_NICKNAME, new Dictionary<string, object> { { "nickName", "taken" } }, cb));
                Assert.False(taken.GetBoolean("success"));
                Assert.Equal(409, taken.GetInt("code"));

                string country = null;
                MRWWW.instance.GetGeoIP((success, text) => country = text);
                Until(() => country != null);
                Assert.Equal("KOR", country.Split(';')[2]);
            }
            finally { Config.BASE_URL = baseUrl; }
        }
    }

    // Runs frames until MRWWW's callback fires; the answer must have arrived.
    static JSONObject Answer(Action<Action<bool, JSONObject>> send)
    {
        bool done = false, ok = false;
        JSONObject answer = null;
        send((success, json) => { done = true; ok = success; answer = json; });
        Until(() => done);
        Assert.True(ok);
        return answer;
    }

    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Frames.Step();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }
}
