/*
 * Points this object in the direction of the movement stick and tracks which non-parry HitRegister
 * collider inside its trigger is closest. Trigger events add colliders to a list and remove them.
 * Each Update drops entries whose objects were destroyed, sets the rotation, then scans the list
 * for the nearest entry and stores it in m_nearestCollider.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAttackAngleHelper : MonoBehaviour
{
    public Transform m_sprite;
    List<Collider2D> m_listOfBodyColliders = new List<Collider2D>();
    float m_stickAngle;
    public Collider2D m_nearestCollider;

    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        // Must run before the distance scan, because destroyed colliders compare equal to null in
        // Unity and reading their transform would throw.
        CheckColliderListAndRemoveNullEntries();
        CalculateStickAngle();
        transform.rotation = Quaternion.Euler(0f, 0f, m_stickAngle);
        ChooseNearestCollider();
    }

    void ChooseNearestCollider()
    {
        float distanceCheck = 1000000f;

        // Scans from the end with a strict less-than, so on a tie the entry with the higher index
        // wins. Colliders at 1,000,000 units or more are never chosen.
        for (int index=m_listOfBodyColliders.Count -1; index>-1; index--)
        {
            float thisDistance = Vector2.Distance(transform.position, m_listOfBodyColliders[index].transform.position);

            if (thisDistance < distanceCheck)
            {
                m_nearestCollider = m_listOfBodyColliders[index];
                distanceCheck = thisDistance;
            }
        }

        if (m_listOfBodyColliders.Count == 0)
        {
            m_nearestCollider = null;
        }
    }

    void CheckColliderListAndRemoveNullEntries()
    {
        for (int listIndex = m_listOfBodyColliders.Count-1; listIndex >-1; listIndex--)
        {
            if (m_listOfBodyColliders[listIndex] == null)
            {
                m_listOfBodyColliders.RemoveAt(listIndex);
            }
        }
    }

    void CalculateStickAngle()
    {
        Vector2 dir = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        m_stickAngle = Mathf.Atan2(dir.y, dir.x) * 180 / Mathf.PI;

        // Pure horizontal input and no input both give 0 or ±180 (Atan2 of 0,0 is 0), so the
        // sprite's facing replaces them. Up gives 90 and down-right gives -45.
        if (m_stickAngle == 0f || m_stickAngle == 180f || m_stickAngle == -180f)
        {
            if (m_sprite.localScale.x > 0f)
            {
                m_stickAngle = 0f;
            }

            if (m_sprite.localScale.x < 0f)
            {
                m_stickAngle = 180f;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D triggerCollider)
    {
        HitRegister isHitBox = triggerCollider.GetComponent<HitRegister>();

        if (isHitBox != null && isHitBox.m_parry == false)
        {
            m_listOfBodyColliders.Add(triggerCollider);
        }
    }

    void OnTriggerExit2D(Collider2D triggerCollider)
    {
        HitRegister isHitBox = triggerCollider.GetComponent<HitRegister>();

        if (isHitBox != null && isHitBox.m_parry == false)
        {
            m_listOfBodyColliders.Remove(triggerCollider);
        }
    }
}
