/*
 * Describes one attack hitbox: the damage and knockback it applies, the recoil it gives its
 * attacker, and when its colliders are active. Start can copy the effect values from another
 * DealDamage, looks up the owner's movement scripts and sets the initial collider state. After
 * that, Update can enable and disable the colliders once each on timers, while AnimDamageOn and
 * AnimDamageOff let animation tags do the same. DealMyDamage is called on a hit and passes the
 * victim's side and the recoil values to the owner's movement.
 */
using UnityEngine;

public class DealDamage : MonoBehaviour
{
    [Header("Effect on Victim")]
    public float m_damageValue = 1f;
    public float m_knockbackStrengthX;
    public float m_knockbackStrengthY;
    [Header("Inherit Effects From...")]
    public GameObject m_effectsDataFrom;

    [Header("Effect on Attacker")]
    public float m_recoilStrengthX;
    public float m_recoilStrengthY;

    [Header("Attack Owner")]
    public GameObject m_attackOwner;
    EnemyFloatFollowMovement m_enemyFloatFollowMovement;
    PlayerMovement m_playerMovement;

    [HideInInspector]
    public string m_damageDealerName;

    [Header("Damage On/Off")]
    public bool m_damageOnAtStart = true;
    /// <summary>
    /// Seconds after Start at which the colliders are enabled or disabled, once each. A value of 0
    /// or less turns that timer off.
    /// </summary>
    public float m_damageOnTime;
    public float m_damageOffTime;
    bool m_hasUsedTurnOnTime = false;
    bool m_hasUsedTurnOffTime = false;
    float m_turnOnOffTimer;

    [Header("Anternate Center Point")]
    public Transform m_centerPointOverride;

	// Use this for initialization
	void Start ()
    {
        m_damageDealerName = gameObject.transform.root.name;
        //Find attackOwner movement if it exists
        if (m_attackOwner != null)
        {
            m_enemyFloatFollowMovement = m_attackOwner.GetComponent<EnemyFloatFollowMovement>();
            m_playerMovement = m_attackOwner.GetComponent<PlayerMovement>();
        }
        
        //Turn off damage (animation trigger turns on)
        if (m_damageOnAtStart == false)
        {
            AnimDamageOff();
        }

        // Reference time for both timers. For example, on 0.2 and off 0.5 leaves the colliders
        // active from about 0.2 s to 0.5 s after Start, checked once per frame.
        m_turnOnOffTimer = Time.time;

        if (m_centerPointOverride == null)
        {
            // Falls back to a direct child named CenterPoint and stays null if there is none.
            m_centerPointOverride = transform.Find("CenterPoint");
        }

        if (m_effectsDataFrom != null)
        {
            DealDamage otherData = m_effectsDataFrom.GetComponent<DealDamage>();

            if (otherData != null)
            {
                // Overwrites this component's own inspector values for these five fields only. The
                // on/off timing settings are not copied.
                m_damageValue = otherData.m_damageValue;
                m_knockbackStrengthX = otherData.m_knockbackStrengthX;
                m_knockbackStrengthY = otherData.m_knockbackStrengthY;
                m_recoilStrengthX = otherData.m_recoilStrengthX;
                m_recoilStrengthY = otherData.m_recoilStrengthY;
            }
        }
    }

    private void Update()
    {
        //Turn ON after m_damageOnTime
        if (m_hasUsedTurnOnTime == false && m_damageOnTime > 0f
            && Time.time > (m_turnOnOffTimer + m_damageOnTime))
        {
            AnimDamageOn();
            m_hasUsedTurnOnTime = true;
        }

        //Turn OFF after m_damageOffTime
        if (m_hasUsedTurnOffTime == false && m_damageOffTime > 0f
            && Time.time > (m_turnOnOffTimer + m_damageOffTime))
        {
            AnimDamageOff();
            m_hasUsedTurnOffTime = true;
        }
    }

    public void DealMyDamage(GameObject triggerGameObject, bool parryNotDamage = false,
        float contactEffectPositionX = 0f, float contactEffectPositionY = 0f)
    {
        //Check to see if victim is to the left (passes a bool to take damage)
        bool victimIsOnLeft = true;
        // An equal x counts as the victim being on the right.
        if (gameObject.transform.position.x <= triggerGameObject.transform.position.x)
        {
            victimIsOnLeft = false;
        }

        // If the owner has both movement scripts, both are told.
        if (m_enemyFloatFollowMovement != null)
        {
            m_enemyFloatFollowMovement.TriggerDealDamage(victimIsOnLeft, parryNotDamage,
                m_recoilStrengthX, m_recoilStrengthY, contactEffectPositionX, contactEffectPositionY);
        }

        if (m_playerMovement != null)
        {
            m_playerMovement.TriggerDealDamage(victimIsOnLeft, parryNotDamage,
                m_recoilStrengthX, m_recoilStrengthY, contactEffectPositionX, contactEffectPositionY);
        }
    }

    //Set damage ON
    public void AnimDamageOn()
    {
        // Only the first collider of each of these four types is switched. Other Collider2D types
        // are left as they are.
        var capsuleCollider = GetComponent<CapsuleCollider2D>();

        if (capsuleCollider != null)
        {
            capsuleCollider.enabled = true;
        }

        var boxCollider = GetComponent<BoxCollider2D>();

        if (boxCollider != null)
        {
            boxCollider.enabled = true;
        }

        var circleCollider = GetComponent<CircleCollider2D>();

        if (circleCollider != null)
        {
            circleCollider.enabled = true;
        }

        var polygonCollider = GetComponent<PolygonCollider2D>();

        if (polygonCollider != null)
        {
            polygonCollider.enabled = true;
        }
    }

    //Set damage OFF
    public void AnimDamageOff()
    {
        var capsuleCollider = GetComponent<CapsuleCollider2D>();

        if (capsuleCollider != null)
        {
            capsuleCollider.enabled = false;
        }

        var boxCollider = GetComponent<BoxCollider2D>();

        if (boxCollider != null)
        {
            boxCollider.enabled = false;
        }

        var circleCollider = GetComponent<CircleCollider2D>();

        if (circleCollider != null)
        {
            circleCollider.enabled = false;
        }

        var polygonCollider = GetComponent<PolygonCollider2D>();

        if (polygonCollider != null)
        {
            polygonCollider.enabled = false;
        }
    }
}
