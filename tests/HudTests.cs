/*
 * Tests the HUD and the services hooked to the game. Covered are the analytics and ads log lines,
 * the camera's damped follow and wall stop, the easing and pulsing stat bars, the stepping and
 * fading shop scroll view, and the on-screen forward and back buttons. Each test starts the
 * program and enters the game. It then drives input by typing commands to Play, or calls the UI
 * components directly. Play.Output captures what the code it runs writes to the log, so the
 * service calls can be checked as text.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class HudTests
{
    [Fact]
    public void AdsAndAnalyticsHearTheShopTheHitsAndTheDeath()
    {
        Play.Start();
        Play.EnterGame();
        // 1000 money covers the age and the attack upgrade bought below.
        SaveManager.Instance.saveCell.MONEY = 1000;
        string log = Play.Output(() =>
        {
            Play.Type("click ShopButton", "click AgesTab", "click BuyAge", "click AbilitiesTab", "click UpgradeAttack", "click CloseShop");
            // The bite comes from the first non-player attack ability found, so the damage counts
            // as an animal's hit.
            Ability bite = UnityEngine.Object.FindObjectsOfType<AttackAbility>().First(a => !a.playerAbility);
            Health health = Player.Instance.GetAbility<Health>();
            // The 1-point hit holds the interval ads for ten seconds. The 1000-point hit kills the
            // player and logs the death with its cause.
            health.ApplyDamage(bite, "bitten", 1f, true, true);
            health.ApplyDamage(bite, "bitten", 1000f, true, true);
        });
        Assert.Contains("AppMetrica: event Shop", log);
        Assert.Contains("AppMetrica: event Buy Item = Age Young", log);
        Assert.Contains("AppMetrica: event Upgrade AttackAbility = 1", log);
        Assert.Contains("AppMetrica: event Close Shop", log);
        Assert.Contains("UnityAds: hold interval ads for 10 s", log);
        Assert.Contains("AppMetrica: event Death = bitten", log);
        // The lose ad comes on every second loss.
        Assert.DoesNotContain("UnityAds: show lose", log);
        // The second loss, after the restart, is the one that shows the lose ad.
        Play.Restart(Application.persistentDataPath);
        Play.Type("click Missions", "wait 6");
        Assert.Contains("UnityAds: show lose", Play.Output(() => Player.Instance.GetAbility<Health>().ApplyDamage(null, "bitten", 1000f, true, true)));
    }

    [Fact]
    public void CameraFollowsWithDampingAndStopsShortOfAWall()
    {
        Play.Start();
        Play.EnterGame();
        Transform camera = Camera.main.transform;
        Transform target = camera.GetComponent<SmoothFollow>().target;
        Play.Type("axis Forward 1", "wait 0.3");
        // After 0.3 seconds of moving, the camera is more than 0.1 behind its target. Two seconds
        // after stopping, it is within 0.05 and within a degree of the target's rotation.
        Assert.True(Vector3.Distance(camera.position, target.position) > 0.1f);
        Play.Type("axis Forward 0", "wait 2");
        Assert.True(Vector3.Distance(camera.position, target.position) < 0.05f);
        Assert.True(Quaternion.Angle(camera.rotation, target.rotation) < 1f);

        // The player is placed at (−9, 0, 10) and turned 90 degrees about y, so it faces +x. Its
        // camera target then lies past x = −9.5.
        Player.Instance.transform.position = new Vector3(-9f, 0f, 10f);
        Player.Instance.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Play.Type("wait 2");
        Assert.True(target.position.x < -9.5f);
        // The wall is nearer than the margin: the camera stays at the start point, not past it.
        Assert.InRange(camera.position.x, -9.5f, -8.9f);

        // With no wall clip and no start point set it still turns with the target.
        SmoothFollow follow = camera.GetComponent<SmoothFollow>();
        follow.useWallClip = false;
        follow.wallClipStartPos = null;
        // Turning the player back to identity must still turn the camera with it, within a degree,
        // after two seconds.
        Player.Instance.transform.rotation = Quaternion.identity;
        Play.Type("wait 2");
        Assert.True(Quaternion.Angle(camera.rotation, target.rotation) < 1f);
    }

    [Fact]
    public void StatBarsEaseAndPulseUnderAQuarter()
    {
        Play.Start();
        Play.EnterGame();
        StatBar health = Play.Get<StatBar>("HealthBar");
        StatBar endurance = Play.Get<StatBar>("EnduranceBar");
        // Health is set to 20% of its maximum, under a quarter; endurance is set to 50%, above it.
        Player.Instance.GetAbility<Health>().Value = Player.Instance.GetAbility<Health>().maxValue * 0.2f;
        Player.Instance.GetAbility<Endurance>().Value = Player.Instance.GetAbility<Endurance>().maxValue * 0.5f;
        Play.Type("wait 0.1");
        // After 0.1 s both bars are still on their way. The health width is between 30 and 95,
        // where it will end at 20. The endurance fill is between 0.6 and 0.98, where it will end
        // at 0.5.
        Assert.InRange(health.bar.rectTransform.sizeDelta.x, 30f, 95f);
        Assert.InRange(endurance.bar.fillAmount, 0.6f, 0.98f);
        Play.Type("wait 2");
        // The health bar shows its value by width: fillAmount × 100, so 0.2 settles at 20 within
        // one unit.
        Assert.Equal(health.fillAmount * 100f, health.bar.rectTransform.sizeDelta.x, 1f);
        // The look command prints the bar's fill and alpha. Endurance must show full alpha.
        Assert.Contains("fill " + endurance.bar.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + " alpha 1.00", Play.Output(() => Play.Type("look EnduranceBar/Fill")));
        Assert.Equal(endurance.fillAmount, endurance.bar.fillAmount, 0.05f);
        // Under a quarter, the health fader's alpha changes over one second and dips to between
        // 0.5 and 0.99. The endurance fader, at half, stays at 1.
        float alpha = health.fader.color.a;
        Play.Type("wait 1");
        Assert.NotEqual(alpha, health.fader.color.a);
        Assert.InRange(Mathf.Min(alpha, health.fader.color.a), 0.5f, 0.99f);
        Assert.Equal(1f, endurance.fader.color.a);
        // Set at once, a filled bar shows the value by its fill and keeps its width.
        float width = endurance.bar.rectTransform.sizeDelta.x;
        endurance.FillRaw(0.3f);
        Play.Type("wait 0.1");
        // FillRaw changes the endurance bar's fill, not its width.
        Assert.Equal(width, endurance.bar.rectTransform.sizeDelta.x);
    }

    [Fact]
    public void ScrollViewStepsAndFadesItsBorders()
    {
        Play.Start();
        Play.EnterGame();
        Play.Type("click ShopButton", "click AbilitiesTab", "click ScrollRight");
        ScrollRect scroll = Play.Get<ScrollRect>("AbilitiesScroll");
        // One step is 3 divided by the number of children of the content's first child. For
        // example, 6 children make each step 0.5.
        float step = 3f / scroll.content.GetChild(0).childCount;
        // Right after the click, the position is strictly between 0 and one step, so it eases
        // toward the step rather than jumping.
        Assert.InRange(scroll.horizontalNormalizedPosition, 0.01f, step - 0.01f);
        Play.Type("wait 0.5");
        Assert.Equal(step, scroll.horizontalNormalizedPosition, 0.011f);
        Assert.Contains("scroll (" + scroll.horizontalNormalizedPosition.ToString("0.00", CultureInfo.InvariantCulture) + ", 1.00)", Play.Output(() => Play.Type("look AbilitiesScroll")));
        // At the top, the top border is clear and the bottom border is opaque. Setting the view to
        // the bottom swaps them at once, with no wait.
        Assert.Equal(0f, Play.Get<Image>("TopBorder").color.a);
        Assert.Equal(1f, Play.Get<Image>("BottomBorder").color.a);
        scroll.verticalNormalizedPosition = 0f;
        Assert.Equal(1f, Play.Get<Image>("TopBorder").color.a);
        Assert.Equal(0f, Play.Get<Image>("BottomBorder").color.a);
        // Dragged, the view steps on from where it was left.
        scroll.horizontalNormalizedPosition = 0.4f;
        Play.Type("click ScrollLeft", "wait 0.5");
        // From 0.4, one ScrollLeft lands one step lower. The second lands at 0, not below it.
        Assert.Equal(0.4f - step, scroll.horizontalNormalizedPosition, 0.011f);
        Play.Type("click ScrollLeft", "wait 0.5");
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 0.011f);
    }

    [Fact]
    public void ForwardAndBackButtonsDriveTheForwardAxis()
    {
        Play.Start();
        Play.EnterGame();
        ControlsButton back = Play.Get<ControlsButton>("Controls/Back");
        float z = Player.Instance.transform.position.z;
        Play.Type("press Forward");
        // Pressing Forward sets the axis to 1, and one second of it moves the player more than one
        // unit along z.
        Assert.Equal(1f, CrossPlatformInputManager.GetAxis("Forward"));
        Play.Type("wait 1");
        Assert.True(Player.Instance.transform.position.z > z + 1f);
        // Letting go of forward while the back button is shown walks back.
        Play.Type("release Forward");
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Forward"));
        Play.Type("release Back");
        // Releasing Back zeroes the axis. After that, a pointer entering and leaving the back
        // button sets it to −1 and back to 0.
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Forward"));
        back.OnPointerEnter(new PointerEventData());
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Forward"));
        back.OnPointerExit(new PointerEventData());
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Forward"));
    }
}
