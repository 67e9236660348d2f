/*
 * Keeps reusable objects as children of two transforms: inactive ones under the pool root and
 * handed-out ones under the active root. The child counts of these two transforms are the pool's
 * only bookkeeping. Fetch methods move a child from the pool root to the active root, enable it,
 * and, if it has a PooledObject, point that back at this pool so it can return itself.
 * ReturnToPool and PoolAll reverse the move. Every fetch returns null when the pool root has no
 * children.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
	[SerializeField]
	protected Transform m_PoolRoot;

	[SerializeField]
	protected Transform m_ActiveRoot;

	public int available
	{
		get { return m_PoolRoot.childCount; }
	}

	public GameObject FetchRandomFromPool()
	{
		if(m_PoolRoot.childCount == 0)
		{
			return null;
		}
		// The int overload of Random.Range excludes its maximum, so index runs from 0 to
		// childCount-1.
		int index = Random.Range(0, m_PoolRoot.childCount);
		Transform child = m_PoolRoot.GetChild(index);
		child.parent = m_ActiveRoot;
		child.gameObject.SetActive(true);
		PooledObject pooled = child.GetComponent<PooledObject>();
		if(pooled != null)
		{
			pooled.pool = this;
		}
		return child.gameObject;
	}

	public GameObject FetchFromPool()
	{
		if(m_PoolRoot.childCount == 0)
		{
			return null;
		}
		// SetParent appends a returned object as the last child, so taking child 0 hands out the
		// object that has waited longest.
		Transform child = m_PoolRoot.GetChild(0);
		child.parent = m_ActiveRoot;
		child.gameObject.SetActive(true);
		PooledObject pooled = child.GetComponent<PooledObject>();
		if(pooled != null)
		{
			pooled.pool = this;
		}
		return child.gameObject;
	}

	public B FetchRandomFromPool<B>()
		where B : Component
	{
		if(m_PoolRoot.childCount == 0)
		{
			return null;
		}
		int index = Random.Range(0, m_PoolRoot.childCount);
		Transform child = m_PoolRoot.GetChild(index);
		// The check comes before reparenting. If the chosen child lacks B, null is returned and
		// that child stays pooled and inactive, even if other pooled children have B.
		B component = child.GetComponent<B>();
		if(component == null)
		{
			return null;
		}
		child.parent = m_ActiveRoot;
		child.gameObject.SetActive(true);
		PooledObject pooled = child.GetComponent<PooledObject>();
		if(pooled != null)
		{
			pooled.pool = this;
		}
		return component;
	}

	public B FetchFromPool<B>()
		where B : Component
	{
		if(m_PoolRoot.childCount == 0)
		{
			return null;
		}
		Transform child = m_PoolRoot.GetChild(0);
		B component = child.GetComponent<B>();
		if(component == null)
		{
			return null;
		}
		child.parent = m_ActiveRoot;
		child.gameObject.SetActive(true);
		PooledObject pooled = child.GetComponent<PooledObject>();
		if(pooled != null)
		{
			pooled.pool = this;
		}
		return component;
	}

	public void ReturnToPool(GameObject obj)
	{
		// obj is placed under this pool's root whichever pool it came from.
		obj.SetActive(false);
		obj.transform.SetParent(m_PoolRoot);
	}

	public void PoolAll()
	{
		// Child 0 is taken each time because reparenting removes it from the active root; the loop
		// ends when the active root is empty.
		while(m_ActiveRoot.childCount > 0)
		{
			Transform child = m_ActiveRoot.GetChild(0);
			child.gameObject.SetActive(false);
			child.SetParent(m_PoolRoot);
		}
	}

}
