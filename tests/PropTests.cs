/*
 * Checks props on the platformer scene with the enemy switched off: the cape hinge's moving
 * limits, parts that flip with the sprite's facing, attached and pixel-snapped helpers, a
 * flickering light, the depth of explosion debris, and the screen's full-screen switch and frame
 * presentation. Each test reads transforms and component fields after scripted frames.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

// jobs 12 and 13: props and helpers; screen and render
public class PropTests : SceneTest
{
    readonly PlatformerScene m_scene;

    public PropTests()
    {
        m_scene = PlatformerScene.Build();
        m_scene.enemy.SetActive(false);
        Frames(0.3f);
    }

    [Fact]
    public void TheCapesHingeLimitsTurnAlongAsItSpins()
    {
        HingeJoint2D hinge = m_scene.cape.GetComponent<HingeJoint2D>();
        // At a joint angle of 185 the limits become 320 to 400, the ±40 window centered on 360;
        // back at 170 they return to −40 to 40.
        hinge.jointAngle = 185f;
        Frame();
        Assert.Equal(320f, hinge.limits.min);
        Assert.Equal(400f, hinge.limits.max);

        hinge.jointAngle = 170f;
        Frame();
        Assert.Equal(-40f, hinge.limits.min);
        Assert.Equal(40f, hinge.limits.max);
    }

    [Fact]
    public void FlippersFollowTheSpritesFacing()
    {
        Transform capeCollision = m_scene.cape.transform.Find("CapeCollision");
        Transform shadow = m_scene.player.transform.Find("Shadow");
        Input.SetAxis("Horizontal", -1f);
        Frame();
        Assert.Equal(-1f, shadow.localScale.x);
        // The shadow flips on the first frame, but the cape collision is still between its sides;
        // it reaches −4, turned to 330 degrees, only later.
        Assert.True(capeCollision.localPosition.x < 4f && capeCollision.localPosition.x > -4f);
        Frames(0.2f);
        Assert.Equal(-4f, capeCollision.localPosition.x);
        Assert.Equal(330f, capeCollision.eulerAngles.z, 3);

        Input.SetAxis("Horizontal", 1f);
        Frames(0.3f);
        Assert.Equal(1f, shadow.localScale.x);
        Assert.Equal(4f, capeCollision.localPosition.x);
    }

    [Fact]
    public void HelpersSitOnTheirNodeAndSnapToTheGrid()
    {
        Transform hilt = m_scene.player.transform.Find("SwordHilt");
        Input.SetAxis("Horizontal", 1f);
        Frames(0.2f);
        // The hilt sits at the sprite's local point (4, 12), in world space.
        Assert.Equal(m_scene.playerSprite.transform.TransformPoint(new Vector3(4f, 12f, 0f)), hilt.position);

        m_scene.enemy.SetActive(true);
        SpritePixelSnap snap = m_scene.enemySprite.GetComponent<SpritePixelSnap>();
        // With snap size 8 and minimum time 0.1, the enemy moved to (101, 59) must show its sprite
        // at multiples of 8 on both axes after 0.2 s.
        snap.m_snapSize = 8f;
        snap.m_minTime = 0.1f;
        m_scene.enemy.transform.position = new Vector3(101f, 59f, 0f);
        Frames(0.2f);
        Vector3 snapped = m_scene.enemySprite.transform.position;
        Assert.Equal(0f, snapped.x % 8f);
        Assert.Equal(0f, snapped.y % 8f);
    }

    [Fact]
    public void TheLightFlickersWithinItsRangeEachFlickerTime()
    {
        Transform torch = GameObject.Find("TorchLight").transform;
        HashSet<float> scales = new HashSet<float>();
        for (int i = 0; i < 60; i++)
        {
            Frame();
            Assert.InRange(torch.localScale.x, 0.9f, 1.1f);
            scales.Add(torch.localScale.x);
        }
        // Sixty frames give 8 to 12 distinct scales, so the light changes every few frames rather
        // than on every frame.
        Assert.InRange(scales.Count, 8, 12);
    }

    [Fact]
    public void DebrisMovesBackInZThenForward()
    {
        EffectSpawner spawner = m_scene.enemy.GetComponent<EffectSpawner>();
        GameObject explode = Object.Instantiate(spawner.m_effects[2].m_prefab);
        // Keeping the explosion alive past its animation leaves the debris in place to check at
        // 0.1 s (z below 0) and at 0.9 s (z above 0).
        explode.GetComponent<Effect>().m_destroyOnAnimEnd = false;
        Transform debris = explode.transform.Find("Debris");
        Frames(0.1f);
        Assert.True(debris.position.z < 0f);
        Frames(0.8f);
        Assert.True(debris.position.z > 0f);
    }

    [Fact]
    public void TheScreenGoesFullAndShowsEachFrameForFive()
    {
        // Reset clears the scene the constructor built, so the first frames of a newly built scene
        // are the ones observed.
        PlayerLoop.Reset();
        PlatformerScene.Build();
        Assert.False(Screen.fullScreen);
        List<int> shown = new List<int>();
        for (int i = 0; i < 12; i++)
        {
            Frame();
            shown.Add(PlayerLoop.screen.frameDrawn);
        }

        Assert.True(Screen.fullScreen);
        // Frames 1 to 4 show drawn frame 1, frames 5 to 9 show 5, and frames 10 to 12 show 10.
        Assert.Equal(new List<int> { 1, 1, 1, 1, 5, 5, 5, 5, 5, 10, 10, 10 }, shown);
    }
}
