/*
 * Collects hits reported against this object and turns at most one of them per hit window into
 * damage or a parry. AddCollision and RemoveCollision maintain five parallel lists, with one entry
 * per pair of attacking and struck colliders; these lists must stay index-aligned, so every
 * removal takes the same index from all five. Each Update first drops entries whose attacker was
 * destroyed. Then, unless the object is in its invulnerable window, it narrows the entries to the
 * nearest attacking object, then to one collision with a contact point, and applies that collision
 * to this object and to the attacker's DealDamage. The new health is passed to any PlayerMovement
 * or EnemyFloatFollowMovement on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class TakeDamage : MonoBehaviour
{

    /// <summary>
    /// Non-parry hits reduce this in TriggerTakeDamage, and it is never clamped, so it can go below
    /// zero; each change is passed on to the movement components.
    /// </summary>
    public float                        m_health                                            ;
    // Contact

    private     Vector2                 m_contactEffectPosition                             ;

    //  Damage  //

    private     bool                    m_canTakeHit                    =   true            ;
    /// <summary>
    /// Time of the last applied hit; together with invincibleTimeBetweenHits it decides when
    /// m_canTakeHit returns to true.
    /// </summary>
    private     float                   m_hitTimer                                          ; 
    private     float                   invincibleTimeBetweenHits       =   0.15f           ;

    // Debug Slowmo

    private     float                   m_debugSlowMoTimer                                  ;
    /// <summary>
    /// Debug flags: when on, each hit slows time to 0.015 for a moment, and the contact raycasts
    /// are drawn in the scene view.
    /// </summary>
    private     bool                    m_debugInSlowmo                                     ;
    private     bool                    m_debugSlowmoOn                                     ;
    private     bool                    m_debugJustShowLines                                ;
    /// <summary>
    /// Scratch reference shared by several methods; each one overwrites it before use, so the value
    /// left between calls means nothing.
    /// </summary>
    private     DealDamage              m_dealDamageFromAttacker                            ;

    // Colliders

    private     List<Collider2D>        m_listOfAttackingColliders                          = new List<Collider2D>();
    /// <summary>
    /// Together with the other four lists, entry i of each describes the same collision. Any code
    /// that adds or removes must touch all five at the same index, or later lookups will pair the
    /// wrong attacker, struck collider and parry flag.
    /// </summary>
    private     List<Collider2D>        m_listOfStruckColliders                             = new List<Collider2D>();
    private     List<GameObject>        m_listOfAttackingGameObjects                        = new List<GameObject>();
    /// <summary>
    /// Distance from this object to the attacking collider, measured once in AddCollision and not
    /// updated as either object moves.
    /// </summary>
    private     List<float>             m_listOfAttackingGameObjectDistances                = new List<float>();
    private     List<bool>              m_listOfParryBools                                  = new List<bool>();

    // Scripts

    private     PlayerMovement          m_playerMovement                                    ;
    private     EnemyFloatFollowMovement m_enemyFloatFollowMovement                          ;

    void Start()
    {  
        m_playerMovement = GetComponent<PlayerMovement>();
        m_enemyFloatFollowMovement = GetComponent<EnemyFloatFollowMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        // This must run before any list indexing, because Unity objects destroyed since they were
        // added compare equal to null.
        CheckColliderListAndRemoveNullEntries();

        // The three steps depend on their order: each one narrows the lists, and the last one
        // reads index 0 of whatever is left.
        if  (   m_canTakeHit                    &&
                m_listOfAttackingColliders.Count > 0    )
        {
            ChooseOneAttackingGameObject();
            ChooseOneCollision();
            TriggerTheAttackForMeAndAttacker();
        }

        // e.g. a hit at 2.00 s blocks further hits until the first frame after 2.15 s. A hit does
        // not clear the lists, so a collision that is still registered then can strike again.
        if (    Time.time                   >       m_hitTimer + invincibleTimeBetweenHits  &&
                !m_canTakeHit                                                       )
        {   
            m_canTakeHit = true;
        }

        // Debug
        if  (   m_debugSlowmoOn     ||
                m_debugJustShowLines)
        {
            // Time.time is scaled, so at timeScale 0.015 the 0.04 s wait lasts about 2.7 real
            // seconds.
            if  (   m_debugInSlowmo         &&
                    Time.time               >       m_debugSlowMoTimer + 0.04f      )
            {
                Time.timeScale = 1;
                m_debugInSlowmo = false;
            }
        }
    }

    /// <summary>
    /// Applies the collision left at index 0 after narrowing. Equal x positions count as a hit from
    /// the right. This object's damage is applied before the attacker is told through DealMyDamage,
    /// and then the hit window closes.
    /// </summary>
    private void TriggerTheAttackForMeAndAttacker()
    {
        m_dealDamageFromAttacker = m_listOfAttackingColliders[0].GetComponent<DealDamage>();
        bool parryNotDamage = m_listOfParryBools[0];
        bool damageFromRight = true;
        if  (m_listOfAttackingGameObjects[0].transform.position.x < transform.position.x)
        {
            damageFromRight = false;
        }

        //knockback
        float knockbackStrengthX = m_dealDamageFromAttacker.m_knockbackStrengthX;
        float knockbackStrengthY = m_dealDamageFromAttacker.m_knockbackStrengthY;

        // health
        float damageValue = m_dealDamageFromAttacker.m_damageValue;
        GameObject struckObject = m_listOfStruckColliders[0].gameObject;
        TriggerTakeDamage(struckObject, damageValue, parryNotDamage, damageFromRight, knockbackStrengthX, knockbackStrengthY);
        m_dealDamageFromAttacker.DealMyDamage(gameObject, parryNotDamage, m_contactEffectPosition.x, m_contactEffectPosition.y);
        m_canTakeHit = false;
        m_hitTimer = Time.time;

        if  (m_debugSlowmoOn)
        {
            Time.timeScale = 0.015f;
            m_debugSlowMoTimer = Time.time;
            m_debugInSlowmo = true;
        }
    }


    // collision handling
    private Vector2 DirectionFromVecs (Vector2 from, Vector2 to)
    {
        Vector2 direction;
        direction = new Vector2(to.x - from.x, to.y - from.y);
        // Gives the unit vector from one point to the other; equal points give Vector2.zero,
        // because normalized returns zero for near-zero vectors.
        direction = direction.normalized;

        return direction;
    }
    /// <summary>
    /// Used when all entries are of one kind. It measures each pair from the attacker's position,
    /// or from its m_centerPointOverride when set, to the struck collider. It keeps only entries
    /// whose struck collider is the nearest, then raycasts to place the contact effect.
    /// </summary>
    private void ChooseClosestCollision()
    {
        // find closest
        Collider2D closestCollider = null;
        float closestDistance = 1000000f;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            m_dealDamageFromAttacker = m_listOfAttackingColliders[i].GetComponent<DealDamage>();
            Vector2 sourceVec = m_listOfAttackingColliders[i].transform.position;
            if (m_dealDamageFromAttacker.m_centerPointOverride != null) { sourceVec = m_dealDamageFromAttacker.m_centerPointOverride.position; }
            float distance = Vector2.Distance(sourceVec, m_listOfStruckColliders[i].transform.position);

            if (distance < closestDistance)
            {
                closestCollider = m_listOfStruckColliders[i];
                closestDistance = distance;
            }
        }

        // remove all other colliders against us
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            // Several entries can share the nearest struck collider, so more than one may survive;
            // the code below uses the first.
            if (m_listOfStruckColliders[i] != closestCollider)
            {
                m_listOfAttackingColliders.RemoveAt(i);
                m_listOfAttackingGameObjects.RemoveAt(i);
                m_listOfAttackingGameObjectDistances.RemoveAt(i);
                m_listOfStruckColliders.RemoveAt(i);
                m_listOfParryBools.RemoveAt(i);
            }
        }

        //raycast to find ContactPoint
        closestCollider = m_listOfStruckColliders[0];

        m_dealDamageFromAttacker = m_listOfAttackingColliders[0].GetComponent<DealDamage>();
        Vector2 rayStart = m_listOfAttackingColliders[0].transform.position;
        if (m_dealDamageFromAttacker.m_centerPointOverride != null) { rayStart = m_dealDamageFromAttacker.m_centerPointOverride.position; }

        Vector2 rayDir = DirectionFromVecs(rayStart, closestCollider.transform.position);

        // The layer follows the struck collider: the parry layer for parries and the body layer
        // otherwise. The player body layer overrides both whenever the struck collider's root
        // object is named Player.
        string whichLayer = "EnmyBdyParry";
        if (!m_listOfParryBools[0]) { whichLayer = "EnmyBdyClsn"; }
        if (m_listOfStruckColliders[0].transform.root.name == "Player") { whichLayer = "PlyrBdyClsn"; }

        RaycastHit2D hit = Physics2D.Raycast(rayStart, rayDir, 200, 1 << LayerMask.NameToLayer(whichLayer));
        if (hit.collider == null)
        {
            // Subtracting Vector2.down moves the origin one unit up, and the next try moves it one
            // unit down. e.g. from (3,2) the casts start at (3,2), then (3,3), then (3,1), all in
            // the same direction and up to 200 units.
            hit = Physics2D.Raycast(rayStart - Vector2.down, rayDir, 200, 1 << LayerMask.NameToLayer(whichLayer));
        }
        if (hit.collider == null)
        {
            hit = Physics2D.Raycast(rayStart - Vector2.up, rayDir, 200, 1 << LayerMask.NameToLayer(whichLayer));
        }

        m_contactEffectPosition = hit.point;
        // If all three casts miss, the struck collider's centre is used as the contact point.
        if  (hit.collider == null) 
        {
            m_contactEffectPosition = closestCollider.transform.position;
        }

        if  (   m_debugSlowmoOn         ||
                m_debugJustShowLines    )
        {
            if (hit.collider != null)
            {
                if (!m_listOfParryBools[0])
                {
                    Debug.DrawLine(rayStart, hit.point, Color.yellow, 10.0f);
                }
                else
                {
                    Debug.DrawLine(rayStart, hit.point, Color.blue, 10.0f);
                }
            }
            else
            {
                print("this is still broken- why you got no collision?");
                print(whichLayer);
                Debug.DrawLine(rayStart, closestCollider.transform.position, Color.magenta, 10.0f);
            }
        }
    }
    /// <summary>
    /// Used when the entries mix parries and body hits. It finds the nearest body entry and the
    /// nearest parry entry, and keeps only entries struck on those two colliders. It then raycasts
    /// on both layers from the parry attacker toward the body collider, and keeps whichever kind
    /// the ray meets first.
    /// </summary>
    private void ChooseBetweenBodyAndParry()
    {
        // find closests body
        Collider2D closestBodyCollider = null;
        float closestBodyDistance = 1000000f;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (!m_listOfParryBools[i])
            {    
                m_dealDamageFromAttacker = m_listOfAttackingColliders[i].GetComponent<DealDamage>();
                Vector2 sourceVec = m_listOfAttackingColliders[i].transform.position;
                if (m_dealDamageFromAttacker.m_centerPointOverride != null) { sourceVec = m_dealDamageFromAttacker.m_centerPointOverride.position; }
                float distance = Vector2.Distance(sourceVec, m_listOfStruckColliders[i].transform.position);

                if (distance < closestBodyDistance)
                {
                    closestBodyCollider = m_listOfStruckColliders[i];
                    closestBodyDistance = distance;
                }
            }
        }

        // find closest parry
        Collider2D closestParryCollider = null;
        Collider2D closestParryAttacker = null;
        // This variable is reused for the parry search, so the body distance is no longer
        // available below.
        closestBodyDistance = 1000000f;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (m_listOfParryBools[i])
            {
                m_dealDamageFromAttacker = m_listOfAttackingColliders[i].GetComponent<DealDamage>();
                Vector2 sourceVec = m_listOfAttackingColliders[i].transform.position;
                if (m_dealDamageFromAttacker.m_centerPointOverride != null) { sourceVec = m_dealDamageFromAttacker.m_centerPointOverride.position; }

                float distance = Vector2.Distance(sourceVec, m_listOfStruckColliders[i].transform.position);

                if (distance < closestBodyDistance)
                {
                    closestParryCollider = m_listOfStruckColliders[i];
                    closestParryAttacker = m_listOfAttackingColliders[i];
                    closestBodyDistance = distance;
                }
            }
        }

        // remove all other colliders against us
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            // An entry survives if its struck collider is either of the chosen ones, so entries of
            // both kinds can remain for the final priority step.
            if (m_listOfStruckColliders[i] != closestBodyCollider && m_listOfStruckColliders[i] != closestParryCollider)
            {
                m_listOfAttackingColliders.RemoveAt(i);
                m_listOfAttackingGameObjects.RemoveAt(i);
                m_listOfAttackingGameObjectDistances.RemoveAt(i);
                m_listOfStruckColliders.RemoveAt(i);
                m_listOfParryBools.RemoveAt(i);
            }
        }


        //two raycasts to test where the contact occurred
        m_dealDamageFromAttacker = closestParryAttacker.GetComponent<DealDamage>();
        Vector2 rayStart = closestParryAttacker.transform.position;
        if (m_dealDamageFromAttacker.m_centerPointOverride != null) { rayStart = m_dealDamageFromAttacker.m_centerPointOverride.position; }

        Vector2 rayDir = DirectionFromVecs(rayStart, closestBodyCollider.transform.position);

        RaycastHit2D parryHit = Physics2D.Raycast(rayStart, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyParry"));
        if (parryHit.collider == null)
        {
            parryHit = Physics2D.Raycast(rayStart - Vector2.down, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyParry"));
        }
        if (parryHit.collider == null)
        {
            parryHit = Physics2D.Raycast(rayStart - Vector2.up, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyParry"));
        }

        RaycastHit2D enmyClsn = Physics2D.Raycast(rayStart, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyClsn"));
        if (enmyClsn.collider == null)
        {
            enmyClsn = Physics2D.Raycast(rayStart - Vector2.down, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyClsn"));
        }
        if (enmyClsn.collider == null)
        {
            enmyClsn = Physics2D.Raycast(rayStart - Vector2.up, rayDir, 200, 1 << LayerMask.NameToLayer("EnmyBdyClsn"));
        }

        // A miss, or a hit farther away than the body collider's centre, is set to 1000000 so it
        // can never win. e.g. with the body centre 5 units away, a parry hit at 3 and a body hit
        // at 4, the parry wins; a parry hit at 6 would be discarded and the body would win.
        float parryDistance = parryHit.distance;
        float enmyHitDistance = enmyClsn.distance;
        float actualDistance = Vector2.Distance(rayStart, closestBodyCollider.transform.position);

        if (parryHit.collider == null || (parryDistance > actualDistance))
        {
            parryDistance = 1000000f;
        }

        if (enmyClsn.collider == null || (enmyHitDistance > actualDistance))
        {
            enmyHitDistance = 1000000f;
        }

        if  (   m_debugSlowmoOn     ||
                m_debugJustShowLines)
        {
            if (parryHit.collider != null)
            {
                Debug.DrawLine(rayStart, parryHit.point, Color.red, 10.0f);
            }

            if (enmyClsn.collider != null && enmyHitDistance < actualDistance)
            {
                Vector2 a = rayStart + Vector2.down * 0.5f;
                Vector2 b = enmyClsn.point + Vector2.down * 0.5f;
                Debug.DrawLine(a, b, Color.green, 10.0f);
            }
        }

        //by the distances figure out which collision takes priority
        if (parryDistance < enmyHitDistance)
        {
            for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
            {
                if (!m_listOfParryBools[i])
                {
                    m_listOfAttackingColliders.RemoveAt(i);
                    m_listOfAttackingGameObjects.RemoveAt(i);
                    m_listOfAttackingGameObjectDistances.RemoveAt(i);
                    m_listOfStruckColliders.RemoveAt(i);
                    m_listOfParryBools.RemoveAt(i);
                }
            }
            m_contactEffectPosition = parryHit.point;
            // A zero distance falls back to the body collider's centre.
            if (parryDistance == 0) { m_contactEffectPosition = closestBodyCollider.transform.position; }
        }
        else
        {
            for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
            {
                if (m_listOfParryBools[i])
                {
                    m_listOfAttackingColliders.RemoveAt(i);
                    m_listOfAttackingGameObjects.RemoveAt(i);
                    m_listOfAttackingGameObjectDistances.RemoveAt(i);
                    m_listOfStruckColliders.RemoveAt(i);
                    m_listOfParryBools.RemoveAt(i);
                }
            }
            m_contactEffectPosition = enmyClsn.point;
            // The body branch also runs when both casts were discarded; in that case the 1000000
            // check falls back to the body collider's centre.
            if (enmyHitDistance == 0 || enmyHitDistance == 1000000f) { m_contactEffectPosition = closestBodyCollider.transform.position; }
        }
    }
    /// <summary>
    /// allParry ends true only when no entry is a parry, and allClsn only when every entry is a
    /// parry. If either is true, all entries are of one kind and go to ChooseClosestCollision; a
    /// mix goes to ChooseBetweenBodyAndParry, which needs at least one of each.
    /// </summary>
    private void ChooseOneCollision()
    {
        bool allParry = true;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (m_listOfParryBools[i])
            {
                allParry = false;
            }
        }
        bool allClsn = true;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (!m_listOfParryBools[i])
            {
                allClsn = false;
            }
        }
        if  (allParry || allClsn)
        {
            ChooseClosestCollision();
        }
        else
        {
            ChooseBetweenBodyAndParry();
        }
    }
    /// <summary>
    /// Keeps only entries from the nearest attacking root object, using the distances stored in
    /// AddCollision. One object can contribute several colliders, so several entries may remain.
    /// Among equal distances, the entry at the highest index wins, because the scan runs backwards
    /// and only strictly smaller values replace the current best.
    /// </summary>
    private void ChooseOneAttackingGameObject()
    {
        // find closest
        GameObject closestAttacker = null;
        float closestDistance = 1000000f;
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (m_listOfAttackingGameObjectDistances[i] < closestDistance)
            {
                closestAttacker = m_listOfAttackingGameObjects[i];
                closestDistance = m_listOfAttackingGameObjectDistances[i];
            }
        }

        // remove all other colliders against us
        for (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if (m_listOfAttackingGameObjects[i] != closestAttacker)
            {
                m_listOfAttackingColliders.RemoveAt(i);
                m_listOfAttackingGameObjects.RemoveAt(i);
                m_listOfAttackingGameObjectDistances.RemoveAt(i);
                m_listOfStruckColliders.RemoveAt(i);
                m_listOfParryBools.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Called for each new contact. Attackers are grouped by their transform's root object, so all
    /// colliders of one character count as one attacker.
    /// </summary>
    public void AddCollision(Collider2D attackingCollider, Collider2D hitCollider, bool isParry)
    {
        m_listOfAttackingColliders.Add(attackingCollider);
        m_listOfAttackingGameObjects.Add(attackingCollider.transform.root.gameObject);
        m_listOfAttackingGameObjectDistances.Add(Vector2.Distance(transform.position, attackingCollider.transform.position));
        m_listOfStruckColliders.Add(hitCollider);
        m_listOfParryBools.Add(isParry);
    }
    /// <summary>
    /// Removes every entry with this attacking collider, whichever collider it struck.
    /// </summary>
    public void RemoveCollision(Collider2D attackingCollider, Collider2D hitCollider, bool isParry)
    {
        for  (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if  (m_listOfAttackingColliders[i] == attackingCollider)
            {
                m_listOfAttackingColliders.RemoveAt(i);
                m_listOfAttackingGameObjects.RemoveAt(i);
                m_listOfAttackingGameObjectDistances.RemoveAt(i);
                m_listOfStruckColliders.RemoveAt(i);
                m_listOfParryBools.RemoveAt(i);
            }
        }
    }
    private void CheckColliderListAndRemoveNullEntries()
    {
        for  (int i = m_listOfAttackingColliders.Count - 1; i > -1; i--)
        {
            if  (m_listOfAttackingColliders[i] == null)
            {
                m_listOfAttackingColliders.RemoveAt(i);
                m_listOfAttackingGameObjects.RemoveAt(i);
                m_listOfAttackingGameObjectDistances.RemoveAt(i);
                m_listOfStruckColliders.RemoveAt(i);
                m_listOfParryBools.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// A parry leaves health unchanged but is still forwarded. If both movement components are
    /// present, both are called, and each receives the updated health.
    /// </summary>
    public void TriggerTakeDamage(GameObject struckObject, float damageValue, bool parryNotDamage, bool damageFromRight, float knockbackStrengthX, float knockbackStrengthY)
    {
        if  (!parryNotDamage)
        {
            m_health -= damageValue;
        }

        if  (m_playerMovement != null)
        {
           m_playerMovement.TriggerTakeDamage(struckObject, m_health, parryNotDamage, damageFromRight, knockbackStrengthX, knockbackStrengthY);
        }
        if  (m_enemyFloatFollowMovement != null)
        {
            m_enemyFloatFollowMovement.TriggerTakeDamage(struckObject, m_health, parryNotDamage, damageFromRight, knockbackStrengthX, knockbackStrengthY);
        }
    }
}
