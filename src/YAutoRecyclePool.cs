/*
 * Object pool that tracks every item it hands out, so all of them can be returned at once. Get
 * takes from the queue or constructs a new T when the queue is empty, Recycle returns one item,
 * and RecycleAll returns every item still out.
 */
using System.Collections.Generic;

public class YAutoRecyclePool <T> where T : new () {
	protected readonly Queue<T> pool;
	List<T> recycler = new List<T>();
	
	public YAutoRecyclePool (int preAllocateCount) {
		pool = new Queue<T>(preAllocateCount);
		for (int i = 0; i < preAllocateCount; ++i) {
			T newObject = new T();
			pool.Enqueue(newObject);
		}
	}

	public bool AllRecycled { get { return recycler.Count == 0; } }

	public T Get () {
		T item;
		
		if (pool.Count > 0) {
			item = pool.Dequeue();
		} else {
			item = new T();
		}

		recycler.Add(item);
		return item;
	}

	public void Recycle (T item) {
		recycler.Remove(item);
		pool.Enqueue(item);
	}

	public void RecycleAll () {
		for (int i = 0; i < recycler.Count; ++i) {
			pool.Enqueue(recycler[i]);
		}
		recycler.Clear();
	}
}
