/*
 * Keeps prebuilt copies of one GameObject to hand out and take back instead of creating and
 * destroying them. The constructor instantiates poolSize copies under parent, adds a PoolObject
 * pointing back here, sends PoolInit and parks each one inactive on the available stack. Get pops
 * one, records it in used, resets it and activates it; Free, or PoolObject.Free, reverses that.
 * When the stack is empty, a mutable pool grows by one, and a fixed pool reclaims the earliest
 * entry still in used.
 */
using UnityEngine;
using System.Collections;

public class Pool
{
	/// <summary>
	/// available holds inactive objects ready for Get, used holds handed-out ones in the order Get
	/// gave them, and all holds every object this pool created.
	/// </summary>
	public Stack available;
	public ArrayList all;
	public ArrayList used;
	public int poolSize;
	public GameObject original;
	public Transform parent;
	
	public bool mutable = true;
	
	
	public Pool (GameObject _original, Transform _parent, int _poolSize)
	{
		poolSize = _poolSize;
		original = _original;
		parent = _parent;
		available = new Stack (poolSize);
		all = new ArrayList (poolSize);
		used = new ArrayList (poolSize);
		
		GameObject obj = null;
		for(int i = 0; i < poolSize; i++){
			obj = Object.Instantiate(original) as GameObject;
			obj.transform.parent = parent;
			PoolObject poolObj = obj.AddComponent<PoolObject>();
			poolObj.pool = this;
			// The object is active only while PoolInit is sent, so receivers on it get the message
			// before it is parked inactive.
			obj.SetActive(true);
			obj.SendMessage("PoolInit",poolObj,SendMessageOptions.DontRequireReceiver);
			obj.SetActive(false);
			available.Push(obj);
			all.Add(obj);
		}
	}
	
	public GameObject Get ()
	{
		if (available.Count == 0) {
			if(mutable){
				GameObject obj = Object.Instantiate(original) as GameObject;
				obj.transform.parent = parent;
				PoolObject poolObj = obj.AddComponent<PoolObject>();
				poolObj.pool = this;
				obj.SetActive(true);
				obj.SendMessage("PoolInit",poolObj,SendMessageOptions.DontRequireReceiver);
				obj.SetActive(false);
				available.Push(obj);
				all.Add(obj);
			}else{
				// A fixed-size pool frees used[0], the earliest object still out, so that object
				// is reused.
				Free(used[0]as GameObject);
			}
		}
		GameObject gameObject = available.Pop () as GameObject;
		used.Add (gameObject);
		// Each handed-out object starts from the original's transform and, with a rigidbody, is
		// non-kinematic with zero motion.
		gameObject.transform.position = original.transform.position;
		gameObject.transform.rotation = original.transform.rotation;
		gameObject.transform.localScale = original.transform.localScale;
		if(gameObject.rigidbody){
			gameObject.rigidbody.isKinematic = false;
			gameObject.rigidbody.velocity = Vector3.zero;
			gameObject.rigidbody.angularVelocity = Vector3.zero;
		}
		gameObject.SetActive (true);
		gameObject.SendMessage("PoolGet", null, SendMessageOptions.DontRequireReceiver);
		return gameObject;
	}

	
	public void Free (GameObject obj)
	{
		// Objects already on the available stack or created by another pool are ignored, so
		// freeing twice does not push the same object twice.
		if (!available.Contains(obj)&&all.Contains(obj)) {
			obj.SendMessage("PoolFree", null, SendMessageOptions.DontRequireReceiver);
			obj.SetActive (false);
			available.Push (obj);
			used.Remove(obj);
		}
	}

	public void FreeAll(){
		for (int i = 0; i < all.Count; i++) {
			// Only objects active in the hierarchy are freed.
			if((all[i]as GameObject).activeInHierarchy){
				Free(all[i]as GameObject);
			}
		}
	}

}

public class PoolObject:MonoBehaviour
{
	public Pool pool;

	
	public void Free()
	{
		pool.Free(gameObject);

	}
}
