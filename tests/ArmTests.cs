/*
 * Xunit tests run the arm plug-in in the stub game: each loads it, makes arms with no parent at
 * Home, runs frames, edits settings through Game.Edit and compares local poses. Console output
 * goes to log, and Dispose destroys every GameObject between tests.
 */
using System;
using System.IO;
using ArmPositionClassic;
using UnityEngine;
using Xunit;

public class ArmTests : IDisposable
{
    /// <summary>
    /// Offset is the shift expected under default settings, so Drawn works out to (1.10, -0.20,
    /// 1.30).
    /// </summary>
    private static readonly Vector3 Offset = new Vector3(0.10f, -0.20f, 0.30f), Home = new Vector3(1, 0, 1), Drawn = Home + Offset;
    private readonly StringWriter log = new StringWriter();

    public ArmTests()
    {
        Console.SetOut(log);
    }

    public void Dispose()
    {
        // Destroy also drops each object's components, and the loop ends when no GameObject
        // remains.
        while (UnityEngine.Object.FindObjectOfType(typeof(GameObject)) is GameObject go)
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    private static Transform Arm<T>() where T : MonoBehaviour, new() => Game.Arm<T>(null, Home);

    private static void Frame() => Engine.Update(1f / 60);

    [Fact]
    public void LoadingRegistersSettingsAndCreatesHiddenMover()
    {
        Game.Load();
        Component mover = (Component)UnityEngine.Object.FindObjectOfType(typeof(ArmMover));
        Assert.Equal(("ArmPositionClassic", HideFlags.HideAndDontSave), (mover.name, mover.gameObject.hideFlags));
        Assert.Contains("Custom Arm Position Classic loaded!", log.ToString());
        // FloatField clamps -999 to each field's minimum, giving the lower bounds -20 for
        // positions and -180 for rotations.
        Array.ForEach(new[] { "pos_x", "pos_y", "pos_z", "rot_x", "rot_y", "rot_z" }, guid => Game.Edit(guid + "=-999"));
        Assert.Equal(new[] { -20f, -20f, -20f, -180f, -180f, -180f },
            new[] { Plugin.PosX.value, Plugin.PosY.value, Plugin.PosZ.value, Plugin.RotX.value, Plugin.RotY.value, Plugin.RotZ.value });
    }

    [Fact]
    public void ArmIsSearchedOnceASecondAndFoundAgainWhenDestroyed()
    {
        Game.Load();
        Frame();
        Transform old = Arm<FistControl>();
        // The mover started before this arm existed, and half a second later it has not found the
        // arm.
        Engine.Update(0.5f);
        Assert.Equal(Home, old.localPosition);
        Engine.Update(0.6f);
        Assert.Equal(Drawn, old.localPosition);
        UnityEngine.Object.Destroy(old.gameObject);
        Transform arm = Game.Arm<FistControl>(null, Drawn);
        Engine.Update(1.1f);
        // No EndOfFrame ran, so the replacement arm, made at Drawn, gets Offset on top.
        Assert.Equal(Drawn + Offset, arm.localPosition);
    }

    [Fact]
    public void MissingClassWarnsOnce()
    {
        Game.Load();
        ArmTarget target = new ArmTarget("NoSuchArm");
        target.Find();
        target.Find();
        // Split gives one more piece than there are matches, so 2 means the warning appeared once
        // over two Find calls.
        Assert.Equal(2, log.ToString().Split("Класс NoSuchArm не найден в игре.").Length);
    }

    [Fact]
    public void ArmIsMovedForDrawingAndPutBackWithoutStacking()
    {
        Transform arm = Arm<FistControl>();
        Quaternion own = arm.localRotation = Quaternion.Euler(0, 0, 30);
        Game.Load();
        Game.Edit("rot_y=90");
        Frame();
        // The rot_y turn is applied on the left of the arm's own rotation.
        Assert.Equal((Drawn, Quaternion.Euler(0, 90, 0) * own), (arm.localPosition, arm.localRotation));
        Engine.EndOfFrame();
        Assert.Equal((Home, own), (arm.localPosition, arm.localRotation));
        arm.localPosition = Drawn;
        Frame();
        Frame();
        // Two updates without EndOfFrame add Offset only once.
        Assert.Equal(Drawn + Offset, arm.localPosition);
    }

    [Fact]
    public void WhiplashMovesWithItsSwitchAndOnceInsideTheArm()
    {
        Transform arm = Arm<FistControl>();
        Transform whiplash = Arm<HookArm>();
        Game.Load();
        Frame();
        Assert.Equal(Drawn, whiplash.localPosition);
        Game.Edit("move_whiplash=false");
        Frame();
        // No EndOfFrame ran, so the plug-in itself put the whiplash back when its switch went off.
        Assert.Equal(Home, whiplash.localPosition);
        Game.Edit("move_whiplash=true");
        whiplash.parent = arm;
        Frame();
        // Once it is parented to the arm, the whiplash keeps Home while only the arm is offset.
        Assert.Equal((Drawn, Home), (arm.localPosition, whiplash.localPosition));
    }

    [Fact]
    public void SettingsTakeEffectOnTheNextFrame()
    {
        Transform arm = Arm<FistControl>();
        Game.Load();
        Frame();
        Game.Edit("mod_enabled=false");
        Frame();
        Assert.Equal(Home, arm.localPosition);
        Game.Edit("mod_enabled=true");
        Game.Edit("pos_x=2");
        Frame();
        // Only x differs from the default offset, and the other axes keep -0.20 and 0.30.
        Assert.Equal(Home + new Vector3(2, -0.20f, 0.30f), arm.localPosition);
    }
}
