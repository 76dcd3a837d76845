/*
 * Drives the hero's attack with scripted input and checks the spawned weapon, its aim and the cape
 * kick. The constructor fixes the enemy at (25, 35) with its movement off and its "Sting" child
 * hidden, then lets the scene settle, so every test aims at a still target.
 */
using Example;
using UnityEngine;
using Xunit;

// job 3: attack with aim help
public class HeroAttackTests : SceneTest
{
    readonly PlatformerScene m_scene;

    public HeroAttackTests()
    {
        m_scene = PlatformerScene.Build();
        Frame();
        m_scene.enemyMovement.enabled = false;
        m_scene.enemy.transform.position = new Vector3(25f, 35f, 0f);
        m_scene.enemy.transform.Find("Sting").gameObject.SetActive(false);
        Frames(0.5f);
    }

    /// <summary>
    /// Looks the spawned clone up by name on each read, so it returns null once the attack's object
    /// is gone.
    /// </summary>
    GameObject Weapon { get { return GameObject.Find("AttackWeapon(Clone)"); } }

    [Fact]
    public void TheAttackTurnsTowardTheNearestEnemyBodyAndKicksTheCape()
    {
        HingeJoint2D capeHinge = m_scene.cape.GetComponent<HingeJoint2D>();
        Input.SetAxis("Horizontal", 1f);
        Input.SetAxis("Vertical", 0.5f);
        Input.SetAxis("Right Trigger", 1f);
        Frame();

        Assert.Equal("attack", m_scene.playerAnim.m_current.name);
        Assert.Same(m_scene.player.transform, Weapon.transform.parent);
        Assert.Same(m_scene.player, Weapon.GetComponentInChildren<DealDamage>().m_attackOwner);
        // Expected aim: a rise of 35 − 10.01 − 4.5 = 20.49 over a run of 25 gives about 39.3
        // degrees, which overrides the stick's (1, 0.5).
        float aimed = Mathf.Atan2(35f - 10.01f - 4.5f, 25f) * Mathf.Rad2Deg;
        Assert.Equal(aimed, Weapon.transform.eulerAngles.z, 2);
        Assert.True(capeHinge.useMotor);
        Assert.Equal(400f, capeHinge.motor.motorSpeed);
        Frames(0.15f);
        Assert.False(capeHinge.useMotor);
    }

    [Fact]
    public void WithoutAnEnemyInReachTheAttackFollowsTheStick()
    {
        // With the enemy at x −200 nothing is in reach, so the angle must come from the stick
        // alone: atan2(0.5, 1) ≈ 26.57 degrees.
        m_scene.enemy.transform.position = new Vector3(-200f, 35f, 0f);
        Frame();
        Input.SetAxis("Horizontal", 1f);
        Input.SetAxis("Vertical", 0.5f);
        Input.SetAxis("Right Trigger", 1f);
        Frame();

        Assert.Equal(Mathf.Atan2(0.5f, 1f) * Mathf.Rad2Deg, Weapon.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void OnePressAttacksOnceAndTheKeyZAttacksToo()
    {
        Input.SetAxis("Right Trigger", 1f);
        Frame();
        Until(() => m_scene.playerAnim.m_current.name == "idle");
        Until(() => Weapon == null);
        // The trigger is still held here, so a held press must not attack again.
        Frames(0.2f);
        Assert.Null(Weapon);

        Input.SetAxis("Right Trigger", 0f);
        Frame();
        Input.SetButton("z", true);
        Frame();
        Assert.Equal("attack", m_scene.playerAnim.m_current.name);
        Assert.NotNull(Weapon);
    }
}
