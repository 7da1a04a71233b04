using System;
using System.Linq;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

public class GameplayTests : GameTest
{
    readonly ITestOutputHelper o;
    public GameplayTests(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Explore()
    {
        var p = StartLevel(1);
        o.WriteLine(p.name + " " + p.transform.position + " " + Cursor.lockState);
        o.WriteLine(string.Join("|", Texts()));
        o.WriteLine(string.Join("|", Reports));
        Pad(1, InputControlType.Action1);
        Run(0.5f);
        Pad(1, InputControlType.Action1);
        Run(1);
        o.WriteLine(string.Join("|", Reports));
        o.WriteLine(Player.NumberKilled + " " + string.Join("|", Texts()));
        Pad(1, InputControlType.LeftStickY, 1, 2);
        o.WriteLine(p.transform.position + " " + p.power + " " + p.shield);
        Pad(1, InputControlType.LeftStickY, 1, 2);
        o.WriteLine(p.transform.position + " " + p.power + " " + p.shield);
        o.WriteLine(string.Join("|", Reports));
        o.WriteLine(string.Join("|", Texts()));
    }
}
