/*
 * Checks FlashSprite and ScaleBounceSprite in the platformer scene. The constructor stops the
 * enemy's movement after one frame, so its velocity and transforms change only where a test sets
 * them. Rgb drops alpha, so colors compare by red, green and blue alone.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

// jobs 9 and 10: flashes; squash and stretch
public class FlashAndBounceTests : SceneTest
{
    readonly PlatformerScene m_scene;

    public FlashAndBounceTests()
    {
        m_scene = PlatformerScene.Build();
        Frame();
        m_scene.enemyMovement.enabled = false;
        Frames(0.3f);
    }

    static Color Rgb(Color c) { return new Color(c.r, c.g, c.b); }

    [Fact]
    public void FlashBlinksThroughItsStagesAndTheCapeFollows()
    {
        Material sprite = m_scene.playerSprite.GetComponent<Renderer>().material;
        Material cape = m_scene.cape.GetComponent<Renderer>().material;
        Color capeColor = cape.GetColor("_Color");
        SystemGlobal colors = SystemGlobal.Get;
        // During the red stage the flash color stays red while its alpha toggles between exactly 0
        // and 1, and the cape shows red only on frames where alpha is 1. The blue-light stage
        // follows, and once both end, alpha is 0 and the cape's color is restored.
        m_scene.player.GetComponent<FlashSprite>().Flash(eColor.Red, 0.05f, 0.2f, eColor.BlueLight, 0.1f, 0.3f);

        HashSet<float> alphas = new HashSet<float>();
        for (int i = 0; i < 10; i++)
        {
            Frame();
            Color flash = sprite.GetColor("_Flash");
            Assert.Equal(Rgb(colors.m_colorRed), Rgb(flash));
            alphas.Add(flash.a);
            if (flash.a == 1f)
                Assert.Equal(colors.m_colorRed, cape.GetColor("_Color"));
            else
                Assert.Equal(capeColor, cape.GetColor("_Color"));
        }
        Assert.Equal(new HashSet<float> { 0f, 1f }, alphas);

        Frames(0.15f);
        Assert.Equal(Rgb(colors.m_colorBlueLight), Rgb(sprite.GetColor("_Flash")));
        Frames(0.4f);
        Assert.Equal(0f, sprite.GetColor("_Flash").a);
        Assert.Equal(capeColor, cape.GetColor("_Color"));
    }

    [Fact]
    public void ScaleBounceStepsThroughItsScalesOnTheChosenBuffer()
    {
        ScaleBounceSprite bounce = m_scene.enemy.GetComponent<ScaleBounceSprite>();
        bounce.SetCenterPoint(eCenterPoint.Left);
        // With the Left center point, only the left buffer scales. Its first frame is 1 plus 0.2
        // by 1 minus 0.1, that is (1.2, 0.9). Later steps pass (0.9, 1.2) and (1.05, 1.05), and by
        // frame 50 the scale is back at one.
        bounce.ScaleBounce(0.2f, -0.1f, 0.1f, -0.1f, 0.2f, 0.1f, 0.3f, 0.3f, 0.1f, 0.1f, 0.1f, 0.1f, 0.2f, 0.2f, 0.1f, 0.05f, 0.05f, 0.1f);
        Transform left = bounce.m_spriteBufferLeft;

        List<Vector3> scales = new List<Vector3>();
        for (int i = 0; i < 50; i++)
        {
            Frame();
            scales.Add(left.localScale);
            Assert.Equal(Vector3.one, bounce.m_spriteBufferCenter.localScale);
            Assert.Equal(Vector3.one, bounce.m_spriteBufferFloor.localScale);
        }
        Assert.Equal(new Vector3(1.2f, 0.9f, 1f), scales[0]);
        Assert.Contains(new Vector3(0.9f, 1.2f, 1f), scales);
        Assert.Contains(new Vector3(1.05f, 1.05f, 1f), scales);
        Assert.Equal(Vector3.one, scales[49]);
    }

    [Fact]
    public void TheRotatedBufferFollowsTheVelocityOrAGivenAngleNeverUpsideDown()
    {
        ScaleBounceSprite bounce = m_scene.enemy.GetComponent<ScaleBounceSprite>();
        Transform rotated = bounce.m_spriteBufferRotated;
        bounce.SetCenterPoint(eCenterPoint.RotatedVelocity);
        // A velocity of (-10, -10) points at 225 degrees, but the buffer shows 45, half a turn
        // less, so the sprite stays upright; its child carries 315. For a given angle of 120, the
        // last argument chooses between 60 and 300.
        m_scene.enemy.GetComponent<Rigidbody2D>().velocity = new Vector2(-10f, -10f);
        Frame();
        Assert.Equal(45f, rotated.eulerAngles.z, 2);
        Assert.Equal(315f, rotated.GetChild(0).localEulerAngles.z, 2);

        bounce.SetCenterPoint(eCenterPoint.RotatedValue, 120f, false);
        Frame();
        Assert.Equal(60f, rotated.eulerAngles.z, 2);
        bounce.SetCenterPoint(eCenterPoint.RotatedValue, 120f, true);
        Frame();
        Assert.Equal(300f, rotated.eulerAngles.z, 2);
    }
}
