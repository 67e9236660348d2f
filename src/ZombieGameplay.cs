/*
 * Handles zombie pathing and spawning along the track. Each ZombieNavPoint joins a static doubly
 * linked list once the player's progress passes its height and leaves that list when disabled;
 * zombies entering its trigger are retargeted to it, and GetBestOption scans the list for the
 * nearest point above a position. ZombieSpawn waits until the player nears its height and then
 * places one pooled zombie there.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class ZombieNavPoint : ChaseTarget
{
    const float SOURCE_PADDING = 0.5f;
    const float LOOK_AHEAD = 5f;

    bool m_Active;

    /// <summary>
    /// These static head, tail and count fields are shared by every nav point, so a single list
    /// holds all activated points.
    /// </summary>
    static ZombieNavPoint m_Root;

    static ZombieNavPoint m_Tail;

    static int m_Count;

    ZombieNavPoint m_Next;

    ZombieNavPoint m_Previous;

    bool m_Tracked;

    void OnEnable()
    {
        m_Active = false;
    }

    void OnDisable()
    {
        RemoveFromList();
    }

    void Update()
    {
        if (!m_Active)
        {
            PlayerController player = PlayerController.instance;

            // Points join the list only after the player has passed them, in the order in which
            // that happens.
            if (player.progress > localTransform.position.y)
            {
                m_Active = true;

                AddToList();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Zombie"))
        {
            other.GetComponent<ZombieController>().ResetTarget(this);
        }
    }

    public static ZombieNavPoint GetBestOption(Vector2 source)
    {
        if (m_Root == null) { return null; }

        float bestDistance = float.MaxValue;
        ZombieNavPoint bestTarget = null;

        for (ZombieNavPoint iter = m_Root; iter != null; iter = iter.m_Next)
        {
            Vector3 position = iter.localTransform.position;

            // Only points strictly above the source count; among them the smallest vertical gap
            // that passes CanSee wins, so with the source at y 3 a visible point at 5 beats one at
            // 9.
            if (position.y > source.y)
            {
                float distance = Mathf.Abs(position.y - source.y);

                if (distance < bestDistance && iter.CanSee(source))
                {
                    bestTarget = iter;

                    bestDistance = distance;
                }
            }
        }

        return bestTarget;
    }
    
    public static ZombieNavPoint head
    {
        get
        {
            return m_Root;
        }
    }

    public static ZombieNavPoint tail
    {
        get
        {
            return m_Tail;
        }
    }

    public static int count
    {
        get
        {
            return m_Count;
        }
    }

    public ZombieNavPoint next
    {
        get
        {
            return m_Next;
        }
    }

    public ZombieNavPoint previous
    {
        get
        {
            return m_Previous;
        }
    }

    void OnDestroy()
    {
        if(m_Root == this)
        {
            m_Root = null;

            m_Count = 0;
        }
    }

    public void AddToList()
    {
        if(m_Root == null)
        {
            m_Root = this;

            m_Tail = this;
        }
        else
        {
            // Appends at the tail, linking the old tail forward to this point.
            m_Previous = m_Tail;

            m_Tail = this;

            m_Previous.m_Next = this;
        }

        m_Count++;

        m_Tracked = true;
    }

    public void RemoveFromList()
    {
        if(m_Tracked)
        {
            // A null previous means this point is the head, so the head moves on to its successor;
            // the tail is repaired the same way below.
            if(m_Previous == null)
            {
                m_Root = m_Next;
            }
            else
            {
                m_Previous.m_Next = m_Next;
            }

            if(m_Next == null)
            {
                m_Tail = m_Previous;
            }
            else
            {
                m_Next.m_Previous = m_Previous;
            }

            // Clearing the links and m_Tracked makes a repeated call do nothing.
            m_Next = null;

            m_Previous = null;

            m_Tracked = false;

            m_Count--;
        }
    }
}

public class ZombieSpawn : MonoBehaviour
{
    const float LOOK_AHEAD = 10f;

    [SerializeField]
    int m_Level;

    void OnEnable()
    {
        StartCoroutine(CheckSpawn());
    }

    System.Collections.IEnumerator CheckSpawn()
    {
        // Waits one frame before asking the manager; if the spawn is not valid, the coroutine ends
        // without a zombie.
        yield return null;

        Transform localTransform = transform;

        if (ZombieManager.instance.CheckValidSpawn(m_Level - 1))
        {
            while (true)
            {
                yield return null;

                PlayerController runner = PlayerController.instance;

                // This is a far ahead position so that zombies appear to suddenly run at you.

                if (runner.progress + LOOK_AHEAD > localTransform.position.y)
                {
                    // The loop ends after this fetch even when it returns null, so each enable
                    // spawns at most one zombie.
                    ZombieController zombie = ZombieManager.instance.FetchZombie(m_Level - 1);

                    if (zombie != null)
                    {
                        zombie.transform.position = localTransform.position;

                        zombie.rigidBody.position = localTransform.position;

                        zombie.rigidBody.rotation = localTransform.eulerAngles.z;
                    }

                    break;
                }
            }
        }
    }
}
