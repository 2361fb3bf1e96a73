// One short test for each job that the scripts offer a player, through the scenes that example/ builds and its
// commands, then the rules the jobs rest on. The stand-in engine's state is static, so the tests run one at a time.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts by loading a scene, because the engine's objects, input and scene number are
/// static and carry over from the test before.
/// </summary>
public class JobTests
{
    private static void Do(string command) => Assert.Null(Host.Command(command.Split(' ')));
    private static bool Shown(string name) => Engine.objects.Any(o => o.name == name && o.activeInHierarchy);
    /// <summary>
    /// Only shown zombies are listed, in creation order, so an index picks zombie0, zombie1 and so
    /// on while all of them are shown.
    /// </summary>
    private static GameObject[] Zombies => GameObject.FindGameObjectsWithTag("Zombie");
    private static bool Dead(GameObject zombie) => zombie.GetComponent<Animator>().GetBool("IsDed");

    // The game past its countdown and the camera's pitch-up, with every zombie far away.
    private static Shotting Play()
    {
        Host.Load(1);
        // This covers the countdown and the camera's pitch-up, both timed in the countdown test,
        // with room to spare.
        Host.Frames(5.6f);
        foreach (var zombie in Zombies)
        {
            // Far off, so that no zombie bites or stands in a shot until a test places it with
            // Put.
            zombie.transform.position = new Vector3(1000, 0, 1000);
        }
        return Host.shotting;
    }

    private static void Shoot(int shots)
    {
        for (int shot = 0; shot < shots; shot++)
        {
            // Each press takes two frames: the held one and the release.
            Do("press Mouse0");
        }
    }

    private static GameObject Put(int zombie, float x, float z)
    {
        Zombies[zombie].transform.position = new Vector3(x, 0, z);
        return Zombies[zombie];
    }

    [Fact]
    public void StartLoadsTheGame()
    {
        Host.Load(0);
        // Start's handler asks for scene 1, and the Step after the click builds it.
        Do("click start");
        Assert.Equal(1, SceneManager.loaded);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Player"));
    }

    [Fact]
    public void RulesShowAndEscapeGoesBack()
    {
        Host.Load(0);
        Do("click rules");
        Assert.True(Shown("rules") && !Shown("game"));
        Do("press Escape");
        Assert.True(Shown("game") && !Shown("rules"));
    }

    [Fact]
    public void ExitQuitsFromTheMenuAndThePause()
    {
        Host.Load(0);
        // quitCalled is static and nothing clears it, so it is reset before each check.
        Application.quitCalled = false;
        Do("click exit");
        Assert.True(Application.quitCalled);
        Application.quitCalled = false;
        Play();
        Do("press Escape");
        Do("click exit");
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void CountdownOpensTheGameAndPitchesTheCameraUp()
    {
        Host.Load(1);
        // One frame has run, in which Start ran, and the camera now looks nearly straight up.
        Host.Frames(0.02f);
        Assert.Equal("3", Host.shotting.odliczaj.text);
        Assert.True(Host.shotting.mainCamera.transform.forward.y > 0.9f);
        Host.Frames(1);
        Assert.Equal("2", Host.shotting.odliczaj.text);
        Host.Frames(1);
        Assert.Equal("1", Host.shotting.odliczaj.text);
        Assert.False(Shown("bron"));
        Host.Frames(1);
        Assert.Equal("GO", Host.shotting.odliczaj.text);
        Assert.True(Shown("bron") && Shown("zycie") && Shown("robot") && Shown("cel"));
        Do("press Escape");
        Assert.False(Shown("pause"));
        Host.Frames(1);
        Assert.Equal(" ", Host.shotting.odliczaj.text);
        Host.Frames(0.5f);
        Assert.InRange(Host.shotting.mainCamera.transform.forward.y, -0.6f, -0.57f);
    }

    [Fact]
    public void LookTurnsOnlyAfterThePitchUpAndWithinThePitchLimit()
    {
        Host.Load(1);
        // The look before the 3.5 s wait and the one after it both leave yRot at 0; only the look
        // after a further 1.5 s turns the body.
        Do("look 10 0");
        Host.Frames(3.5f);
        Do("look 10 0");
        Assert.Equal(0, Host.shotting.yRot);
        Host.Frames(1.5f);
        Do("look 10 -50");
        var forward = Host.shotting.transform.forward;
        // A mouse Y of -50 leaves the pitch at 33 degrees down, the limit in the test's name, and
        // the yaw ends at 11 degrees.
        Assert.Equal(-Math.Sin(33 * Math.PI / 180), forward.y, 3);
        Assert.Equal(11 * Math.PI / 180, Math.Atan2(forward.x, forward.z), 3);
    }

    [Fact]
    public void WalkAndSprintDrainAndRefillTheRunBar()
    {
        var shotting = Play();
        // Walking covers 3 units a second: a second of W reaches z = 3, then a second of D reaches
        // x = 3, each checked to one decimal place.
        Do("hold W 1");
        Do("hold D 1");
        Assert.Equal(3, shotting.transform.position.z, 1);
        Assert.Equal(3, shotting.transform.position.x, 1);
        // Sprinting covers 10 units in the second and leaves the run bar near 2; a second of rest
        // then refills it by about 1.
        Do("hold LeftShift W 1");
        Assert.Equal(13, shotting.transform.position.z, 1);
        Assert.InRange(shotting.run.value, 1.9f, 2.1f);
        Host.Frames(1);
        Assert.InRange(shotting.run.value, 2.9f, 3.1f);
    }

    [Fact]
    public void AimTogglesTheSightAndNumbersSwapTheWeapons()
    {
        var shotting = Play();
        float height = shotting.spawnAmmo.transform.position.y;
        // The first Mouse1 press shows near1, hides daleko and celownik, and raises spawnAmmo by
        // 0.059 units; the second press undoes all of it.
        Do("press Mouse1");
        Assert.True(Shown("near1") && !Shown("daleko") && !Shown("celownik"));
        Assert.Equal(height + 0.059f, shotting.spawnAmmo.transform.position.y, 4);
        Do("press Mouse1");
        Assert.True(!Shown("near1") && Shown("daleko") && Shown("celownik"));
        Assert.Equal(height, shotting.spawnAmmo.transform.position.y, 4);
        Do("press Alpha1");
        Assert.True(Shown("ak47") && !Shown("m4a1"));
        Do("press Alpha2");
        Assert.True(Shown("m4a1") && !Shown("ak47"));
    }

    [Fact]
    public void SwapIsRefusedWhileAimingAndOnceTheBoxIsOpen()
    {
        var shotting = Play();
        Do("press Mouse1");
        Do("press Alpha1");
        Assert.False(Shown("ak47"));
        Do("press Mouse1");
        // Standing on findThis puts the player at the box, so Q opens it, and after that Alpha1 no
        // longer swaps.
        shotting.transform.position = shotting.findThis.transform.position;
        Do("press Q");
        Do("press Alpha1");
        Assert.False(Shown("ak47"));
    }

    [Fact]
    public void FiveShotsFellAZombieThatStandsUpAtItsStart()
    {
        var shotting = Play();
        // Zombie0 is put ten units straight ahead, in the line of every shot.
        var zombie = Put(0, 0, 10);
        Shoot(4);
        Assert.False(Dead(zombie));
        Shoot(1);
        Assert.True(Dead(zombie));
        Assert.Equal(5, Engine.objects.Count(o => o.name == "blood(Clone)"));
        Assert.Equal(5, Engine.objects.Count(o => o.name == "ammo(Clone)"));
        Assert.Equal(0, shotting.pkttt);
        float z = zombie.transform.position.z;
        Host.Frames(1);
        Assert.Equal(z, zombie.transform.position.z);
        // Four seconds after falling, the zombie is up again and back within 0.2 units of its
        // start at (0, 0, 35).
        Host.Frames(3);
        Assert.False(Dead(zombie));
        Assert.InRange(Vector3.Distance(zombie.transform.position, new Vector3(0, 0, 35)), 0, 0.2f);
        Host.Frames(1.1f);
        Assert.Equal(0, Engine.objects.Count(o => o.name == "blood(Clone)"));
        // Once up, it stays up where it walks and falls again to five shots.
        Put(0, 0, 10);
        Shoot(5);
        Assert.True(Dead(zombie));
    }

    [Fact]
    public void ZombiesRoamChaseAndBite()
    {
        var shotting = Play();
        // At z = 2 zombie0 is close enough to bite, zombie1 at 20 chases, and zombie2 at -200
        // roams.
        var biting = Put(0, 0, 2);
        var chasing = Put(1, 0, 20);
        var roaming = Put(2, 0, -200);
        Host.Frames(1.6f);
        Assert.True(biting.GetComponent<Animator>().GetBool("IsAttack"));
        Assert.Equal(95, shotting.health);
        Assert.True(Shown("redHurt"));
        // An agent walks 3.5 units a second, so in 1.6 s the chaser closes 5.6 units, from 20 to
        // 14.4.
        Assert.Equal(20 - 1.6f * 3.5f, chasing.transform.position.z, 1);
        var from = new Vector3(0, 0, -200);
        // The roamer must have drawn 5.6 units nearer to some house, within 0.05, so it walked
        // toward a house.
        Assert.Contains(GameObject.FindGameObjectsWithTag("house"), house => Math.Abs(Vector3.Distance(house.transform.position, from)
            - Vector3.Distance(house.transform.position, roaming.transform.position) - 1.6f * 3.5f) < 0.05f);
        // A fallen zombie bites no more.
        Shoot(5);
        Host.Frames(1.6f);
        Assert.Equal(95, shotting.health);
    }

    [Fact]
    public void TheOpenBoxEndsRespawningAndCountsKills()
    {
        var shotting = Play();
        // Two units from findThis is close enough for one frame to show pressText.
        shotting.transform.position = shotting.findThis.transform.position + new Vector3(2, 0, 0);
        Host.Frames(0.02f);
        Assert.True(Shown("pressText") && !Shown("textK"));
        Do("press Q");
        Assert.True(shotting.box.GetComponent<Animator>().GetBool("Open"));
        Assert.True(Shown("textK") && !Shown("pressText"));
        var zombie = Put(0, shotting.transform.position.x, shotting.transform.position.z + 10);
        Shoot(5);
        Assert.Equal("KILLS TO WIN: 1/16", shotting.killTetx.text);
        // With the box open, the fallen zombie is still down after 4.1 s, past the four seconds
        // after which the zombie in the five-shot test was up again.
        Host.Frames(4.1f);
        Assert.True(Dead(zombie));
    }

    [Fact]
    public void SixteenKillsWin()
    {
        var shotting = Play();
        // This sets the kill count straight to the total instead of shooting 16 zombies.
        shotting.pkttt = 16;
        Host.Frames(0.5f);
        Assert.False(Shown("winButton"));
        // The win panel appears between 0.5 s and 1.5 s later, celownik hides, and the cursor is
        // freed.
        Host.Frames(1);
        Assert.True(Shown("winButton") && !Shown("celownik"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("hold W 1");
        Assert.Equal(0, shotting.transform.position.z);
        // Only winButton's menu button is shown here, so the click reaches it.
        Do("click menu");
        Assert.Equal(0, SceneManager.loaded);
    }

    [Fact]
    public void NoHealthLosesThenRestartOrMenu()
    {
        var shotting = Play();
        shotting.health = 0;
        Host.Frames(0.02f);
        Assert.True(Shown("loseBox"));
        Assert.NotEmpty(Zombies);
        Host.Frames(1.2f);
        Assert.Empty(Zombies);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("click restart");
        Assert.Equal(1, SceneManager.loaded);
        // Restart builds a new scene 1, so Host.shotting is a new script.
        Assert.NotSame(shotting, Host.shotting);
        Host.Frames(0.02f);
        // After a frame of the new game, running out of health again shows loseBox, whose menu
        // button returns to scene 0.
        Host.shotting.health = 0;
        Host.Frames(0.02f);
        Do("click menu");
        Assert.Equal(0, SceneManager.loaded);
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeCarriesOn()
    {
        var shotting = Play();
        var zombie = Put(0, 0, 20);
        Do("press Escape");
        float z = zombie.transform.position.z;
        // While paused, a second of W moves neither the player nor the zombie, the plane's sound
        // is at 0, and the cursor is free.
        Do("hold W 1");
        Assert.True(Shown("pause"));
        Assert.Equal(z, zombie.transform.position.z);
        Assert.Equal(0, shotting.transform.position.z);
        Assert.Equal(0, shotting.plane.GetComponent<AudioSource>().volume);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("press Escape");
        Assert.False(Shown("pause"));
        Assert.Equal(1, shotting.plane.GetComponent<AudioSource>().volume);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Do("hold W 1");
        Assert.True(zombie.transform.position.z < z && shotting.transform.position.z > 2.9f);
        Do("press Escape");
        Do("click resume");
        Assert.False(Shown("pause"));
    }

    [Fact]
    public void MusicButtonTogglesTheMusic()
    {
        var shotting = Play();
        Do("press Escape");
        // The music button flips musicText and the player's own AudioSource volume between off (0)
        // and on (1).
        Do("click music");
        Assert.Equal("music:off", shotting.musicText.text);
        Assert.Equal(0, shotting.GetComponent<AudioSource>().volume);
        Do("click music");
        Assert.Equal("music:on", shotting.musicText.text);
        Assert.Equal(1, shotting.GetComponent<AudioSource>().volume);
    }
}
