using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Developer mode comes from the process's command line, so these run the built host as its own
/// process with a script of input commands, on a data folder of its own, and read what it prints.
/// </summary>
public class DevModeTests : GameTest
{
    const string ToTheIntroLevel = "wait 120\npress Return\nwait 240\nclick Play\nclick Profile 1\nset Profile Name Tester\nclick Create\nclick Difficulty Choice 3\nwait 300\n";

    string RunHost(string name, string script, string args)
    {
        string dir = Directory.CreateDirectory(Path.Combine(DataPath, name)).FullName, file = Path.Combine(dir, "script.txt");
        File.WriteAllText(file, script);
        var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" {args} \"{file}\"") { RedirectStandardOutput = true };
        start.Environment["GAME_DATA_PATH"] = dir;
        using var host = Process.Start(start);
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        return output;
    }

    /// <summary>The HUD's ammo counters on each screen; the screens are split by "pos Player".</summary>
    static string[] Counters(string output) => output.Split("\nPlayer: ").Skip(1).Select(s => string.Join(", ",
        s.Split('\n').Where(l => l.StartsWith("text ") && l.Contains(" Count: ")).Select(l => l.Substring(5).Trim()))).ToArray();

    [Fact]
    public void TheWeaponAndAmmoCheatsFillTheInventoryOnlyInDeveloperMode()
    {
        string script = ToTheIntroLevel + "type sarapockets\nwait 2\npos Player\nscreen\ntype fpgap\nwait 2\npos Player\nscreen\nquit\n";
        string dev = RunHost("dev", script, "-dev"), plain = RunHost("plain", script, "");
        var ammo = Weapons.Ammo();
        string Shown(Func<AmmoTypes, bool> held, Func<AmmoTypes, int> count) =>
            string.Join(", ", ammo.Where(held).Select(a => $"{a.ammoName} Count: {count(a):00}"));

        // Every weapon held shows its ammo counter; the refill then fills every type.
        Assert.Equal(new[] { Shown(a => true, a => a.currentAmmo), Shown(a => true, a => a.maxAmmo) }, Counters(dev));
        Assert.Equal(2, dev.Split("FMOD event: event:/Misc. SFX/Secrets/C1 Secret").Length - 1);
        // Without -dev only the pistol's counter shows, with its starting ammo.
        string start = Shown(a => a.currentAmmo > 0, a => a.currentAmmo);
        Assert.Equal(new[] { start, start }, Counters(plain));
        Assert.DoesNotContain("Secrets/C1 Secret", plain);
    }
}
