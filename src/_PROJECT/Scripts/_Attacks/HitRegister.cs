using UnityEngine;

/// <summary>
/// Hurtbox that reports DealDamage colliders entering and leaving to m_messageTarget's TakeDamage,
/// with whether this box parries.
/// </summary>
public class HitRegister : MonoBehaviour
{
    public GameObject m_messageTarget;
    TakeDamage m_takeDamage;
    public bool m_parry;
    Collider2D m_collider2D;
	// Use this for initialization
	void Start ()
    {
        m_takeDamage = m_messageTarget.GetComponent<TakeDamage>();
        m_collider2D = GetComponent<Collider2D>();
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void OnTriggerEnter2D (Collider2D triggerCollider)
    {
        DealDamage hit = triggerCollider.GetComponent<DealDamage>();
        // Colliders without DealDamage are ignored on both enter and exit, which keeps adds and
        // removes paired.
        if (hit != null)
        {
            //Send a message that triggerCollison has occured
            m_takeDamage.AddCollision(triggerCollider, m_collider2D, m_parry);
        }
    }

    void OnTriggerExit2D(Collider2D triggerCollider)
    {
        DealDamage hit = triggerCollider.GetComponent<DealDamage>();
        if (hit != null)
        {
            //Send a message that triggerCollison has occured
            m_takeDamage.RemoveCollision(triggerCollider, m_collider2D, m_parry);
        }
    }
}
