/*
 * Drives a player built with PlayerInput, ThirdPersonController, ComboManger and ComboInput
 * through simulated input and checks movement, look, combo states and the weapon wheel. The
 * constructor builds a fresh player for each test with two weapon configs, staff first and gun
 * second, and runs one step before any test acts. Input goes in through Act and Host key and mouse
 * calls, and Run advances the scene before each assertion.
 */
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;
using Xunit;

/// <summary>The third-person controller, the combo and the weapon wheel.</summary>
public class ControlTests : Scene
{
    GameObject player;
    /// <summary>
    /// Looked up on each access rather than cached.
    /// </summary>
    ThirdPersonController controller => player.GetComponent<ThirdPersonController>();
    List<WeaponConfig> configs => player.GetComponent<ComboManger>().weaponConfigs;

    public ControlTests()
    {
        player = Make("player", typeof(Animator), typeof(UnityEngine.InputSystem.PlayerInput), typeof(StarterAssetsInputs), typeof(ThirdPersonController), typeof(ComboManger), typeof(ComboInput));
        player.tag = "Player";
        controller.CinemachineCameraTarget = new GameObject("target");
        configs.Add(Config("staff"));
        configs.Add(Config("gun"));
        Run(1);
    }

    [Fact]
    public void ThirdPersonController_MovesFacesAndLooks()
    {
        // Forward input for one step moves 0.2 along z, the base step.
        Act(player, "Move", new Vector2(0, 1));
        Run(1);
        Assert.True(player.transform.position == new Vector3(0, 0, 0.2f));
        // Speed power 2 doubles the step to 0.4, and with rotation-on-move off the player keeps
        // facing +z.
        controller.SetMoveSpeedPower(2);
        controller.SetRotateOnMove(false);
        Act(player, "Move", new Vector2(1, 0));
        Run(1);
        Assert.True(player.transform.position == new Vector3(0.4f, 0, 0.2f));
        Assert.True(player.transform.forward == Vector3.forward);
        // Rotation back on turns the player to +x within a step that still moves 0.4; power 0 then
        // halts movement, so x ends at 0.8.
        controller.SetRotateOnMove(true);
        Run(1);
        Assert.True(player.transform.forward == Vector3.right);
        controller.SetMoveSpeedPower(0);
        Run(1);
        Assert.True(player.transform.position == new Vector3(0.8f, 0, 0.2f));
        // Look of 10 at sensitivity 0.5 yaws the camera target by 5; sensitivity 0 then keeps it
        // there.
        Act(player, "Look", new Vector2(10, 0));
        controller.SetSensitivity(0.5f);
        Run(1);
        Assert.Equal(5, controller.CinemachineCameraTarget.transform.eulerAngles.y, 3);
        controller.SetSensitivity(0);
        Run(1);
        Assert.Equal(5, controller.CinemachineCameraTarget.transform.eulerAngles.y, 3);
    }

    /// <summary>
    /// Sets aim, then pulses Shoot over one step down and one step up.
    /// </summary>
    void Press(bool aim)
    {
        Act(player, "Aim", aim);
        Act(player, "Shoot", true);
        Run(1);
        Act(player, "Shoot", false);
        Run(1);
    }

    [Fact]
    public void Combo_PlaysStepsInTimeElseFromTheFirst()
    {
        var animator = player.GetComponent<Animator>();
        var combo = player.GetComponent<ComboInput>();
        // Timely presses go staff0, staff1, then staff0 again; after five idle steps the next
        // press also plays staff0.
        Press(false);
        Assert.Equal("staff0", animator.state);
        Press(false);
        Assert.Equal("staff1", animator.state);
        Press(false);
        Assert.Equal("staff0", animator.state);
        Run(5);
        Press(false);
        Assert.Equal("staff0", animator.state);
        // A press with aim held plays no new step and sets shiPoTime to 0.4; a step after
        // releasing aim it reads 0.3 and the first heavy combo state plays.
        Press(true);
        Assert.Equal("staff0", animator.state);
        Assert.Equal(0.4f, combo.shiPoTime, 3);
        Act(player, "Aim", false);
        Run(1);
        Assert.Equal(0.3f, combo.shiPoTime, 3);
        Assert.Equal(configs[0].m_heavyComboConfigs[0].m_animatorStateName, animator.state);
        player.GetComponent<ComboManger>().ChangeConfig(1);
        Press(false);
        Assert.Equal("gun0", animator.state);
    }

    [Fact]
    public void ChangeWeapon_WheelPicksByMouseQuarter()
    {
        // The wheel is read relative to a centre at (500, 500) in screen space.
        var wheel = Add<ChangeWeapon>("wheel");
        wheel.center = new GameObject("center").transform;
        wheel.center.position = new Vector3(500, 500, 0);
        wheel.selectObject = new GameObject("select").transform;
        wheel.changeRoot = new GameObject("root");
        wheel.changeRoot.SetActive(false);
        wheel.weapons = new List<GameObject> { new GameObject("w0"), new GameObject("w1"), new GameObject("w2"), new GameObject("w3") };
        var target = controller.CinemachineCameraTarget.transform;
        // Mouse above the centre with Tab held opens the wheel, frees the cursor, shows weapon 1
        // and selects config 1 with the selector at z 0; the Look input in that step does not turn
        // the camera.
        Host.MouseAt(new Vector3(500, 600, 0));
        Host.KeyDown(KeyCode.Tab);
        Act(player, "Look", new Vector2(10, 0));
        Run(1);
        Assert.True(wheel.changeRoot.activeSelf && Cursor.visible && Cursor.lockState == CursorLockMode.None);
        float yaw = target.eulerAngles.y;
        Assert.True(wheel.weapons[1].activeSelf && !wheel.weapons[0].activeSelf);
        Assert.Equal(configs[1], player.GetComponent<ComboManger>().currentConfig);
        Assert.Equal(0, wheel.selectObject.eulerAngles.z, 3);
        // Mouse left of centre picks weapon 2, config 0 and a selector turned to 90, with camera
        // yaw unchanged.
        Host.MouseAt(new Vector3(400, 500, 0));
        Run(1);
        Assert.True(wheel.weapons[2].activeSelf && !wheel.weapons[1].activeSelf);
        Assert.Equal(configs[0], player.GetComponent<ComboManger>().currentConfig);
        Assert.Equal(90, wheel.selectObject.eulerAngles.z, 3);
        Assert.Equal(yaw, target.eulerAngles.y, 3);
        // A fresh Tab press closes the wheel and relocks the cursor, after which Look turns the
        // camera by the held 10.
        Host.KeyUp(KeyCode.Tab);
        Host.KeyDown(KeyCode.Tab);
        Run(1);
        Assert.False(wheel.changeRoot.activeSelf || Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Run(1);
        Assert.Equal(yaw + 10, target.eulerAngles.y, 3);
    }
}
