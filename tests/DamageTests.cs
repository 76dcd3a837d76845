/*
 * Checks the exchange between DealDamage boxes and TakeDamage receivers in the platformer scene:
 * which attacker counts, how parry boxes block, timed damage windows, and how the hero reacts to
 * being hit or to parrying. The constructor stops the enemy's own movement and parks it at (60,
 * 40), so every box placed by Spike lands at a known distance. The enemy's health is 3 at the
 * start of each test.
 */
using Example;
using UnityEngine;
using Xunit;

// jobs 4 and 5: the damage exchange; the hero hit, invincible, and parried
public class DamageTests : SceneTest
{
    readonly PlatformerScene m_scene;

    public DamageTests()
    {
        m_scene = PlatformerScene.Build();
        Frame();
        m_scene.enemyMovement.enabled = false;
        m_scene.enemy.transform.position = new Vector3(60f, 40f, 0f);
        Frames(0.2f);
    }

    // a damage box owned by the hero, as the scripts' own DealDamage
    DealDamage Spike(float x, float width, float damage = 1f)
    {
        GameObject spike = new GameObject("Spike");
        spike.transform.position = new Vector3(x, 40f, 0f);
        spike.layer = 2;
        BoxCollider2D box = spike.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, 10f);
        box.isTrigger = true;
        DealDamage deal = spike.AddComponent<DealDamage>();
        deal.m_damageValue = damage;
        deal.m_recoilStrengthX = 60f;
        deal.m_attackOwner = m_scene.player;
        return deal;
    }

    float EnemyHealth { get { return m_scene.enemyHealth.m_health; } }

    [Fact]
    public void AHitboxOnAHurtboxTakesHealthOnceAndRecoilsItsOwner()
    {
        // The box spans x 66 to 82. One hit takes health from 3 to 2, spawns the hit effect on the
        // body's edge and recoils the hero faster than 40. Another 0.3 seconds of overlap take
        // nothing further.
        Spike(74f, 16f);
        Frames(0.05f);

        Assert.Equal(2f, EnemyHealth);
        // the contact point is on the body's edge, found by a ray on the EnmyBdyClsn layer
        Vector3 contact = GameObject.Find("Hit(Clone)").transform.position;
        Assert.Equal(68f, contact.x, 2);
        Assert.Equal(40f, contact.y, 2);
        Assert.True(Mathf.Abs(m_scene.player.GetComponent<Rigidbody2D>().velocity.x) > 40f);

        Frames(0.3f);
        Assert.Equal(2f, EnemyHealth);
    }

    [Fact]
    public void OnlyTheClosestAttackerCounts()
    {
        // Both boxes overlap the enemy (64 to 80 and 65 to 115), yet health falls only by the
        // nearer box's 1, not by the farther box's 5.
        Spike(72f, 16f, 1f);
        Spike(90f, 50f, 5f);
        Frames(0.05f);

        Assert.Equal(2f, EnemyHealth);
    }

    [Fact]
    public void TheParryBoxBlocksOnlyWhenItIsNearerAlongTheRay()
    {
        // The box from 7 to 53 reaches the parry box first, so there is no damage and the parry
        // effect appears. After it is destroyed and 0.3 seconds pass, a box from 50 to 94 hits the
        // body.
        DealDamage left = Spike(30f, 46f);
        Frames(0.05f);
        Assert.Equal(3f, EnemyHealth);
        Assert.NotNull(GameObject.Find("HitParry(Clone)"));

        Object.Destroy(left.gameObject);
        Frames(0.3f);
        Spike(72f, 44f);
        Frames(0.05f);
        Assert.Equal(2f, EnemyHealth);
    }

    [Fact]
    public void DamageSwitchesOnAndOffOnTimeWithInheritedValues()
    {
        // The template sits at x -500, far from the enemy, and carries damage 2. The timed box is
        // off for its first 0.1 seconds, then on until 0.3. Its hit takes 2 rather than its own 1
        // because m_effectsDataFrom points at the template.
        DealDamage template = Spike(-500f, 1f, 2f);
        DealDamage timed = Spike(74f, 16f);
        timed.m_damageOnAtStart = false;
        timed.m_damageOnTime = 0.1f;
        timed.m_damageOffTime = 0.3f;
        timed.m_effectsDataFrom = template.gameObject;
        BoxCollider2D box = timed.GetComponent<BoxCollider2D>();

        Frames(0.05f);
        Assert.False(box.enabled);
        Assert.Equal(3f, EnemyHealth);
        Frames(0.1f);
        Assert.True(box.enabled);
        Assert.Equal(1f, EnemyHealth);
        Frames(0.2f);
        Assert.False(box.enabled);
    }

    [Fact]
    public void TheHeroIsKnockedBackFlashesAndIsInvincibleForAWhile()
    {
        Renderer sprite = m_scene.playerSprite.GetComponent<Renderer>();
        GameObject collision = m_scene.movement.m_collisionObject.gameObject;
        // Placing the enemy on the hero leaves him at health 4, plays the hit animation, knocks
        // him left, flashes white and turns off his collision object. The flash then fades to
        // blue-black, and a second touch while collision is off costs nothing. Once the enemy
        // moves away, the collision object returns within 0.7 seconds.
        m_scene.enemy.transform.position = new Vector3(6f, 24f, 0f);
        Frames(0.05f);

        Assert.Equal(4f, m_scene.playerHealth.m_health);
        Assert.Equal("hit", m_scene.playerAnim.m_current.name);
        Assert.True(m_scene.player.GetComponent<Rigidbody2D>().velocity.x < -50f);
        Assert.Equal(Color.white, sprite.material.GetColor("_Flash"));
        Assert.False(collision.activeSelf);

        Frames(0.6f);
        Color blueBlack = SystemGlobal.Get.m_colorBlueBlack;
        Color flash = sprite.material.GetColor("_Flash");
        Assert.Equal(new Color(blueBlack.r, blueBlack.g, blueBlack.b), new Color(flash.r, flash.g, flash.b));
        m_scene.enemy.transform.position = new Vector3(0f, 24f, 0f);
        Frames(1f);
        Assert.Equal(4f, m_scene.playerHealth.m_health);
        Assert.False(collision.activeSelf);

        m_scene.enemy.transform.position = new Vector3(100f, 80f, 0f);
        Frames(0.7f);
        Assert.True(collision.activeSelf);
    }

    [Fact]
    public void AParriedAttackGivesTheBiggerRecoilAndTheParryEffect()
    {
        m_scene.enemy.transform.position = new Vector3(45f, 10f, 0f);
        Frames(0.05f);
        // With the enemy close and the parry axis held, the enemy keeps health 3, only the parry
        // effect spawns, and the hero recoils faster than 60.
        Input.SetAxis("Right Trigger", 1f);
        Frames(0.05f);

        Assert.Equal(3f, EnemyHealth);
        Assert.NotNull(GameObject.Find("HitParry(Clone)"));
        Assert.Null(GameObject.Find("Hit(Clone)"));
        Assert.True(Mathf.Abs(m_scene.player.GetComponent<Rigidbody2D>().velocity.x) > 60f);
    }
}
